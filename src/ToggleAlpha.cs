/*
 * Fades a target object in and out with one alpha tween, tracking visibility in guiState. Hide
 * deactivates the object only when the reverse tween finishes. Show first removes that pending
 * deactivation, so an interrupted hide cannot switch the object off.
 */
using UnityEngine;

public class ToggleAlpha : GUIWidget 
{
	public TweenAlpha alphaTween;

	[HideInInspector] public bool guiState = false;

	public void Show()
	{
		guiState = true;
		EnableObject();
		EventDelegate.Remove(alphaTween.onFinished, DisableObject);
		alphaTween.PlayForward();
	}
	
	public void Hide()
	{
		guiState = false;
		EventDelegate.Add(alphaTween.onFinished, DisableObject, true);
		alphaTween.PlayReverse();
	}
	
	public void Toggle()
	{
		if(!guiState)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}
	
	public void Reset()
	{
		alphaTween.ResetToBeginning();
		guiState = false;
		DisableObject();
	}
	
	private void EnableObject()
	{
		alphaTween.gameObject.SetActive(true);
	}
	
	private void DisableObject()
	{
		alphaTween.gameObject.SetActive(false);
	}
}
