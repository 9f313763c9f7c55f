using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads a bucket listing of news images and cycles through them with a fade animation.
/// </summary>
public class LobbyNews : BaseBehaviour {
	
    public string baseUrl = "news-test.example";
    public UITexture newsTexture;
    public float changeTime;
    public Animator newsAnimator;

    int currentNews = -1;
    int newsCount;
    List<Texture2D> newsImages;

    int NextNews
    {
        // Wraps to zero after the last image; only called once newsCount is above zero, so no
        // division by zero.
        get { return (currentNews + 1) % newsCount; }
    }

	// Use this for initialization
	void Start () {
        LoadNews();
	}

    void LoadNews()
    {
        newsImages = new List<Texture2D>();
        // The base URL is used as the listing endpoint and as the prefix for each image URL.
        StartCoroutine(LoadNewsFromS3(string.Format("{0}", baseUrl)));
    }

    IEnumerator LoadNewsFromS3(string endpoint)
	{
	    // Create request to amazon to get XML with all filenames on Folder
	    WWW www = new WWW(endpoint);
	    yield return www;
	
	    // Readthe XML and filter everything that is KEY
	    List<string> filenames = new List<string>();
	    TinyXmlReader xml = new TinyXmlReader(www.text);
	    while (xml.Read())
	    {
	        // Only opening Key tags are kept, and any key containing "xml" is skipped so that file
	        // is not loaded as an image.
	        if (xml.tagName == "Key" && xml.isOpeningTag && !xml.content.Contains("xml"))
	        {
	            filenames.Add (xml.content);
	        }
	    }
	
	    // Each key, create a request to download the image and add the Texture2D to List
	    newsImages = new List<Texture2D>();
	    foreach (string filename in filenames)
	    {
	        string url = string.Format("{0}/{1}", endpoint, filename);
	        www = new WWW(url);
	        // Images are fetched one after another; a failed fetch still adds whatever texture the
	        // request returns.
	        yield return www;
	
	        newsImages.Add(www.texture);
	    }
	
	    // Change the news image to the first one on the List.
	    newsCount = newsImages.Count;
	    // With no images the rotation never starts and the texture stays untouched.
	    if (newsCount > 0)
	    {
	        ChangeNews(0);
            // Cancel first so a second load does not stack a second repeating timer.
            CancelInvoke("ChangeToNext");
	        InvokeRepeating("ChangeToNext", changeTime, changeTime);
	    }
	}

    public void ChangeToNext()
    {
        ChangeNews(NextNews);
    }

    void ChangeNews(int to)
    {
        StartCoroutine(ChangeNewsSync(to));
    }

    /// <summary>
    /// Waits for the visible "On" state, fades out, waits for "Off", then swaps the texture and
    /// fades back in, so the swap is never seen.
    /// </summary>
    IEnumerator ChangeNewsSync(int to)
    {
        while (!newsAnimator.GetCurrentAnimatorStateInfo(0).IsName("On"))
        {
            yield return null;
        }
        newsAnimator.SetTrigger("DoFade");

        while (!newsAnimator.GetCurrentAnimatorStateInfo(0).IsName("Off"))
        {
            yield return null;
        }
        // The modulo keeps the index in range even if a caller passes one past the end.
        currentNews = to % newsCount;
        newsTexture.mainTexture = newsImages[currentNews];
        newsAnimator.SetTrigger("Appear");
    }
}
