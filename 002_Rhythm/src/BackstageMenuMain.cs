/*
 * Drives the backstage menu UI: a comment balloon, the remaining gift-visit counter drawn as one
 * or two digit sprites, and the widgets that mark the doors open or closed. Setting caches every
 * widget and must run before any other method. BackstageMain calls it from Awake, then drives the
 * open and closed states, the counter updates and the comment text.
 */
using UnityEngine;

public class BackstageMenuMain : MonoBehaviour 
{
	UISprite commentDisp;
	TweenAlpha commentAlpha;
	TweenPosition commentPos;
	UILabel commentNameLabel;
	UILabel commentTextLabel;

	UIButtonCustom healBtn;

	UISprite infoBar;
	UISprite closedBar;
	TweenAlphaDisp blackFillter;
	UILabel closedMessage;

	UISprite[] numSpr;
	Transform gageTr;
	Vector3 centerPos;


	/// <summary>
	/// Resizes the sprite to its atlas entry, so digits of different widths keep their native size.
	/// </summary>
	void ChangeSprite(UISprite spr_, string name_)
	{
		spr_.spriteName = name_;
		UISpriteData data = spr_.GetAtlasSprite();
		spr_.width = data.width;
		spr_.height = data.height;
	}

	public void Setting()
	{
		commentDisp = transform.SafeFind("Comment").GetSafeComponent<UISprite>();
		commentAlpha = commentDisp.transform.GetSafeComponent<TweenAlpha>();
		commentPos = commentDisp.transform.GetSafeComponent<TweenPosition>();
		commentNameLabel = commentDisp.transform.SafeFind("NameLabel").GetSafeComponent<UILabel>();
		commentTextLabel = commentNameLabel.transform.SafeFind("TextLabel").GetSafeComponent<UILabel>();

		Transform RightAnchor = transform.SafeFind("RightAnchor");
		numSpr = new UISprite[2];
		numSpr[0] = RightAnchor.SafeFind("PresentNumBase/Num01").GetSafeComponent<UISprite>();
		numSpr[1] = RightAnchor.SafeFind("PresentNumBase/Num10").GetSafeComponent<UISprite>();
		// Records the ones digit's scene position; both counter methods place digits relative to
		// it.
		centerPos = numSpr[0].transform.localPosition;

		RenewPresentNum();

		healBtn = RightAnchor.SafeFind("HealButton").GetSafeComponent<UIButtonCustom>();
		infoBar = transform.SafeFind("InfoBar").GetSafeComponent<UISprite>();
		closedBar = transform.SafeFind("ClosedBar").GetSafeComponent<UISprite>();
		closedMessage = transform.SafeFind("ClosedMessage").GetSafeComponent<UILabel>();
		blackFillter = transform.SafeFind("BlackFillter").GetSafeComponent<TweenAlphaDisp>();
	}

	/// <summary>
	/// Hides the dark overlay through its Hide call, while SettingClose activates that object
	/// directly.
	/// </summary>
	public void SettingOpen()
	{
		healBtn.gameObject.SetActive(false);

		infoBar.gameObject.SetActive(true);
		closedBar.gameObject.SetActive(false);
		closedMessage.gameObject.SetActive(false);
		blackFillter.Hide(null);		

	}

	public void SettingClose()
	{
		healBtn.gameObject.SetActive(true);

		infoBar.gameObject.SetActive(false);
		closedBar.gameObject.SetActive(true);
		closedMessage.gameObject.SetActive(true);
		blackFillter.gameObject.SetActive(true);
	}

	/// <summary>
	/// One digit is centred and the tens sprite is hidden. Two digits are split apart: for 23, "3"
	/// goes to +36 and "2" to -21. The common menu display is told 0.
	/// </summary>
	public void RenewPresentNum()
	{
		int num = Singleton<UserStatus>.GetInstance().playerState.giftSendNum;
		Singleton<TheaterComponent>.GetInstance().menuCommonDisp.RenewPresentNum(0);

		if (num < 10)
		{
			ChangeSprite(numSpr[0], "theatre_num1_" + num);
			numSpr[0].transform.localPosition = centerPos + new Vector3(0f, 0f, 0f);
			numSpr[1].transform.localPosition = centerPos + new Vector3(0f, 0f, 0f);
			numSpr[1].gameObject.SetActive(false);
		}
		else
		{
			ChangeSprite(numSpr[0], "theatre_num1_" + num % 10);
			ChangeSprite(numSpr[1], "theatre_num1_" + num / 10);
			numSpr[0].transform.localPosition = centerPos + new Vector3(36f, 0f, 0f);
			numSpr[1].transform.localPosition = centerPos + new Vector3(-21f, 0f, 0f);
			numSpr[1].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the count minus one, so 10 shows as the single digit 9. Two-digit results use
	/// symmetric ±23 offsets, and the common display is told 1.
	/// </summary>
	public void DispDecPresentNum()
	{
		int num = Singleton<UserStatus>.GetInstance().playerState.giftSendNum;
		--num;
		Singleton<TheaterComponent>.GetInstance().menuCommonDisp.RenewPresentNum(1);

		if (num < 10)
		{
			ChangeSprite(numSpr[0], "theatre_num1_" + num);
			numSpr[0].transform.localPosition = centerPos + new Vector3(0f, 0f, 0f);
			numSpr[1].transform.localPosition = centerPos + new Vector3(0f, 0f, 0f);
			numSpr[1].gameObject.SetActive(false);
		}
		else
		{
			ChangeSprite(numSpr[0], "theatre_num1_" + num % 10);
			ChangeSprite(numSpr[1], "theatre_num1_" + num / 10);
			numSpr[0].transform.localPosition = centerPos + new Vector3(23f, 0f, 0f);
			numSpr[1].transform.localPosition = centerPos + new Vector3(-23f, 0f, 0f);
			numSpr[1].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Both tweens are reset before playing, so repeated calls restart them. The balloon sits over
	/// the chosen door, with x = -266 + 266 × no_, giving -266, 0 and 266 for doors 0 to 2, and y =
	/// -140. It slides in from 16 units to the right.
	/// </summary>
	public void ChangeText(int no_, string name_, string text_)
	{
		commentDisp.gameObject.SetActive(true);


		commentNameLabel.text = name_;
		commentTextLabel.text = text_;
		commentAlpha.ResetToBeginning();
		commentAlpha.PlayForward();
		commentPos.ResetToBeginning();
		Vector3 posOffset = transform.localPosition;
		posOffset.x = -266 + (266 * no_);
		posOffset.y = -140f;
		commentPos.from = posOffset + new Vector3(16f, 0f, 0f);
		commentPos.to = posOffset;
		commentPos.PlayForward();
	}

	public void HideText()
	{
		commentDisp.gameObject.SetActive(false);
	}
}
