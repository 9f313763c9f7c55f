/*
 * Groups the loading-screen error messages that can be set in the inspector, one serializable
 * message per failure case.
 */
using UnityEngine;
using System;

[Serializable]
public class FlowGUIErrorMessages
{
	public LoadingScreenUIErrorMessage facebookLoginFailed;
	public LoadingScreenUIErrorMessage friendsGameNotFound;
	public LoadingScreenUIErrorMessage friendsGameFull;
	public LoadingScreenUIErrorMessage duplicatedLogin;
}
