/*
 * Shows one item tile on the kill show-off panel. Awake records the widget's width as the target
 * of the width tween. SetupAndShow resets the alpha tweens, replays the width growth after the
 * given delay, sets the localized title, requests the item image asynchronously, and activates the
 * tile.
 */
using UnityEngine;

public class ShowoffItemEntry : BaseBehaviour {
		public UITexture itemSprite;
		public UILabel itemName;
		public TweenWidth widthTween;
		public UITweener[] alphaTweens;

		void Awake() {
			widthTween.to = GetComponentSafe<UIWidget>().width;
		}
	
		public void SetupAndShow(ItemModel item, float delay) {
			
				foreach(UITweener t in alphaTweens) {
						t.ResetToBeginning();
				}
			
				widthTween.delay = delay;
			
				widthTween.ResetToBeginning();
				widthTween.PlayForward();
			
				// The texture is set whenever the loader calls back, which may be after the tile
				// is already visible.
				ItemTextureLoader.instance.RequestItemImage(item.name, delegate(Texture2D t) {
					itemSprite.mainTexture = t;
				});
				itemName.text = Localization.Get(item.TitleKey);
				
				gameObject.SetActive(true);
		}
}
