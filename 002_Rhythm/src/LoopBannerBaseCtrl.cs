/*
 * Builds and drives a looping, horizontally scrolling banner strip on the menu screen. Setting
 * clones one container and frame per banner plus a wrap-around copy at each end, and sets up the
 * open/close tween and the clip region. Each frame, Update runs CheckAutoScroll while the strip is
 * shown. That method starts a timed TweenParam scroll, and AutoScroll moves the panel and its clip
 * offset together. When the drag or tween passes one banner width, OnClipMove resets the panel and
 * rotates which frame sits in which container. Clicks read a frame's name as an index into the
 * banner list to pick the scene or page to open.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoopBannerBaseCtrl : MonoBehaviour
{
	/// <summary>
	/// Supplies the scene change and the web view used by banner clicks.
	/// </summary>
	private MenuCommonDisp m_menuCommonDisp = null;

	/// <summary>
	/// Seconds the strip must stay idle and untouched before the next automatic scroll starts.
	/// </summary>
	public float bannerScrollTime = 2;
	public Vector2 bannerSize;
	/// <summary>
	/// Shared list from UserStatus; frame names are indices into it.
	/// </summary>
	private List<PlayerData.BannerInfo> m_infoList = null;
	/// <summary>
	/// Badge labels in the same order as m_bannerObjList, so index i in both refers to one frame.
	/// </summary>
	private List<UILabel> m_badgeLabelList = null;

	private GameObject m_bannerFrameBase = null;
	private GameObject m_containtsBase = null;
	private UIPanel m_panel = null;
	private UIScrollView m_scrollView = null;

	/// <summary>
	/// Indices into m_bannerObjList of the frames in inner containers 1..Count, left to right;
	/// starts as [1..Count] and is rotated by OnClipMove.
	/// </summary>
	private List<int> m_bannerNoList = null;
	/// <summary>
	/// Count+2 fixed slots: slot 0 and the last slot hold the wrap-around copies.
	/// </summary>
	private List<GameObject> m_containtsObjList = null;
	/// <summary>
	/// All frames, created in slot order; the first and last frames never leave the end slots.
	/// </summary>
	private List<GameObject> m_bannerObjList = null;

	private TweenPosition m_openTween = null;
	/// <summary>
	/// True while the strip is slid open; clicks on banners act only then, unless one of the
	/// special cases in OnClickBanner applies.
	/// </summary>
	private bool m_openFlag = false;

	private Transform m_bannerPosBase = null;
	private TweenParam m_tweenParam = null;
	/// <summary>
	/// Idle time accumulated since the last scroll ended or the last tap.
	/// </summary>
	private float m_autoScrollTime = 0;
	private TweenPositionDisp m_tweenDisp = null;

	private CommonDialogCtrl m_errorDlg = null;

	/// <summary>
	/// Starts false after Setting; banner clicks are ignored until something sets it true.
	/// </summary>
	private bool m_isButtonEnable = false;
	public bool isButtonEnable {
		get { return m_isButtonEnable; }
		set { m_isButtonEnable = value; }
	}

	/// <summary>
	/// Must run before Update, which needs the tween references found here. With an empty list it
	/// hides the strip and pins the display tween to the current position, so the strip never
	/// slides.
	/// </summary>
	public void Setting(MenuCommonDisp menuCommonDisp_) {
		m_menuCommonDisp = menuCommonDisp_;
		m_infoList = Singleton<UserStatus>.GetInstance().bannerList;
		if (m_infoList.Count <= 0) {
			transform.parent.gameObject.SetActive (false);
			transform.gameObject.SetActive (false);
			transform.parent.GetSafeComponent<TweenPositionDisp>().from = transform.parent.localPosition;
			transform.parent.GetSafeComponent<TweenPositionDisp>().to = transform.parent.localPosition;
			return;
		}


		m_panel = this.transform.GetSafeComponent<UIPanel>();
		m_scrollView = this.transform.GetSafeComponent<UIScrollView>();

		m_bannerFrameBase = this.transform.SafeFind("BannerFrameBase").gameObject;
		m_containtsBase = this.transform.SafeFind("ContaintsBase").gameObject;

		m_bannerNoList = new List<int>();
		m_bannerObjList = new List<GameObject>();
		m_containtsObjList = new List<GameObject>();


		m_bannerPosBase = this.transform.parent;
		m_openTween = m_bannerPosBase.GetSafeComponent<TweenPosition>();
		m_tweenDisp = m_bannerPosBase.GetSafeComponent<TweenPositionDisp>();
		m_tweenParam = this.transform.GetSafeComponent<TweenParam>();

		m_badgeLabelList = new List<UILabel>();

		m_errorDlg = this.transform.parent.parent.SafeFind("BannerErrorDialog").GetSafeComponent<CommonDialogCtrl>();

		// The clip window spans every real banner, centred on them; e.g. 3 banners 320 wide give
		// centre (960-320)/2 = 320 and width 960.
		m_panel.baseClipRegion = new Vector4(((float)m_infoList.Count*bannerSize.x - bannerSize.x)/2.0f,
		                                     0,
		                                     bannerSize.x * m_infoList.Count,
		                                     175);
		m_panel.onClipMove = OnClipMove;

		// With 3 banners this makes slots at x = -w, 0, w, 2w, 3w showing data 2, 0, 1, 2, 0, so
		// each end repeats the opposite end.
		for (int i = 0; i < m_infoList.Count + 2; i++)
		{
			GameObject obj = (GameObject)Instantiate(m_containtsBase);
			obj.transform.parent = m_containtsBase.transform.parent;
			obj.transform.localPosition = new Vector3(-bannerSize.x + (bannerSize.x * i), 0, 0);
			obj.transform.localScale = Vector3.one;
			obj.name = i.ToString();

			GameObject banner = (GameObject)Instantiate(m_bannerFrameBase);
			banner.transform.parent = obj.transform;	
			banner.transform.localPosition = Vector3.zero;
			banner.transform.localScale = Vector3.one;

			if (i != 0 && i != m_infoList.Count + 2 - 1)
			{
				m_bannerNoList.Add(i);
			}

			int dataNo = 0;
			if (i == 0) {
				dataNo = m_infoList.Count - 1;
			}else if (i == m_infoList.Count + 2 - 1) {
				dataNo = 0;
			}else {
				dataNo = i - 1;
			}
			PlayerData.BannerInfo bannerData = m_infoList[dataNo];

			UITexture texture = banner.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref texture, bannerData.assetName);

			// The frame name carries the data index that OnClickBanner, OnClipMove and
			// RenewRewardQuestBadge parse back.
			banner.name = dataNo.ToString();

			m_badgeLabelList.Add(banner.transform.SafeFind("BadgePanel/Badge/Label").GetSafeComponent<UILabel>());

			obj.SetActive(true);
			m_containtsObjList.Add(obj);

			banner.SetActive(true);
			m_bannerObjList.Add(banner);
		}

		// 毎回生成するとメモリ喰われまくるため、
		// 固定のEventBannerを作成しています。
		for (int i = 0; i < m_infoList.Count; i ++)
		{
			PlayerData.BannerInfo bannerData = m_infoList[i];
			if (bannerData.scene_id == (int)PlayerData.BannerInfo.SCENE_ID.EVENT_TOP)
			{
				if (EventDataAccessor.Common.isEventEnable)
				{
					GameObject obj = this.transform.parent.parent.SafeFind("FixEventBannerBase/BannerFrameBase").gameObject;
					UITexture texture = obj.transform.SafeFind("TexPanel/EventBannerFix/Banner").GetSafeComponent<UITexture>();
					new TextureAssetCallBack(ref texture, bannerData.assetName + "_fix");
					// Named with the data index like the loop frames, so a click on it is resolved
					// the same way.
					obj.name = i.ToString();
					obj.SetActive(true);
				}
			}
		}

		RenewRewardQuestBadge();

		// Closed position is shifted 40 to the left when there are several banners; the open
		// position moves left by up to two banner widths.
		float fixPos = 0;
		if (m_infoList.Count > 1) fixPos = -40;
		m_openTween.from = new Vector3(-(bannerSize.x/2.0f)+fixPos, -171, 0);
		m_openTween.transform.localPosition = m_openTween.from;

		if (m_infoList.Count > 3) {
			m_openTween.to = new Vector3(-(bannerSize.x/2.0f)-(bannerSize.x*2)+fixPos, -171, 0);
		}else {
			m_openTween.to = new Vector3(-(bannerSize.x/2.0f)-(bannerSize.x*(m_infoList.Count-1)), -171, 0);
		}
		m_tweenDisp.from = m_openTween.from;

		m_openFlag = false;

		// Turns Update on now that the references it uses exist.
		this.enabled = true;

		m_isButtonEnable = false;
	}

	/// <summary>
	/// Returns until the offset reaches a full banner width. It then resets the clip and position
	/// to zero and rotates the slot order one step, so one set of frames appears to loop forever.
	/// </summary>
	private void OnClipMove(UIPanel panel_)
	{
		if (panel_.clipOffset.x == 0f || Mathf.Abs(panel_.clipOffset.x) - bannerSize.x < 0f) return;
		
		bool isLeft = false;
		if (panel_.clipOffset.x < 0)
		{
			isLeft = true;
		}
	

		panel_.clipOffset = Vector2.zero;
		panel_.gameObject.transform.localPosition = Vector3.zero;

		// A positive offset rotates left: [1,2,3] becomes [2,3,1]; a negative offset gives
		// [3,1,2].
		if (!isLeft)
		{
			List<int> tmp = new List<int>();
			for (int i = 1; i < m_bannerNoList.Count; i++){
				tmp.Add(m_bannerNoList[i]);
			}
			tmp.Add(m_bannerNoList[0]);
			m_bannerNoList = tmp;
		}
		else
		{
			List<int> tmp = new List<int>();
			tmp.Add(m_bannerNoList[m_bannerNoList.Count - 1]);
			for (int i = 0; i < m_bannerNoList.Count - 1; i++){
				tmp.Add(m_bannerNoList[i]);
			}
			m_bannerNoList = tmp;
		}
		// Re-parents each inner frame into its new slot; the two end frames stay where they are.
		for (int i = 1; i < m_containtsObjList.Count - 1; i++)
		{
			m_bannerObjList[m_bannerNoList[i - 1]].transform.parent = m_containtsObjList[i].transform;
			m_bannerObjList[m_bannerNoList[i - 1]].transform.localPosition = Vector3.zero;
			m_bannerObjList[m_bannerNoList[i - 1]].transform.localScale = Vector3.one;
		}

		// 先端部を張替 （右から左）
		GameObject obj = m_bannerObjList[0];	
		// The left copy takes the data of the frame now in the last inner slot, keeping the
		// wrap-around seamless.
		int dataNo = int.Parse(m_bannerObjList[m_bannerNoList[m_bannerNoList.Count - 1]].name);
		PlayerData.BannerInfo bannerData = m_infoList[dataNo];
		
		UITexture texture = obj.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref texture, bannerData.assetName);
		
		obj.name = dataNo.ToString();
		m_bannerObjList[0].transform.localPosition = Vector3.zero;
		m_bannerObjList[0].transform.localScale = Vector3.one;

		// 終端部を張替 (左から右）
		GameObject obj2 = m_bannerObjList[m_bannerObjList.Count - 1];	
		// The right copy takes the data of the frame now in the first inner slot.
		int dataNo2 = int.Parse(m_bannerObjList[m_bannerNoList[0]].name);
		PlayerData.BannerInfo bannerData2 = m_infoList[dataNo2];
		
		UITexture texture2 = obj2.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref texture2, bannerData2.assetName);
		
		obj2.name = dataNo2.ToString();
		m_bannerObjList[m_bannerObjList.Count - 1].transform.localPosition = Vector3.zero;
		m_bannerObjList[m_bannerObjList.Count - 1].transform.localScale = Vector3.one;

		// Frame names changed, so badges are recomputed against the new data indices.
		RenewRewardQuestBadge();
	}
	
	/// <summary>
	/// Counts reward quests that are cleared but not yet collected. It shows that count only on
	/// reward-quest banners and only when it is above zero, and hides every other badge.
	/// </summary>
	public void RenewRewardQuestBadge()
	{
		if (m_badgeLabelList == null || m_badgeLabelList.Count == 0) return;
		RewardQuestData rewardQuest_data = Singleton<UserStatus>.GetInstance().rewardQuestData;
		int rewardQuest_count = 0;
		if (rewardQuest_data.status_list != null)
		{
			for (int i = 0; i < rewardQuest_data.status_list.Count; i ++)
			{
				RewardQuestData.RewardQuestStatus rewardStatus = rewardQuest_data.status_list[i];
				if (rewardStatus.is_clear && !rewardStatus.is_get) rewardQuest_count ++;
			}
		}
		
		for (int i = 0; i < m_badgeLabelList.Count; i++)
		{
			UILabel label = m_badgeLabelList[i];
			int dataNo = int.Parse(m_bannerObjList[i].transform.name);
			PlayerData.BannerInfo bannerData = m_infoList[dataNo];

			label.transform.parent.gameObject.SetActive(false);

			if (bannerData.scene_id != (int)PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST) continue;
			
			label.text = rewardQuest_count.ToString();
			if (rewardQuest_count > 0)
			{
				label.transform.parent.gameObject.SetActive(true);
			}
			
		}

	}

	/// <summary>
	/// Toggles the strip open or closed and records the resting position it will end at in the
	/// display tween.
	/// </summary>
	public void OnClickOpen()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_09", AdxSoundManager.CueSheetType.COMMON_SE);

		if(m_openFlag == false)
		{
			m_openTween.PlayForward();
			m_openFlag = true;
			m_tweenDisp.from = m_openTween.to;
		}
		else
		{
			m_openTween.PlayReverse();
			m_openFlag = false;
			m_tweenDisp.from = m_openTween.from;
		}
	}
	
	/// <summary>
	/// Opens the strip on the first tap unless it is already open, there is only one banner, or the
	/// tap hit the fixed event banner; only then is the banner's scene used.
	/// </summary>
	public void OnClickBanner()
	{
		if (!m_isButtonEnable) {return;}
		if(m_openFlag || m_infoList.Count == 1 || UIButton.current.transform.parent.name == "FixEventBannerBase")
		{
			int no = int.Parse(UIButton.current.transform.name);

			// ボタンのサウンド
			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE);

			switch ((PlayerData.BannerInfo.SCENE_ID)m_infoList[no].scene_id)
			{
				case PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST:
					m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.REWARD_QUEST);
					break;
				case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:
					// Event banners also work during the follow-up period after an event; a config
					// type not listed here does nothing.
					if (EventDataAccessor.Common.isEventEnable || (!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime))
					{
						switch (EventDataAccessor.Common.configType)
						{
							case EventDataAccessor.ConfigType.SCORE:
								m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE);
								break;
							
							case EventDataAccessor.ConfigType.DRAMA:
								m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA);
								break;

							case EventDataAccessor.ConfigType.THEATER:
								m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS);
								break;
						}
					}
					else
					{
						// Outside those periods an error dialog opens, and closing it returns to
						// the title scene.
						m_errorDlg.Open(OnClosedBannerErrorDialog);
					}
					break;
				case PlayerData.BannerInfo.SCENE_ID.GACHA:
					m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
					break;
				case PlayerData.BannerInfo.SCENE_ID.NEWS:
					// NEWS and EVENT_NOTIFICATION use the in-app web view when no web URL is set,
					// and the external browser otherwise.
					if (m_infoList[no].weburl == null || m_infoList[no].weburl == string.Empty)
						OpenNews(null,m_infoList[no].info_mst_id);
					else
						OpenBrowser(m_infoList[no].weburl);
					break;
				case PlayerData.BannerInfo.SCENE_ID.EVENT_NOTIFICATION:
					if (m_infoList[no].weburl == null || m_infoList[no].weburl == string.Empty)
						OpenEventNotification(null,m_infoList[no].info_mst_id);
					else
						OpenBrowser(m_infoList[no].weburl);
					break;
				case PlayerData.BannerInfo.SCENE_ID.BROWSER:
					OpenBrowser(m_infoList[no].weburl);
					break;
			}
		}
		else
		{
			OnClickOpen();
		}
	}

	/// <summary>
	/// An id above zero opens that single news item; zero or less opens the news index.
	/// </summary>
	private void OpenNews(EventDelegate cb_ = null, int info_mst_id_ = 0)
	{
		// Urlの作成
		string url;
		if (info_mst_id_ > 0)
		{
			url = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/detail_single/", "info_mst_id=" + info_mst_id_.ToString());
		}else
		{
			url = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/index/");
		}

		m_menuCommonDisp.WebView.closeCallback = cb_;
		m_menuCommonDisp.WebView.OpenURL(url,false,false);
	}
	/// <summary>
	/// Builds the same URLs as OpenNews.
	/// </summary>
	private void OpenEventNotification(EventDelegate cb_ = null, int info_mst_id_ = 0)
	{
		// Urlの作成
		string url;
		if (info_mst_id_ > 0)
		{
			url = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/detail_single/", "info_mst_id=" + info_mst_id_.ToString());
		}else
		{
			url = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/index/");
		}

		m_menuCommonDisp.WebView.closeCallback = cb_;
		m_menuCommonDisp.WebView.OpenURL(url,false,false);
	}

	private void OpenBrowser(string url_)
	{
		Application.OpenURL(url_);
	}

	private void OnClosedBannerErrorDialog()
	{
		Application.LoadLevel("Title");
	}

	/// <summary>
	/// Moves the panel by the tween value and the clip offset by its negative, so the clip window
	/// stays put while the banners slide.
	/// </summary>
	private void AutoScroll()
	{
		if(m_tweenParam.enabled == false)
		{
			return;
		}

		this.gameObject.transform.localPosition = new Vector3(m_tweenParam.value.x, gameObject.transform.localPosition.y, 0);
		m_panel.clipOffset = new Vector2(-m_tweenParam.value.x, 0);
	}

	/// <summary>
	/// Snaps to the tween's end, stops it, and lets OnClipMove rotate the slots if the move reached
	/// a banner width.
	/// </summary>
	public void OnFinishedAutoScroll()
	{
		this.gameObject.transform.localPosition = new Vector3(m_tweenParam.to.x, gameObject.transform.localPosition.y, 0);
		m_panel.clipOffset = new Vector2(-m_tweenParam.to.x, 0);
		m_tweenParam.enabled = false;
		OnClipMove(m_panel);
	}

	/// <summary>
	/// Does nothing while open. A tap stops any running scroll and restarts the idle timer. After
	/// bannerScrollTime idle seconds it starts a tween from the current x: to 0 when x is positive,
	/// otherwise to -320.
	/// </summary>
	private void CheckAutoScroll()
	{
		if(m_openFlag == true)
		{
			return;
		}

		if(Singleton<YmCmnLib>.GetInstance().IsTap())
		{
			m_tweenParam.enabled = false;
			m_autoScrollTime = 0;
			return;
		}

		AutoScroll();

		if(m_tweenParam.enabled == false)
		{
			// Time counts only while no scroll is running, so the pause is measured from the end
			// of the last scroll.
			m_autoScrollTime += Time.deltaTime;
		}

		if(m_autoScrollTime < bannerScrollTime)
		{
			return;
		}

		m_tweenParam.from = new Vector3(gameObject.transform.localPosition.x, 0, 0);
		if(this.gameObject.transform.localPosition.x > 0)
		{
			m_tweenParam.to = new Vector3(0, 0, 0);
		}
		else
		{
			m_tweenParam.to = new Vector3(-320f, 0, 0);
		}
		m_tweenParam.ResetToBeginning();
		m_tweenParam.PlayForward();
		m_autoScrollTime = 0;

	}
	
	// Update is called once per frame
	void Update () {

		// The automatic scroll is checked only while the display tween reports the strip as shown.
		if(m_tweenDisp.IsDisp == false)
		{
			return;
		}

		CheckAutoScroll();
	}
}
