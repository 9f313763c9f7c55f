using System;
using UnityEngine;

public class TutorialManager : BaseBehaviour 
{
    public delegate void TutorialMessageDelegate();

	public static TutorialManager instance = null;

    public bool tutorialStarted;
    public bool concludedTutorial;
    public Action onTutorialComplete;

	public Vector3 skipTutorialCameraOffset = new Vector3(-3.0f, 0.0f, -14.0f);

    private void Awake()
    {
		instance = this;
		// Arriving in the tutorial scene resets the flow flag set in EnterTutorial.
		TutorialFlow.instance.startedTutorial = false;
    }

	private void Start()
	{
		// Exiting through the disconnect GUI counts as skipping the tutorial.
		DisconnectGUI.instance.onExitAction = SkipTutorial;
	}

    // Marks the tutorial as started.
    public void BeginTutorial()
    {
        this.tutorialStarted = true; 

        // Start sending analytics events.
        GA.API.Design.NewEvent("Metrics:Retention:Tutorial:Started");
    }

	// Ends the tutorial, immobilizing the player and playing the final animation.
	private void EndTutorial()
	{
        // Immobilize and end player camera controlling.
        this.concludedTutorial = true;
        this.ImmobilizePlayer(Singleton<ServerManager>.instance.Player);
        this.DisableIK(Singleton<ServerManager>.instance.Player);

        // Start looking to main camera.
        TweenRotation.Begin(Singleton<ServerManager>.instance.Player, 0.5f, Quaternion.Euler(0.0f, 90.0f, 0.0f));

		// Starts animating robot.
        Animator anim = GameObject.FindWithTag("PlayerMesh").GetComponentSafe<Animator>();
        anim.SetBool("FinishedTutorial", true);

		// Kind of a hack to stop weapons firing, jetpack flickering.
        Singleton<ServerManager>.instance.CurrentGameState = ServerManager.GameState.finish;
	}

	// If the player chooses to skip tutorial (by pressing 'Escape').
	public void SkipTutorial()
	{
		// If the camera is not enabled, or the goal was reached, then the player is not in the tutorial anymore.
		if(!GameCamera.instance.enabled || this.concludedTutorial)
			return;

		GameObject arenaCam = GameObject.FindGameObjectWithTag("DeathCameraPosition");
        // The death camera is placed at a fixed offset from the player. With the default offset
        // that is 3 left and 14 back.
        arenaCam.transform.position = Singleton<ServerManager>.instance.Player.transform.position + this.skipTutorialCameraOffset;

		this.EndTutorial();

        // Save player status.
        Singleton<UserManager>.instance.user.SkippedTutorial.Call();
		
		// Send event.
		GA.API.Design.NewEvent("Metrics:Retention:Tutorial:Skipped");
		
		// Creates account or goes to lobby.
		Singleton<TutorialInitialScreenController>.instance.CreateAccountOrGoToLobby();
	}

    // If player got up to the cube, change camera and stop moving the player.
    public void ConcludeTutorial()
    {
        GameObject arenaCam = GameObject.FindGameObjectWithTag("DeathCameraPosition");
        GameObject tutorialEndCam = GameObject.FindGameObjectWithTag("TutorialEndCameraPosition");
        arenaCam.transform.position = tutorialEndCam.transform.position;

        this.EndTutorial();

        // Update status, and add item callback to update tutorial reward item.
        Singleton<UserManager>.instance.user.CompletedTutorial.Call().OnTextResponse(TutorialReward.instance.SetItemTexture);
		
		// Send event.
		GA.API.Design.NewEvent("Metrics:Retention:Tutorial:Concluded");

        // Gives max xp to the player.
        this.UpdatePlayerXP(Singleton<ServerManager>.instance.Player);

        if (this.onTutorialComplete != null)
            this.onTutorialComplete();
    }

    // Updates the player's xp to max so it doesn't get higher.
    private void UpdatePlayerXP(GameObject player)
    {
        // The XP is raised to maxXpToEnterTutorial, the same threshold that gates entry. Players
        // already above it are left alone.
        float maxXP = TutorialFlow.instance.maxXpToEnterTutorial;

        // puts the player if it hasn't the maxXP
        if (Singleton<UserManager>.instance.user.xp < maxXP)
        {
            // SetXP is sent before the local gain, and that gain uses the user's current xp. For
            // example, with xp 200 and a max of 1000 the gain is 800.
            Singleton<UserManager>.instance.user.SetXP.Call(new object[] { maxXP });

            XPController userXP = player.GetComponentSafe<XPController>();
            userXP.GainXP(maxXP - Singleton<UserManager>.instance.user.xp, true);
        }
    }

    // Leave the room and destroy it if tutorial is finished.
    public void ExitTutorial()
    {
        PlayerInput.UnblockInput();
        // Networked objects are destroyed before leaving the room.
        PhotonNetwork.DestroyAll();
        PhotonNetwork.LeaveRoom();
    }

    // Immobilizes player, disabling some components and animations from it.
    private void ImmobilizePlayer(GameObject player)
    {
        Aim aimScript = player.GetComponentSafe<Aim>();
        aimScript.enabled = false;
        PlayerInput.BlockInput();

        HeadRotationController headScript = player.GetComponentSafe<HeadRotationController>();
        headScript.enabled = false;
    }

    // disables weapon rotation and weapon itself.
    private void DisableIK(GameObject playerBody)
    {
        playerBody.GetComponentInChildrenSafe<IK>().ikActive = false;
        playerBody.GetComponentInChildrenSafe<WeaponChooser>().gameObject.SetActive(false);
    }

    public void BlockPlayerJetpack()
    {
        Singleton<ServerManager>.instance.Player.GetComponentSafe<Jetpack>().enabled = false;
    }

    public void UnblockPlayerJetpack()
    {
        Singleton<ServerManager>.instance.Player.GetComponentSafe<Jetpack>().enabled = true;
    }

    public void BlockPlayerRadar()
    {
        Singleton<ServerManager>.instance.Player.GetComponentSafe<Radar>().enabled = false;
    }

    public void UnblockPlayerRadar()
    {
        Singleton<ServerManager>.instance.Player.GetComponentSafe<Radar>().enabled = true;
    }

    private void OnDestroy()
    {
        instance = null;
    }
	
}
