using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HTTP {
	/// <summary>
	/// Since we can't extend an existing object like UnityEngine.WWW, if you want a loading operation for 
	/// disk cache requests this object will emulate the bare minimum that you need.
	/// </summary>
	public class DiskCacheOperation {
		public bool isDone;
		public bool fromCache;
		public Request request;
	}

	/// <summary>
	/// Sends requests in the background and reports their progress through a DiskCacheOperation.
	/// </summary>
	public class DiskCache : MonoBehaviour {
		static DiskCache _instance = null;

		public static DiskCache Instance {
			get {
				// Unity's == null is also true for a destroyed object, so a new one is created
				// then.
				if (_instance == null) {
					GameObject go = new GameObject("DiskCache", typeof(DiskCache));
					// HideAndDontSave keeps it out of the hierarchy, out of saved scenes and alive
					// across scene loads.
					go.hideFlags = HideFlags.HideAndDontSave;
					_instance = go.GetComponent<DiskCache>();
				}
				return _instance;
			}
		}

		public DiskCacheOperation Fetch(Request request) {
			DiskCacheOperation handle = new DiskCacheOperation();
			handle.request = request;
			StartCoroutine(Download(request, handle));
			return handle;
		}

		IEnumerator Download(Request request, DiskCacheOperation handle) {
			// The coroutine runs to its first yield inside Fetch, so Send happens before Fetch
			// returns.
			request.Send();
			while (!request.isDone) {
				yield return new WaitForEndOfFrame();
			}
			// Set only after the request reports done; fromCache is not set here.
			handle.isDone = true;
		}
	}
}
