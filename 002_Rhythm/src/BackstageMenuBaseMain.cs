/*
 * Drives the backstage menu's widgets. Setting caches the child widgets and registers an update
 * task that redraws the gift-send count, so it must run before any other method here. The count is
 * drawn with one or two digit sprites placed around a saved centre. The open and closed states
 * switch the heal button, the bars, the closed message and the black filter. ChangeText shows a
 * name-and-text bubble that fades and slides into one of several horizontal slots.
 */
using UnityEngine;

public class BackstageMenuBaseMain : SystemCtrlBase
{
	private UISprite commentDisp;
	private TweenAlpha commentAlpha;
	private TweenPosition commentPos;
	private UILabel commentNameLabel;
	private UILabel commentTextLabel;
	private UIButtonCustom healBtn;
	private UISprite infoBar;
	private UISprite closedBar;
	private TweenAlphaDisp blackFillter;
	private UILabel closedMessage;
	/// <summary>
	/// Index 0 holds the ones digit and index 1 holds the tens digit.
	/// </summary>
	private UISprite[] numSpr;
	private Transform gageTr;
	/// <summary>
	/// The ones digit's starting local position, used as the anchor for both digit layouts.
	/// </summary>
	private Vector3 centerPos;

	/// <summary>
	/// Resizes the widget to the atlas sprite's native size, so digits of different widths are not
	/// stretched to the previous sprite's size.
	/// </summary>
	private void ChangeSprite(UISprite spr_, string name_)
	{
		spr_.spriteName = name_;
		UISpriteData atlasSprite = spr_.GetAtlasSprite();
		spr_.width = atlasSprite.width;
		spr_.height = atlasSprite.height;
	}

	public void Setting()
	{
		this.commentDisp = base.transform.SafeFind("Comment").GetSafeComponent<UISprite>();
		this.commentAlpha = this.commentDisp.transform.GetSafeComponent<TweenAlpha>();
		this.commentPos = this.commentDisp.transform.GetSafeComponent<TweenPosition>();
		this.commentNameLabel = this.commentDisp.transform.SafeFind("NameLabel").GetSafeComponent<UILabel>();
		this.commentTextLabel = this.commentNameLabel.transform.SafeFind("TextLabel").GetSafeComponent<UILabel>();
		Transform transform = base.transform.SafeFind("RightAnchor");
		this.numSpr = new UISprite[2];
		this.numSpr[0] = transform.SafeFind("PresentNumBase/Num01").GetSafeComponent<UISprite>();
		this.numSpr[1] = transform.SafeFind("PresentNumBase/Num10").GetSafeComponent<UISprite>();
		// Captured once, before any layout moves numSpr[0]; capturing it later would shift the
		// anchor.
		this.centerPos = this.numSpr[0].transform.localPosition;
		this.healBtn = transform.SafeFind("HealButton").GetSafeComponent<UIButtonCustom>();
		this.infoBar = base.transform.SafeFind("InfoBar").GetSafeComponent<UISprite>();
		this.closedBar = base.transform.SafeFind("ClosedBar").GetSafeComponent<UISprite>();
		this.closedMessage = base.transform.SafeFind("ClosedMessage").GetSafeComponent<UILabel>();
		this.blackFillter = base.transform.SafeFind("BlackFillter").GetSafeComponent<TweenAlphaDisp>();
		// The task returns true on every run and redraws the count each time.
		base.AddTask(new UpdateSystemCtrl.TaskDelegate(this.UpdateRenewPresentNum), null, null);
	}

	private bool UpdateRenewPresentNum(object value_)
	{
		this.RenewPresentNum();
		return true;
	}

	public void SettingOpen()
	{
		this.healBtn.gameObject.SetActive(false);
		this.infoBar.gameObject.SetActive(true);
		this.closedBar.gameObject.SetActive(false);
		this.closedMessage.gameObject.SetActive(false);
		// The filter is hidden through its tween component, whereas SettingClose reactivates the
		// GameObject directly.
		this.blackFillter.Hide(null);
	}

