/*
 * At start, tints the player mesh material with the colour stored in the owning network player's
 * "color" custom property.
 */
using UnityEngine;

public class CustomizationColor : BaseBehaviour {

	public GameObject playerMesh;
	
	Color playerColor;

	public Color PlayerColor 
	{
		get {
			return playerColor;
		}
		set {
			playerColor = value;			
			playerMesh.renderer.material.color = value;
		}
	}
	
	// Use this for initialization
	void Start () {
		PlayerColor = ((int)photonView.owner.customProperties["color"]).fromInt();
	}
	
}
