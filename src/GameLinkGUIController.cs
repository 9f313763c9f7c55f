/*
 * Shows the panels for joining a friend's game from a link: searching, game not found, room full
 * and already logged in. UserFlowController reports each step with SendMessage, so this component
 * must sit on the same GameObject to receive those calls. Each handler hides every panel before
 * showing its own, so only one panel is visible at a time. The begin handler also starts a
 * progress coroutine, which the failure handlers stop.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This class is a extension to the user flow 
/// state machine controller to show game link screens
/// in the menu. 
/// Is important to keep it and separted and not integrate
/// in the user flow because it has a lot of reponsability
/// and will be dificult to maintain in time.
/// </summary>
public class GameLinkGUIController : BaseBehaviour {
    public UIProgressBar waitingBar;
    
    public GameObject searching;
    public GameObject gameNotFound;
    public GameObject gameRoomFull;
	public GameObject alreadyLoggedIn;

	/// <summary>
	/// Private, but still reachable by name through SendMessage.
	/// </summary>
	private void DisableAllPanels() {				
        searching.SetActive(false);
        gameNotFound.SetActive(false);
        gameRoomFull.SetActive(false);
		alreadyLoggedIn.SetActive(false);
	}

    /// <summary>
    /// This function is called from UserFlowController
    /// it activates a panel that shows the player that he is searching for game
    /// and darks the rest of the screen with fadebackground control  
    /// <see cref="FadeBackground"/>
    /// </summary>
    private void OnJoinFriendBegin(float waitTime) {
        // SendMessage also reaches any other component on this object that has a DisableAllPanels
        // method.
        gameObject.SendMessage("DisableAllPanels");
        // activates this panel
        searching.SetActive(true);
        // Started by name so the failure handlers can stop it with StopCoroutine and the same
        // string.
        StartCoroutine("LoadingBar", waitTime);
	}

    /// <summary>
    /// Fills the bar from 0 toward 1 over waitTime seconds; with waitTime 5, the bar reads 0.5
    /// about 2.5 seconds in. The body always runs at least once, and after the loop the bar is set
    /// to exactly 1.
    /// </summary>
    IEnumerator LoadingBar(float waitTime) {
        float time = 0f;
        do {
            waitingBar.value = time / waitTime;
            time += Time.deltaTime;
            yield return null;
        } while (time < waitTime);
        waitingBar.value = 1.0f;
    }

    /// <summary>
    /// This function is called from UserFlowController
    /// it shows a panel telling the payer that he coudn't find the
    /// game in wich his friend was
    /// and darks the rest of the screen with fadebackground control  
    /// <see cref="FadeBackground"/>
    /// </summary>
    private void OnJoinFriendNotFound() {
        gameObject.SendMessage("DisableAllPanels");
        gameNotFound.SetActive(true);
        // The bar keeps the value it had when the search ended.
        StopCoroutine("LoadingBar");
	}

    /// <summary>
    /// This function is called from UserFlowController
    /// it shows a panel telling the player that he coudn't find the
    /// game because the game is already full, event if his friend
    /// is in this game
    /// and darks the rest of the screen with fadebackground control  
    /// <see cref="FadeBackground"/>
    /// </summary>
    private void OnJoinFriendRoomFull() {
        gameObject.SendMessage("DisableAllPanels");
        gameRoomFull.SetActive(true);
        StopCoroutine("LoadingBar");
    }

    /// <summary>
    /// This function is called from UserFlowController
    /// it shows a panel telling the player that he coudn't enter the game
    /// because he has already beand logged in.
    /// and darks the rest of the screen with fadebackground control  
    /// <see cref="FadeBackground"/>
    /// </summary>
	private void OnJoinFriendDuplicated() {
        gameObject.SendMessage("DisableAllPanels");
        alreadyLoggedIn.SetActive(true);
        StopCoroutine("LoadingBar");
	}
}
