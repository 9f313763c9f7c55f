/*
 * Survives scene loads and fetches the Localization CSV from a remote package at Awake. Once the
 * CSV is loaded, it notifies listeners and broadcasts OnLocalize so UI text refreshes.
 */
using UnityEngine;
using System;

public class LocalizationController : Singleton<LocalizationController> {

	public Action onLoadedLocalization;
	
	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(this);
		RemotePackageManager.Load("Localization").Get<TextAsset>(OnLoadedLocalization);
	}
	
	void OnLoadedLocalization(TextAsset t) {
		Localization.LoadCSV(t);
		if (onLoadedLocalization != null) {
			onLoadedLocalization();
		}
		UIRoot.Broadcast("OnLocalize");
	}
}
