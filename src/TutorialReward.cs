/*
 * Runs the post-tutorial sequence once the tutorial manager reports completion: a congratulations
 * screen, then an item reward popup, then a hand-off to account creation or the lobby. Each click
 * moves one step, but only after that step's coroutine has set canChangeScreen. The click prompt
 * shows only while it is set.
 */
using UnityEngine;
using System.Collections;

public class TutorialReward : GUIWidget {

	private static TutorialReward _instance = null;
	/// <summary>
	/// Caches the first scene instance found; while none exists, every read searches again.
	/// </summary>
	public static TutorialReward instance {
		get {
			if(_instance == null)
			{ 
				_instance = FindObjectOfType<TutorialReward>();
			}
			return _instance;
		}
	}

	public GameObject widget;

	public UILabel clickToContinue;

	public TutorialItemRewardPopup itemRewardScreen;

	public GameObject dim;

	public GameObject congratzLabel;

	private enum PostTutorialState{
		NotFinished,
		Congratz,
		Reward,
		GoToGame
	}

	private PostTutorialState currentState;
	/// <summary>
	/// Holds last frame's state; comparing against it runs each state's entry action once.
	/// </summary>
	private PostTutorialState tempCurrentState;

	private bool canChangeScreen;

	public void SetItemTexture(string itemName){
		itemRewardScreen.SetItem(itemName);
	}

	void Awake()
	{
		widget.gameObject.SetActive(false);
		dim.gameObject.SetActive(true);
	}

	void Start () {	
		TutorialManager.instance.onTutorialComplete += Show;
	}

	void Show(){
		currentState = PostTutorialState.Congratz;
		widget.gameObject.SetActive(true);

	}

	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.Mouse0) && canChangeScreen){

			// Steps in enum order, so Reward becomes GoToGame. It starts at NotFinished with
			// canChangeScreen false, so nothing advances before Show.
			currentState++;
			canChangeScreen = false;
		}

		if(currentState == PostTutorialState.Congratz && tempCurrentState != currentState){
			onCongratz();
		}
		if(currentState == PostTutorialState.Reward && tempCurrentState != currentState){
			onReward();
		}
		if(currentState == PostTutorialState.GoToGame && tempCurrentState != currentState){
			GoToGame();
		}
		tempCurrentState = currentState;
		clickToContinue.enabled = canChangeScreen;
	}

	void onCongratz(){
		StartCoroutine(AppearCongratz());
	}

	void onReward(){
		StartCoroutine(AppearReward());
	}

	IEnumerator AppearCongratz(){

		canChangeScreen = false;
		yield return new WaitForSeconds(0.5f);
		dim.SetActive(true);
		congratzLabel.SetActive(true);
		congratzLabel.animation.Play("CongratulationsIn");
		yield return new WaitForSeconds(0.6f);
		// Clicks are accepted 1.1 seconds after entering Congratz.
		canChangeScreen = true;
	}

	IEnumerator AppearReward(){
		canChangeScreen = false;
		itemRewardScreen.Open();
		yield return new WaitForSeconds(1.0f);
		canChangeScreen = true;
	}

	void GoToGame(){
		canChangeScreen = false;
		itemRewardScreen.Close();
		gameObject.SetActive(false);
		Singleton<TutorialInitialScreenController>.instance.CreateAccountOrGoToLobby();
	}
}
