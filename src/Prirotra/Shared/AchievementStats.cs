/*
 * Looks up Valheim achievements by id, reads the player's stat counters for an achievement's
 * difficulty tier, and turns trigger lists into sets of stat names. Callers combine these: Find
 * gives the achievement, Keys gives the names that count towards it, StatsFor gives the counters,
 * and Has or CountDone checks which names have reached at least one. The name sets are shared
 * static state, keyed by the trigger list itself and rebuilt when that list's count changes.
 */
using System.Collections.Generic;

namespace Prirotra.Shared
{
	// Progress of a tiered achievement, read from the player's own profile.
	internal static class AchievementStats
	{
		/// <summary>
		/// Keyed by the list instance; the stored int is the list count seen when the set was
		/// built.
		/// </summary>
		private static readonly Dictionary<object, KeyValuePair<int, HashSet<string>>> s_keys = new Dictionary<object, KeyValuePair<int, HashSet<string>>>();
		internal static Achievement Find(string id)
		{
			if (Achievements.m_instance == null)
			{
				return null;
			}
			foreach (var list in Achievements.m_instance.m_achievementLists)
			{
				foreach (var achievement in list.m_achievements)
				{
					if (achievement != null && achievement.m_id == id)
					{
						return achievement;
					}
				}
			}
			return null;
		}

		// Stat counters live per difficulty tier.
		internal static PlayerProfile.PlayerStats StatsFor(Achievement achievement)
		{
			var profile = Game.instance?.GetPlayerProfile();
			if (profile == null || achievement == null)
			{
				return null;
			}
			// The difficulty requirement's enum value is used directly as the index into the
			// per-tier stats array.
			return profile.m_playerStats[(int)achievement.m_difficultyRequirement];
		}

		internal static HashSet<string> Keys(List<Achievement.DictStatRequirement> triggers)
		{
			if (triggers == null)
			{
				return new HashSet<string>();
			}
			if (s_keys.TryGetValue(triggers, out var cached) && cached.Key == triggers.Count)
			{
				return cached.Value;
			}
			var keys = new HashSet<string>();
			foreach (var t in triggers)
			{
				keys.Add(t.m_stat);
			}
			s_keys[triggers] = new KeyValuePair<int, HashSet<string>>(triggers.Count, keys);
			return keys;
		}

		internal static HashSet<string> Keys(List<Achievement.EnemyStatRequirement> triggers)
		{
			if (triggers == null)
			{
				return new HashSet<string>();
			}
			if (s_keys.TryGetValue(triggers, out var cached) && cached.Key == triggers.Count)
			{
				return cached.Value;
			}
			var keys = new HashSet<string>();
			foreach (var t in triggers)
			{
				keys.Add(t.m_stat);
			}
			s_keys[triggers] = new KeyValuePair<int, HashSet<string>>(triggers.Count, keys);
			return keys;
		}

		internal static bool Has(Dictionary<string, float> stats, string key)
		{
			// A missing key or a counter of 0.5 counts as not done; 1 or more counts as done.
			return stats != null && stats.TryGetValue(key, out var value) && value >= 1f;
		}

		internal static int CountDone(HashSet<string> keys, Dictionary<string, float> stats)
		{
			var done = 0;
			foreach (var key in keys)
			{
				if (Has(stats, key))
				{
					done++;
				}
			}
			return done;
		}
	}
}
