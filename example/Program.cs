// Does the host's part: a small game world, the plugin loaded as the mod loader does, tooltips and an inventory drawn.
using System;
using System.Collections.Generic;
using FoodTracker;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

Localization.instance.AddWord("$gourmet", "The Gourmet");
Localization.instance.AddWord("$chef", "The Master Chef");
var gourmet = new Achievement { m_id = "AllFoodEaten", m_name = "$gourmet", m_difficultyRequirement = Achievement.Difficulty.Hard };
// Stew appears twice, but the mod counts each food once, so this achievement needs 3 foods.
foreach (var food in new[] { "Bread", "Stew", "Jam", "Stew" })
{
	gourmet.m_foodEatenTriggers.Add(new Achievement.DictStatRequirement { m_stat = food });
}
var chef = new Achievement { m_id = "AllFoodCooked", m_name = "$chef", m_difficultyRequirement = Achievement.Difficulty.Hard };
foreach (var food in new[] { "Stew", "Pie" })
{
	chef.m_itemCraftTriggers.Add(new Achievement.DictStatRequirement { m_stat = food });
}
var list = new Achievements.AchievementList();
list.m_achievements.AddRange(new[] { gourmet, chef });
Achievements.m_instance = new Achievements();
Achievements.m_instance.m_achievementLists.Add(list);
Game.instance = new Game();
// Cast index 1: the Hard tier, matching both achievements' difficulty requirement.
var stats = Game.instance.GetPlayerProfile().m_playerStats[(int)Achievement.Difficulty.Hard];
stats.m_foodEatenStats["Bread"] = 1f;
// Below 1 still counts as not eaten, so Jam keeps its hint.
stats.m_foodEatenStats["Jam"] = 0.5f;
stats.m_itemCraftStats["Pie"] = 1f;

var plugin = new GameObject("BepInEx_Manager");
// `AddComponent` runs the plugin's `Awake` at once, as the loader's start-up would.
plugin.AddComponent<FoodTrackerPlugin>();

var inventory = new Inventory(3, 2);
var names = new[] { "Bread", "Stew", "Jam", "Pie", "Stone" };
for (var i = 0; i < names.Length; i++)
{
	// Three slots to a row: Pie (i = 3) goes to (0, 1), Stone to (1, 1), and (2, 1) stays empty.
	var item = new ItemDrop.ItemData { m_gridPos = new Vector2i(i % 3, i / 3) };
	item.m_shared.m_name = names[i];
	item.m_shared.m_description = "A piece of " + names[i].ToLower() + ".";
	inventory.GetAllItems().Add(item);
	Console.WriteLine(names[i] + ":\n" + ItemDrop.ItemData.GetTooltip(item, 1, false, 0f, 1, false) + "\n");
}

var grid = new GameObject("InventoryGrid").AddComponent<InventoryGrid>();
grid.UpdateInventory(inventory);
Console.WriteLine("Inventory markers (+ shown, - hidden, . none):");
for (var y = 0; y < inventory.GetHeight(); y++)
{
	var row = new List<string>();
	for (var x = 0; x < inventory.GetWidth(); x++)
	{
		// The grid's children are its slots in row order, so slot (x, y) is child y * width + x.
		var marker = grid.transform.GetChild(y * inventory.GetWidth() + x).Find("FoodTrackerMarker");
		var color = marker?.GetComponent<Image>().color;
		// A shown marker also prints its colour's red, green and blue, up to two decimals each.
		row.Add(marker == null ? "." : !marker.gameObject.activeSelf ? "-" : $"+ ({color?.r:0.##}, {color?.g:0.##}, {color?.b:0.##})");
	}
	Console.WriteLine(string.Join("  ", row));
}

// Destroying the host object unloads the mod, and Jam's tooltip is back to the game's text alone.
Object.Destroy(plugin);
Console.WriteLine("\nUnloaded, Jam:\n" + ItemDrop.ItemData.GetTooltip(inventory.GetAllItems()[2], 1, false, 0f, 1, false));
