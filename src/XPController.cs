/*
 * Tracks experience for the local player. Kill and streak events add XP to the user, and the total
 * is submitted through SetXP every 10 seconds. At game end, time played is converted to XP and
 * saved, and a level-up is recorded as an analytics event. Each level spans 1000 XP.
 */
using UnityEngine;

public class XPController : BaseBehaviour {
	
	public float killXp;
    public float rivalKillXP;
    public float dominatingXP;
    public float[] multiKillXp;
	public float[] killingSpreeXp;
	public float xpPerSecondInGame;
	
	PlayerInfo playerInfo;
	XPToast toastManager;
	float secondsInGame;
	public float initialXp;
	/// <summary>
	/// Only the owning client submits XP, including when it leaves the room.
	/// </summary>
	bool shouldUpdate;
		
	void Start()
	{
		playerInfo = this.GetComponentSafe<PlayerInfo>();
				
		if(Singleton<UserManager>.instance.user != null)
		{
			initialXp = Singleton<UserManager>.instance.user.xp;
		}
		
		shouldUpdate = photonView.isMine;
				
		if(photonView.isMine)
		{
			InvokeRepeating("XPUpdateRoutine", 0f, 10f);
			Singleton<ServerManager>.instance.onGameEnded += OnGameEnd;
			
			// Level is floor(xp / 1000) + 1, e.g. 2500 XP gives level 3.
			playerInfo.currentLevel = Mathf.FloorToInt(initialXp / 1000) + 1;
		}
	}
	
	void PlayerInformationReceived()
	{
		initialXp = Singleton<UserManager>.instance.user.xp;
	}
	
	void XPUpdateRoutine()
	{
		if(Singleton<UserManager>.instance.user != null)
		{
			Singleton<UserManager>.instance.user.SetXP.Call (Singleton<UserManager>.instance.user.xp);
		}
	}
	
	void OnGameEnd()
	{
		CancelInvoke("XPUpdateRoutine");
		// Time played is awarded without a toast and saved immediately.
		GainXP(secondsInGame*xpPerSecondInGame, false);		
		XPUpdateRoutine();
		
		// Compares with the XP at start, so any level gained during the match is detected here.
		int oldLevel = Mathf.FloorToInt(initialXp / 1000) + 1;
		int newLevel = Mathf.FloorToInt(Singleton<UserManager>.instance.user.xp / 1000) + 1;
		
		if(newLevel > oldLevel)
		{			
			GA.API.Design.NewEvent("Metrics:Retention:UserLeveledUp:Level_" + newLevel.ToString ());
		}
	}
	
	void OnLeftRoom()
	{
		if(shouldUpdate)
		{
			XPUpdateRoutine();
		}		
	}
	
	void Update()
	{
		if(Singleton<ServerManager>.instance.CurrentGameState == ServerManager.GameState.playing)
		{
			// Time counts only while the game state is playing.
			secondsInGame += Time.deltaTime;
		}
	}
	
	void OnEnemyKill()
	{
		GainXP(killXp);
	}
	
	void OnEnemyShutdown(PlayerInfo player)
	{		
		OnKillStreakEvent(player.currentKillStreak);
	}
	
	void OnMultiKillEvent(int multiKillIndex)
	{	
		// An index past the end of the table reuses the last entry, e.g. index 5 with three
		// entries gives the third.
		int i = Mathf.Min(multiKillIndex, multiKillXp.Length-1);
		GainXP(multiKillXp[i]);
	}
	
	void OnKillStreakEvent(int killingSpreeIndex)
	{
		int i = Mathf.Min(killingSpreeIndex, killingSpreeXp.Length-1);
        GainXP(killingSpreeXp[i]);
	}

    void OnRivalKilled()
    {
        GainXP(rivalKillXP);
    }

    void OnEnemyDominated()
    {
        GainXP(dominatingXP);
    }

	public void GainXP(float amount, bool showInGame = true)
	{
		// Changes only the local total, which the next SetXP call submits.
		Singleton<UserManager>.instance.user.xp += amount;	
		
		if(showInGame)
		{
			ToastGUI.instance.DoXpToast(amount, null);
		}
	}
}
