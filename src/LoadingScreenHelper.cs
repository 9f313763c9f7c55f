/*
 * Loads the loading scene additively from a temporary component added to a given GameObject. Once
 * the scene is in, it runs the caller's first callback and hooks the second to the loading
 * screen's animation-finished event. The static entry point adds the component, and the coroutine
 * removes it when done.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreenHelper : MonoBehaviour
{
	public static void CallLoadingScreen(GameObject go, System.Action functionToCallOnWindowInstantiate, System.Action functionToCallOnAnimationEnd)
	{
        LoadingScreenHelper helper = go.AddComponent<LoadingScreenHelper>();
		helper.CallLoadingScreen(functionToCallOnWindowInstantiate, functionToCallOnAnimationEnd);
	}

	private void CallLoadingScreen(System.Action functionToCallOnWindowInstantiate, System.Action functionToCallOnAnimationEnd)
	{
		StartCoroutine(AddLoadingScreen(functionToCallOnWindowInstantiate, functionToCallOnAnimationEnd));
	}

	private IEnumerator AddLoadingScreen(System.Action functionToCallOnWindowInstantiate, System.Action functionToCallOnAnimationEnd)
	{
		yield return Application.LoadLevelAdditiveAsync("LoadingScene");

        if (functionToCallOnWindowInstantiate != null)
        {
			functionToCallOnWindowInstantiate();
        }

		// Subscribes only after the additive load has completed, so the subscription happens after
		// the first callback has run.
		Singleton<LoadingScreenUI>.instance.onLoadingAnimationFinished += functionToCallOnAnimationEnd;

		// Removes only this helper component, not the GameObject it was added to.
		Destroy(this);
	}
}
