using System.Linq;
using UnityEngine;

namespace HTTP
{
	/// <summary>
	/// Represents stored information about a Cookie without any
	/// information about the actual value of the Cookie
	/// </summary>
	public class CookieAccessInfo 
	{
		/// <summary>
		/// The domain the cookie is valid on
		/// </summary>
		public string domain;
		
		/// <summary>
		/// The path that the cookie is valid on
		/// </summary>
		public string path;
		
		/// <summary>
		/// Is the cookie supposed to be sent with secured protocols only?
		/// </summary>
		public bool secure;
		
		/// <summary>
		/// Can the cookie be accessed using document.cookie in javascript? Currently
		/// unused.
		/// </summary>
		public bool scriptAccessible = true;
		
		/// <summary>
		/// Constructs a new CookieAccessInfo object
		/// </summary>
		/// <param name="domain">The domain the cookie is valid on</param>
		/// <param name="path">The path the cookie is valid on</param>
		public CookieAccessInfo(string domain, string path) {
			// secure stays false and scriptAccessible stays true here.
			this.domain = domain;
			this.path = path;
		}
		
		/// <summary>
		/// Constructs a new CookieAccessInfo
		/// </summary>
		/// <param name="domain">The domain the cookie is valid on</param>
		/// <param name="path">The path the cookie is valid on</param>
		/// <param name="secure">Is the cookie secure?</param>
		public CookieAccessInfo(string domain, string path, bool secure) {
			// scriptAccessible keeps its default of true.
			this.domain = domain;
			this.path = path;
			this.secure = secure;
		}
		
		/// <summary>
		/// Constructs a new CookieAccessInfo object
		/// </summary>
		/// <param name="domain">The domain the cookie is valid on</param>
		/// <param name="path">The path the cookie is valid on</param>
		/// <param name="secure">Is the cookie secure?</param>
		/// <param name="scriptAccessible">Is the cookie accessable to javascript?</param>
		public CookieAccessInfo(string domain, string path, bool secure, bool scriptAccessible) {
			// Sets every access field explicitly, overriding both defaults.
			this.domain = domain;
			this.path = path;
			this.secure = secure;
			this.scriptAccessible = scriptAccessible;
		}
		
		/// <summary>
		/// Constructs a new CookieAccessInfo object from an existing cookie
		/// </summary>
		/// <param name="cookie">The cookie to take the access information from</param>
		public CookieAccessInfo(Cookie cookie) {
			// Copies only the four access fields, never the cookie's value; a null cookie throws
			// NullReferenceException.
			this.domain = cookie.domain;
			this.path = cookie.path;
			this.secure = cookie.secure;
			this.scriptAccessible = cookie.scriptAccessible;
		}
	}
}
