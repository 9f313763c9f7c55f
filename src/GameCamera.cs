/*
 * Places the game camera. While inGame is true, LateUpdate sets it to FollowPlayerPosition, which
 * leans from the player toward the aim point, and any active shake is added on top. On a death,
 * KillCamTimedSync snapshots the view for DeathScreenshot, flies to the killer's showoff locator
 * and then to the scene's DeathCameraPosition, firing callbacks through CurrentState;
 * SetGameCameraSync brings the camera back to the player. setup must receive the player before
 * following works, and ServerManager's game-end event sends the camera to the death position.
 */
using UnityEngine;
using System.Collections;

public class GameCamera : BaseBehaviour {

    public delegate void CameraStateChange();
    public enum State
    {
        None,
        FollowingPlayer,
        FollowingKiller,
        OnDeathPosition
    }
    
    float shake = 0f;
    float shakeAmount = 0f;
    float decreaseFactor = 0f;
    Vector3 auxCameraShakePosition;
    Vector3 deltaPlayerAim;

    public Transform playerCam;
    public GameObject player;
    /// <summary>
    /// Writing this field directly skips the callbacks; only the CurrentState setter fires them.
    /// </summary>
    public State currentState;

    public Texture2D screenshotTexture;

    public static GameCamera instance;

    public CameraStateChange onAliveCamera;
    public CameraStateChange onKillerCamera;
    public CameraStateChange onDeathCamera;

    public float minExplosionShakeDistance = 5f;
    public float maxExplosionShakeDistance = 15f;

    public float zPosition = -70;

    public float followTime = 2;
    public float tweenInVelocity = 50;
    public float tweenOutTime = 1.5f;
    public float cameraCorrectionTime = 0.15f;

    public float maxDeltaX;
    public float maxDeltaY;

    public float deltaSpeedX;
    public float deltaSpeedY;

    public float cameraSpeed; // 0 - 1

    Aim aim;

    public State CurrentState
    {
        get { return currentState; }
        set
        {
            // Setting the same state again fires nothing, and State.None has no callback.
            if(currentState != value)
            {
                currentState = value;
                switch(currentState)
                {
                    case State.FollowingPlayer:
                        TriggerCallback(onAliveCamera);
                        break;
                    case State.FollowingKiller:
                        TriggerCallback(onKillerCamera);
                        break;
                    case State.OnDeathPosition:
                        TriggerCallback(onDeathCamera);
                        break;
                }
            }
        }
    }



    void Awake() {
        instance = this;
    }

    void Start() {
        // The snapshot size is fixed at 960x540 whatever the screen size, and TakeScreenshot reads
        // exactly that rectangle.
        screenshotTexture = new Texture2D(960, 540);
        screenshotRenderTexture = new RenderTexture(960, 540, 24);

        CurrentState = State.FollowingPlayer;
        GraphicalOptions.instance.UpdateQuality();

        ServerManager.instance.onGameEnded += SetLevelCamera;
    }

