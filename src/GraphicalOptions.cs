/*
 * Stores the chosen graphics quality in PlayerPrefs and maps it to the camera's glow and bloom
 * effects. The CurrentQuality setter only acts on a change of value, and then it applies the
 * effects and saves the value.
 */
using UnityEngine;

public class GraphicalOptions : BaseBehaviour {
	/// <summary>
	/// Low starts at 1, so the values stored in PlayerPrefs are 1 to 3.
	/// </summary>
	public enum GraphicQuality { Low = 1, Medium, High }
	public static GraphicalOptions instance = null;
	private GraphicQuality currentQuality = GraphicQuality.High;
	
	public GraphicQuality CurrentQuality {
		get { return currentQuality; }
		set {
			if (value != currentQuality) {
				currentQuality = value;
				UpdateQuality();
				PlayerPrefs.SetInt("GraphicalQuality", (int)value);
			}
		}
	}
	
	public void UpdateQuality () {
		SetCameraEffects();
	}
	
	void Awake () {
		instance = this;
	}
	
	void Start () {
		// currentQuality already starts as High, so High (a stored 3, or no key at all) fails the
		// setter's change check. In that case SetCameraEffects is not called here and nothing is
		// written.
		if (PlayerPrefs.HasKey("GraphicalQuality")) {
			CurrentQuality = (GraphicQuality)PlayerPrefs.GetInt("GraphicalQuality");
		}
		else {
			CurrentQuality = GraphicQuality.High;
		}
	}
	
	void SetCameraEffects () {
		GameCamera camera = GameCamera.instance;
		// With no GameCamera the effects are left untouched, but the setter still saves the value.
		if (camera == null) return;
		
		Glow11.Glow11 glow11 = camera.GetComponentSafe<Glow11.Glow11>();
		Bloom bloom = camera.GetComponentSafe<Bloom>();
		
		switch (currentQuality) {
		case GraphicQuality.Low:
			glow11.enabled = false;
			bloom.enabled = false;
			break;
		case GraphicQuality.Medium:
			glow11.enabled = true;
			bloom.enabled = false;
			break;
		case GraphicQuality.High:
			glow11.enabled = true;
			bloom.enabled = true;
			break;
		}
	}
}
