/*
 * Static wrappers around UnityEngine.Input that gameplay reads in place of Input. BlockInput makes
 * every key, button and axis query return false or 0 until UnblockInput or a level load.
 * Mouse-button queries are also suppressed while a left click that began over a BlockPlayerMouse
 * UI element is held.
 */
using UnityEngine;

public class PlayerInput : BaseBehaviour
{
	/// <summary>
	/// Static, so one block affects all callers. Nothing counts nested calls, so a single
	/// UnblockInput clears any number of BlockInput calls.
	/// </summary>
	private static bool isBlocked = false;
	/// <summary>
	/// Captured when the left button goes down and kept until it is released, so a drag that starts
	/// on UI stays blocked after the pointer leaves it.
	/// </summary>
	private static bool blockInputByUI;
	
	public static bool IsHoveringUiElement
	{
		get
		{
			return (UICamera.hoveredObject != null && UICamera.hoveredObject.tag == "BlockPlayerMouse");
		}
	}

	public static void BlockInput()
	{
		isBlocked = true;
	}
	
	public static void UnblockInput()
	{
		isBlocked = false;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			blockInputByUI = IsHoveringUiElement;
		}
		if (Input.GetMouseButtonUp(0))
		{
			blockInputByUI = false;
		}
	}

	/// <summary>
	/// Clears any block on each level load so that a new scene never starts with frozen controls.
	/// </summary>
	void OnLevelWasLoaded(int loadedLevel)
	{
		UnblockInput();
	}
	
	public static bool GetKey(KeyCode key)
	{
		if (isBlocked)
		{
			return false;
		}

		return Input.GetKey(key);
	}
	
	public static bool GetKeyDown(KeyCode key)
	{
		if (isBlocked)
		{
			return false;
		}

		return Input.GetKeyDown(key);
	}
	
	public static bool GetKeyUp(KeyCode key)
	{
		if (isBlocked)
		{
			return false;
		}

		return Input.GetKeyUp(key);
	}
	
	public static bool GetButton(string button)
	{
		if (isBlocked)
		{
			return false;
		}

		return Input.GetButton(button);
	}
	
	public static bool GetButtonDown(string button)
	{
		if (isBlocked)
		{
			return false;
		}

		return Input.GetButtonDown(button);
	}
	
	public static bool GetButtonUp(string button)
	{
		if (isBlocked)
		{
			return false;
		}

		return Input.GetButtonUp(button);
	}
	
	public static float GetAxis(string axis)
	{
		if (isBlocked)
		{
			return 0;
		}

		return Input.GetAxis(axis);
	}

	public static float GetAxisRaw(string axis)
	{
		if (isBlocked)
		{
			return 0;
		}

		return Input.GetAxisRaw(axis);
	}

	/// <summary>
	/// Applies to every mouse button, although blockInputByUI follows only the left button.
	/// </summary>
	public static bool GetMouseButton(int button)
	{
		if (isBlocked || blockInputByUI)
		{
			return false;
		}
		
		return Input.GetMouseButton(button);
	}

	public static bool GetMouseButtonDown(int button)
	{
		if (isBlocked || blockInputByUI)
		{
			return false;
		}

		return Input.GetMouseButtonDown(button);
	}

	public static bool GetMouseButtonUp(int button)
	{
		if (isBlocked || blockInputByUI)
		{
			return false;
		}

		return Input.GetMouseButtonUp(button);
	}
}
