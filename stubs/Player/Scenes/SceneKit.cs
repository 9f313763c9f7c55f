// Stand-in of the engine's player: the helpers the scene builders share to make objects, widgets and inspector settings.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class SceneKit
	{
		/// <summary>A new root object with the components given.</summary>
		public static GameObject Root(string name, params Type[] components) => With(new GameObject(name), components);

		/// <summary>The child at the path under parent ("A/B/C"; missing ones are made), with the components given added.</summary>
		public static GameObject Child(GameObject parent, string path, params Type[] components)
		{
			var go = parent;
			foreach (var name in path.Split('/'))
			{
				var t = go.transform.Find(name);
				if (t == null) { t = new GameObject(name).transform; t.SetParent(go.transform, false); }
				go = t.gameObject;
			}
			return With(go, components);
		}

		/// <summary>A component added to the child at the path.</summary>
		public static T Add<T>(GameObject parent, string path) where T : Component => Child(parent, path).AddComponent<T>();

		/// <summary>Sets an inspector field (or property) by name, private ones and base classes' too; returns the target.</summary>
		public static T Set<T>(this T target, string name, object value)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var f = type.GetField(name, flags);
				if (f != null) { f.SetValue(target, value); return target; }
				var p = type.GetProperty(name, flags);
				if (p != null && p.CanWrite) { p.SetValue(target, value); return target; }
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		public static UIWidget Widget(GameObject parent, string path) => Add<UIWidget>(parent, path);

		/// <summary>A GUI widget at the path, shown on every platform.</summary>
		public static T Gui<T>(GameObject parent, string path) where T : GUIWidget
		{
			var widget = Add<T>(parent, path);
			widget.widgetPlatforms = new WidgetPlatforms();
			return widget;
		}

		public static UILabel Label(GameObject parent, string path, string text = "")
		{
			var label = Add<UILabel>(parent, path);
			label.text = text;
			return label;
		}

		/// <summary>A button (with a "Label" child when text is given) that runs onClick when clicked.</summary>
		public static UIButton Button(GameObject parent, string path, string text = null, EventDelegate.Callback onClick = null)
		{
			var button = Add<UIButton>(parent, path);
			if (text != null) Label(button.gameObject, "Label", text);
			if (onClick != null) EventDelegate.Add(button.onClick, onClick);
			return button;
		}

		/// <summary>A text input with its "Label" child showing the value.</summary>
		public static UIInput TextInput(GameObject parent, string path, string value = "")
		{
			var input = Add<UIInput>(parent, path);
			input.label = Label(input.gameObject, "Label");
			input.value = value;
			return input;
		}

		public static UIToggle Toggle(GameObject parent, string path, bool value = false, int group = 0)
		{
			var toggle = Add<UIToggle>(parent, path);
			toggle.group = group;
			toggle.value = value;
			return toggle;
		}

		static GameObject With(GameObject go, Type[] components)
		{
			foreach (var c in components) go.AddComponent(c);
			return go;
		}

		/// <summary>An Animator on the object, driven by a TriggerAnimator (see below).</summary>
		public static Animator TriggerAnimated(GameObject go, string start, string[] triggers, string[] states)
		{
			var animator = go.AddComponent<Animator>();
			var controller = go.AddComponent<TriggerAnimator>();
			controller.start = start;
			controller.triggers = triggers;
			controller.states = states;
			return animator;
		}
	}

	/// <summary>
	/// Stands in for an authored animator controller's timed transition (the engine's Animator has no state machine):
	/// puts the Animator in state `first` and moves it to `then` after `seconds`.
	/// </summary>
	public class AnimatorTransition : MonoBehaviour
	{
		public string first, then;
		public float seconds;
		float end;

		void Awake()
		{
			GetComponent<Animator>().Play(first, 0);
			end = Time.time + seconds;
		}

		void Update()
		{
			if (Time.time < end) return;
			GetComponent<Animator>().Play(then, 0);
			enabled = false;
		}
	}

	/// <summary>
	/// Stands in for an authored looping animation clip with an event: once played (enabled), sends `message` to its object
	/// every `every` seconds.
	/// </summary>
	public class AnimationEvents : MonoBehaviour
	{
		public string message;
		public float every;
		float next;

		public void Play() => enabled = true;

		void Update()
		{
			if (Time.time < next) return;
			next = Time.time + every;
			SendMessage(message);
		}
	}

	/// <summary>
	/// Stands in for an authored animator controller driven by triggers (the engine's Animator has no state machine): starts
	/// in the state "start", and each trigger in "triggers" moves it to the state at the same place in "states", in the next frame.
	/// </summary>
	public class TriggerAnimator : MonoBehaviour
	{
		public string start;
		public string[] triggers, states;
		Animator animator;

		void Awake()
		{
			animator = GetComponent<Animator>();
			animator.Play(start, 0);
		}

		void Update()
		{
			for (int i = 0; i < triggers.Length; i++)
				if (animator.GetBool(triggers[i])) { animator.ResetTrigger(triggers[i]); animator.Play(states[i], 0); }
		}
	}
}
