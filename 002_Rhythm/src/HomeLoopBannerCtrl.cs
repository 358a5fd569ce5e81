/*
 * Drives the home screen's banner area from the user's banner list. Setting sorts the entries by
 * scene id into one beginner-mission banner, one fixed event or treasure banner, and a list of
 * looping banners, then builds the first loop page. Loop pages are cloned from hidden templates.
 * Each scroll creates the next page one banner width off to the side, tweens every live page by
 * that width, and a check task destroys the oldest page once all tweens stop. An auto-scroll task
 * moves left after bannerScrollTime idle seconds, and the arrow buttons reset that timer. Clicks
 * are ignored while any tween is still running, and loop-banner clicks also need isButtonEnable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HomeLoopBannerCtrl : SystemCtrlBase
{
	/// <summary>
	/// Only x is read: it is the distance of one scroll step and the offset at which the incoming
	/// page is created.
	/// </summary>
	public Vector2 bannerSize;
	/// <summary>
	/// Set up in Setting with the loop banner count, and told the current page after each manual or
	/// automatic scroll.
	/// </summary>
	public BannerPosMarkBaseMain bannerPosMark;

	private MenuCommonDisp m_menuCommonDisp;
	/// <summary>
	/// Banners whose scene id matched none of the special cases; these are the loop pages, and a
	/// page's index here is also its object name.
	/// </summary>
	private List<PlayerData.BannerInfo> m_infoList;
	private PlayerData.BannerInfo m_beginnerInfo;
	private PlayerData.BannerInfo m_eventInfo;
	private PlayerData.BannerInfo m_tresureInfo;
	/// <summary>
	/// Index into m_infoList of the page currently scrolled into view; it wraps at both ends.
	/// </summary>
	private int m_pageNo;
	private UILabel m_beginnerQuestBadgeLabel;
	private GameObject m_bannerFrameBase;
	private GameObject m_containtsBase;
	/// <summary>
	/// Tweens of the live page containers, oldest first; UpdateScrollCheck removes entry 0, so the
	/// order matters.
	/// </summary>
	private List<TweenPosition> m_containtsTweenList;
	private List<GameObject> m_bannerObjList;
	/// <summary>
	/// False after Setting; loop-banner clicks are ignored until something sets isButtonEnable to
	/// true.
	/// </summary>
	private bool m_isButtonEnable;
	/// <summary>
	/// Seconds the loop has been idle, added up by UpdateAutoScrollCheck and zeroed by every manual
	/// or automatic scroll.
	/// </summary>
	public float m_scrollTime;
	private CommonDialogCtrl m_errorDlg;

	/// <summary>
	/// Idle seconds before an automatic left scroll; with the default 2, a page stays still for
	/// about two seconds after its tween ends.
	/// </summary>
	public float bannerScrollTime = 2f;

	//*---------------------------------------------------------------------------*/
	#region プロパティ
	public bool isButtonEnable
	{
		get { return m_isButtonEnable; }
		set { m_isButtonEnable = value; }
	}
	#endregion
	//*---------------------------------------------------------------------------*/
	#region セットアップ
	public void Setting(MenuCommonDisp menuCommonDisp_)
	{
		// 情報が無かったら表示しない
		if(Singleton<UserStatus>.GetInstance().bannerList == null ||
			Singleton<UserStatus>.GetInstance().bannerList.Count <= 0) return;

		// 情報をわける
		m_menuCommonDisp = menuCommonDisp_;
		m_infoList = new List<PlayerData.BannerInfo>();
		// When several entries share a category, the last one in the list wins, because each match
		// overwrites the field.
		foreach(PlayerData.BannerInfo data in Singleton<UserStatus>.GetInstance().bannerList)
		{
			switch((PlayerData.BannerInfo.SCENE_ID)data.scene_id)
			{
			case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:		// イベントTOP
			case PlayerData.BannerInfo.SCENE_ID.EVENT_BEFORE:	// イベント前
			case PlayerData.BannerInfo.SCENE_ID.EVENT_AFTER:	// イベント後
				m_eventInfo = data;
				break;
			case PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST:	// 初心者のミッション
				m_beginnerInfo = data;
				break;
			case PlayerData.BannerInfo.SCENE_ID.TRESURE:		// お宝ページTOP
				m_tresureInfo = data;
				break;
			default:
				m_infoList.Add(data);
				break;
			}
		}

		// Treasure setup runs after event setup and writes to the same fixed slot, so when both
		// exist the treasure texture is the one requested last.
		if(m_beginnerInfo != null) SettingRewardQuestBanner();		// 初心者のミッションバナー設定
		if(m_eventInfo != null) SettingEventBanner();				// イベントバナー設定
		if(m_tresureInfo != null) SettingTresureBanner();			// お宝ページバナー設定

		// エラー表示
		m_errorDlg = transform.parent.parent.SafeFind("BannerErrorDialog").GetSafeComponent<CommonDialogCtrl>();

		// 表示するものが無かったら止める
		if(m_infoList.Count <= 0)
		{
			// With no loop pages, the loop area and this object are hidden. The error dialog is
			// looked up before this exit, so fixed-banner clicks can still open it.
			transform.parent.gameObject.SetActive(false);
			transform.gameObject.SetActive(false);

			// Pinning the parent tween's from and to at its current position stops that tween from
			// moving the hidden area.
			transform.parent.GetSafeComponent<TweenPositionDisp>().from = transform.parent.localPosition;
			transform.parent.GetSafeComponent<TweenPositionDisp>().to = transform.parent.localPosition;
			return;
		}

		// ループするバナー設定
		SettingLoopBanner();
		// One mark per loop page; SettingLoopBanner has already built page 0.
		bannerPosMark.Setting(m_infoList.Count);

		// タスク
		enabled = true;

		m_isButtonEnable = false;
	}

	// 初心者のミッションバナー設定
	private void SettingRewardQuestBanner()
	{
		GameObject beginnerBtnBase = transform.parent.parent.SafeFind("BeginnerBtnBase").gameObject;
		beginnerBtnBase.SetActive(true);

		m_beginnerQuestBadgeLabel = beginnerBtnBase.transform.SafeFind("BannerFrameBase/BeginnerBtnSpr/Badge/Label").GetSafeComponent<UILabel>();

		RenewRewardQuestBadge();
	}
	// 初心者のミッションの表示を更新
	public void RenewRewardQuestBadge()
	{
		// 初心者用のミッションがない場合、処理をしない
		if(m_beginnerInfo == null) return;

		// バッチを表示
		RewardQuestData rewardQuestData = Singleton<UserStatus>.GetInstance().rewardQuestData;
		// Counts quests that are cleared but whose reward is not yet taken; e.g. statuses (clear,
		// taken), (clear, not taken), (not clear) give 1.
		int badgeNum = 0;
		if(rewardQuestData.status_list != null)
		{
			for(int i = 0; i < rewardQuestData.status_list.Count; ++i)
			{
				RewardQuestData.RewardQuestStatus questStatus = rewardQuestData.status_list[i];
				if(questStatus.is_clear && !questStatus.is_get) ++badgeNum;
			}
		}

		// バッチを表示
		m_beginnerQuestBadgeLabel.transform.parent.gameObject.SetActive(false);
		// The badge was just hidden and is shown again only for a positive count, so a count of 0
		// leaves it off while its text still reads 0.
		m_beginnerQuestBadgeLabel.text = badgeNum.ToString();
		if(badgeNum > 0) m_beginnerQuestBadgeLabel.transform.parent.gameObject.SetActive(true);
	}

	// イベントバナー設定
	private void SettingEventBanner()
	{
		GameObject fixEventBannerBase = transform.parent.parent.SafeFind("FixEventBannerBase/BannerFrameBase").gameObject;

		UITexture texture = fixEventBannerBase.transform.SafeFind("TexPanel/EventBannerFix/Banner").GetSafeComponent<UITexture>();
		// Loading is handed to TextureAssetCallBack with the banner's asset name; the slot is
		// activated right after, without waiting on that object.
		new TextureAssetCallBack(ref texture, m_eventInfo.assetName);
		fixEventBannerBase.SetActive(true);

		UILabel stateLabel = fixEventBannerBase.transform.SafeFind("TexPanel/EventBannerFix/StateLabel").GetSafeComponent<UILabel>();

		// Each event phase resets the tint to white, empties the state text and gives the label
		// its own gradient.
		switch((PlayerData.BannerInfo.SCENE_ID)m_eventInfo.scene_id)
		{
		case PlayerData.BannerInfo.SCENE_ID.EVENT_BEFORE:	// イベント前
			texture.color = Color.white;
			stateLabel.text = string.Empty;
			stateLabel.gradientBottom = new Color32(245, 206, 70, 255);
			stateLabel.gradientTop = new Color32(255, 243, 16, 255);
			break;
		case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:		// イベントTOP
			texture.color = Color.white;
			stateLabel.text = string.Empty;
			stateLabel.gradientBottom = new Color32(76, 214, 80, 255);
			stateLabel.gradientTop = new Color32(204, 255, 190, 255);
			break;
		case PlayerData.BannerInfo.SCENE_ID.EVENT_AFTER:	// イベント後
			texture.color = Color.white;
			stateLabel.text = string.Empty;
			stateLabel.gradientBottom = new Color32(76, 229, 239, 255);
			stateLabel.gradientTop = new Color32(211, 245, 255, 255);
			break;
		}
	}
	// お宝バナー設定
	private void SettingTresureBanner()
	{
		// Uses the same fixed slot and texture as the event banner, but leaves the state label
		// untouched.
		GameObject fixEventBannerBase = transform.parent.parent.SafeFind("FixEventBannerBase/BannerFrameBase").gameObject;

		UITexture texture = fixEventBannerBase.transform.SafeFind("TexPanel/EventBannerFix/Banner").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref texture, m_tresureInfo.assetName);
		fixEventBannerBase.SetActive(true);
	}

	// ループバナー設定
	private void SettingLoopBanner()
	{
		// Both templates are only cloned and never shown themselves; each page is a container
		// clone holding a frame clone.
		m_bannerFrameBase = transform.SafeFind("BannerFrameBase").gameObject;
		m_containtsBase = transform.SafeFind("ContaintsBase").gameObject;

		m_bannerObjList = new List<GameObject>();
		m_containtsTweenList = new List<TweenPosition>();

		m_pageNo = 0;
		// Page 0 starts centred at the origin.
		CreateBannerContaints(m_pageNo, Vector3.zero);

		m_scrollTime = 0.0f;
		AddTask(UpdateAutoScrollCheck);
	}

	// 表示するバナーオブジェクトを作る
	private void CreateBannerContaints(int infoIdx_, Vector3 pos_)
	{
		// Builds the page for m_infoList[infoIdx_] at pos_ under the template's parent, then
		// appends its tween and frame to the lists.
		GameObject containtsObj = (GameObject)Instantiate(m_containtsBase);
		containtsObj.transform.parent = m_containtsBase.transform.parent;
		containtsObj.transform.localPosition = pos_;
		containtsObj.transform.localScale = Vector3.one;
		// The container and the frame are both named with the info index; OnClickBanner parses the
		// clicked button's object name back into that index.
		containtsObj.name = infoIdx_.ToString();

		GameObject bannerObj = (GameObject)Instantiate(m_bannerFrameBase);
		bannerObj.transform.parent = containtsObj.transform;
		bannerObj.transform.localPosition = Vector3.zero;
		bannerObj.transform.localScale = Vector3.one;

		// バナー受け取る
		PlayerData.BannerInfo info = m_infoList[infoIdx_];
		UITexture texture = bannerObj.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref texture, info.assetName);

		bannerObj.name = infoIdx_.ToString();

		// 表示する
		containtsObj.SetActive(true);
		bannerObj.SetActive(true);

		// Appending keeps the list oldest first, which UpdateScrollCheck depends on.
		m_containtsTweenList.Add(containtsObj.transform.GetSafeComponent<TweenPosition>());
		m_bannerObjList.Add(bannerObj);
	}
	#endregion
	//*---------------------------------------------------------------------------*/
	#region バナースクロール
	// 右へスクロール
	private void ScrollR()
	{
		// 次の表示するバナーのインデックスを計算
		if(m_pageNo - 1 < 0) m_pageNo = m_infoList.Count - 1;
		else m_pageNo--;

		// 途中で画面に来る表示する用のバナーを作る
		CreateBannerContaints(m_pageNo, new Vector3(-bannerSize.x, 0.0f, 0.0f));

		// 移動
		foreach(TweenPosition tween in m_containtsTweenList)
		{
			// Each tween starts where its page sits now; e.g. with bannerSize.x = 600 the old page
			// goes from 0 to 600 and the new one, created at -600, goes to 0.
			tween.from = tween.transform.localPosition;
			tween.to = new Vector3(tween.transform.localPosition.x + bannerSize.x, tween.transform.localPosition.y, 0.0f);
			tween.ResetToBeginning();
			tween.PlayForward();
		}

		// UpdateScrollCheck waits for every tween to stop before it removes the page that left.
		AddTask(UpdateScrollCheck);
	}
	// 左へスクロール
	private void ScrollL()
	{
		// 次の表示するバナーのインデックスを計算
		if(m_pageNo + 1 >= m_infoList.Count) m_pageNo = 0;
		else m_pageNo++;

		// 途中で画面に来る表示する用のバナーを作る
		CreateBannerContaints(m_pageNo, new Vector3(bannerSize.x, 0.0f, 0.0f));

		// 移動
		foreach(TweenPosition tween in m_containtsTweenList)
		{
			// With 3 pages, scrolling left from page 2 wraps to 0 and scrolling right from page 0
			// wraps to 2. The new page always enters from the side opposite the motion.
			tween.from = tween.transform.localPosition;
			tween.to = new Vector3(tween.transform.localPosition.x - bannerSize.x, tween.transform.localPosition.y, 0.0f);
			tween.ResetToBeginning();
			tween.PlayForward();
		}

		AddTask(UpdateScrollCheck);
	}

	// 移動終わったか判定
	private bool UpdateScrollCheck(object value_)
	{
		// Returns false while any tween is still playing, and true once it has destroyed the
		// outgoing page and updated the marks.
		foreach(TweenPosition tween in m_containtsTweenList)
		{
			if(tween.enabled) return false;
		}

		// 古い方消す
		GameObject.Destroy(m_containtsTweenList[0].gameObject);
		m_containtsTweenList.Remove(m_containtsTweenList[0]);

		// マーク変更
		bannerPosMark.SetActiveMark(m_pageNo);

		return true;
	}
	// 自動スクロール用の移動終わったか判定
	private bool UpdateAutoScrollCheck(object value_)
	{
		// Idle time builds up only while no tween runs, so the interval counts from the end of the
		// last scroll rather than from its start.
		foreach(TweenPosition tween in m_containtsTweenList)
		{
			if(tween.enabled) return false;
		}

		m_scrollTime += Time.deltaTime;
		if(m_scrollTime < bannerScrollTime) return false;

		m_scrollTime = 0.0f;
		ScrollL();

		// Starting a scroll still returns false, as every other path through this method does.
		return false;
	}

	// Lボタン押したら
	public void OnClickScrollL()
	{
		// Presses during a scroll are ignored. Zeroing the idle timer makes the next automatic
		// scroll wait a full interval.
		foreach(TweenPosition tween in m_containtsTweenList)
		{
			if(tween.enabled) return;
		}

		m_scrollTime = 0.0f;
		ScrollL();
	}
	// Rボタン押したら
	public void OnClickScrollR()
	{
		foreach(TweenPosition tween in m_containtsTweenList)
		{
			if(tween.enabled) return;
		}

		m_scrollTime = 0.0f;
		ScrollR();
	}

	// バナー押したら
	public void OnClickBanner()
	{
		if(!m_isButtonEnable) return;

		foreach(TweenPosition tween in m_containtsTweenList)
		{
			if(tween.enabled) return;
		}

		// The clicked button's object name is the page index assigned in CreateBannerContaints;
		// any other name makes int.Parse throw.
		int idx = int.Parse(UIButton.current.transform.name);

		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03",AdxSoundManager.CueSheetType.COMMON_SE,false);

		switch((PlayerData.BannerInfo.SCENE_ID)m_infoList[idx].scene_id)
		{
		case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:		// イベントTOP
			// Allowed while the event runs or during its follow period after it ends. Otherwise
			// the error dialog opens, and closing it loads the Title scene.
			if(EventDataAccessor.Common.isEventEnable || (!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime))
			{
				// A config type other than these three does nothing.
				switch(EventDataAccessor.Common.configType)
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
				m_errorDlg.Open(OnClosedBannerErrorDialog);
			}
			break;
		case PlayerData.BannerInfo.SCENE_ID.GACHA:			// ガチャ
			m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
			break;
		case PlayerData.BannerInfo.SCENE_ID.NEWS:			// ニュース
			// A null or empty weburl opens the in-app web view for info_mst_id; a non-empty one
			// opens the external browser.
			if(m_infoList[idx].weburl == null || m_infoList[idx].weburl == string.Empty)
			{
				OpenNews(null, m_infoList[idx].info_mst_id);
			}
			else
			{
				OpenBrowser(m_infoList[idx].weburl);
			}
			break;
		case PlayerData.BannerInfo.SCENE_ID.EVENT_NOTIFICATION:	// イベントお知らせ
			if(m_infoList[idx].weburl == null || m_infoList[idx].weburl == string.Empty)
			{
				OpenEventNotification(null, m_infoList[idx].info_mst_id);
			}
			else
			{
				OpenBrowser(m_infoList[idx].weburl);
			}
			break;
		case PlayerData.BannerInfo.SCENE_ID.BROWSER:		// ブラウザ
			OpenBrowser(m_infoList[idx].weburl);
			break;
		}
	}
	// ニュース開く
	private void OpenNews(EventDelegate cb_ = null, int info_mst_id_ = 0)
	{
		string url_;
		// A positive id opens the single-item detail page with info_mst_id as its query; zero or a
		// negative id opens the list page.
		if(info_mst_id_ > 0)
		{
			url_ = WebViewWindow.CreateAccessURL(
				"symfony/web/app.php/news_info/detail_single/",
				"info_mst_id=" + info_mst_id_.ToString()
				);
		}
		else
		{
			url_ = WebViewWindow.CreateAccessURL(
				"symfony/web/app.php/news_info/index/",
				null
				);
		}

		// Every caller here passes null, which also clears any close callback left on the shared
		// web view.
		m_menuCommonDisp.WebView.closeCallback = cb_;
		m_menuCommonDisp.WebView.OpenURL(url_, false, false);	// ニュースはオフラインだと出ない
	}

	// イベントお知らせ開く
	private void OpenEventNotification(EventDelegate cb_ = null, int info_mst_id_ = 0)
	{
		// Builds the same two kinds of page address as OpenNews and opens them in the shared web
		// view in the same way.
		string url_;
		if(info_mst_id_ > 0)
		{
			url_ = WebViewWindow.CreateAccessURL(
				"symfony/web/app.php/news_info/detail_single/",
				"info_mst_id=" + info_mst_id_.ToString()
				);
		}
		else
		{
			url_ = WebViewWindow.CreateAccessURL(
				"symfony/web/app.php/news_info/index/",
				null
				);
		}

		m_menuCommonDisp.WebView.closeCallback = cb_;
		m_menuCommonDisp.WebView.OpenURL(url_, false, false);
	}

	// ブラウザ開く
	private void OpenBrowser(string url_)
	{
		// Hands the URL to the operating system through Application.OpenURL, not to the in-app web
		// view.
		Application.OpenURL(url_);
	}

	// バナーエラーダイアログを閉じたときのコールバック
	private void OnClosedBannerErrorDialog()
	{
		Application.LoadLevel("Title");
	}
	#endregion
	//*---------------------------------------------------------------------------*/
	#region 初心者のミッションバナー
	// ボタン押したら
	public void OnClickBeginnerBtn()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03",AdxSoundManager.CueSheetType.COMMON_SE,false);
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.REWARD_QUEST);
	}
	#endregion
	//*---------------------------------------------------------------------------*/
	#region イベント系
	// フィックスイベントのバナー
	public void OnClickFixEventBanner()
	{
		// The treasure banner takes priority: when both kinds exist, a click always opens the
		// treasure page in the web view.
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03",AdxSoundManager.CueSheetType.COMMON_SE,false);

		// お宝ページのバナーがあったら
		if(m_tresureInfo != null)
		{
			OpenNews(null, m_tresureInfo.info_mst_id);
		}

		// 制限付きイベントのバナーがあったら
		else
		{
			// EVENT_BEFORE only shows the event's news page. EVENT_TOP needs the event to be
			// running, and EVENT_AFTER needs it to have ended while still in its follow period;
			// failing either check opens the error dialog.
			switch((PlayerData.BannerInfo.SCENE_ID)m_eventInfo.scene_id)
			{
			case PlayerData.BannerInfo.SCENE_ID.EVENT_BEFORE:	// イベント前
				if(m_eventInfo != null) OpenNews(null, m_eventInfo.info_mst_id);
				break;
			case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:		// イベントTOP
				if(EventDataAccessor.Common.isEventEnable)
				{
					switch(EventDataAccessor.Common.configType)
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
					m_errorDlg.Open(OnClosedBannerErrorDialog);
				}
				break;
			case PlayerData.BannerInfo.SCENE_ID.EVENT_AFTER:	// イベント後
				if(!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime)
				{
					switch(EventDataAccessor.Common.configType)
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
					m_errorDlg.Open(OnClosedBannerErrorDialog);
				}
				break;
			}
		}
	}
	#endregion
	//*---------------------------------------------------------------------------*/
}
