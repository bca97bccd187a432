// Stand-in for the mod loader BepInEx: the plugin attribute, the plugin base class, its log and its settings file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
	[AttributeUsage(AttributeTargets.Class)]
	public class BepInPlugin : Attribute
	{
		public BepInPlugin(string guid, string name, string version)
		{
			GUID = guid;
			Name = name;
			Version = version;
		}

		public string GUID { get; }
		public string Name { get; }
		public string Version { get; }
	}

	public abstract class BaseUnityPlugin : MonoBehaviour
	{
		protected BaseUnityPlugin()
		{
			var info = GetType().GetCustomAttribute<BepInPlugin>();
			Logger = new ManualLogSource(info.Name);
			// The loader keeps this folder under the game's; here it is under the working folder.
			Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
		}

		protected ManualLogSource Logger { get; }
		protected ConfigFile Config { get; }
	}
}

namespace BepInEx.Logging
{
	public class ManualLogSource
	{
		public ManualLogSource(string sourceName)
		{
			SourceName = sourceName;
		}

		public string SourceName { get; }
	}
}

namespace BepInEx.Configuration
{
	public class ConfigEntry<T>
	{
		public T Value { get; set; }
	}

	/// <summary>
	/// Reads `Key = value` lines under `[Section]` headers; nothing writes the file.
	/// </summary>
	public class ConfigFile
	{
		private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

		public ConfigFile(string path)
		{
			if (!File.Exists(path))
			{
				return;
			}
			var section = "";
			foreach (var raw in File.ReadAllLines(path))
			{
				var line = raw.Trim();
				var equals = line.IndexOf('=');
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					section = line.Substring(1, line.Length - 2).Trim();
				}
				else if (equals > 0 && !line.StartsWith("#"))
				{
					m_values[section + "\n" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
				}
			}
		}

		public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
		{
			var entry = new ConfigEntry<T> { Value = defaultValue };
			if (m_values.TryGetValue(section + "\n" + key, out var text))
			{
				entry.Value = typeof(T) == typeof(Color) ? (T)(object)ParseColor(text) : (T)Convert.ChangeType(text, typeof(T));
			}
			return entry;
		}

		/// <summary>
		/// RRGGBB or RRGGBBAA, with or without a leading #.
		/// </summary>
		private static Color ParseColor(string text)
		{
			var hex = text.TrimStart('#');
			float Channel(int index) => Convert.ToInt32(hex.Substring(index, 2), 16) / 255f;
			return new Color(Channel(0), Channel(2), Channel(4), hex.Length >= 8 ? Channel(6) : 1f);
		}
	}
}
