// Stands in for the authored scene "LoadingScreen", which LevelManager loads on the way into a match: its LoadingScreen
// opens the loading screen (LoadingScene) and, once the opening animation ends, loads the room's level.
namespace Player.Scenes
{
	public static class LoadingScreenScene
	{
		public static void Build() => SceneKit.Root("LevelLoading", typeof(LoadingScreen));
	}
}
