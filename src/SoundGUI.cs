/*
 * Stores the firing slider's value as the sound options' SFX volume.
 */
using UnityEngine;

public class SoundGUI : GUIWidget
{
    public void OnVolumeChange()
    {
        float newSFXVolume = UIProgressBar.current.value;
        Singleton<SoundOptions>.instance.SFXVolume = newSFXVolume;
    }
}
