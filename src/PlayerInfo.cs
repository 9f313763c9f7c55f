/*
 * Holds one player's state. Health, kills, deaths and damage dealt are stored through
 * SecurityUtil.Encrypt and read back through Decrypt. Boolean properties start or stop effects
 * only when their value changes. PlayerSync streams most fields each serialize tick. The profile
 * arrives once through the buffered SetUser RPC, which then loads the player's customizations and
 * broadcasts OnCustomizationsLoaded.
 */
using UnityEngine;
using System.Collections;

public class PlayerInfo : BaseBehaviour {

	public bool isSpawning = false;
    public bool isInvencible = false;
    public bool isDead = false;
    public bool isJetpackOn = false;
    public bool isShooting = false;
    public bool isTyping = false;
    public bool isDamaged = false;
    public bool isInTunnel = false;
    public bool isKnockback = false;
    public bool isFeared = false;
    public bool autoRespawn = false;
    public bool hasDoubleDamage = false;

    /// <summary>
    /// The counter fields hold encoded values once Awake has run; read and write them only through
    /// their properties.
    /// </summary>
    [SerializeField]
    int currentKills;
    
    [SerializeField]
    int currentDeath;

    [SerializeField]
    int currentDamageDealt;
    
    public int currentKillStreak;

    public int ping;

    public int MaxHealth {
        get { return SecurityUtil.Decrypt(maxHealth); }
        set { maxHealth = SecurityUtil.Encrypt(value); }
    }
    public int CurrentHealth {
        get { return SecurityUtil.Decrypt(currentHealth); }
        set { currentHealth = SecurityUtil.Encrypt(value); }
    }
    public float CurrentHealthPercentage {
        // Float division gives a fraction, e.g. 50 of 100 is 0.5.
        get { return ((float) CurrentHealth / (float) MaxHealth); }
    }
    public int CurrentKills {
        get { return SecurityUtil.Decrypt(currentKills); }
        set { currentKills = SecurityUtil.Encrypt(value); }
    }
    public int CurrentDeaths {
        get { return SecurityUtil.Decrypt(currentDeath); }
        set { currentDeath = SecurityUtil.Encrypt(value); }
    }
    public int CurrentDamageDealt {
        get { return SecurityUtil.Decrypt(currentDamageDealt); }
        set { currentDamageDealt = SecurityUtil.Encrypt(value); }
    }

    public bool IsDead {
        get { return isDead; }
        set {
            // Effects run only on a change: death hides the body, turns the jetpack off and plays
            // the explosion; revival undoes this.
            if (value != isDead) {
                if (value) {
                    OnDeath();
                    PlayExplosionEffect();
                } else {
                    OnRevive();
                    StopExplosionEffect();
                }
            }
            isDead = value;
        }
    }

