/*
 * Shows the user flow controller's state on the loading screen. Start subscribes to state changes
 * and opens the loading screen with the returning-user check as its action. Each state change then
 * picks a handler that sets informational text, level details or an error. While the lobby or the
 * tutorial is loading, Update also pushes the level load progress every frame.
 */
using UnityEngine;

public class UserFlowControllerGUI : Singleton<UserFlowControllerGUI> 
{
    [System.Serializable]
    public class FlowGUIInformationMessages
    {
        public string facebookInit;
        public string facebookLogin;
        public string queryCheck;
        public string checkingDatabase;
        public string searchingFriendGame;
    }

    [System.Serializable]
    public class FlowGUIErrorMessages
    {
        public string friendsGameNotFound;
        public string friendsGameFull;
        public string duplicatedLogin;
    }

    /// <summary>
    /// Texts for the information states, passed to SetupInformativeArea by the handlers below.
    /// </summary>
    public global::FlowGUIInformationMessages informationMessages;
    /// <summary>
    /// Texts for the error states, shown through SetupError.
    /// </summary>
    public global::FlowGUIErrorMessages errorMessages;

	// Use this for initialization
	void Start () {
        // Subscribes before the returning-user check starts, so any state changes the check
        // triggers reach OnFlowStateChange.
        Singleton<UserFlowController>.instance.onStateChange += OnFlowStateChange;

        LoadingScreenHelper.CallLoadingScreen(gameObject, null, Singleton<UserManager>.instance.CheckReturningUser);
	}

    void Update()
    {
        UserFlowController.State currentState = Singleton<UserFlowController>.instance.CurrentState;

        // Polled every frame because the load progress keeps changing while the state stays the
        // same.
        if (currentState == UserFlowController.State.LoadingLobby || currentState == UserFlowController.State.LoadingTutorial)
        {
            Singleton<LoadingScreenUI>.instance.SetupInformativeArea(string.Empty, LevelLoader.instance.levelLoadingCompletion);
        }
    }

    void OnFlowStateChange()
    {
        // States not listed here leave the loading screen unchanged.
        switch (Singleton<UserFlowController>.instance.CurrentState)
        {
            case UserFlowController.State.InitingFacebook:
                OnInitFacebook();
                break;
            case UserFlowController.State.DoingFacebookLogin:
                OnDoingLogin();
                break;
            case UserFlowController.State.FacebookLoginFailed:
                OnLoginFailed();
                break;
            case UserFlowController.State.CheckingUserInDatabase:
                OnUserCheck();
                break;
            case UserFlowController.State.CheckingEntryQueries:
                OnQueryCheck();
                break;
            case UserFlowController.State.LoadingLobby:
                OnLoadingLobby();
                break;
            case UserFlowController.State.LoadingTutorial:
                OnLoadingTutorial();
                break;
            case UserFlowController.State.SearchingForFriendGame:
                OnSearchingFriendGame();
                break;
            case UserFlowController.State.FriendGameNotFound:
                OnFriendGameNotFound();
                break;
            case UserFlowController.State.FriendGameFull:
                OnFriendGameFull();
                break;
            case UserFlowController.State.DuplicatedLogin:
                OnDuplicatedLogin();
                break;
        }
    }

    void OnInitFacebook()
    {
        Singleton<LoadingScreenUI>.instance.SetupInformativeArea(informationMessages.facebookInit);
    }

    void OnDoingLogin()
    {
        Singleton<LoadingScreenUI>.instance.SetupInformativeArea(informationMessages.facebookLogin);
    }

    void OnUserCheck()
    {
        Singleton<LoadingScreenUI>.instance.SetupInformativeArea(informationMessages.checkingDatabase);
    }

    void OnQueryCheck()
    {
        Singleton<LoadingScreenUI>.instance.SetupInformativeArea(informationMessages.queryCheck);
    }

    void OnLoadingLobby()
    {
        // Lobby and tutorial loads both show a random informative text plus the level area. The
        // tutorial passes "Tutorial" as the second argument where the lobby passes an empty
        // string.
        Singleton<LoadingScreenUI>.instance.SetupRandomInformativeAreaText();
        Singleton<LoadingScreenUI>.instance.SetupLevelArea("LOBBY", string.Empty);
    }

    void OnLoadingTutorial()
    {
        Singleton<LoadingScreenUI>.instance.SetupRandomInformativeAreaText();
        Singleton<LoadingScreenUI>.instance.SetupLevelArea("TUTORIAL", "Tutorial");
    }

    void OnSearchingFriendGame()
    {
        Singleton<LoadingScreenUI>.instance.SetupInformativeArea(informationMessages.searchingFriendGame);
    }

    void OnLoginFailed()
    {

    }

    void OnFriendGameNotFound()
    {
        // All three error states give the same way on: their callback runs the controller's
        // CheckForTutorial.
        Singleton<LoadingScreenUI>.instance.SetupError(errorMessages.friendsGameNotFound, new EventDelegate.Callback(Singleton<UserFlowController>.instance.CheckForTutorial));
    }

    void OnFriendGameFull()
    {
        Singleton<LoadingScreenUI>.instance.SetupError(errorMessages.friendsGameFull, new EventDelegate.Callback(Singleton<UserFlowController>.instance.CheckForTutorial));
    }

    void OnDuplicatedLogin()
    {
        Singleton<LoadingScreenUI>.instance.SetupError(errorMessages.duplicatedLogin, new EventDelegate.Callback(Singleton<UserFlowController>.instance.CheckForTutorial));
    }
}
