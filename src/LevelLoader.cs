/*
 * Starts level loads through PhotonController and tracks streamed levels. If the level can already
 * be loaded, LoadLevel starts it at once, or holds it when loadWhenFinished is false. Otherwise
 * Update polls stream progress into levelLoadingCompletion and starts the load once streaming
 * ends. LoadLastStreamedLevel starts a held load, or flags it to start when streaming finishes.
 */
using UnityEngine;

public class LevelLoader : BaseBehaviour {
	
	public static LevelLoader instance;
	[HideInInspector] public float levelLoadingCompletion;
	[HideInInspector] public string levelCurrentlyLoading;
	[HideInInspector] public bool isLoadingLevel;
	bool loadWhenFinished;
	AsyncOperation currentLevelAsyncOp;

	void Awake() {
		instance = this;
	}

	public void LoadLevel(string level, bool loadWhenFinished = true) {
		levelCurrentlyLoading = level;
		this.loadWhenFinished = loadWhenFinished;
		if (Application.CanStreamedLevelBeLoaded(level)) {
			if (loadWhenFinished) {
				PhotonController.LoadLevelAsync(level);
			}
			isLoadingLevel = false;
		} else {
			isLoadingLevel = true;
			levelLoadingCompletion = 0;
		}
	}

	public void LoadLastStreamedLevel() {
		if (currentLevelAsyncOp == null) {
			if (Application.CanStreamedLevelBeLoaded(levelCurrentlyLoading)) {
				currentLevelAsyncOp = PhotonController.LoadLevelAsync(levelCurrentlyLoading);
			} else {
				loadWhenFinished = true;
			}
		}
	}
		
	void Update() {
		if (isLoadingLevel) {
			levelLoadingCompletion = Application.GetStreamProgressForLevel(levelCurrentlyLoading);
			if (Application.CanStreamedLevelBeLoaded(levelCurrentlyLoading)) {
				isLoadingLevel = false;
				// The null check means a load already started by LoadLastStreamedLevel is not
				// started a second time.
				if (loadWhenFinished && currentLevelAsyncOp == null) {
					currentLevelAsyncOp = PhotonController.LoadLevelAsync(levelCurrentlyLoading);
				}
			}
		}
		if (currentLevelAsyncOp != null) {
			if (currentLevelAsyncOp.isDone) {
				// Clearing the finished operation lets LoadLastStreamedLevel start another load
				// later.
				currentLevelAsyncOp = null;
			}
		}
	}
}
