// Stands in for the authored scene "LoadingScene", loaded on top of others: the loading screen with its informative,
// tip, error and level areas, and its opening animation.
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static class LoadingScene
	{
		public static void Build()
		{
			var root = Root("LoadingScreen", typeof(UIRoot), typeof(Animator));
			var opening = root.AddComponent<AnimatorTransition>();
			opening.first = "LoadingScreenStart";
			opening.then = "LoadingScreenIdle";
			opening.seconds = 1f;

			var ui = root.AddComponent<LoadingScreenUI>();
			ui.guiAnimator = root.GetComponent<Animator>();
			ui.informationArea = new InformativeAreaVariables
			{
				container = Widget(root, "Information"),
				textLabel = Label(root, "Information/Text"),
				progressBar = Add<UIProgressBar>(root, "Information/Progress"),
			};
			ui.miscArea = new MiscInformationAreaVariables { text = Label(root, "Tip") };
			var button = Button(root, "Error/Button", "");
			ui.errorArea = new ErrorAreaVariables
			{
				container = Widget(root, "Error"),
				title = Label(root, "Error/Title"),
				text = Label(root, "Error/Text"),
				buttonLabel = button.GetComponentInChildren<UILabel>(),
				buttonScript = button,
			};
			ui.errorArea.container.alpha = 0f;
			ui.levelArea = new LevelAreaVariables
			{
				container = Widget(root, "Level"),
				levelName = Label(root, "Level/Name"),
				gameMode = Label(root, "Level/GameMode"),
			};
		}
	}
}
