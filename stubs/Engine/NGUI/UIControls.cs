// Small working replacement of the NGUI widget library: controls (UIButton, UIButtonColor, UIButtonScale, UIInput, UIToggle, UIProgressBar, UISlider) that hold their values and run their EventDelegate lists.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only holds a state, whereas NGUI's UIButtonColor also tints its tween target on hover, press and
/// disable.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }
	public State state;
}

/// <summary>
/// Empty here, whereas NGUI's UIButtonScale scales its target on hover and press.
/// </summary>
public class UIButtonScale : MonoBehaviour { }

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool mEnabled = true;
	string mNormalSprite;

	/// <summary>
	/// Keeps a flag and sets state, whereas NGUI's UIButton reads and toggles its collider instead.
	/// </summary>
	public bool isEnabled
	{
		get => enabled && mEnabled;
		set { mEnabled = value; state = value ? State.Normal : State.Disabled; }
	}

	public string normalSprite
	{
		get => mNormalSprite ?? GetComponent<UISprite>()?.spriteName;
		set { mNormalSprite = value; var s = GetComponent<UISprite>(); if (s != null) s.spriteName = value; }
	}

	/// <summary>NGUI's click message: runs onClick while enabled, with UIButton.current set.</summary>
	protected void OnClick()
	{
		if (!isEnabled) return;
		var before = current;
		current = this;
		try { EventDelegate.Execute(onClick); } finally { current = before; }
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current, selection;
	public List<EventDelegate> onSubmit = new List<EventDelegate>(), onChange = new List<EventDelegate>();
	public UILabel label;
	string mValue = "";

	public string value
	{
		get => mValue;
		set
		{
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = value;
			Run(onChange);
		}
	}

	public string text { get => value; set => this.value = value; }

	public bool isSelected
	{
		get => selection == this;
		set
		{
			if (value) { selection = this; UICamera.selectedObject = gameObject; }
			else if (selection == this) { selection = null; UICamera.selectedObject = null; }
		}
	}

	public void RemoveFocus() { isSelected = false; }

	/// <summary>What pressing Enter does: runs onSubmit with UIInput.current set.</summary>
	public void Submit() { Run(onSubmit); }

	// A click selects the input; Enter submits the selected one.
	void OnClick() { isSelected = true; }
	void Update() { if (isSelected && Input.GetKeyDown(KeyCode.Return)) Submit(); }

	void Run(List<EventDelegate> list)
	{
		var before = current;
		current = this;
		try { EventDelegate.Execute(list); } finally { current = before; }
	}
}

public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;
	public int group;
	public bool startsActive, optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[System.NonSerialized] bool mIsActive, mStarted;

	/// <summary>Before Start it only records the starting state; in a group, it can't be switched off unless optionCanBeNone.</summary>
	public bool value
	{
		get => mStarted ? mIsActive : startsActive;
		set
		{
			if (mStarted) { if (group == 0 || value || optionCanBeNone) Set(value); return; }
			startsActive = value;
			if (value && group != 0) foreach (var t in list) if (t != this && t != null && t.group == group && !t.mStarted) t.startsActive = false;
		}
	}

	public static UIToggle GetActiveToggle(int group) => list.Find(t => t != null && t.group == group && t.value);

	protected void OnEnable() { list.Add(this); }
	protected void OnDisable() { list.Remove(this); }
	protected void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive);
	}

	protected void OnClick() { if (enabled) value = !value; }

	void Set(bool state)
	{
		if (mIsActive == state) return;
		if (group != 0 && state)
			foreach (var t in list.ToArray())
				if (t != this && t != null && t.group == group) { if (t.mStarted) t.Set(false); else t.startsActive = false; }
		mIsActive = state;
		var before = current;
		current = this;
		try { EventDelegate.Execute(onChange); } finally { current = before; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get => mValue;
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			var before = current;
			current = this;
			try { EventDelegate.Execute(onChange); } finally { current = before; }
		}
	}
}

/// <summary>
/// Empty here, with no dragging or thumb, unlike NGUI's UISlider.
/// </summary>
public class UISlider : UIProgressBar { }
