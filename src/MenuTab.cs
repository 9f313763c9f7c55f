/*
 * Ties a UIToggle tab to a window: selecting the tab opens the window, and a window opened by
 * other means forces the tab on.
 */
using UnityEngine;

[RequireComponent (typeof (UIToggle))]
public class MenuTab : BaseBehaviour 
{
	public Window windowToOpen;
	public bool canBeNone;
	
	UIButton[] buttons;
	UIToggle toggle;
	
	// Use this for initialization
	void Start () 
	{
		buttons = GetComponents<UIButton>();
		toggle = GetComponent<UIToggle>();
		
		toggle.optionCanBeNone = canBeNone;
		
		// Runs on every toggle change, not just once, and is called once now to sync the starting
		// state.
		EventDelegate.Add(toggle.onChange, SetSelection, false);
		SetSelection();
	}
	
	void Update()
	{
		if(windowToOpen && !windowToOpen.IsClosed && !toggle.value)
			toggle.value = true;
	}
	
	public void SetSelection()
	{			
		foreach(UIButton b in buttons)
		{
			// Buttons stay disabled while the tab is selected, so the active tab can't be clicked
			// again.
			b.isEnabled = !toggle.value;
		}
		
		if(toggle.value && windowToOpen && windowToOpen.IsClosed)
				windowToOpen.OpenAtManagerLevel();
	}		
	
}
