using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace FoodTracker
{
	/// <summary>
	/// A small diamond on the left edge of inventory and chest slots holding food the player has
	/// not eaten yet. It sits on the slot instead of replacing its contents.
	/// </summary>
	[HarmonyPatch(typeof(InventoryGrid), nameof(InventoryGrid.UpdateGui))]
	internal static class InventoryMarkers
	{
		private const string MarkerName = "FoodTrackerMarker";

		private static readonly AccessTools.FieldRef<InventoryGrid, List<InventoryElement>> ElementsRef =
			AccessTools.FieldRefAccess<InventoryGrid, List<InventoryElement>>("m_elements");

		/// <summary>
		/// One marker per slot element, reused across redraws instead of rebuilt.
		/// </summary>
		private static readonly Dictionary<InventoryElement, GameObject> s_markers = new Dictionary<InventoryElement, GameObject>();
		/// <summary>
		/// Shared buffer, grown to the largest grid seen and never shrunk; it is cleared in full so
		/// items from a larger grid do not linger.
		/// </summary>
		private static ItemDrop.ItemData[] s_slots = new ItemDrop.ItemData[0];

		private static void Postfix(InventoryGrid __instance)
		{
			var inventory = __instance.GetInventory();
			var show = FoodTrackerPlugin.InventoryMarkers.Value && inventory != null
				&& Game.instance != null;
			// With markers off and none ever made there is nothing to hide, so the pass is
			// skipped.
			if (!show && s_markers.Count == 0)
			{
				return;
			}
			// One pass over the inventory, not one scan per visible slot.
			var width = 0;
			if (show)
			{
				width = inventory.GetWidth();
				var slots = width * inventory.GetHeight();
				if (s_slots.Length < slots)
				{
					s_slots = new ItemDrop.ItemData[slots];
				}

				System.Array.Clear(s_slots, 0, s_slots.Length);
				foreach (var item in inventory.GetAllItems())
				{
					// Row-major slot index, e.g. width 8 and position (3,2) gives 2*8+3 = 19;
					// out-of-range positions are ignored.
					var slot = item.m_gridPos.y * width + item.m_gridPos.x;
					if (slot >= 0 && slot < slots)
					{
						s_slots[slot] = item;
					}
				}
			}
			var elements = ElementsRef(__instance);
			foreach (var element in elements)
			{
				ItemDrop.ItemData item = null;
				// When markers are off, item stays null, so every existing marker is hidden below.
				if (show && element.m_used)
				{
					var slot = element.Position.y * width + element.Position.x;
					if (slot >= 0 && slot < s_slots.Length)
					{
						item = s_slots[slot];
					}
				}
				var needed = item != null && FoodStatus.NotEatenYet(item.m_shared.m_name);
				// A marker is created only the first time a slot needs one.
				if (!s_markers.TryGetValue(element, out var marker) || marker == null)
				{
					if (!needed)
					{
						continue;
					}
					marker = CreateMarker(element.transform);
					s_markers[element] = marker;
					// Keep the map bounded instead of letting destroyed elements accumulate.
					if (s_markers.Count > 256)
					{
						DropDestroyed();
					}
				}
				// Only changes the active state when it differs, avoiding needless UI rebuilds.
				if (marker.activeSelf != needed)
				{
					marker.SetActive(needed);
				}
			}
		}

		private static void DropDestroyed()
		{
			var dead = new List<InventoryElement>();
			foreach (var pair in s_markers)
			{
				// Unity's overloaded null check also matches destroyed elements and markers.
				if (pair.Key == null || pair.Value == null)
				{
					dead.Add(pair.Key);
				}
			}
			foreach (var element in dead)
			{
				s_markers.Remove(element);
			}
		}

		private static GameObject CreateMarker(Transform slot)
		{
			// The marker colour is read once here; later colour changes apply only to new markers.
			var marker = new GameObject(MarkerName, typeof(RectTransform), typeof(Image), typeof(Outline));
			var rect = (RectTransform)marker.transform;
			rect.SetParent(slot, false);
			var mid = new Vector2(0f, 0.5f);
			rect.anchorMax = mid;
			rect.anchorMin = mid;
			rect.pivot = new Vector2(0.5f, 0.5f);
			// Inset from the left wall, an 8x8 square turned into a diamond.
			rect.anchoredPosition = new Vector2(8f, 0f);
			rect.sizeDelta = new Vector2(8f, 8f);
			rect.localRotation = Quaternion.Euler(0f, 0f, 45f);
			rect.SetAsLastSibling();

			var image = marker.GetComponent<Image>();
			image.color = FoodTrackerPlugin.MarkerColor.Value;
			// Off so the marker never swallows clicks or drags meant for the slot.
			image.raycastTarget = false;
			// A dark outline so the marker stands out against any icon.
			var outline = marker.GetComponent<Outline>();
			outline.effectColor = new Color(0f, 0f, 0f, 0.9f);
			outline.effectDistance = new Vector2(1.2f, -1.2f);
			// Starts hidden; the caller shows it in the same pass.
			marker.SetActive(false);
			return marker;
		}
	}
}
