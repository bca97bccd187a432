// Stand-ins for the game's own classes that the mod reads and patches: achievements, the player's
// profile, localisation, items, inventories and the inventory grid. No game runs behind them.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public struct Vector2i
{
	public int x;
	public int y;

	public Vector2i(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}

public class Achievement
{
	/// <summary>
	/// Difficulty tiers; each has its own stats in the player's profile.
	/// </summary>
	public enum Difficulty
	{
		Normal,
		Hard,
		VeryHard,
	}

	public class DictStatRequirement
	{
		public string m_stat;
	}

	public class EnemyStatRequirement
	{
		public string m_stat;
	}

	public string m_id;
	public string m_name;
	public Difficulty m_difficultyRequirement;
	public List<DictStatRequirement> m_foodEatenTriggers = new List<DictStatRequirement>();
	public List<DictStatRequirement> m_itemCraftTriggers = new List<DictStatRequirement>();
}

public class Achievements
{
	public class AchievementList
	{
		public List<Achievement> m_achievements = new List<Achievement>();
	}

	public static Achievements m_instance;
	public List<AchievementList> m_achievementLists = new List<AchievementList>();
}

public class PlayerProfile
{
	public class PlayerStats
	{
		public Dictionary<string, float> m_foodEatenStats = new Dictionary<string, float>();
		public Dictionary<string, float> m_itemCraftStats = new Dictionary<string, float>();
	}

	/// <summary>
	/// One table a difficulty tier, in the tiers' order.
	/// </summary>
	public PlayerStats[] m_playerStats = { new PlayerStats(), new PlayerStats(), new PlayerStats() };
}

public class Game
{
	public static Game instance;
	public PlayerProfile m_playerProfile = new PlayerProfile();

	public PlayerProfile GetPlayerProfile()
	{
		return m_playerProfile;
	}
}

public class Localization
{
	public static Localization instance = new Localization();
	private readonly Dictionary<string, string> m_words = new Dictionary<string, string>();

	public void AddWord(string key, string text)
	{
		m_words[key] = text;
	}

	/// <summary>
	/// A known token gives its text; any other text comes back unchanged.
	/// </summary>
	public string Localize(string text)
	{
		return m_words.TryGetValue(text, out var word) ? word : text;
	}
}

public class ItemDrop
{
	public class SharedData
	{
		public string m_name;
		public string m_description;
	}

	public class ItemData
	{
		public SharedData m_shared = new SharedData();
		public Vector2i m_gridPos;

		/// <summary>
		/// The game's own part of an item's tooltip: its localised description.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetTooltip(ItemData item, int qualityLevel, bool crafting, float worldLevel, int stackOverride, bool useAlt)
		{
			return Localization.instance.Localize(item.m_shared.m_description);
		}
	}
}

public class Inventory
{
	private readonly int m_width;
	private readonly int m_height;
	private readonly List<ItemDrop.ItemData> m_inventory = new List<ItemDrop.ItemData>();

	public Inventory(int width, int height)
	{
		m_width = width;
		m_height = height;
	}

	public int GetWidth()
	{
		return m_width;
	}

	public int GetHeight()
	{
		return m_height;
	}

	/// <summary>
	/// The inventory's own list: an item is put in it with its m_gridPos.
	/// </summary>
	public List<ItemDrop.ItemData> GetAllItems()
	{
		return m_inventory;
	}
}

/// <summary>
/// One slot of an inventory grid.
/// </summary>
public class InventoryElement : MonoBehaviour
{
	public bool m_used;
	public Vector2i Position;
}

/// <summary>
/// The inventory or chest panel: one element a slot, laid out as children of the grid.
/// </summary>
public class InventoryGrid : MonoBehaviour
{
	private readonly List<InventoryElement> m_elements = new List<InventoryElement>();
	private Inventory m_inventory;
	private int m_width;

	public Inventory GetInventory()
	{
		return m_inventory;
	}

	/// <summary>
	/// Called as the inventory or a chest opens.
	/// </summary>
	public void UpdateInventory(Inventory inventory)
	{
		m_inventory = inventory;
		UpdateGui();
	}

	/// <summary>
	/// Lays the elements out anew when the inventory's size changed, then marks the used ones.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateGui()
	{
		var width = m_inventory.GetWidth();
		var height = m_inventory.GetHeight();
		if (width != m_width || m_elements.Count != width * height)
		{
			foreach (var old in m_elements)
			{
				Destroy(old.gameObject);
			}
			m_elements.Clear();
			m_width = width;
			for (var y = 0; y < height; y++)
			{
				for (var x = 0; x < width; x++)
				{
					var element = new GameObject("Element", typeof(RectTransform), typeof(InventoryElement)).GetComponent<InventoryElement>();
					element.transform.SetParent(transform, false);
					element.Position = new Vector2i(x, y);
					m_elements.Add(element);
				}
			}
		}
		foreach (var element in m_elements)
		{
			element.m_used = m_inventory.GetAllItems().Exists(item => item.m_gridPos.x == element.Position.x && item.m_gridPos.y == element.Position.y);
		}
	}
}
