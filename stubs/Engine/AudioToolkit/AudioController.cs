// Stand-in of the audio toolkit (AudioController, AudioObject, AudioItem, SingletonMonoBehaviour): nothing is played.
using System.Collections.Generic;
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;
	protected virtual void Awake() { instance = this as T; }
	public static T DoesInstanceExist() { return instance; }
}

public class AudioController : SingletonMonoBehaviour<AudioController>
{
	static readonly Dictionary<string, AudioItem> items = new Dictionary<string, AudioItem>();

	/// <summary>
	/// Returns null here, where the toolkit returns the AudioObject it starts, so callers get
	/// nothing to stop or query.
	/// </summary>
	public static AudioObject Play(string audioID) { return null; }
	public static AudioObject Play(string audioID, Transform parentObj) { return null; }
	public static AudioObject Play(string audioID, Vector3 worldPosition) { return null; }
	public static void Stop(string audioID) { }
	public static bool IsPlaying(string audioID) { return false; }
	public static void SetCategoryVolume(string name, float volume) { }
	public static AudioItem GetAudioItem(string audioID)
	{
		AudioItem item;
		if (!items.TryGetValue(audioID, out item)) items[audioID] = item = new AudioItem();
		return item;
	}
}

public class AudioItem { public float MinTimeBetweenPlayCalls; }

public class AudioObject : MonoBehaviour
{
	public bool IsPlaying() { return false; }
	public void Stop() { }
	public void Stop(float fadeOutLength) { }
}
