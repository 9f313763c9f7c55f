/*
 * Button that opens the team change widget and hides itself when the game ends.
 */
using UnityEngine;
public class ChangeTeamButton : GUIWidget {
	void Awake() {
		ServerManager.instance.onGameEnded += HideWidget;
		base.Awake();
	}

	public void OnClick() {
		ChangeTeamWidget.instance.Show();
	}
}
