using UnityEngine;

public class TDMTeamScore : GUIWidget 
{
	public UILabel teamALabel;
	public UILabel teamBLabel;
	public UITweener introTween;

	private TeamDeathmatch tdm;

	// Use this for initialization
	private void Start () 
	{
		// The intro tween starts rewound so that PlayForward always slides it in from its start.
		tdm = Singleton<ServerManager>.instance.gameMode as TeamDeathmatch;
		introTween.ResetToBeginning();

		// Because of a bug in the Waiting Screen, we must have to make a delay here :/
		Invoke("CheckGameState", 1.5f);
		// Reversing the intro tween when the game ends hides the score panel.
		Singleton<ServerManager>.instance.onGameEnded += HideTimer;
	}

	private void Update () 
	{
		teamALabel.text = tdm.teamAScore.ToString();
		teamBLabel.text = tdm.teamBScore.ToString();
	}

	private void PlayTween()
	{
		introTween.PlayForward();
	}

	private void HideTimer()
	{
		introTween.PlayReverse();
	}

	private void CheckGameState()
	{
		// If the match has not started yet, the tween waits for onGameStarted; if it already
		// finished, the tween is never played.
		if(Singleton<ServerManager>.instance.CurrentGameState == ServerManager.GameState.waiting)
		{
			Singleton<ServerManager>.instance.onGameStarted += PlayTween;
		}
		else if(Singleton<ServerManager>.instance.CurrentGameState == ServerManager.GameState.playing)
		{
			PlayTween();
		}
	}
}
