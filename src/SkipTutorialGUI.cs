/*
 * Hides itself when the game ends and opens the disconnect dialog when skip is clicked.
 */
using UnityEngine;
using Glow11;

public class SkipTutorialGUI : GUIWidget 
{
    private void Start()
    {
		Singleton<ServerManager>.instance.onGameEnded += HideWidget;
	}

	public void OnSkipTutorialClick()
	{
		DisconnectGUI.instance.Show();
	}
}
