/*
 * Downloads item images by name from a base URL, using three coroutines that share one request
 * queue. A request for a URL already loaded is answered from the cache at once. A request for a
 * URL still waiting in the queue is added to that request's callbacks instead of being queued
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemTextureLoader : Singleton<ItemTextureLoader> {

	public delegate void ImageRequestCallback(Texture2D tex);

	public class ImageRequest
	{
		public string url;
		public Texture2D texture;
		public ImageRequestCallback callback;
	}

	Queue<ImageRequest> queue = new Queue<ImageRequest>();
	List<ImageRequest> completeRequests = new List<ImageRequest>();
	public static string baseItemImageUrl = "https://items.example/game-items";

	public void RequestItemImage(string itemName, ImageRequestCallback callback) {
		string url = string.Format("{0}/{1}.png", baseItemImageUrl, itemName);

		foreach (var request in this.completeRequests)
		{
			if (request.url == url)
			{
				callback(request.texture);
				return;	
			}
		}

		foreach (var request in this.queue)
		{
			if (request.url == url)
			{
				request.callback += callback;
				return;
			}
		}

		ImageRequest imageRequest = new ImageRequest();
		imageRequest.url = url;
		imageRequest.callback += callback;

		queue.Enqueue(imageRequest);
	}

	void Start () {
		// Three coroutines let up to three downloads run at the same time.
		StartCoroutine(LoadImages());
		StartCoroutine(LoadImages());
		StartCoroutine(LoadImages());
	}

	IEnumerator LoadImages () {
		while (true) {
			// Checks again each frame while the queue is empty.
			while (queue.Count == 0) {
				yield return null;
			}

			ImageRequest currentRequest = queue.Dequeue();

			WWW www = new WWW(currentRequest.url);

			yield return www;

			currentRequest.texture = new Texture2D(www.texture.width, www.texture.height);;
			www.LoadImageIntoTexture(currentRequest.texture);

			// A request that loaded without an error is cached before the callbacks run, so later
			// requests for the same image hit the cache; a failed one is downloaded again.
			if (string.IsNullOrEmpty(www.error))
				completeRequests.Add(currentRequest);

			// Every callback merged into this request runs once, in the order it was added.
			currentRequest.callback(currentRequest.texture);
		}
	}
}
