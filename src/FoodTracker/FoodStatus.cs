using System.Collections.Generic;
using Prirotra.Shared;

namespace FoodTracker
{
	/// <summary>
	/// Which foods count towards The Gourmet (eaten) and The Master Chef (cooked), and which of
	/// them the player has not done yet. Valheim's own progress tables, read at runtime.
	/// </summary>
	internal static class FoodStatus
	{
		internal const string GourmetId = "AllFoodEaten";
		internal const string MasterChefId = "AllFoodCooked";
		private static Achievement s_gourmet;
		private static Achievement s_masterChef;

		/// <summary>
		/// Only a found achievement is cached; while the lookup returns null it is retried on every
		/// access.
		/// </summary>
		internal static Achievement Gourmet => s_gourmet != null ? s_gourmet : s_gourmet = AchievementStats.Find(GourmetId);
		internal static Achievement MasterChef => s_masterChef != null ? s_masterChef : s_masterChef = AchievementStats.Find(MasterChefId);

		/// <summary>
		/// Empty when the achievement is not found, so every food then counts as not needed.
		/// </summary>
		internal static HashSet<string> EdibleItems => AchievementStats.Keys(Gourmet?.m_foodEatenTriggers);
		internal static HashSet<string> CookableItems => AchievementStats.Keys(MasterChef?.m_itemCraftTriggers);

		internal static Dictionary<string, float> EatenStats => AchievementStats.StatsFor(Gourmet)?.m_foodEatenStats;
		internal static Dictionary<string, float> CookedStats => AchievementStats.StatsFor(MasterChef)?.m_itemCraftStats;

		/// <summary>
		/// True only for foods that count towards The Gourmet and whose eaten stat is below 1.
		/// </summary>
		internal static bool NotEatenYet(string itemName)
		{
			return EdibleItems.Contains(itemName) && !AchievementStats.Has(EatenStats, itemName);
		}

		internal static bool NotCookedYet(string itemName)
		{
			return CookableItems.Contains(itemName) && !AchievementStats.Has(CookedStats, itemName);
		}
	}
}
