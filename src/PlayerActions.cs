/*
 * Runs a player's damage, death, kill credit and respawn over Photon. Lethal damage sends SetDead
 * to all clients. The owning client then credits the killer, shows the kill cam and starts
 * DoRespawn, which marks the player dead, broadcasts Death and counts down to canRespawn. Update
 * then polls CheckClickToRespawn, which starts RespawnOnClick on a click or auto-respawn. That
 * coroutine waits for a spawn point, moves the player on every client, grants timed
 * invulnerability and shows the body again.
 */
using UnityEngine;
using System.Collections;

public class PlayerActions : BaseBehaviour {

    public GameObject playerBody;
    public CameraShakeProperties deathShakeProperties;
    public ParticleSystem cameraSpawnFx;
	
    public delegate void OnPlayerDeath(GameObject player);
    public OnPlayerDeath onPlayerDeath;
	
    public float cameraDeathVelocity = 1f;
    public float cameraDelayDeathTime = 0.5f;
	public float cameraDeathFov = 20;
	public float cameraDeathTime = 3;
	public float knockbackTime = 0.3f;
  
    public float spawnDelay = 1f;
	
    PlayerInfo playerInfo;
    InstantiatePlayer instantiatePlayer;
    /// <summary>
    /// Set while RespawnOnClick runs so repeated clicks don't start it twice.
    /// </summary>
    bool waintingForSpawnPoint = false;
    GameObject weapons;
    GameObject serverManager;
    GameObject levelBase;
    PhotonView respawnPhotonView;
	
    void Awake() {
        playerInfo = this.GetComponentSafe<PlayerInfo>();
        instantiatePlayer = GameObject.FindGameObjectWithTag("Spawn").GetComponentSafe<InstantiatePlayer>();
        weapons = transform.Find("PlayerBody/Weapons").gameObject;
        levelBase = GameObject.Find("LevelBase");
        serverManager = Singleton<ServerManager>.instance.gameObject;
        respawnPhotonView = transform.Find("RespawnController").gameObject.GetComponentSafe<PhotonView>();
    }

