/*
 * Receives NGUI touches that hit no UI by registering its GameObject as UICamera.fallThrough while
 * enabled, and turns the press state from OnPress into a one-frame IsMouseButtonDown flag in
 * Update. The flags are static, so all instances share them.
 */
using UnityEngine;

/// <summary>
/// UICameraをhitしなかったタッチイベントを捨うためのクラス.
/// このスクリプトがあるオブジェクトをUICamera.fallThroughに指定する.
/// </summary>
public class TapFallThrough : MonoBehaviour {

	public static bool	IsMouseButtonDown = false;

	///<summary>マウスの左ボタンが押された</summary>
	public static bool IsMouseButtonPress;

	///<summary>マウスの左ボタンが押される前の状態。</summary>
	private static bool PressOld;

	/// <summary>UICamera.fallThroughがNULLの時にこのオブジェクトを格納したかどうか</summary>
	private bool	isSetObject;

	void OnEnable()
	{
		// UICamera.fallThroughがNULLならこのオブジェクトを格納する
		if(UICamera.fallThrough == null && !this.isSetObject)
		{
			UICamera.fallThrough = this.gameObject;
			isSetObject = true;
		}
	}

	void OnDisable()
	{
		// UICamera.fallThroughにこのオブジェクトが格納されているならNULLにする
		if(this.isSetObject)
		{
			if(UICamera.fallThrough == this.gameObject)
			{
				UICamera.fallThrough = null;
			}
			isSetObject = false;
		}
	}

	void OnPress(bool isDown)
	{
		IsMouseButtonPress = isDown;
	}

	void Update()
	{
		// True only on the first Update after a press begins, because PressOld holds the previous
		// frame's press state; a held button reports down once, then false.
		if ( (IsMouseButtonPress == true) && (PressOld == false) )
		{
			IsMouseButtonDown = true;
		}
		else
		{
			IsMouseButtonDown = false;
		}

		PressOld = IsMouseButtonPress;
	}
}
