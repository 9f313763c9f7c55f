/*
 * Holds a lazily found scene singleton base class, a string edit-distance extension, a small
 * forward-only XML tag reader, a behaviour that injects and calls page script with location data,
 * and the Backend that sends action requests. Backend's Awake runs Model.InitializeStaticActions.
 * Static ModelActions get their paths only after a Backend has awoken. Each action request runs as
 * a coroutine on Backend and hands the finished WWW to the response callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Singleton<T> : BaseBehaviour where T : BaseBehaviour
{
	private static T _instance;

	public static T instance
	{
		get
		{
			// The first access searches the scene with FindObjectOfType and caches the result. If
			// nothing is found, it logs a warning, returns null, and searches again on the next
			// access.
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					Debug.LogWarning("Didn't find a object of type " + typeof(T).Name + ", Porra Fulano!");
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Replaces the cached instance unconditionally with a fresh scene search.
	/// </summary>
	protected void ForceSingletonInstance()
	{
		_instance = FindObjectOfType<T>();
		if (_instance == null)
		{
			Debug.LogError("Didn't find a object of type " + typeof(T).Name + ", Porra Fulano!");
		}
	}

	protected virtual void OnDestroy()
	{
		// Clears the cache when any Singleton<T> component is destroyed, so the next access
		// searches the scene again.
		_instance = null;
	}
}

public static class TiltStringExtensions
{
	/// <summary>
	/// Returns the Levenshtein edit distance. If one string is null or empty, the result is the
	/// other's length. For example, "kitten" to "sitting" gives 3.
	/// </summary>
	public static int Distance(this string source, string target)
	{
		if (string.IsNullOrEmpty(source))
		{
			if (string.IsNullOrEmpty(target))
				return 0;
			return target.Length;
		}

		if (string.IsNullOrEmpty(target))
			return source.Length;

		// The strings are swapped so the longer one indexes the columns. Only two rows of longer
		// length plus one are kept.
		if (source.Length > target.Length)
		{
			var temp = target;
			target = source;
			source = temp;
		}

		var m = target.Length;
		var n = source.Length;
		var distance = new int[2, m + 1];
		// Initialize the distance 'matrix'
		for (var j = 1; j <= m; j++)
			distance[0, j] = j;

		var currentRow = 0;
		for (var i = 1; i <= n; ++i)
		{
			// i & 1 alternates between row 0 and row 1, and previousRow is the other one.
			currentRow = i & 1;
			distance[currentRow, 0] = i;
			var previousRow = currentRow ^ 1;
			for (var j = 1; j <= m; j++)
			{
				var cost = (target[j - 1] == source[i - 1] ? 0 : 1);
				distance[currentRow, j] = Mathf.Min(Mathf.Min(distance[previousRow, j] + 1, distance[currentRow, j - 1] + 1),
					distance[previousRow, j - 1] + cost);
			}
		}
		// currentRow is the last row written. The loop ran at least once, because empty inputs
		// returned earlier.
		return distance[currentRow, m];
	}
}

public class TinyXmlReader
{
    private string xmlString = string.Empty;
    /// <summary>
    /// idx starts at 0 and is set to -1 once no tag is left. From then on, every Read returns
    /// false.
    /// </summary>
    private int idx;
    public string tagName = string.Empty;
    public bool isOpeningTag = false;
    public string content = string.Empty;

    public TinyXmlReader(string newXmlString)
    {
		xmlString = newXmlString;
    }

    private int IndexOf(char _c, int _i)
    {
        for (int i = _i; i < xmlString.Length; i++)
        {
            if (xmlString[i] == _c)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// For "&lt;a x='1'&gt;hi&lt;/a&gt;", the first Read gives tagName "a", an opening tag with
    /// content "hi". The second gives "a" as a closing tag. Closing tags leave content as it was.
    /// </summary>
    public bool Read()
    {
        if (idx > -1) // not the first run anymore
            idx = xmlString.IndexOf("<", idx);
        if (idx == -1) return false; // no '<' left in the string, immediate EOB

        idx = idx + 1; // advance to the next char after '<'
           
        int updateEndPos = IndexOf('>', idx);
        int nextSpace = IndexOf(' ', idx);
        // The tag name ends at the first space, or at '>' if there is no space before it. A
        // missing '>' sets nextSpace to -1 and makes the next check return false.
        if (nextSpace == -1 || updateEndPos < nextSpace) nextSpace = updateEndPos;
        if (updateEndPos == -1)  return false; // obviously the end of the stringbuffer, immediate EOB

        tagName = xmlString.Substring(idx, nextSpace - idx);

        idx = updateEndPos; // update the index
        
        if (tagName.StartsWith("/")){ // a closing tag - for good measure
            isOpeningTag = false;
            tagName = tagName.Remove(0,1);
        }else{ // a new opening tag
            isOpeningTag = true; 
        }

        if (isOpeningTag){
            // get data in between
            int nextClosingTag = xmlString.IndexOf("<", idx);
            if (nextClosingTag == -1) return false; // obviously the end of the stringbuffer, immediate EOB
            content = xmlString.Substring(idx + 1, nextClosingTag - idx - 1);
            content = content.Trim(); // if you need whitespaces, only remove the returns, etc. yourself
        }
        return true; // continue if not EOB
    }

    public bool Read(string endingTag)
    {
        if (Read() == false)
            return false;

        // Returns false on the closing tag with this name, so callers can loop until that element
        // ends.
        if (tagName == endingTag && isOpeningTag == false)
            return false;

        return true;
    }
}
public class UserLocator : Singleton<UserLocator>
{
	public TextAsset sourceJS;
	
	private bool injected = false;
	public void SendUserLocation(bool originalKey)
	{
		InjectJS();
		Application.ExternalCall("SendUserLocation", new string[] { GetJsonData(originalKey) });
	}
	
	private void InjectJS()
	{
		if (injected)
			return;
		injected = true;
		
		// Every \r\n, \r or \n is removed so the script is evaluated as a single line. The
		// injected flag stops it being evaluated twice.
		string sourceCode = System.Text.RegularExpressions.Regex.Replace(sourceJS.text, @"\r\n?|\n", string.Empty);
		Application.ExternalEval(sourceCode);
	}
	
	private string GetJsonData(bool originalKey)
	{
		Hashtable data = new Hashtable();
		data["user_id"] = GA.API.GenericInfo.UserID;
		data["session_id"] = GA.API.GenericInfo.SessionID;
		data["build"] = GA.SettingsGA.Build;
		
		Hashtable def = new Hashtable();
		// The webservice entry is the current backend base URL plus
		// "Application/SubmitInstallSite/". The user, session and build values come from GA.
		def["webservice"] = Singleton<Backend>.instance.Url + "Application/SubmitInstallSite/";
		def["original"] = originalKey;
		def["url"] = GA_Submit.GetURL(GA_Submit.Categories[GA_Submit.CategoryType.GA_User], GA.SettingsGA.GameKey);
		def["event"] = data;
		return JsonFx.Json.JsonWriter.Serialize(def);
	}
}

public class Backend : Singleton<Backend>
{
	[SerializeField]
	private int currentUrlIndex = 0;

	[SerializeField]
	private List<string> urls = new List<string>();

	public string Url
	{
		// Requires at least one configured URL.
		get { return urls[ currentUrlIndex ]; }
	}

	public IList<string> Urls
	{
		get { return urls; }
	}

	public int CurrentUrlIndex
	{
		get { return currentUrlIndex; }
		// Out-of-range values are clamped to 0 through Urls.Count - 1.
		set { currentUrlIndex = Mathf.Clamp( value, 0, Urls.Count - 1 ); }
	}

	public void Action( string action, Hashtable form, Action<WWW> response )
	{
		StartCoroutine( ActionSync( action, form, response ) );
	}

	/// <summary>
	/// The coroutine builds the request from the current base URL and FormatAction's path. It waits
	/// for the request to finish, then passes the WWW to the response callback whether or not it
	/// failed.
	/// </summary>
	private IEnumerator ActionSync( string action, Hashtable form, Action<WWW> response)
	{
		WWW www;
		if (form != null)
		{
			www = SecurityUtil.SecureWWW( Url, FormatAction( action ), form );
		}
		else
		{
			www = SecurityUtil.SecureWWW( Url, FormatAction( action ) );
		}

		yield return www;

		response(www);
	}

	void Awake()
	{
		// Sets up every static ModelAction. Static actions called before any Backend wakes have
		// empty paths.
		Model.InitializeStaticActions();
	}

	private string FormatAction( string action )
	{
		// For example, "CoinPack/All" gives "api/CoinPack/All/".
		return string.Format( "api/{0}/", action );
	}
}
