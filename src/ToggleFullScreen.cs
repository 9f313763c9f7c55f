/*
 * Switches between windowed and full-screen mode on Alt+Enter and keeps the windowed size at 16:9.
 * The windowed size is held in two static fields. They are set five seconds after Awake from the
 * screen or Facebook canvas height, or from a "width;height" string passed to SetResolutionJS.
 * Going full screen uses the display resolution, cut to a 16:9 height when needed.
 * onScreenModeChange listeners then receive the mode.
 */
using UnityEngine;

public class ToggleFullScreen : BaseBehaviour
{

    private static int res_w;
    private static int res_h;
    private bool IsOnFacebook { get { return Singleton<Platform>.instance.target == Platform.Target.Facebook; } }
    public static ToggleFullScreen instance;
    public delegate void FullscreenDelegate(bool isFullscreen);
    public FullscreenDelegate onScreenModeChange;

    FBScreen.Layout[] layoutParams;
    private void Awake()
    {
        // The object survives scene loads, so instance stays valid across levels.
        DontDestroyOnLoad(gameObject);
        instance = this;

        // Centres the canvas both ways and places it 40 from the top. The same layout is reused
        // for every FBScreen resize.
        layoutParams = new FBScreen.Layout[] { FBScreen.CenterHorizontal(), FBScreen.CenterVertical(), FBScreen.Top(40f) };

        if (IsOnFacebook)
        {
            FBScreen.SetAspectRatio(16, 9, layoutParams);
        }
        Invoke("UpdateValues", 5f);
    }

    private void UpdateValues()
    {
        if (IsOnFacebook)
            res_h = FBScreen.Height;
        else
            res_h = Screen.height;

        // Width comes from height at 16:9: a height of 720 gives a width of 1280.
        res_w = (int)(16 / 9.0 * res_h);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
            {
                ToggleScreenMode();
            }
        }
    }

    private void SetResolutionJS(string res)
    {
        string[] resParams = res.Split(';');

        int width, height;
        // TryParse leaves 0 for text that doesn't parse. A string without ';' throws at
        // resParams[1].
        int.TryParse(resParams[0], out width);
        int.TryParse(resParams[1], out height);

        res_w = width;
        res_h = height;

        if (IsOnFacebook)
            FBScreen.SetResolution(width, height, FBScreen.FullScreen, 0, layoutParams);
    }

    public void ToggleScreenMode()
    {
        if (Screen.fullScreen)
        {
            // Returns to the stored windowed size. Before UpdateValues or SetResolutionJS has run,
            // both values are 0.
            if (Singleton<Platform>.instance.target == Platform.Target.Facebook)
                FBScreen.SetResolution(res_w, res_h, false, 0, layoutParams);
            else
                Screen.SetResolution(res_w, res_h, false);
        }
        else
        {
            int width, height;

            float screenWidth = Screen.currentResolution.width;
            float screenHeight = Screen.currentResolution.height;
            width = (int)screenWidth;
            height = (int)screenHeight;

            // If not the right ratio (like on mac retina) modify the values.
            if (!Mathf.Approximately(screenWidth / screenHeight, 16 / 9f))
            {
                width = (int)screenWidth;
                height = (int)(screenWidth * 9.0 / 16.0);
            }
            Screen.SetResolution(width, height, true);

        }
        if (onScreenModeChange != null)
            onScreenModeChange(Screen.fullScreen);
    }


}
