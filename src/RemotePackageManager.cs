using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fetches each named package once from the packages URL and hands its main asset to every caller:
/// a TextAsset for text packages, a blank placeholder GameObject named after the package for art.
/// </summary>
public class RemotePackageManager : MonoBehaviour
{
	/// <summary>
	/// Base URL of the packages; the package name is appended to it.
	/// </summary>
	public static string packagesUrl = "http://127.0.0.1:8080/packages/";

	private static RemotePackageManager instance;
	private static Dictionary<string, Package> packages = new Dictionary<string, Package>();

	// Inactive holder of the placeholders, so they stay out of the scene like assets.
	private Transform assets;

	public static Package Load(string name)
	{
		if (instance == null)
		{
			// A new manager (or one destroyed with everything else) starts with an empty cache.
			packages.Clear();
			GameObject go = new GameObject("RemotePackageManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<RemotePackageManager>();
			instance.assets = new GameObject("Packages").transform;
			instance.assets.parent = go.transform;
			instance.assets.gameObject.SetActive(false);
		}

		Package package;
		if (!packages.TryGetValue(name, out package))
		{
			package = new Package(name);
			packages[name] = package;
			instance.StartCoroutine(package.Fetch());
		}
		return package;
	}

	public class Package
	{
		private string name;
		private bool loaded;
		private string text;
		private TextAsset textAsset;
		private GameObject placeholder;
		private List<Action> waiting = new List<Action>();

		public Package(string name)
		{
			this.name = name;
		}

		public IEnumerator Fetch()
		{
			WWW www = new WWW(packagesUrl + name);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				text = www.text;
			}
			loaded = true;
			List<Action> callbacks = waiting;
			waiting = null;
			foreach (Action callback in callbacks)
			{
				callback();
			}
		}

		/// <summary>
		/// Calls back with the main asset as soon as the package has arrived (at once if it has).
		/// </summary>
		public void Get<T>(Action<T> callback) where T : UnityEngine.Object
		{
			if (loaded)
			{
				callback(Asset<T>());
			}
			else
			{
				waiting.Add(() => callback(Asset<T>()));
			}
		}

		/// <summary>
		/// Instantiates the main asset under the parent and calls back with the instance.
		/// </summary>
		public void GetAndInstantiate(Transform parent, Action<GameObject> onInstantiated = null)
		{
			Get<GameObject>(delegate(GameObject asset)
			{
				GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
				go.transform.parent = parent;
				if (onInstantiated != null)
				{
					onInstantiated(go);
				}
			});
		}

		private T Asset<T>() where T : UnityEngine.Object
		{
			if (typeof(T) == typeof(TextAsset))
			{
				if (text == null)
				{
					Debug.LogWarning("Package " + name + " could not be loaded from " + packagesUrl);
					return null;
				}
				if (textAsset == null)
				{
					textAsset = new TextAsset(text);
				}
				return textAsset as T;
			}
			if (placeholder == null)
			{
				// Art is not shipped: the package's model is a blank object named after it.
				placeholder = new GameObject(name);
				placeholder.transform.parent = instance.assets;
			}
			return placeholder as T;
		}
	}
}
