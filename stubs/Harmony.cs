// Stands in for the one member that the mod loader's Harmony build has beside the Lib.Harmony package.
namespace HarmonyLib
{
	public static class HarmonyExtensions
	{
		/// <summary>
		/// Removes only the patches made under this Harmony instance's id.
		/// </summary>
		public static void UnpatchSelf(this Harmony harmony)
		{
			harmony.UnpatchAll(harmony.Id);
		}
	}
}
