/*
 * Holds the one version string used by the plugin attribute and assembly metadata.
 */
namespace FoodTracker
{
	internal static class PluginInfo
	{
		public const string Version = "1.0.0";
	}
}
