/*
 * Groups serializable loading-screen information messages, each holding a localization-key title
 * and a progress value, one for each named step of the flow.
 */
using UnityEngine;
using System;

[Serializable]
public class FlowGUIInformationMessages
{
	public LoadingScreenUIInformationMessage facebookInit;
	public LoadingScreenUIInformationMessage facebookLogin;
	public LoadingScreenUIInformationMessage checkingDatabase;
	public LoadingScreenUIInformationMessage queryCheck;
	public LoadingScreenUIInformationMessage searchingFriendGame;
}
