using System.Collections.Generic;
using System.Text;
using HarmonyLib;
using UnityEngine;

namespace FoodTracker
{
	/// <summary>
	/// "You haven't eaten this yet" appended to the item's own tooltip, together with the
	/// player's progress for The Gourmet and The Master Chef.
	/// </summary>
	[HarmonyPatch(typeof(ItemDrop.ItemData), nameof(ItemDrop.ItemData.GetTooltip),
		new[] { typeof(ItemDrop.ItemData), typeof(int), typeof(bool), typeof(float), typeof(int), typeof(bool) })]
	internal static class TooltipPatch
	{
		private const string HintColor = "#ffb347";
		private const string ProgressColor = "#a0a0a0";

		// Tooltips are rebuilt often; the text per food is reused for a short while.
		private static readonly Dictionary<string, string> s_suffixes = new Dictionary<string, string>();
		private static float s_cacheUntil;

		private static void Postfix(ItemDrop.ItemData item, ref string __result)
		{
			// Progress tables need a running game, so tooltips elsewhere are left unchanged.
			if (!FoodTrackerPlugin.TooltipHints.Value || item?.m_shared == null || Game.instance == null)
			{
				return;
			}
			var name = item.m_shared.m_name;
			// Foods counting towards neither achievement get no suffix and are not cached.
			if (!FoodStatus.EdibleItems.Contains(name) && !FoodStatus.CookableItems.Contains(name))
			{
				return;
			}
			// Progress can move between rebuilds, so the cache expires after a fixed time.
			if (Time.time >= s_cacheUntil)
			{
				// Clearing all entries at once means any food's text is at most one second old.
				s_suffixes.Clear();
				s_cacheUntil = Time.time + 1f;
			}
			if (!s_suffixes.TryGetValue(name, out var suffix))
			{
				// An empty suffix is cached too, so done foods are not recomputed within the
				// second.
				s_suffixes[name] = suffix = Suffix(name);
			}
			if (suffix.Length > 0)
			{
				__result += suffix;
			}
		}

		private static string Suffix(string name)
		{
			var sb = new StringBuilder();
			if (FoodStatus.NotEatenYet(name))
			{
				// The leading blank line separates the hints from the game's own tooltip text.
				sb.Append("\n\n<color=").Append(HintColor).Append(">You haven't eaten this yet. I wonder what it tastes like...</color>");
			}
			if (FoodStatus.NotCookedYet(name))
			{
				sb.Append("\n<color=").Append(HintColor).Append(">You haven't made this yet.</color>");
			}
			if (FoodTrackerPlugin.ShowProgress.Value)
			{
				if (FoodStatus.EdibleItems.Contains(name))
				{
					// Counts are recomputed per food name, once per cache period.
					sb.Append(Progress(FoodStatus.Gourmet, Prirotra.Shared.AchievementStats.CountDone(FoodStatus.EdibleItems, FoodStatus.EatenStats), FoodStatus.EdibleItems.Count));
				}
				if (FoodStatus.CookableItems.Contains(name))
				{
					sb.Append(Progress(FoodStatus.MasterChef, Prirotra.Shared.AchievementStats.CountDone(FoodStatus.CookableItems, FoodStatus.CookedStats), FoodStatus.CookableItems.Count));
				}
			}
			return sb.ToString();
		}

		private static string Progress(Achievement achievement, int done, int total)
		{
			return "\n<color=" + ProgressColor + ">" + Localization.instance.Localize(achievement.m_name) + ": " + done + " / " + total + "</color>";
		}
	}
}