    void TriggerCallback(CameraStateChange callback)
    {
        if(callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// FollowPlayerPosition reads player and aim, and the kill cam and SetGameCameraSync need the
    /// Pivots/CameraLocator child found here.
    /// </summary>
    public void setup(GameObject player)
    {
        this.player = player;
        playerCam = player.transform.Find("Pivots/CameraLocator");
        aim = player.GetComponentSafe<Aim>();
    }

    public void KillCamTimed(GameObject killer)
    {
        StartCoroutine(KillCamTimedSync(killer));
    }

    IEnumerator KillCamTimedSync(GameObject killer)
    {
        yield return new WaitForSeconds(0.04f);

        TakeScreenshot();
        CurrentState = State.FollowingKiller;

        yield return new WaitForSeconds(0.8f);

        // Following stops only here, 0.84 s after the call; during the first two waits LateUpdate
        // still tracks the player.
        inGame = false;

        TweenPosition.Begin(gameObject, cameraCorrectionTime, playerCam.transform.position);
        yield return new WaitForSeconds(cameraCorrectionTime);
        
        var killerCam = killer.transform.Find("Pivots/ShowoffCameraLocator");

        // When the local player is the killer, the fly-in and follow are skipped and the camera
        // holds at CameraLocator for followTime.
        if(!killer.GetPhotonView().isMine) {
            var distance = Vector3.Distance(transform.position, killerCam.position);
            // The fly-in lasts distance divided by tweenInVelocity; 100 units at 50 gives a 2 s
            // tween before following starts.
            TweenTransform.Begin(this.gameObject, distance / tweenInVelocity, this.transform, killerCam).Play(true);
            yield return new WaitForSeconds(distance / tweenInVelocity);
            // Started by name so that StopCoroutine with the same string can end it after
            // followTime.
            StartCoroutine("FollowKillerPlayer", killerCam);
        }

        yield return new WaitForSeconds(followTime);
        StopCoroutine("FollowKillerPlayer");

        var deathCam = GameObject.FindGameObjectWithTag("DeathCameraPosition").transform;

        // During the tutorial the camera stays where it is, but the state still becomes
        // OnDeathPosition.
        if(!TutorialFlow.instance.IsPlayingTutorial)
        {
            TweenTransform.Begin(this.gameObject, tweenOutTime, this.transform, deathCam).Play(true);
        }
        CurrentState = State.OnDeathPosition;
        yield return new WaitForSeconds(tweenOutTime);
    }

    /// <summary>
    /// Renders the camera once into screenshotRenderTexture, then copies it into screenshotTexture
    /// with ReadPixels from the active render texture. If the copy throws, readScreenshotHasFailed
    /// makes DeathScreenshot return the render texture itself.
    /// </summary>
    void TakeScreenshot()
    {
        camera.targetTexture = screenshotRenderTexture;
        camera.RenderDontRestore();
        camera.targetTexture = null;
        RenderTexture.active = screenshotRenderTexture;

        try
        {
            screenshotTexture.ReadPixels(new Rect(0, 0, 960, 540), 0, 0);
            screenshotTexture.Apply();
        } 
        catch(System.Exception) 
        {
            readScreenshotHasFailed = true;
        }

        RenderTexture.active = null;
    }

    public RenderTexture screenshotRenderTexture;
    public bool readScreenshotHasFailed;

    public Texture DeathScreenshot
    {
        get
        {
            if(readScreenshotHasFailed)
            {
                return screenshotRenderTexture;
            }
            return screenshotTexture;
        }
    }

    /// <summary>
    /// Doesn't end by itself; the named StopCoroutine in KillCamTimedSync ends it.
    /// </summary>
    IEnumerator FollowKillerPlayer(Transform killer)
    {
        for(;;)
        {
            transform.position = killer.position;
            yield return null;
        }
    }

    /// <summary>
    /// False while the kill cam or level camera owns the transform; SetGameCameraSync sets it back
    /// after its correction tween.
    /// </summary>
    bool inGame = true;

    void LateUpdate() {
        if(inGame) {
            UpdateCameraPosition();
        }

        ShakeEffect();
    }

    public Vector2 deadZone = new Vector2(0, 0);

    /// <summary>
    /// Offsets from the player by the aim vector scaled by deltaSpeedX/Y, clamps to maxDeltaX/Y,
    /// then lerps from the player position by cameraSpeed. With player x 0, aim x 10, deltaSpeedX
    /// 0.5, maxDeltaX 3 and cameraSpeed 0.5, the offset is 5, clamped to 3, and lerped to 1.5.
    /// While the pointer is over UI, the previous deltaPlayerAim is reused.
    /// </summary>
    public Vector3 FollowPlayerPosition
    {
        get
        {
            if(!PlayerInput.IsHoveringUiElement)
            {
                deltaPlayerAim = (aim.mousePosition - player.transform.position);

                // Inside a deadZone-sized rectangle centred on the player, the offset is cut to
                // 90%.
                if(aim.mousePosition.x <= player.transform.position.x + deadZone.x * .5f && 
                    aim.mousePosition.y <= player.transform.position.y + deadZone.y * .5f &&
                    aim.mousePosition.x >= player.transform.position.x - deadZone.x * .5f && 
                    aim.mousePosition.y >= player.transform.position.y - deadZone.y * .5f)
                {
                    deltaPlayerAim *= .9f;
                }
            }

            Vector3 newPosition = new Vector3(0,0, zPosition);

            newPosition.x = player.transform.position.x + deltaPlayerAim.x * deltaSpeedX;
            newPosition.y = player.transform.position.y + deltaPlayerAim.y * deltaSpeedY;

            newPosition.x = Mathf.Clamp(newPosition.x, player.transform.position.x - maxDeltaX, player.transform.position.x + maxDeltaX);
            newPosition.y = Mathf.Clamp(newPosition.y, player.transform.position.y - maxDeltaY, player.transform.position.y + maxDeltaY);

            Vector3 playerCamPos = player.transform.position;
            playerCamPos.z = zPosition;

            return Vector3.Lerp(playerCamPos, newPosition, cameraSpeed);
        }
    }

    void UpdateCameraPosition() {
        if(player == null)
            return;
        
        transform.position = FollowPlayerPosition;
        auxCameraShakePosition = transform.position;
    }

    public void SetGameCamera() {
        StartCoroutine(SetGameCameraSync());
    }

    IEnumerator SetGameCameraSync() {
        CurrentState = State.FollowingPlayer;
        // Tweens back to the player's CameraLocator, then keeps retargeting a position tween to
        // the moving follow position for cameraCorrectionTime so the hand-off to LateUpdate lines
        // up.
        TweenTransform.Begin(gameObject, tweenOutTime, transform, playerCam);
        yield return new WaitForSeconds(tweenOutTime);
        var tween = TweenPosition.Begin(gameObject, cameraCorrectionTime, FollowPlayerPosition);
        float time = 0;

        while(time < cameraCorrectionTime) {
            tween.to = FollowPlayerPosition;
            yield return null;
            time += Time.deltaTime;
        }

        inGame = true;
    }

    public void SetZPositionSmoothly(float value, float speed) {
        StartCoroutine(SetZPositionSmoothlySync(value, speed));
    }

    IEnumerator SetZPositionSmoothlySync(float value, float speed) {
        // Each frame closes a share of the gap and snaps to value once within 2 units; from -70 to
        // -40 with speed 5 at 60 fps, about 8% of the gap closes per frame.
        while(Mathf.Abs(zPosition - value) > 2) {
            zPosition = Mathf.Lerp(zPosition, value, Time.deltaTime * speed);
            yield return null;
        }
        zPosition = value;
    }

    void SetLevelCamera()
    {
        inGame = false;
        var deathCam = GameObject.FindGameObjectWithTag("DeathCameraPosition").transform;

        TweenTransform.Begin(this.gameObject, tweenOutTime, this.transform, deathCam).Play(true);
    }

    /// <summary>
    /// shake starts at 1 and, like shakeAmount, drops by decreaseFactor per second, so
    /// decreaseFactor 2 ends the shake after 0.5 s. While following, UpdateCameraPosition resets
    /// the position each frame first, so the offsets don't build up.
    /// </summary>
    void ShakeEffect() {
        if (shake < 0)
            shake = 0;
        if (shake > 0)
        {
            transform.position = transform.position + Random.insideUnitSphere * shakeAmount;
            shake -= Time.deltaTime * decreaseFactor;
            shakeAmount -= Time.deltaTime * decreaseFactor;
            shakeAmount = Mathf.Clamp(shakeAmount, 0, 9999);
        }
        else
            shake = 0;
    }
    
    public void SetShake(CameraShakeProperties shakeProperties) {
        shake = 1f;
        shakeAmount = shakeProperties.shakeAmount;
        decreaseFactor = shakeProperties.decreaseFactor;
    }

    public void SetExplosiveShake(Vector3 pos, CameraShakeProperties shakeProperties) {
        if(player == null)
            return;

        float distance = Vector3.Distance(pos, player.transform.position);
        // Gives 1 at or inside minExplosionShakeDistance and 0 at or beyond
        // maxExplosionShakeDistance; with 5 and 15, an explosion 10 units away gets half the shake
        // amount.
        float harmPercentage = Mathf.InverseLerp(maxExplosionShakeDistance, minExplosionShakeDistance, distance);

        float sProperty = harmPercentage * shakeProperties.shakeAmount;

        SetShake(new CameraShakeProperties(sProperty, shakeProperties.decreaseFactor));
    }
}
