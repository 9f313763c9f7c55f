// Stands in for the authored scene "Bootstrap", the first one loaded: its Bootstrap loads UserCheckpoint.
namespace Player.Scenes
{
	public static class BootstrapScene
	{
		public static void Build() => SceneKit.Root("Bootstrap", typeof(Bootstrap));
	}
}
