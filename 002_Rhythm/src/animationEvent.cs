/*
 * Sets the target sprite by name, then resizes it to that atlas sprite's own size.
 */
using UnityEngine;

public class animationEvent : MonoBehaviour {
	public UISprite target;
	public void ChangeSprite(string spriteName_){
		target.spriteName = spriteName_;
		UISpriteData data = target.GetAtlasSprite();
		target.width = data.width;
		target.height = data.height;
	}
}
