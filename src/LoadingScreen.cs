using System;
using UnityEngine;

public class LoadingScreen : BaseBehaviour 
{
	private bool beganLoading = false;
	
	/*--------------------------------------------------------------------*/
	
	private void Awake()
	{
        // Shows off loading screen, doing all necessary steps.  And when the animation is complete, load level.
        LoadingScreenHelper.CallLoadingScreen(this.gameObject, null, OnLoadingAnimationFinished);
	}
	
	private void Start()
    {
        // Photon messages are paused until the level loads, so no RPCs arrive for objects that do
        // not exist yet.
        PhotonNetwork.isMessageQueueRunning = false;
    }
	
	private void OnLoadingAnimationFinished()
	{
        // While the animation happened, the application already has the appropriate room loaded; so it's safe at this point to get the room level.
        string level = PhotonNetwork.room.customProperties["Level"] as string;
        string gameMode = PhotonNetwork.room.customProperties["Game Mode"] as string;

        // Some small hacks when the player is playing the tutorial level (there's actually no game mode available, so we force it to be 'Tutorial').
        if (level == "Tutorial")
            gameMode = "Tutorial";

        // Capitalize the level, since the levels' name are in uppercase.
        level = level.ToUpperInvariant();

        // Setup map area on informative panel, and actually load level.
		Singleton<LoadingScreenUI>.instance.SetupLevelArea(level, gameMode);
		LevelLoader.instance.LoadLevel(level, true);

		// beganLoading is set only after LoadLevel has been called.
		this.beganLoading = true;
	}
	
	private void Update()
	{
		// The progress display is updated every frame once loading has begun.
		if (this.beganLoading)
			Singleton<LoadingScreenUI>.instance.SetupInformativeArea(string.Empty, LevelLoader.instance.levelLoadingCompletion);
	}
	
}