    void Update() {

        // Debug shortcuts, gated by EnableCheats.useCheats, work only on the owning client.
        // Shift+0 grants a kill; Shift+Delete kills the player with its own view ID, which takes
        // the suicide path in SetDead.
        if (gameObject.GetPhotonView().isMine) {
            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha0) && EnableCheats.useCheats) IncrementKills();
            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Delete) && EnableCheats.useCheats) SetDead(true, photonView.viewID);
        }
        CheckClickToRespawn();
    }

    /// <summary>
    /// Hazard damage doesn't go through SetDead: on reaching zero health it counts the death,
    /// starts the respawn countdown and announces a suicide to everyone.
    /// </summary>
    public void ApplyEnvironmentalDamage(int damage, bool ignoreInvencibility = false) {

        // ignoreInvencibility lets a hazard hurt a player even while spawn protection or
        // invincibility is on.
        if (!ignoreInvencibility && playerInfo.IsInvencible)
            return;

        playerInfo.CurrentHealth -= damage;

        // The IsDead check keeps a second lethal hit from counting another death. DoRespawn is
        // what sets IsDead.
        if (playerInfo.CurrentHealth <= 0 && !playerInfo.IsDead) {
            playerInfo.CurrentHealth = 0;
            playerInfo.CurrentDeaths++;

            StartCoroutine("DoRespawn");
            serverManager.GetPhotonView().RPC("ShowSuicide", PhotonTargets.All, playerInfo.playerName);
        }
    }

    [RPC]
    public void ApplyDamage(int damage, int bulletOwnerId, Vector3 direction, string weapon) {

        // An invincible player takes no damage, but the owner still sees a zero-damage indicator.
        if (playerInfo.IsInvencible) {

            if (gameObject.GetPhotonView().isMine)
                EffectsManager.instance.InstantiateSelfDamage(transform.position, 0);
            return;
        }
        AudioController.Play("HitTaken", transform);

        playerInfo.IsDamaged = true;
        playerInfo.CurrentHealth -= damage;

        if (gameObject.GetPhotonView().isMine)
            EffectsManager.instance.InstantiateSelfDamage(transform.position, damage);

        // Death is sent to every client with killDamage 0. SetDead's isDead guard ignores any
        // repeated calls.
        if (playerInfo.CurrentHealth <= 0)
            gameObject.GetPhotonView().RPC("SetDead", PhotonTargets.All, true, bulletOwnerId, weapon, 0);
    }
	
    void DropWeapon() {

        // Only the owner spawns the pickup, so a weapon is dropped once even though SetDead runs
        // on every client.
        if (!photonView.isMine)
            return;
	    
        var weaponChooser = this.GetComponentInChildrenSafe<WeaponChooser>(true);
	    
        // Slot 0 is never dropped.
        if (weaponChooser.SelectedWeapon == 0)
            return;
	    
        var instantiated = PhotonNetwork.Instantiate("WeaponDropPickup", transform.position, Quaternion.identity, 0);
	    
        int bulletCount = weaponChooser.CurrentWeaponScript.CurrentAmmo;
	    
        // The pickup is told the weapon's name and its remaining ammo on all clients.
        instantiated.GetPhotonView().RPC("SetPickupWeapon", PhotonTargets.All, weaponChooser.CurrentWeaponScript.name, bulletCount);
    }
	
    /// <summary>
    /// Runs on every client. All clients play the shake and update the victim's death state and
    /// counters. Kill credit, the kill cam and the respawn start run only on the victim's own
    /// client. The killer's own client resets the rival state and checks for a shutdown.
    /// </summary>
    [RPC]
    void SetDead(bool active, int bulletOwnerId, string weapon = "", int killDamage = 0) {

        if (playerInfo.isDead)
            return;
	    
        GameCamera.instance.SetExplosiveShake(transform.position, deathShakeProperties);
	    
        DropWeapon();
        
        playerInfo.IsDead = active;
		playerInfo.CurrentHealth = 0;
		playerInfo.CurrentDeaths++;

        var bulletOwner = PhotonView.Find(bulletOwnerId);
        
        if (gameObject.GetPhotonView().isMine) {

            MetricsHeatMap(bulletOwner.transform.position, playerInfo.transform.position);
            
			// A kill counts only when the shooter is another view that has a PlayerInfo.
			// Everything else, including self-kills, is shown as a suicide.
			if (bulletOwner != gameObject.GetPhotonView() && bulletOwner.GetComponent<PlayerInfo>()) {
				
		        Singleton<ServerManager>.instance.gameObject.GetPhotonView().RPC("ShowKill", PhotonTargets.All, bulletOwner.viewID, photonView.viewID, weapon);
				
				Singleton<ServerManager>.instance.RegisterKill(bulletOwnerId, photonView.viewID);
				
				var weaponChooser = bulletOwner.gameObject.GetComponentInChildrenSafe<WeaponChooser>(true);
				var weaponType = (int) weaponChooser.CurrentWeaponScript.weaponType;
				
				// OnKill goes only to the killer's owner, who records the mission event and raises
				// its own kills and streak.
				bulletOwner.RPC("OnKill", bulletOwner.owner, weaponType);
			}  
			else {
                serverManager.GetPhotonView().RPC("ShowSuicide", PhotonTargets.All, playerInfo.playerName);
			}

            if (killDamage != 0)
                EffectsManager.instance.InstantiateSelfDamage(transform.position, killDamage);

            if (photonView.isMine && photonView.viewID != bulletOwnerId)
                bulletOwner.gameObject.SendMessage("IncreaseRival");

            if (onPlayerDeath != null)
                onPlayerDeath(bulletOwner.gameObject);

            GameCamera.instance.KillCamTimed(bulletOwner.gameObject);

            GameCamera.instance.rootGameObject.BroadcastMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
            StartCoroutine("DoRespawn");
        }
		
        // Runs on the killer's client when it isn't also the victim. A shutdown fires when the
        // victim's streak exceeded ShutDown.shutDownAmmount.
        if (bulletOwner.isMine && !photonView.isMine) {
			
            SendMessage("ResetRival");
			
            if (playerInfo.currentKillStreak > GetComponentSafe<ShutDown>().shutDownAmmount)
                bulletOwner.gameObject.BroadcastMessage("OnEnemyShutdown", playerInfo);
        }
        gameObject.BroadcastMessage("DeathItem", SendMessageOptions.DontRequireReceiver);
    }

    [RPC]
    void ApplyExplosionForce(Vector3 dir, float explosionForce) {

        playerInfo.SetKnockback(knockbackTime);

        // Impulse along the normalized direction at three quarters of explosionForce. Knockback
        // first flags the player for knockbackTime.
        transform.root.gameObject.rigidbody.AddForce(dir.normalized * explosionForce * 0.75f, ForceMode.Impulse);
    }

    void MetricsHeatMap(Vector3 killerPos, Vector3 killedPos) {

        GA.API.Design.NewEvent("HeatMap:Kill", HeatMapPosition(killerPos));
        GA.API.Design.NewEvent("HeatMap:Death", HeatMapPosition(killedPos));
    }
    
    /// <summary>
    /// Receives the buffered Revive sent from RespawnOnClick, so clients that join later also see
    /// this player alive.
    /// </summary>
    void Revive() {

        playerInfo.IsDead = false;
    }

    [RPC]
    void ResetStatus() {

        // Zeroes the score and puts the player through the full respawn countdown.
        playerInfo.CurrentKills = 0;
        playerInfo.CurrentDeaths = 0;
	    
	    StartCoroutine("DoRespawn");
    }

    void IncrementKills() {

        playerInfo.CurrentKills++;
        playerInfo.currentKillStreak ++;
        // Lets components such as KillStreakController and MultiKillController react after the
        // streak is already incremented.
        gameObject.SendMessage("OnEnemyKill");

        AudioController.Play("KillSound", transform);
    }

    [RPC]
    void OnKill(int weaponUsed) {

        MissionManager.instance.PlayerKillEvent((GenericWeapon.WeaponType)weaponUsed);

        IncrementKills();
    }

    [RPC]
    void ShootSomebody() {

        CrosshairGUI.instance.currentCrosshair.HitFeedback();
    }

    [RPC]
    public void IncreaseHealth(int health) {

        if (gameObject.GetPhotonView().isMine) {
            
            playerInfo.CurrentHealth += health;
           
            // Health is capped at 100, whatever MaxHealth is set to.
            if (playerInfo.CurrentHealth > 100)
                playerInfo.CurrentHealth = 100;

            playerInfo.healthRecoverFx.Simulate(0);
            playerInfo.healthRecoverFx.Play();
        }
    }

    void SetObjectVisibility(bool visible) {

        playerBody.SetActive(visible);
        weapons.SetActive(visible);
        // Gravity is turned off while the body is hidden, so the dead player doesn't fall.
        playerBody.transform.root.rigidbody.useGravity = visible;
    }
	
    /// <summary>
    /// Started by name so StopRespawnCoroutine can stop it. With playerRespawnTime 5,
    /// secondsToRespawn shows the ceiling of the time left: 5 at 4.7s, 1 at 0.2s, and 0 once the
    /// loop ends.
    /// </summary>
    IEnumerator DoRespawn() {

        playerInfo.IsDead = true;

        // The Death broadcast reaches this class's Death method, which hides the body and clears
        // the streak, and any other component on the object or its children that defines Death.
        gameObject.BroadcastMessage("Death", SendMessageOptions.DontRequireReceiver);

        float time = playerInfo.playerRespawnTime;

        playerInfo.secondsToRespawn = playerInfo.playerRespawnTime;

        while (time > 0) {

            yield return null;
            time -= Time.deltaTime;
            playerInfo.secondsToRespawn = Mathf.CeilToInt(time);
        }
        playerInfo.canRespawn = true;
    }

    IEnumerator RespawnOnClick() {

        waintingForSpawnPoint = true;
	    
        instantiatePlayer.RequestSpawnPoint();
	    
        // Polls once per frame until InstantiatePlayer reports a chosen spawn point.
        while(!instantiatePlayer.hasSpawnPoint)
            yield return new WaitForEndOfFrame();
	    
        cameraSpawnFx.transform.position = instantiatePlayer.choosenSpawnPoint;
		cameraSpawnFx.Simulate(0);
        cameraSpawnFx.Play();
	    
        yield return new WaitForSeconds(spawnDelay);
	    
        playerInfo.canRespawn = false;
	    
        // The spawn position is sent compressed to an int and unpacked in MoveToPosition on every
        // client.
        photonView.RPC("MoveToPosition", PhotonTargets.All, Compressor.CompressPosition(instantiatePlayer.choosenSpawnPoint));
        SetGameCamera();

        playerInfo.CurrentHealth = playerInfo.MaxHealth * playerInfo.MaxHealth;
	    
        yield return new WaitForSeconds(0.2f);
	    
        // IsSpawning stays on for 2 seconds, and IsInvencible reports true while it lasts.
        StartCoroutine("SetInvencibility", 2);
        SetObjectVisibility(true);
        
        playerInfo.IsDead = false;

        gameObject.BroadcastMessage("Respawn", SendMessageOptions.DontRequireReceiver);

		// Clears this view's buffered RPCs first, so the buffer holds only the latest Revive for
		// players who join later.
		PhotonNetwork.RemoveRPCs(respawnPhotonView);
		respawnPhotonView.RPC("Revive", PhotonTargets.AllBuffered);

        AudioController.Play("PlayerSpawn", transform);
        
        // Health ends at MaxHealth once the sequence completes.
        playerInfo.CurrentHealth = playerInfo.MaxHealth;
        waintingForSpawnPoint = false;
    }

    void Respawn() {
        GameCamera.instance.rootGameObject.BroadcastMessage("OnRespawn", SendMessageOptions.DontRequireReceiver);
    }

    IEnumerator SetInvencibility(int seconds) {

        playerInfo.IsSpawning = true;
        yield return new WaitForSeconds(seconds);
        playerInfo.IsSpawning = false;
    }

    void CheckClickToRespawn() {

        // Respawning needs the countdown finished, and then either a left click or autoRespawn.
        if (playerInfo.canRespawn && (PlayerInput.GetMouseButton(0) || playerInfo.autoRespawn)) {
            if(!waintingForSpawnPoint)
                StartCoroutine("RespawnOnClick");
        }
    }

    /// <summary>
    /// Reached through the Death broadcast. The streak clears 0.3 seconds after the body is hidden
    /// and the team balance check runs.
    /// </summary>
    IEnumerator Death() {

        SetObjectVisibility(false);

        if (Singleton<ServerManager>.instance.gameMode != null)
            Singleton<ServerManager>.instance.gameMode.BalanceTeam(this.GetComponentSafe<TeamController>());

        yield return new WaitForSeconds(0.3f);
        playerInfo.currentKillStreak = 0;
    }

    void StopRespawnCoroutine() {
        // Stopping by name works only because both coroutines are started by name.
        StopCoroutine("DoRespawn");
        StopCoroutine("RespawnOnClick");
    }

    void SetGameCamera() {
        GameCamera.instance.SetGameCamera();
    }

    [RPC]
    IEnumerator DestroyRPC(int photonId) {

        // The view ID is released 1.5 seconds after the call.
        yield return new WaitForSeconds(1.5f);
        PhotonNetwork.UnAllocateViewID(photonId);
    }

    Vector3 HeatMapPosition(Vector3 pos) {

        // Snaps each axis to the nearest multiple of 10: 23 becomes 20, -17 becomes -20, and 25
        // becomes 20 because RoundToInt rounds halves to even.
        return new Vector3(10 * Mathf.RoundToInt(pos.x / 10), 10 * Mathf.RoundToInt(pos.y / 10), 10 * Mathf.RoundToInt(pos.z / 10));
    }

	[RPC]
    public void MoveToPosition(int position) {
        
		rigidbody.position = Compressor.DecompressPosition(position);
		// OnTeleport is sent to components on this object after the rigidbody jumps, if any handle
		// it.
		SendMessage("OnTeleport", SendMessageOptions.DontRequireReceiver);
    }
}
