// Small working replacement of the NGUI widget library: UITweener and its tweens (alpha, color, width, height, position, rotation, scale, transform) run on the engine's frame clock.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;
	public Method method;
	public Style style;
	public float delay, duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[System.NonSerialized] bool mStarted;
	[System.NonSerialized] float mStartTime, mFactor, mAmountPerDelta = 1000f, mDuration;

	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration) { mDuration = duration; mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta); }
			return mAmountPerDelta;
		}
	}

	/// <summary>One frame: after the delay, moves the factor by deltaTime/duration; a Once tween that reaches its end applies the end value, disables itself and runs onFinished.</summary>
	protected void Update()
	{
		// Always uses scaled game time, while NGUI's tweens ignore the time scale by default
		// (ignoreTimeScale).
		float delta = Time.deltaTime, time = Time.time;
		if (!mStarted) { mStarted = true; mStartTime = time + delay; }
		if (time < mStartTime) return;
		mFactor += amountPerDelta * delta;
		if (style == Style.Loop) { if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor); }
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			var before = current;
			current = this;
			var run = onFinished;
			onFinished = new List<EventDelegate>();
			try { EventDelegate.Execute(run); }
			finally
			{
				foreach (var d in run) if (d != null && !onFinished.Contains(d)) onFinished.Add(d);
				current = before;
			}
		}
		else Sample(mFactor, false);
	}

	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		const float pi2 = Mathf.PI * 2f;
		switch (method)
		{
			case Method.EaseIn: val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val)); break;
			case Method.EaseOut: val = Mathf.Sin(0.5f * Mathf.PI * val); break;
			case Method.EaseInOut: val = val - Mathf.Sin(val * pi2) / pi2; break;
			case Method.BounceIn: val = Bounce(val); break;
			case Method.BounceOut: val = 1f - Bounce(1f - val); break;
		}
		// No animation curve is applied to the eased value here, unlike NGUI, which also evaluates
		// its animationCurve.
		OnUpdate(val, isFinished);
	}

	static float Bounce(float v)
	{
		if (v < 1f / 2.75f) return 7.5625f * v * v;
		if (v < 2f / 2.75f) { v -= 1.5f / 2.75f; return 7.5625f * v * v + 0.75f; }
		if (v < 2.5f / 2.75f) { v -= 2.25f / 2.75f; return 7.5625f * v * v + 0.9375f; }
		v -= 2.625f / 2.75f; return 7.5625f * v * v + 0.984375f;
	}

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta) * (forward ? 1f : -1f);
		if (!enabled) { enabled = true; mStarted = false; }
	}
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void SetCurrentValueToStart() { OnUpdate(0f, false); }
	public void SetCurrentValueToEnd() { OnUpdate(1f, false); }

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		var comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	/// <summary>Begin's end: a tween of no duration reaches its end at once.</summary>
	protected static T Finish<T>(T comp, float duration) where T : UITweener
	{
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	float mAlpha = 1f;

	public float value
	{
		get { var w = GetComponent<UIWidget>(); if (w != null) return w.alpha; var p = GetComponent<UIPanel>(); return p != null ? p.alpha : mAlpha; }
		set { mAlpha = value; var w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; var p = GetComponent<UIPanel>(); if (p != null) p.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		var comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		return Finish(comp, duration);
	}
}

/// <summary>
/// There is no Begin helper here, unlike NGUI's TweenColor, and the same holds for TweenWidth,
/// TweenHeight and TweenScale.
/// </summary>
public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;
	Color mColor = Color.white;

	public Color value
	{
		get { var w = GetComponent<UIWidget>(); return w != null ? w.color : mColor; }
		set { mColor = value; var w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }
}

public class TweenWidth : UITweener
{
	public int from = 100, to = 100;
	protected override void OnUpdate(float factor, bool isFinished)
	{
		var w = GetComponent<UIWidget>();
		if (w != null) w.width = Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}
}

public class TweenHeight : UITweener
{
	public int from = 100, to = 100;
	protected override void OnUpdate(float factor, bool isFinished)
	{
		var w = GetComponent<UIWidget>();
		if (w != null) w.height = Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	public Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		var comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		return Finish(comp, duration);
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		var comp = Begin<TweenRotation>(go, duration);
		comp.from = go.transform.localRotation.eulerAngles;
		comp.to = rot.eulerAngles;
		return Finish(comp, duration);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }
}

public class TweenTransform : UITweener
{
	public Transform from, to;
	[System.NonSerialized] bool mCaptured;
	Vector3 mPos, mScale;
	Quaternion mRot;

	/// <summary>From `from` (or where the object stood) to `to`: position, rotation and scale.</summary>
	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		var t = transform;
		if (!mCaptured) { mCaptured = true; mPos = t.position; mRot = t.rotation; mScale = t.localScale; }
		Vector3 p = from != null ? from.position : mPos, s = from != null ? from.localScale : mScale;
		Quaternion r = from != null ? from.rotation : mRot;
		t.position = p * (1f - factor) + to.position * factor;
		t.localScale = s * (1f - factor) + to.localScale * factor;
		t.rotation = Quaternion.Slerp(r, to.rotation, factor);
	}

	public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
	{
		var comp = Begin<TweenTransform>(go, duration);
		comp.from = from;
		comp.to = to;
		comp.mCaptured = false;
		return Finish(comp, duration);
	}
}
