/*
 * Sound settings. The SFX and BGM volumes are stored in PlayerPrefs, default to 1 when unset, and
 * are pushed to AudioController categories when one exists. Sound counts as on whenever the SFX
 * volume is above 0. Muting remembers the last non-zero volume so that unmuting restores it. Start
 * instantiates the audio controller package under the parent.
 */
using UnityEngine;

public class SoundOptions : Singleton<SoundOptions> {
	[PackageSelector]
	public string audioControllerPackage;
	
	private bool soundEnabled = true;
	private float previousVolume = 1f;
	
	public float SFXVolume {
		get {
			if (PlayerPrefs.HasKey("SFXVolume")){
				return PlayerPrefs.GetFloat("SFXVolume");	
			}
			else {
				return 1f;
			}
		}
		
		set {
			PlayerPrefs.SetFloat("SFXVolume", value);
			// The value is saved even when no AudioController exists yet, and the getter reads it
			// back later.
			SetSFXVolume(value);
		}
	}
	
	public float BGMVolume {
		get {
			if (PlayerPrefs.HasKey("BGMVolume")){
				return PlayerPrefs.GetFloat("BGMVolume");	
			}
			else {
				return 1f;
			}
		}
		
		set {
			PlayerPrefs.SetFloat("BGMVolume", value);
			SetBGMVolume(value);
		}
	}
	
	public bool SoundEnabled {
		get {
			// This reads the stored SFX volume rather than the soundEnabled field.
			if (SFXVolume > 0) {
				return true;
			}
			else {
				return false;
			}
		}
		
		set {
			soundEnabled = value;
			if (soundEnabled) {
				// For example, 0.6 is muted to 0 and then restored to 0.6. If nothing was muted
				// first, it restores to 1.
				SFXVolume = previousVolume;
			}
			else {
				// A second mute while already at 0 keeps the remembered volume.
				if (SFXVolume > 0f) {
					previousVolume = SFXVolume;
				}
				SFXVolume = 0f;
			}
		}
	}
	
	void Start () {
		RemotePackageManager.Load(audioControllerPackage).GetAndInstantiate(transform.parent);
	}
	
	public void ToggleSound () {
		SoundEnabled = !SoundEnabled;
	}
	
	void SetBGMVolume (float vol) {
		// The setting is skipped when no AudioController instance exists.
		if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist() != null) {
			AudioController.SetCategoryVolume("BGM", vol);
		}
	}
	
	void SetSFXVolume (float vol) {
		if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist() != null) {
			AudioController.SetCategoryVolume("SFX", vol);
			// The announcer category follows the SFX volume.
			AudioController.SetCategoryVolume("Announcer", vol);
		}
	}
}
