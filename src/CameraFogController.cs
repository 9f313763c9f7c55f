/*
 * Fades scene fog to zero when the game camera reports death or the game ends, and brings it back
 * to its starting density when the camera reports alive again. Each fade is a coroutine that runs
 * for the camera's tweenOutTime.
 */
using UnityEngine;
using System.Collections;

public class CameraFogController : BaseBehaviour {

	float fogDensityDefault;

	void Start () {
		fogDensityDefault = RenderSettings.fogDensity;
		GameCamera.instance.onDeathCamera += FadeFog;
		GameCamera.instance.onAliveCamera += ResetFog;
		Singleton<ServerManager>.instance.onGameEnded += FadeFog;

	}

	void FadeFog()
	{
		StartCoroutine (LerpFog(fogDensityDefault, 0, 0.5f));
	}

	void ResetFog()
    {
		StartCoroutine (LerpFog(0, fogDensityDefault, 2));
    }
	
	IEnumerator LerpFog(float from, float to, float exp)
	{
		float t = 0;
		float elapsedTime = 0;
        while (elapsedTime < GameCamera.instance.tweenOutTime)
        {
            elapsedTime += Time.deltaTime;
			t = Mathf.InverseLerp(0, GameCamera.instance.tweenOutTime, elapsedTime);
			// The exponent shapes the curve: halfway through, 0.5 gives about 0.71 of the change
			// (a fast start), while 2 gives only 0.25 (a slow start).
			t = Mathf.Pow(t, exp);
            RenderSettings.fogDensity = Mathf.Lerp(from, to, t);
            yield return null;
        }
	}
}
