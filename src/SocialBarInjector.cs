/*
 * On the Facebook platform, downloads the social bar markup and its script, then injects both into
 * the hosting page through Application.ExternalEval. The markup is inserted before the script is
 * evaluated.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

/// <summary>
/// This class is responsible for injecting the Facebook social bar in the game page.
/// The page where the game is embedded may already contain this bar because it's
/// standard markup that makes part of FB.Canvas framework.
/// If this is the case this injector doesn't do anything.
/// </summary>
public class SocialBarInjector : BaseBehaviour {

    // the url where the social bar markup can be found
    public string socialBarURL;
    // same for the js file that is responsible to make everything work
    public string socialBarJsURL;

	// Use this for initialization
	void Start () {
        // On any other platform nothing is downloaded.
        if (Platform.instance.target == Platform.Target.Facebook) {
            StartCoroutine(Inject());
        }
    }

    IEnumerator Inject() {
        WWW socialBar = new WWW(socialBarURL);
        // The two downloads run one after another; each yield waits until its request finishes.
        yield return socialBar;

        WWW jsSocialbar = new WWW(socialBarJsURL);
        yield return jsSocialbar;

        // Line breaks are removed and double quotes escaped so the markup fits in one
        // double-quoted JavaScript string; <div class="a"> becomes <div class=\"a\">.
        string trimmed = Regex.Replace(socialBar.text, @"\r\n?|\n", string.Empty);
        trimmed = trimmed.Replace("\"", "\\\"");

        // The new div is inserted before the body's first child, so the bar appears at the top of
        // the page.
        string injection =
            "var headerElement = document.createElement('div');" +
            "headerElement.innerHTML = \"" + trimmed + "\";" +
            "var body = document.getElementsByTagName('body')[0];" +
            "var insertionPoint = body.children[0]; " +
            "body.insertBefore(headerElement, insertionPoint);";

        Application.ExternalEval(injection);

        // put social bar js after injected markup so it can see the objects
        Application.ExternalEval(jsSocialbar.text);
    }
}