	public void SettingClose()
	{
		this.healBtn.gameObject.SetActive(true);
		this.infoBar.gameObject.SetActive(false);
		this.closedBar.gameObject.SetActive(true);
		this.closedMessage.gameObject.SetActive(true);
		this.blackFillter.gameObject.SetActive(true);
	}

	public void RenewPresentNum()
	{
		// Example: a count of 7 shows sprite "theatre_num1_7" at the centre with the tens digit
		// hidden. A count of 23 shows "theatre_num1_3" at +36 and "theatre_num1_2" at -21. The
		// layouts cover counts from 0 to 99.
		int giftSendNum = Singleton<UserStatus>.GetInstance().playerState.giftSendNum;
		// This passes 0 to the menu display, while DispDecPresentNum passes 1.
		base.Controller<BackstageController>().MenuCommonDisp.RenewPresentNum(0);
		if (giftSendNum < 10)
		{
			this.ChangeSprite(this.numSpr[0], "theatre_num1_" + giftSendNum);
			this.numSpr[0].transform.localPosition = this.centerPos + new Vector3(0f, 0f, 0f);
			this.numSpr[1].transform.localPosition = this.centerPos + new Vector3(0f, 0f, 0f);
			this.numSpr[1].gameObject.SetActive(false);
		}
		else
		{
			this.ChangeSprite(this.numSpr[0], "theatre_num1_" + giftSendNum % 10);
			this.ChangeSprite(this.numSpr[1], "theatre_num1_" + giftSendNum / 10);
			this.numSpr[0].transform.localPosition = this.centerPos + new Vector3(36f, 0f, 0f);
			this.numSpr[1].transform.localPosition = this.centerPos + new Vector3(-21f, 0f, 0f);
			this.numSpr[1].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the count one lower than the stored giftSendNum without changing it. For example, a
	/// stored 10 shows a single "theatre_num1_9". The two-digit offsets here are a symmetric ±23,
	/// unlike RenewPresentNum's +36/-21.
	/// </summary>
	public void DispDecPresentNum()
	{
		int num = Singleton<UserStatus>.GetInstance().playerState.giftSendNum;
		num--;
		base.Controller<BackstageController>().MenuCommonDisp.RenewPresentNum(1);
		if (num < 10)
		{
			this.ChangeSprite(this.numSpr[0], "theatre_num1_" + num);
			this.numSpr[0].transform.localPosition = this.centerPos + new Vector3(0f, 0f, 0f);
			this.numSpr[1].transform.localPosition = this.centerPos + new Vector3(0f, 0f, 0f);
			this.numSpr[1].gameObject.SetActive(false);
		}
		else
		{
			this.ChangeSprite(this.numSpr[0], "theatre_num1_" + num % 10);
			this.ChangeSprite(this.numSpr[1], "theatre_num1_" + num / 10);
			this.numSpr[0].transform.localPosition = this.centerPos + new Vector3(23f, 0f, 0f);
			this.numSpr[1].transform.localPosition = this.centerPos + new Vector3(-23f, 0f, 0f);
			this.numSpr[1].gameObject.SetActive(true);
		}
	}

	public void ChangeText(int no_, string name_, string text_)
	{
		this.commentDisp.gameObject.SetActive(true);
		this.commentNameLabel.text = name_;
		this.commentTextLabel.text = text_;
		this.commentAlpha.ResetToBeginning();
		this.commentAlpha.PlayForward();
		this.commentPos.ResetToBeginning();
		// The object's own local position is read only to keep its z; x and y are overwritten.
		Vector3 localPosition = base.transform.localPosition;
		// no_ selects a slot: 0 gives x = -266, 1 gives 0 and 2 gives 266. The bubble slides in
		// from 16 units to the right while the alpha tween replays from its start.
		localPosition.x = -266f + 266f * (float)no_;
		localPosition.y = -140f;
		this.commentPos.from = localPosition + new Vector3(16f, 0f, 0f);
		this.commentPos.to = localPosition;
		this.commentPos.PlayForward();
	}

	public void HideText()
	{
		// Hides the bubble at once, with no fade-out.
		this.commentDisp.gameObject.SetActive(false);
	}
}
