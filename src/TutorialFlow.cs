using UnityEngine;
using System.Collections;

public class TutorialFlow : BaseBehaviour 
{
	public static TutorialFlow instance = null;

    // Maximum exp. a player can have to enter the tutorial (after this, prompt a user to give up if he wants to start a new tutorial).
    public int maxXpToEnterTutorial = 1000;

    // Should open tutorial even if the player as passed it?
    public bool forceTutorial = false;
	
	// Have we already began the tutorial flow?
	public bool startedTutorial = false;

	/// <summary>
	/// This is true whenever a TutorialManager exists in the scene, whether or not the tutorial has
	/// begun.
	/// </summary>
	public bool IsPlayingTutorial { get { return TutorialManager.instance != null; } }
		
	// Set singleton.
	void Awake()
	{
		instance = this;
		// The object persists across scenes. startedTutorial is reset whenever the Lobby loads.
		DontDestroyOnLoad(this.gameObject);
	}

	void OnLevelWasLoaded(int level)
	{
		if(Application.loadedLevelName == "Lobby")
			startedTutorial = false;
	}

	// Returns true or false if we should start the tutorial, based on the player's tutorial status.
	public bool ShouldPlayTutorial()
	{
		bool hasUser = Singleton<UserManager>.instance.user != null;

        // With no user, the status is empty and counts as not passed, so the tutorial is offered.
        string status = hasUser ? Singleton<UserManager>.instance.user.tutorial_status : string.Empty;

        bool tutorialPassed = status == "Skipped" || status == "Completed";

        bool alreadyEnteredTutorial = TutorialManager.instance != null && TutorialManager.instance.tutorialStarted;

        // forceTutorial overrides a passed status. A tutorial that is already running always
        // blocks re-entry.
        return (!tutorialPassed || instance.forceTutorial) && !alreadyEnteredTutorial;
	}

	// Tries entering tutorial. Returns true if tries to, otherwise returns false.
	public bool TryEnterTutorial()
	{
		if(ShouldPlayTutorial())
		{
			EnterTutorial();
			return true;
		}
		else
			return false;
	}

	// Begins tutorial once connection is to the 'tutorial' room is set up.
	public void EnterTutorial()
	{
		startedTutorial = true;
		// forceTutorial is consumed here, so forcing applies to one entry only.
		instance.forceTutorial = false;

		// Leave the online server.
        if (PhotonNetwork.connected && !PhotonNetwork.offlineMode)
        {
            PhotonController.instance.Disconnect();
        }

        StartCoroutine(EnterTutorialOffline());
	}

    // Wait for disconnection, enter in offline mode and creates room.
    IEnumerator EnterTutorialOffline()
    {
        // Waits for disconnect.
        while (PhotonNetwork.connected && !PhotonNetwork.offlineMode)
            yield return null;

        PhotonNetwork.offlineMode = true;
        // In offline mode this creates a local room with no name.
        PhotonNetwork.CreateRoom(null);
    }

}
