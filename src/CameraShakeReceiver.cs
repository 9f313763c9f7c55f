using UnityEngine;

/// <summary>
/// Attach script to camera to enable functionality to receive camera shake event.
/// </summary>
public class CameraShakeReceiver : BaseBehaviour {
	/// <summary>
	/// Takes no arguments and is not called here, so it fires only when invoked by name, for
	/// example through SendMessage.
	/// </summary>
	private void CameraShake () {
		CameraShakeProperties cameraShake = new CameraShakeProperties(
			0.02f, // magnitude
			5.0f); // roughness	
			
		Singleton<InterfaceShake>.instance.SetShake(cameraShake);				
	}
} // end CameraShakeReceiver
