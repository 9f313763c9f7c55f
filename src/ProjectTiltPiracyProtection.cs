/*
 * In web player builds, checks that both the page URL and the player source URL start with an
 * allowed prefix, and sends the player to correctUrl otherwise. It also evaluates page script that
 * redirects when the player is inside a frame. The server is asked through CheckPiracy, and the
 * returned URL is opened when shouldRedirect is set. On error the request is retried every 3
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectTiltPiracyProtection : MonoBehaviour
{
	/// <summary>
	/// Static, so it keeps its value across level loads. Only Pong changes it.
	/// </summary>
	private static bool validated = false;

	private void Start()
	{
		ProjectTiltPiracyProtection.TestPiracy();

		Application.ExternalCall("HelloProjectTilt");

		CheckPiracyStatus();
		StartCoroutine( MustHaveValidated());
	}

	private void CheckPiracyStatus()
	{
		ApplicationModel.CheckPiracy.Call().OnJsonResponse((PiracyStatus status) => 
		{
			if (status.shouldRedirect)
			{
				Application.OpenURL( status.url );
				return;
			}
		}).OnError(() =>
		{
			Invoke("CheckPiracyStatus", 3f);
		});
	}

	private void OnLevelWasLoaded(int level)
	{
		StartCoroutine( MustHaveValidated() );
	}

	private IEnumerator MustHaveValidated()
	{
		// Five seconds after start, and after each level load, the player is redirected unless
		// validated has been set.
		yield return new WaitForSeconds( 5f );

		if (!validated)
		{
			GoToCorrectURL();
		}
	}

	public void Pong( string isInIframeString )
	{
		bool isInIframe;

		// A string that doesn't parse leaves validated unchanged. It becomes true only when the
		// string parses as false.
		if (bool.TryParse( isInIframeString, out isInIframe ))
		{
			validated = !isInIframe;
		}
	}

	public class PiracyStatus
	{
		public bool shouldRedirect;
		public string url;
	}

	public static string correctUrl = "http://www.game-site.example/";

	public static void GoToCorrectURL()
	{
		Application.OpenURL(correctUrl);
	}

	public static void TestPiracy()
	{
		if (!Application.isWebPlayer)
			return;

		if (!ValidURL(Application.absoluteURL))
		{
			GoToCorrectURL();
			return;
		}

		if (!ValidURL(Application.srcValue))
		{
			GoToCorrectURL();
			return;
		}

		string js = "try { if( window.frameElement ) document.location='#{URL}'; } catch( e ) { document.location='#{URL}'; }";
		js = js.Replace("#{URL}", correctUrl);
		Application.ExternalEval(js);
	}

	private static bool ValidURL(string URL)
	{
		return URL.StartsWith("https://s3.amazonaws.com/example-game-builds/");
	}
}
