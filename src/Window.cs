/*
 * Base window that shows and hides its GameObject and tracks state, so IsClosed is true right
 * after Close; WindowManager assigns manager at start.
 */
using UnityEngine;

public class Window : BaseBehaviour {

	[HideInInspector]public WindowManager manager;
	
	protected bool state = false;

	public virtual bool IsClosed
	{
		get
		{
			return !state;
		}
	}

	public void OpenAtManagerLevel()
	{
		if (manager != null)
		{
			manager.OpenWindow(this);
		}
	}

	public void CloseAtManagerLevel()
	{
		// Closes only when this window is the manager's current one, so it cannot close another
		// window.
		if (manager.currentWindow == this)
		{
			manager.CloseWindow();
		}
	}

	public virtual void Open()
	{
		state = true;
		gameObject.SetActive(true);
	}
	
	public virtual void Close()
	{
		gameObject.SetActive(false);
		state = false;
	}
}
