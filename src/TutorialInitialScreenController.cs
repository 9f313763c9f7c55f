using UnityEngine;
using System.Collections;

public class TutorialInitialScreenController : Singleton<TutorialInitialScreenController>
{
    public TutorialInstantiate tutInstantiate;
    public Transform tutorialCamera;
    public Transform cameraPosition;
    public Transform createAccountCameraPosition;
    public Animator guiAnimator;
    public Animator tutorialRobotAnimator;

    public GameObject levelBase;
    public UIRoot levelUI;
    public TutorialCamera firstTutorialCamera;

    private enum State
    {
        OnIdle,
        AccountCreationAnimation,
        AccountCreated
    }

    public float characterAnimationDelay = 0.5f;

    private State currentState;

    /*--------------------------------------------------------------------*/
	
	void Start()
    {
        // The singleton is claimed before anything else can ask for the instance.
        this.ForceSingletonInstance();
        {
            // if the user hasn't created an account yet, disables some objects.
            if (Singleton<UserManager>.instance.ShouldGoToAccountCreationScreen())
            {
                Screen.showCursor = true;
                // Players who still need an account start hidden. The account screen stays up and
                // the camera is parked at the tutorial view.
                this.tutInstantiate.deactivateAfterSpawn = true;
                this.levelBase.SetActive(true);
                this.levelUI = this.levelBase.GetComponentInChildrenSafe<UIRoot>(true);
                this.levelUI.gameObject.SetActive(false);
                GameCamera.instance.enabled = false;

                // Sets camera at tutorial position.
                GameCamera.instance.transform.position = this.tutorialCamera.position;
                GameCamera.instance.transform.rotation = this.tutorialCamera.rotation;
            }
            // Otherwise, disables GUI and STARTS tutorial for the user.
            else 
            {
                // Other players skip the intro screen. The player is still spawned below in both
                // cases.
                this.DisableThis();
            }
        }
        this.tutInstantiate.InstantiatePlayer();
    }

    /*--------------------------------------------------------------------*/

    public void BeginTutorial()
    {
        TutorialManager.instance.BeginTutorial();
        StartCoroutine(BeginTutorialCoroutine());
    }

    IEnumerator BeginTutorialCoroutine()
    {        
        // The GUI close and camera tween run in parallel with the robot wake-up.
        StartCoroutine(this.BeginTutorialAnimation());
        
        yield return new WaitForSeconds(this.characterAnimationDelay);

        // Start creature animation.
        this.tutorialRobotAnimator.SetTrigger("WakeUp");
        
        this.currentState = State.AccountCreationAnimation;

        /* After 4 seconds, show player (hide creature). */
        Invoke("SpawnPlayer", 4.0f);
        Screen.showCursor = false;
    }

    IEnumerator BeginTutorialAnimation()
    {
        // Close character creation window.
        this.guiAnimator.SetTrigger("Close");
        
        // The 3 second wait lets the GUI close animation finish before the camera moves.
        yield return new WaitForSeconds(3f);

        // Tween to game camera.
        TweenPosition.Begin(GameCamera.instance.gameObject, 0.7f, GameCamera.instance.playerCam.position);

        // Quaternion.identity is the same as rotating to 0, 0, 0.
        GameCamera.instance.transform.rotation = Quaternion.identity;
    }

    /*--------------------------------------------------------------------*/

    // Loads account creation screen if it matches desired criteria.
    public void CreateAccountOrGoToLobby()
    {
        if (Singleton<UserManager>.instance.ShouldGoToAccountCreationScreen())
            Singleton<TutorialInitialScreenController>.instance.GoToAccountCreationScreen();
        else
            // Open lobby (exits tutorial and goes to lobby).
            TutorialManager.instance.ExitTutorial();
        
    }

    public void GoToAccountCreationScreen()
    {
        // The object is reactivated because it may have been disabled after the intro.
        this.gameObject.SetActive(true);

        // Set back button as disabled, if it is enabled.
        this.GetComponentSafe<WindowManager>().GetWindow<AccountUpdateWindow>().DisableBackButton();

        // Opens account creation window.
        this.GetComponentSafe<WindowManager>().OpenWindow<AccountUpdateWindow>();

        StartCoroutine(BeginCreateAccountAnimation());
    }

    IEnumerator BeginCreateAccountAnimation()
    {                        
        // Tween to account creation position.
        TweenPosition.Begin(GameCamera.instance.gameObject, 0.7f, createAccountCameraPosition.position);
        GameCamera.instance.transform.rotation = Quaternion.identity;

        // Wait 1 second before opening account creation window.
        yield return new WaitForSeconds(1f);

        // Play character creation animation.
        this.guiAnimator.SetTrigger("Open");
    }

    /*--------------------------------------------------------------------*/

    // Hide creature, and show player, disabling this in the end.
    private void SpawnPlayer()
    {
        // Rendering and input come back first. The controller disables itself 0.5 s later.
        this.tutInstantiate.ActivatePlayer();

        this.levelUI.gameObject.SetActive(true);
        GameCamera.instance.enabled = true;
        Invoke("DisableThis", 0.5f);
        this.currentState = State.AccountCreated;

        // Animate!
        if(firstTutorialCamera != null)
            this.firstTutorialCamera.AnimateCamera(0.7f);
    }

    private void DisableThis()
    {
        this.gameObject.SetActive(false);
    }

    /*--------------------------------------------------------------------*/

    public void ChangeToPTBR()
    {
        Localization.language = "PORTUGUESE";
    }

    public void ChangeToENUS()
    {
        Localization.language = "ENGLISH";
    }
}
