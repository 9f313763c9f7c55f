using UnityEngine;

public class TutorialMessage : MonoBehaviour 
{
	public Transform centerAnchor;
	
	// Fix positions.
	private void Awake () 
	{
		// It is re-parented to the anchor in Awake so the position is fixed before the first
		// frame.
		this.transform.parent = this.centerAnchor;
	}

	// When the screen is closed, calls tutorial manager to exit.
	private void OnClosedTutorialMessage()
	{
		TutorialManager.instance.ExitTutorial();
	}

	public void Show()
	{
		foreach(Transform obj in this.transform)
			obj.gameObject.SetActive(true);
	}
	
}
