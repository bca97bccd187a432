using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace FoodTracker
{
	/// <summary>
	/// Tells the player, on every piece of food, whether they still need it for The Master Chef
	/// or The Gourmet: in the item's tooltip, and with a marker on the inventory slot.
	/// Client-side only.
	/// </summary>
	[BepInPlugin(ModGuid, ModName, PluginInfo.Version)]
	public class FoodTrackerPlugin : BaseUnityPlugin
	{
		public const string ModGuid = "com.prirotra.foodtracker";
		public const string ModName = "FoodTracker";
		public const string ModVersion = PluginInfo.Version;

		internal static BepInEx.Logging.ManualLogSource Log;
		internal static ConfigEntry<bool> TooltipHints;
		internal static ConfigEntry<bool> ShowProgress;
		internal static ConfigEntry<bool> InventoryMarkers;
		internal static ConfigEntry<Color> MarkerColor;
		private Harmony _harmony;

		/// <summary>
		/// Config entries must be bound before PatchAll, since the patches read them.
		/// </summary>
		private void Awake()
		{
			Log = Logger;
			TooltipHints = Config.Bind("1 - General", "TooltipHints", true, "Item tooltips say when you haven't eaten or made the item yet.");
			ShowProgress = Config.Bind("1 - General", "ShowProgress", true, "Tooltips of food also show your progress for The Gourmet and The Master Chef.");
			InventoryMarkers = Config.Bind("2 - Inventory", "InventoryMarkers", true, "A small diamond on the left of inventory and chest slots holding food you haven't eaten yet.");
			// Default marker colour is the same orange as the tooltip hint text.
			MarkerColor = Config.Bind("2 - Inventory", "MarkerColor", new Color(1f, 0.7f, 0.28f), "Colour of the inventory marker.");
			_harmony = new Harmony(ModGuid);
			// Applies every Harmony patch class in this assembly, including the tooltip and
			// inventory patches.
			_harmony.PatchAll(typeof(FoodTrackerPlugin).Assembly);
		}

		private void OnDestroy()
		{
			// Removes only patches made under this mod's id.
			_harmony?.UnpatchSelf();
		}
	}
}
