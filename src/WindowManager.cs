/*
 * Owns a list of windows and keeps at most one current. On Start it registers itself with each
 * window and closes it, then opens index 0 if startOpen is set. Opening runs as a coroutine that
 * closes the current window, waits until IsClosed, and then opens the new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class WindowManager : BaseBehaviour {
	
	public List<Window> windows;
	public Window currentWindow;
	public bool startOpen = true;

	private void Start()
	{
		foreach (Window w in windows)
		{
			if (w != null)
			{
				w.manager = this;
				w.Close();
			}
		}

		if (startOpen)
		{
			OpenWindow(0);
		}
	}

	public void OpenWindow(int index)
	{
		if (index < windows.Count)
		{
			OpenWindow(windows[index]);
		}
		else
		{
			Debug.LogError("There's no window at index " + index);
		}
	}
	
	public T GetWindow<T>() where T : Window
	{
		// Matches the exact runtime type, so a subclass is not returned when its base type is
		// asked for; returns null if nothing matches.
		return (T)windows.FirstOrDefault(w => w != null && w.GetType() == typeof(T));
	}

	public void OpenWindow<T>() where T : Window
	{
		OpenWindow(typeof(T));
	}

	public void OpenWindow(Type t)
	{
		OpenWindow(windows.FirstOrDefault(w => w != null && w.GetType() == t));
	}

	public virtual void OpenWindow(Window w)
	{
		StartCoroutine(Open(w));
	}

	private IEnumerator Open(Window w)
	{
		if (currentWindow != null)
		{
			currentWindow.Close();		

			while (!currentWindow.IsClosed)
			{
				yield return null;
			}
		}

		// Set even when w is null, so opening a type that is not listed just closes the current
		// window.
		currentWindow = w;

		if (w != null)
		{
			w.Open();
		}
	}

	public virtual void CloseWindow()
	{
		if (currentWindow != null)
		{
			currentWindow.Close();
		}

		currentWindow = null;
	}
}
