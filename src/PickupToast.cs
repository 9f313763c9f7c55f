/*
 * A pickup toast in the UI that follows a player's screen position. StartPickupEffect sets its
 * text and optional sprite and replays every child color and position tween from the start. Start
 * must run first, because it collects those tweens and the LevelGUI root height.
 */
using UnityEngine;

public class PickupToast : BaseBehaviour {

	private TweenColor[] tweenColors;
	private TweenPosition[] tweenPositions;
	private UILabel toastLabel;
	private UISprite toastSprite;
	private float uiRootHeight;
	private Transform player;

	void Start () {
		tweenColors = GetComponentsInChildren<TweenColor>();
		tweenPositions = GetComponentsInChildren<TweenPosition>();
		toastLabel = this.GetComponentInChildrenSafe<UILabel>(false);
		toastSprite = this.GetComponentInChildrenSafe<UISprite>(false);
		uiRootHeight = GameObject.Find("LevelGUI").GetComponentSafe<UIRoot>().manualHeight;
	}
	
	void LateUpdate () {
		if (player) {
			// Screen pixels are scaled into UIRoot units. For example, a manualHeight of 720 on a
			// 1080-pixel-high screen multiplies by about 0.667.
			transform.localPosition = Camera.main.WorldToScreenPoint(player.transform.position) * (uiRootHeight / Screen.height);
		}
	}
	
	public void StartPickupEffect (string pickupName, string pickupImage, Transform player) {
		this.player = player;
		
		toastLabel.text = pickupName;
		// An empty image name hides the sprite and shows only the label.
		if (pickupImage == string.Empty) {
			toastSprite.enabled = false;
		}
		else {
			toastSprite.spriteName = pickupImage;
			toastSprite.enabled = true;
		}
		
		foreach (TweenColor tc in tweenColors) {
			// Each tween is reset before it plays, so a new pickup restarts the animation
			// mid-play.
			tc.ResetToBeginning();
			tc.PlayForward();
		}
		
		foreach (TweenPosition tp in tweenPositions) {
			tp.ResetToBeginning();
			tp.PlayForward();
		}
	}
}
