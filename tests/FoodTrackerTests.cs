/*
 * Runs the plugin under xUnit against the stubbed game, with parallel runs turned off because the
 * tests share static state: `Game.instance`, `Time.time`, the achievements and the settings file.
 * The static constructor builds the achievement lists once. Each test's constructor clears every
 * tier's stats and loads a fresh plugin, and `Dispose` destroys whatever plugin is still alive.
 * `Tooltip` moves the clock past the mod's cache before asking for text. `Draw` and `Markers`
 * build an inventory grid and read back the marker object the mod puts in each slot.
 */
using System;
using System.IO;
using FoodTracker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FoodTracker.Tests
{
	/// <summary>
	/// One game world for all tests, since the mod caches what it finds; each test sets the stats it needs.
	/// </summary>
	public class FoodTrackerTests : IDisposable
	{
		private const string Eaten = "You haven't eaten this yet";
		private const string Made = "You haven't made this yet.";
		/// <summary>
		/// Same relative path the stub `ConfigFile` reads, under the working folder, so a file
		/// written here reaches the next `Load`.
		/// </summary>
		private static readonly string s_cfg = Path.Combine("BepInEx", "config", FoodTrackerPlugin.ModGuid + ".cfg");
		private static readonly Game s_game = new Game();
		private static readonly ItemDrop.ItemData s_bread = Item("Bread"), s_stew = Item("Stew"), s_jam = Item("Jam"), s_pie = Item("Pie"), s_stone = Item("Stone");
		private GameObject m_plugin;

		static FoodTrackerTests()
		{
			Localization.instance.AddWord("$gourmet", "The Gourmet");
			Localization.instance.AddWord("$chef", "The Master Chef");
			var gourmet = new Achievement { m_id = "AllFoodEaten", m_name = "$gourmet", m_difficultyRequirement = Achievement.Difficulty.Hard };
			// Stew is listed twice on purpose: the gourmet total comes out as 3, not 4, as
			// `ProgressCountsEachFoodOnceInTheAchievementsTier` checks.
			foreach (var food in new[] { "Bread", "Stew", "Stew", "Jam" })
			{
				gourmet.m_foodEatenTriggers.Add(new Achievement.DictStatRequirement { m_stat = food });
			}
			var chef = new Achievement { m_id = "AllFoodCooked", m_name = "$chef", m_difficultyRequirement = Achievement.Difficulty.Hard };
			chef.m_itemCraftTriggers.Add(new Achievement.DictStatRequirement { m_stat = "Stew" });
			chef.m_itemCraftTriggers.Add(new Achievement.DictStatRequirement { m_stat = "Pie" });
			var list = new Achievements.AchievementList();
			list.m_achievements.AddRange(new[] { gourmet, chef });
			Achievements.m_instance = new Achievements();
			Achievements.m_instance.m_achievementLists.Add(list);
		}

		public FoodTrackerTests()
		{
			// Restored on every test because `TooltipHintsFoodsNotEatenOrMadeYet` sets it to null.
			Game.instance = s_game;
			foreach (var stats in s_game.m_playerProfile.m_playerStats)
			{
				stats.m_foodEatenStats.Clear();
				stats.m_itemCraftStats.Clear();
			}
			m_plugin = Load();
		}

		public void Dispose()
		{
			// A test may already have destroyed the plugin; the stub's `==` then treats it as
			// null, so it is not destroyed twice.
			if (m_plugin != null)
			{
				Object.Destroy(m_plugin);
			}
		}

		private static PlayerProfile.PlayerStats Hard => s_game.m_playerProfile.m_playerStats[(int)Achievement.Difficulty.Hard];

		private static ItemDrop.ItemData Item(string name, int x = 0, int y = 0)
		{
			var item = new ItemDrop.ItemData { m_gridPos = new Vector2i(x, y) };
			item.m_shared.m_name = name;
			item.m_shared.m_description = name + " description";
			return item;
		}

		/// <summary>
		/// Loads the plugin as the mod loader does.
		/// </summary>
		private static GameObject Load()
		{
			var plugin = new GameObject("BepInEx_Manager");
			plugin.AddComponent<FoodTrackerPlugin>();
			return plugin;
		}

		/// <summary>
		/// The tooltip once the mod's one-second cache has run out.
		/// </summary>
		private static string Tooltip(ItemDrop.ItemData item)
		{
			// Two seconds is more than the one-second reuse window, so every call builds fresh
			// text, even though `Time.time` keeps growing across tests.
			Time.time += 2f;
			return ItemDrop.ItemData.GetTooltip(item, 1, false, 0f, 1, false);
		}

		private static InventoryGrid Draw(Inventory inventory, params ItemDrop.ItemData[] items)
		{
			// Items go in before the grid is built, so the first `UpdateGui` already sees them.
			inventory.GetAllItems().AddRange(items);
			var grid = new GameObject("Grid").AddComponent<InventoryGrid>();
			grid.UpdateInventory(inventory);
			return grid;
		}

		/// <summary>
		/// Per slot, row by row: '+' a shown marker, '-' a hidden one, '.' none.
		/// </summary>
		private static string Markers(InventoryGrid grid)
		{
			var text = "";
			for (var i = 0; i < grid.transform.childCount; i++)
			{
				var marker = grid.transform.GetChild(i).Find("FoodTrackerMarker");
				text += marker == null ? '.' : marker.gameObject.activeSelf ? '+' : '-';
			}
			return text;
		}

		[Fact]
		public void LoadedPluginPatchesTooltipsUntilDestroyed()
		{
			// With the stats just cleared, nothing counts as eaten.
			Assert.Contains(Eaten, Tooltip(s_bread));
			Object.Destroy(m_plugin);
			Assert.Equal("Bread description", Tooltip(s_bread));
		}

		[Fact]
		public void TooltipHintsFoodsNotEatenOrMadeYet()
		{
			// Only a value of 1 counts as eaten: at 0.5 the hint stays.
			Hard.m_foodEatenStats["Bread"] = 0.5f;
			Assert.Contains(Eaten, Tooltip(s_bread));
			Hard.m_foodEatenStats["Bread"] = 1f;
			Assert.DoesNotContain(Eaten, Tooltip(s_bread));
			// Pie is only a craft trigger, so it gets the "made" hint instead.
			Assert.Contains(Made, Tooltip(s_pie));
			// Stone belongs to no achievement, so the game's text comes back untouched.
			Assert.Equal("Stone description", Tooltip(s_stone));
			Game.instance = null;
			// With no game the mod adds nothing; the two-second step keeps a cached Jam text from
			// answering.
			Assert.Equal("Jam description", Tooltip(s_jam));
		}

		[Fact]
		public void ProgressCountsEachFoodOnceInTheAchievementsTier()
		{
			Hard.m_foodEatenStats["Stew"] = 1f;
			Hard.m_itemCraftStats["Pie"] = 1f;
			// Bread in the Normal tier (index 0) does not count, since both achievements require
			// Hard. Gourmet shows 1 / 3: Stew eaten, and Stew counted once. Chef shows 1 / 2: Pie
			// made.
			s_game.m_playerProfile.m_playerStats[0].m_foodEatenStats["Bread"] = 1f;
			var stew = Tooltip(s_stew);
			Assert.Contains("The Gourmet: 1 / 3", stew);
			Assert.Contains("The Master Chef: 1 / 2", stew);
			// Jam is not a chef trigger, so no chef line appears for it.
			Assert.DoesNotContain("Master Chef", Tooltip(s_jam));
		}

		[Fact]
		public void InventoryMarksUneatenGourmetFoods()
		{
			// Slot index is y * 4 + x, so Bread is slot 0 and Jam at (1, 1) is slot 5. Pie is only
			// a chef food and Stone is in no achievement, so neither gets a marker.
			var grid = Draw(new Inventory(4, 2), Item("Bread", 0, 0), Item("Stone", 1, 0), Item("Pie", 2, 0), Item("Jam", 1, 1));
			Assert.Equal("+....+..", Markers(grid));
			Assert.Equal(new Color(1f, 0.7f, 0.28f), grid.transform.GetChild(0).Find("FoodTrackerMarker").GetComponent<Image>().color);
			Hard.m_foodEatenStats["Jam"] = 1f;
			grid.UpdateGui();
			// Once Jam is eaten its marker is hidden ('-'), not removed.
			Assert.Equal("+....-..", Markers(grid));
			var chest = new Inventory(3, 1);
			chest.GetAllItems().Add(Item("Stew", 2, 0));
			// The chest's size differs, so the grid lays its slots out again and the old markers
			// go with the old elements. Stew at (2, 0) lands in slot 2.
			grid.UpdateInventory(chest);
			Assert.Equal("..+", Markers(grid));
		}

		[Fact]
		public void SettingsTurnEachPartOff()
		{
			var grid = Draw(new Inventory(1, 1), Item("Bread"));
			Assert.Equal("+", Markers(grid));
			try
			{
				// The settings are read when the plugin is built, so it is destroyed and loaded
				// again around the new file.
				Object.Destroy(m_plugin);
				Directory.CreateDirectory(Path.GetDirectoryName(s_cfg));
				File.WriteAllText(s_cfg, "[1 - General]\nShowProgress = false\n\n[2 - Inventory]\nInventoryMarkers = false\n");
				m_plugin = Load();
				grid.UpdateGui();
				// The marker made before the reload stays, but with markers off it is hidden.
				Assert.Equal("-", Markers(grid));
				var bread = Tooltip(s_bread);
				Assert.Contains(Eaten, bread);
				Assert.DoesNotContain("The Gourmet", bread);
				Object.Destroy(m_plugin);
				File.WriteAllText(s_cfg, "[1 - General]\nTooltipHints = false\n");
				m_plugin = Load();
				Assert.Equal("Bread description", Tooltip(s_bread));
			}
			finally
			{
				// Deleted so that every later test loads the defaults.
				File.Delete(s_cfg);
			}
		}

		[Fact]
		public void TooltipTextIsReusedForOneSecond()
		{
			Assert.Contains(Eaten, Tooltip(s_bread));
			Hard.m_foodEatenStats["Bread"] = 1f;
			Time.time += 0.5f;
			// Half a second after the text was built, the stale hint is still reused.
			Assert.Contains(Eaten, ItemDrop.ItemData.GetTooltip(s_bread, 1, false, 0f, 1, false));
			Time.time += 0.5f;
			// A full second on, the text is built again. The window ends at exactly one second:
			// Bread, now eaten, loses the hint.
			Assert.DoesNotContain(Eaten, ItemDrop.ItemData.GetTooltip(s_bread, 1, false, 0f, 1, false));
		}

		[Fact]
		public void ItemBelowTheLastRowMarksNoSlot()
		{
			// The largest grid of all tests, so the mod's slot buffer has exactly its size.
			var grid = Draw(new Inventory(8, 4), Item("Bread", 0, 4), Item("Jam", 7, 3));
			// Bread at row 4 lies below the 4 rows and marks no slot. Jam at (7, 3) is slot 3 * 8
			// + 7 = 31, the last one.
			Assert.Equal(new string('.', 31) + "+", Markers(grid));
		}
	}
}
