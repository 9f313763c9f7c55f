// Small working replacement of the NGUI widget library: EventDelegate, a callback (or target + method name) kept in lists that widgets run.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;

	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public bool isValid => mCallback != null ? !(mCallback.Target is Object o) || o : target && !string.IsNullOrEmpty(methodName);

	public bool Execute()
	{
		if (!isValid) return false;
		if (mCallback != null) { mCallback(); return true; }
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			// Only methods without parameters are found, whereas NGUI's EventDelegate can also
			// call methods with parameters it stores.
			var m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (m != null) { m.Invoke(target, null); return true; }
		}
		Debug.LogError("EventDelegate: no method " + methodName + " on " + target.GetType().Name);
		return false;
	}

	bool Matches(Callback call) => mCallback != null && mCallback == call;
	public override bool Equals(object obj) => obj is Callback c ? Matches(c)
		: obj is EventDelegate d && (mCallback != null ? d.Matches(mCallback) : d.mCallback == null && d.target == target && d.methodName == methodName);
	public override int GetHashCode() => mCallback != null ? mCallback.GetHashCode() : (methodName ?? "").GetHashCode();
	public override string ToString() => mCallback != null ? mCallback.Method.Name : (target ? target.GetType().Name + "/" : "") + methodName;

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
		{
			var del = list[i];
			if (del == null) continue;
			del.Execute();
			if (i >= list.Count) break;
			if (list[i] != del) continue;
			if (del.oneShot) { list.RemoveAt(i); --i; }
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		var del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) => Add(list, callback, false);
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot) => Add(list, new EventDelegate(callback), oneShot);
	public static EventDelegate Add(List<EventDelegate> list, EventDelegate del, bool oneShot = false)
	{
		if (list == null) return null;
		foreach (var d in list) if (d != null && d.Equals(del)) { d.oneShot = oneShot; return d; }
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		int i = list.FindIndex(d => d != null && d.Matches(callback));
		if (i < 0) return false;
		list.RemoveAt(i);
		return true;
	}
}
