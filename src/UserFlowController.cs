/*
 * Runs the main menu flow as a state machine. Once the user is known, the flow goes to account
 * creation, reads Facebook deep-link queries, or chooses between the tutorial and the lobby. A
 * JoinFriend query starts a coroutine that connects to Photon and looks for the friend's room.
 * Each change of CurrentState raises onStateChange, and the join coroutine reports its progress
 * with SendMessage to components on the same object, such as GameLinkGUIController.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This class controls the flow in the main menu.
/// All responsibility for what to do when a new user enters is located here.
/// </summary>
public class UserFlowController : Singleton<UserFlowController> {

    public enum State {
        None,
        InitingFacebook,
        DoingFacebookLogin,
        FacebookLoginFailed,
        
        CheckingUserInDatabase,
        
        CheckingEntryQueries,
        
        LoadingLobby,
        LoadingTutorial,

        SearchingForFriendGame,
        FriendGameNotFound,
        FriendGameFull,
        DuplicatedLogin,
    }

    public System.Action onStateChange;
    State currentState = State.None;
    public State CurrentState {
        get {
            return currentState;
        }
        // Setting the current value again raises no event, so subscribers see only real
        // transitions.
        set {
            if (value != currentState) {
                currentState = value;
                if (onStateChange != null) {
                    onStateChange();
                }
            }
        }
    }

    void Start() {
        CurrentState = State.InitingFacebook;
    }

    /**   -  Start flow
     * ---------------------------------------------------------------------------------------------
     */

    public void ReceiveUserInformation(UserModel user) {
        // Account creation takes priority over deep links and the tutorial check.
        if (UserManager.instance.ShouldGoToAccountCreationScreen()) {
            CurrentState = State.LoadingTutorial;
            TutorialFlow.instance.EnterTutorial();
        }
        else if (Platform.instance.target == Platform.Target.Facebook) {
            FB.GetDeepLink(HandleRequests);
        }
        else {
            CheckForTutorial();
        }   
    }

    void HandleRequests(FBResult result) {
        // Example: a link ending in ?JoinFriend=42&x=1 yields the pairs JoinFriend=42 and x=1; any
        // text after a second question mark is ignored.
        string text = WWW.UnEscapeURL(result.Text);
        // get queries
        string[] textSeparated = text.Split('?');

        CurrentState = State.CheckingEntryQueries;

        if (textSeparated.Length > 1) {
            string queries = textSeparated[1];
            string[] querySeparated = queries.Split('&');
            foreach (string query in querySeparated) {
                string[] queryContent = query.Split('=');
                // Pairs without an equals sign are skipped. The first pair that ParseRequest
                // handles ends the method, so later pairs are not read.
                if (queryContent.Length > 1 && ParseRequest(queryContent[0], queryContent[1])) {
                    // request handled, return for this method
                    return;
                }
            }
        }

        // no valid request queries, enter tutorial or lobby
        CheckForTutorial();
    }

    public void CheckForTutorial() {
        // If TryEnterTutorial declines, the lobby is loaded by name.
        if (TutorialFlow.instance.TryEnterTutorial()) {
            CurrentState = State.LoadingTutorial;
        } else {
            CurrentState = State.LoadingLobby;
            LevelLoader.instance.LoadLevel("Lobby", true);
        }
    }

    /**   -  Search friend game invite
     * ---------------------------------------------------------------------------------------------
     */

    public float gameInviteWaitTime = 5.0f;

    IEnumerator ConnectAndTryJoin(string id) {
        PhotonController.instance.Connect(true);
        CurrentState = State.SearchingForFriendGame;
        // GameLinkGUIController receives this and starts its progress bar with the same wait time.
        SendMessage("OnJoinFriendBegin", gameInviteWaitTime);

        // Polls once per frame until PhotonNetwork.connected is true.
        while (!PhotonNetwork.connected) { yield return null; }  //< Connect to photon room

        // track users that came from the invite
        if (UserManager.instance.isNewUser) {
            GA.API.Design.NewEvent("Metrics:Referral:GameLink:JoinedGame:NewUser");
        }
        else {
            GA.API.Design.NewEvent("Metrics:Referral:GameLink:JoinedGame:OldUser");
        }
        // The friend id and the user's own id are passed to the invite tracker.
        UserModel.TrackPlayerInvite.Call(new object[] { id, UserManager.instance.user.id });


        float time = 0.0f;   //  Try to find room with friend for {gameInviteWaitTime}
        do {
            RoomInfo ri = PhotonController.instance.FindPlayerRoomInfo(id);

            if (ri != null) {      //  Room found?
                // A room counts as having space only while playerCount is below maxPlayers.
                if (ri.playerCount < ri.maxPlayers) {   //  Room with space left?

                    // Failure paths set the state, notify the GUI and disconnect before ending; a
                    // successful join leaves the connection open.
                    if(!PhotonController.instance.CheckIfCanConnect()) {  //  Dupicated Login
                        CurrentState = State.DuplicatedLogin;
                        SendMessage("OnJoinFriendDuplicated");
                        PhotonController.instance.Disconnect();
                        yield break;
                    }
                    else {
                        GA.API.Design.NewEvent("Metrics:Retention:UserPlayedAGame:GameLink");
                        PhotonNetwork.JoinRoom(ri.name);    //  Join friend game
						yield break;
                    }
                }
                else {
                    CurrentState = State.FriendGameFull; //  Friend game is full, show error
                    SendMessage("OnJoinFriendRoomFull");
                    GA.API.Design.NewEvent("Metrics:Referral:GameLink:Fail:RoomFull");
                    PhotonController.instance.Disconnect();
					yield break;
                }
            }
            yield return new WaitForSeconds(1.0f);
            // Each retry adds one second plus the frame time. With the default wait of 5 seconds,
            // the room is looked up at most five times.
            time += 1.0f + Time.deltaTime; // 1 sec between serch retries
        }
        while (time < gameInviteWaitTime);
        GA.API.Design.NewEvent("Metrics:Referral:GameLink:Fail:FriendNotInGame");
        CurrentState = State.FriendGameNotFound; //  Couldn't find friend room
        SendMessage("OnJoinFriendNotFound");
        PhotonController.instance.Disconnect();
    }


    bool ParseRequest(string key, string val) {
        // Only the JoinFriend key is recognized. A value equal to the user's own id is not
        // handled, so the flow falls through to the tutorial check.
        switch (key) {
            case "JoinFriend":
                // check for self id
                if (UserManager.instance.user.id.ToString() != val) {
                    // try to join the friend's game
                    StartCoroutine("ConnectAndTryJoin", val);
                    return true;
                }
                break;
        }
        return false;
    }
}
