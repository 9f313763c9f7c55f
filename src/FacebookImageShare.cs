/*
 * Captures the screen when S is pressed and posts it as a PNG with a fixed message through FB.API
 * to me/photos. The texture is allocated once in Awake at the screen size of that moment. The
 * object survives scene loads.
 */
using UnityEngine;
using System.Collections;

public class FacebookImageShare : BaseBehaviour {

    Texture2D screenShotTexture;

    void Awake() {
        screenShotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        GameObject.DontDestroyOnLoad(gameObject);
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.S)) {
            StartCoroutine(TakeScreenShot());
        }
    }

    IEnumerator TakeScreenShot() {
        // ReadPixels must wait until the frame has finished rendering, or the captured image may
        // be incomplete.
        yield return new WaitForEndOfFrame();
        screenShotTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenShotTexture.Apply();
        ShareScreenShot();
    }

    void ShareScreenShot() {
        WWWForm postData = new WWWForm();
        postData.AddBinaryData("image", screenShotTexture.EncodeToPNG(), "ProjectTilt-ImageShare.png");
        postData.AddField ("message", "HUEHUEHUE SO AWEOSM! http://link.com/");

        Alert ("FB.API");
        FB.API("me/photos", Facebook.HttpMethod.POST, FacebookShareCallback, postData);
    }

    void FacebookShareCallback(FBResult result) {
        if(result != null) {
            Alert ("Result Error: " + result.Error);
            Alert ("Result Text: " + result.Text);
        }
    }
}
