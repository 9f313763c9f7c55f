/*
 * Shortens URLs through the Bitly v3 shorten endpoint and caches each result by its long URL.
 * Callers go through the static instance, which Awake sets, so the component must be awake before
 * use. ShortenLink answers at once from the Hashtable on a hit. On a miss it starts a coroutine
 * that sends a WWW request, waits for it, reads the JSON with JsonFx, caches data.url and then
 * invokes the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JsonFx.Json;

/// <summary>
/// Field names match the JSON keys of the response's data object, because JsonFx maps keys to
/// members by name.
/// </summary>
class BitLyURLData {
	public string
		global_hash = string.Empty,
		new_hash = string.Empty,
		hash = string.Empty,
		long_url = string.Empty,
		url = string.Empty;
}

class BitLyShortenResponse {
	public BitLyURLData data;
	/// <summary>
	/// Stays 100 if the JSON has no status_code key.
	/// </summary>
	public int status_code = 100;
	public string status_txt = string.Empty;
}

public class BitLyController : BaseBehaviour {

	public delegate void BitLyCallback(string url);
	
	public static BitLyController instance;
	public static string apiUrl = "https://api-ssl.bitly.com/v3/shorten";
	public static string token = "YOUR_BITLY_ACCESS_TOKEN";
	
	private Hashtable	shortenedLinks	= new Hashtable();
	
	public static string ApiBase
	{
		// The token is appended unescaped; ShortenLinkSync then adds the escaped long URL after
		// "&".
		get { return apiUrl + "?access_token=" + token; }
	}
	
	void Awake() {
		instance = this;
	}
	
	public void ShortenLink(string url, BitLyCallback callback) {
		
		// The key is the exact URL string. A hit calls the callback before ShortenLink returns.
		// Misses for the same URL made before the first request ends each start their own request.
		if(shortenedLinks.ContainsKey(url)) {
			callback(shortenedLinks[url] as string);
		} else {
			StartCoroutine(ShortenLinkSync(url, callback));
		}
	}
	
	IEnumerator ShortenLinkSync(string url, BitLyCallback callback) {
		WWW request = new WWW(ApiBase + "&longUrl=" + WWW.EscapeURL(url));
		yield return request;
		
		BitLyShortenResponse response = JsonReader.Deserialize<BitLyShortenResponse>(request.text);
		// The URL is cached before the callback runs, so a callback that asks for the same URL
		// again gets a cache hit.
		shortenedLinks[url] = response.data.url;
		
		callback(response.data.url);
	}
}
