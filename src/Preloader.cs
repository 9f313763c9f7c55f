/*
 * Holds inspector references to three settings assets and has no behaviour of its own.
 */
using UnityEngine;

public class Preloader : MonoBehaviour
{
	public ServerSettings photonSettings;
	public GA_Settings gameAnalyticsSettings;
	public FBSettings facebookSDKSettings;
}
