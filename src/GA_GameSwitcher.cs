/*
 * Switches the analytics keys to another game's keys and back, flushing queued events before each
 * change. It saves the active keys on the first switch and restores them when this object is
 * destroyed.
 */
using UnityEngine;

public class GA_GameSwitcher : Singleton<GA_GameSwitcher> {
	public string gameKey;
	public string secretKey;
	
	private string originalGameKey;
	private string originalSecretKey;
	private bool switched;

	public void SwitchToOtherGame () {
		// This guard keeps a repeated call from overwriting the saved original keys with the
		// switched ones.
		if (switched) return;

		// save original keys
		originalGameKey = GA.SettingsGA.GameKey;
		originalSecretKey = GA.SettingsGA.SecretKey;
		
		// Submitting here, before SetKeys, sends the queue while the previous keys are still set.
		GA_Queue.ForceSubmit();
		GA.SettingsGA.SetKeys(gameKey, secretKey);
		GA.SettingsGA.SetCustomUserID(SystemInfo.deviceUniqueIdentifier);
		Singleton<UserLocator>.instance.SendUserLocation(false);
		
		switched = true;
	}
	
	public void SwitchToOriginalGame () {
		if (!switched) return;
		
		GA_Queue.ForceSubmit();
		
		GA.SettingsGA.SetKeys(originalGameKey, originalSecretKey);
		Singleton<UserLocator>.instance.SendUserLocation(true);
		
		switched = false;
	}

	void OnDestroy () {
		SwitchToOriginalGame();
	}
}