    public bool IsDamaged {
        get { return isDamaged; }
        set {

            // Each new hit restarts the 0.1-second timer, so the flag stays on until 0.1 seconds
            // after the latest hit.
            if (value) {
                StopCoroutine("DeactivateIsDamaged");
                StartCoroutine("DeactivateIsDamaged");
            }

            isDamaged = value;
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer pl) {

        // Sends the current death state only to the player who just joined.
        photonView.RPC("UpdateIsDeadInfo", pl, IsDead);
    }

    public bool IsInvencible {
        // Spawn protection also counts as invincibility, and the setter changes only isInvencible,
        // so it can't end spawn protection.
        get { return (isInvencible || isSpawning); }
        set { isInvencible = value; }
    }
    
    public bool IsSpawning {
        get { return isSpawning; }
        set {
            if (value != isSpawning) {
                if (value)
                    PlaySpawnEffect();
                else
                    StopSpawnEffect();
            }
           
            isSpawning = value;
        }
    }

    [RPC]
    void UpdateIsDeadInfo(bool isDead) {
        IsDead = isDead;
    }

    public bool IsJetpackOn {
        get { return isJetpackOn; }
        set {
            if (value != isJetpackOn) {
                if (value)
                    PlayJetpackEffect();
                else
                    StopJetpackEffect();
            }
            isJetpackOn = value;
        }
    }

    public bool IsTyping {
        get { return isTyping; }
        set {
            if (value != isTyping) {
                // Typing blocks player input while it is on and unblocks it when it turns off.
                if (value)
                    PlayerInput.BlockInput();
                else
                    PlayerInput.UnblockInput();
            }
            isTyping = value;
        }
    }

    public int currentLevel = 1;

    public bool IsFriend {
        get { return Singleton<FacebookManager>.instance.friends.Contains(playerFacebookId); }
    }

    public void SetKnockback(float time) {
        // Cancelling first makes repeated knockbacks extend it: hits at 0s and 0.2s with 0.3s each
        // end at 0.5s.
        CancelInvoke("CancelKnockback");

        isKnockback = true;

        Invoke("CancelKnockback", time);
    }

    void CancelKnockback() {
        isKnockback = false;
    }

    [HideInInspector]
	public UserModel user;

    [SerializeField]
    [HideInInspector]
    int maxHealth = 100;

    [SerializeField]
    [HideInInspector]
    int currentHealth = 100;
	
    public string playerName = string.Empty;
    public string playerFacebookId = string.Empty;
	
    public int playerRespawnTime = 5;
	
    public string jetpackStartSFX = "JetpackStart";
    public string jetpackLoopSFX = "JetpackLoop";
    public string jetpackStopSFX = "JetpackStop";
	
    public bool canRespawn = false;
    public int secondsToRespawn = 0;
	
    public ParticleSystem invencibilityFx;
    public ParticleSystem explosionFx;
    public ParticleSystem jetpackFx;
    public ParticleSystem healthRecoverFx;
	
    public Transform namePivotSelf;
    public Transform namePivotOthers;
    public Transform lowerPivot;
    public Transform typingFeedbackPivot;

    Jetpack jetpack;

    AudioObject jetpackAudioStart;
    AudioObject jetpackAudioLoop;

    void PlayerInformationReceived() {
		SetPlayerInformations();
	}

    void SetPlayerInformations() {
        playerName = Singleton<UserManager>.instance.user.name;
        playerFacebookId = Singleton<UserManager>.instance.user.linked_account.facebook;
        
        var userJson = JsonFx.Json.JsonWriter.Serialize(Singleton<UserManager>.instance.user);
        
        // Buffered, so players who join later also receive this profile.
        photonView.RPC("SetUser", PhotonTargets.AllBuffered, userJson);
    }

    void Awake() {
        // Only the owner publishes its profile, and only when FacebookManager and a user are
        // present.
        if (gameObject.GetPhotonView().isMine && Singleton<FacebookManager>.instance != null && Singleton<UserManager>.instance.user != null) {

            SetPlayerInformations();
        }

        // Re-stores the inspector values through the setters, so the backing fields hold values
        // written by Encrypt to match what the getters decode.
        CurrentHealth = currentHealth;
        MaxHealth = maxHealth;
        CurrentDamageDealt = 0;
        CurrentDeaths = 0;
        CurrentKills = 0;

        // ServerManager is told about the change here and again in OnDestroy.
        Singleton<ServerManager>.instance.OnPlayersChange();

        jetpack = this.GetComponentSafe<Jetpack>();

    }

    void OnDestroy() {

        if(Singleton<ServerManager>.instance != null)
            Singleton<ServerManager>.instance.OnPlayersChange();
    }

    [RPC]
    void SetUser(string objectJson) {

        user = JsonFx.Json.JsonReader.Deserialize<UserModel>(objectJson);

        // Only other players are added to the recently-met list.
        if (!photonView.isMine)
            Singleton<RecentlyMetController>.instance.Add(user);

        StartCoroutine(this.LoadCustomizations());
    }

    IEnumerator LoadCustomizations() {

        var customization = gameObject.GetComponentSafe<CustomizationController>();

        customization.LoadCustomizations(user);

        // Polls each frame; if customizationsToLoad never reaches 0, OnCustomizationsLoaded is
        // never sent.
        while (customization.customizationsToLoad != 0)
            yield return null;

        gameObject.BroadcastMessage("OnCustomizationsLoaded", SendMessageOptions.DontRequireReceiver);
    }

    void Update() {

        if (gameObject.GetPhotonView().isMine)
            ping = PhotonNetwork.GetPing();
    }

    void PlaySpawnEffect() {

        if (invencibilityFx) {
            // A stopped system is reset to its start before it plays again.
            if(invencibilityFx.isStopped)
                invencibilityFx.Simulate(0);
            invencibilityFx.enableEmission = true;
            invencibilityFx.Play();
        }
    }

    void StopSpawnEffect() {
        if (invencibilityFx) {
            invencibilityFx.Stop();
            invencibilityFx.enableEmission = false;
        }
    }

    void PlayExplosionEffect() {

        AudioController.Play("Death", transform.position);

        if (explosionFx) {
            explosionFx.Simulate(0);
            explosionFx.Play();
        }
    }

    void StopExplosionEffect() {
        if (explosionFx) {
            explosionFx.Stop();
        }
    }

    void PlayJetpackEffect() {
        jetpackAudioStart = AudioController.Play(jetpackStartSFX, transform);
        jetpackAudioLoop = AudioController.Play(jetpackLoopSFX, transform);

        if (jetpackFx) {
            jetpackFx.Simulate(0);
            jetpackFx.Play();
        }
    }

    void StopJetpackEffect() {

        // Both loops stop only if a start sound was created; the stop sound always plays.
        if (jetpackAudioStart) {
            jetpackAudioStart.Stop();
            jetpackAudioLoop.Stop();
        }

        AudioController.Play(jetpackStopSFX, transform);

        if (jetpackFx) {
            jetpackFx.Stop();
        }

    }

	/// <summary>
	/// Ranks more kills first, then fewer deaths, then more damage dealt. For equal kills, 2 deaths
	/// sorts ahead of 3.
	/// </summary>
	public static int CompareKDR(PlayerInfo p1, PlayerInfo p2) {

		if(p1.CurrentKills != p2.CurrentKills) {
			return p2.CurrentKills.CompareTo(p1.CurrentKills);
		}
		else if(p1.CurrentDeaths != p2.CurrentDeaths) {
			return p1.CurrentDeaths.CompareTo(p2.CurrentDeaths);
		}
		else {
			return p2.CurrentDamageDealt.CompareTo(p1.CurrentDamageDealt);
		}
	}

    void OnDeath() {

        DeathController death = GetComponentSafe<DeathController>();
        death.SetObjectVisibility(false);
        IsJetpackOn = false;
    }

    void OnRevive() {

        DeathController death = GetComponentSafe<DeathController>();
        death.SetObjectVisibility(true);
        // Calls the animation component's Start again to reset it on revival.
        GetComponentInChildren<AnimationParameters>().Start();
        
        // Only the owner refills jetpack fuel.
        if (gameObject.GetPhotonView().isMine)
            jetpack.fuel = jetpack.maxFuel;
    }

    /// <summary>
    /// Writes the field directly so the IsDamaged setter doesn't start this timer again.
    /// </summary>
    IEnumerator DeactivateIsDamaged() {
        yield return new WaitForSeconds(0.1f);
        isDamaged = false;
    }
}
