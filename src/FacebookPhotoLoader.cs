/*
 * Builds the Graph picture URL for an id and size, downloads it and passes the texture to func. It
 * is a coroutine the caller must start, and func isn't called when the download reports an error.
 */
using UnityEngine;
using System.Collections;

public class FacebookPhotoLoader : BaseBehaviour
{
    public delegate void PictureDelegate(Texture tex);

    static string graphPictureUrl = "https://graph.facebook.com/{0}/picture?width={1}&height={2}";

    public static IEnumerator GetFacebookProfilePicture (string facebookId, int width, int height, PictureDelegate func) {
        string request = string.Format(graphPictureUrl, facebookId, width, height);
        Debug.Log("Loading pictures for " + facebookId);
        var loader = new WWW(request);

        yield return loader;

        if (loader.error == null) {
            func(loader.texture);
        }
    }
}
