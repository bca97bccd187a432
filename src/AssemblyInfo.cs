using System.Reflection;

[assembly: AssemblyTitle(FoodTracker.FoodTrackerPlugin.ModName)]
[assembly: AssemblyVersion(FoodTracker.PluginInfo.Version)]
[assembly: AssemblyFileVersion(FoodTracker.PluginInfo.Version)]
[assembly: AssemblyCompany("Prirotra")]
[assembly: AssemblyProduct(FoodTracker.FoodTrackerPlugin.ModName)]
[assembly: AssemblyDescription("Shows which foods you still need for The Master Chef and The Gourmet.")]
