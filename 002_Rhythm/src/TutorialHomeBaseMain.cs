/*
 * Runs the home-screen tutorial as a chain of character messages. ShowMessage shows each message
 * and stores a callback, which OnClickTapArea fires once the text has fully displayed and the
 * player taps. Each OnFinishedMsg_NN callback does one of two things: it sets up the arrow,
 * highlight, mask or diagram overlays for the next message and shows that message, or it opens the
 * reward dialog. The 15 entries of MessageList are used up in order this way. Awake caches the
 * scene objects and starts a fade-in, and its completion slides in the home UI and shows the first
 * message. The chain pauses on a reward dialog through a polled task, and it ends by loading the
 * title level and sending a tutorial progress request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TutorialHomeBaseMain : SystemCtrlBase
{
	//=========================================================================
	// ローカル変数
	//=========================================================================
	private TutorialHomeController		m_controller		= null;										//コントローラー
	private MenuCommonDisp				m_menuCommonDisp	= null;										//コントローラー経由で取得可能
	/// <summary>
	/// Filled from MessageList in Awake; m_messageCount is the index of the next entry to show.
	/// </summary>
	private List<string>				m_tutorialMessage	= null;
	private	CharaMsgWndCtrl				m_charaMsgWndCtrl	= null;
	private	int							m_messageCount		= 0;
	private	CommonDialogCtrl			m_rewardDialogCtrl	= null;
	private	UIEventTrigger				m_tapArea			= null;
	
	/// <summary>
	/// Callback for the current message, run once by OnClickTapArea; it is null while no message is
	/// waiting for its tap.
	/// </summary>
	private	EventDelegate.Callback		m_textFinishCallback	= null;
	private	Transform					m_attentionArrow	= null;
	private	UISprite					m_attentionAreaSpr	= null;
	private	TweenScale					m_attentionAreaScale= null;
	private	MaskLayerCtrl				m_maskLayerCtrl		= null;
	/// <summary>
	/// CycleMusic, CycleRank and CycleDrama, revealed one at a time with entries 6 to 8 and faded
	/// back together before entry 11.
	/// </summary>
	private	TweenAlpha[]				m_cycleSprList		= null;
	/// <summary>
	/// Arrow_0 to Arrow_2, shown with entries 7, 8 and 10 and faded back together with the cycle
	/// sprites.
	/// </summary>
	private	TweenAlpha[]				m_allowPanelList	= null;
	private	TweenAlpha					m_fadeBlackFillter	= null;
	private	TweenPosition				m_btnTp				= null;
	private	TweenPosition				m_bannerTp			= null;
	private	TweenPosition				m_homeNewsTp		= null;
	
	/// <summary>
	/// Fifteen messages with inline tags such as [chara:n], [face:n], [wait:30] and [br], passed
	/// as-is to the character message window; the OnFinishedMsg chain shows each of them once, in
	/// order.
	/// </summary>
	private	string[]					MessageList			= {"[chara:5][face:1][black]喂喂，連我也要輪流進行說明嗎。[wait:30][br]" +
																"[black]…唉，真沒辦法。你聽清楚囉！[wait:30][br]",
																"[chara:5][face:1][black]這裡就是我們活動據點的[red]HOME[black]。[wait:30][br]",
																"[chara:5][face:1][black]這個則是有著許多有用情報的[red]新手任務[black]。[wait:30][br]" +
																"[black]完成後會有很多[red]豐富的獎勵[black]，" +
																"[black]記得要先看看啊。[wait:30][br]",
																"[chara:5][face:1][black]在這裡會顯示下一個[red]目標[black]喔。[wait:30][br]" +
																"[black]好啦，覺得困擾的時候就看看這裡吧。[wait:30][br]",
																"[chara:5][face:1][black]這裡是[red]DCT Collection[black]。達成條件之後能獲得[red]照片[black]或是[wait:30][br]" +
																"[red]各曲目的海報[black]，偶爾也要來看一下啊。[wait:30][br]",
																"[chara:1][face:1][black]各位，謝謝你們幫忙解說！[wait:30][br]" +
																"[chara:1][face:1][black]最後由身為團長的我來說明一下遊戲的流程吧！[wait:30][br]",
																"[chara:1][face:1][black]首先先進行音樂劇公演，賺取經驗值[red]EXP[black]吧！[wait:30][br]" +
																"[black]EXP累積到一定程度之後[red]Rank就會上升[black]了。[wait:30][br]",
																"[chara:1][face:2][black]Rank上升的話[red]AP的上限值[black]就會增加、[wait:30][br]" +
																"[chara:1][face:2][black]來參觀劇場的[red]觀眾數也會增加[black]，會有各式各樣的好事！[wait:30][br]",
																"[chara:1][face:1][black]再繼續完成更多音樂劇，[wait:30][br]" +
																"[chara:1][face:1][black]反覆遊玩提升Rank，[wait:30][br]",
																"[chara:1][face:1][black]新的[red]曲目[black]或是[red]主線劇情[black]也會隨之開放囉！[wait:30][br]",
																"[chara:1][face:1][black]簡單來說就是玩音樂劇來提升Rank，[wait:30][br]" +
																"[black]接著觀賞劇情！只要重複這個流程就沒問題了！[wait:30][br]",
																"[chara:1][face:2][black]為了感謝你看到這邊，先送你[red]夢石20個[black]當禮物，[wait:30][br]" +
																"[black]另外再加送一張──你一開始選擇的[red]主演演員[black]吧！[wait:30][br]",
																"[chara:1][face:2][black]只要讓這個演員透過[red]特別練習[black]覺醒後，演員就會[wait:30][br]" +
																"[red]大･變･身[black]換上漂亮的服裝喔♪[wait:30][br]",
																"[chara:1][face:2][black]還有還有！[red]特別練習[black]之後相關曲目或是跟那個演員有關的[wait:30][br]" +
																"[red]演員劇情[black]都可以觀看，努力讓演員們覺醒吧！[wait:30][br]",
																"[chara:1][face:2][black]那麼新手導覽就到這邊結束了。辛苦啦！[wait:30][br]"};
	//=========================================================================
	// ローカル関数
	//=========================================================================
	
	//--------------------------------------------------------------------
	// UNITY EVENT
	//--------------------------------------------------------------------
	private void Awake()
	{
		m_controller		= this.Controller<TutorialHomeController>();
		m_menuCommonDisp	= m_controller.MenuCommonDisp;
		m_tutorialMessage	= new List<string> ();
		m_charaMsgWndCtrl	= this.transform.SafeFind("MessagePanel/CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
		m_charaMsgWndCtrl.SetDispFinishCallback(OnDispFinishedText);
		m_tapArea			= this.transform.SafeFind("MessagePanel/TapArea").GetSafeComponent<UIEventTrigger>();
		m_btnTp				= transform.SafeFind("HomeUIPanel/RightAnchor/BoxBtnBase").GetSafeComponent<TweenPosition>();
		m_bannerTp			= transform.SafeFind("HomeUIPanel/BannerBase").GetSafeComponent<TweenPosition>();
		m_homeNewsTp		= transform.SafeFind("HomeBgPanel/HomeNewsBase").GetSafeComponent<TweenPosition>();
		Transform t_frontPanel = this.transform.SafeFind("FrontPanel");
		m_fadeBlackFillter	= t_frontPanel.SafeFind("FadeBlackFillter").GetSafeComponent<TweenAlpha>();
		m_rewardDialogCtrl	= t_frontPanel.SafeFind("RewardDialogBase").GetSafeComponent<CommonDialogCtrl>();
		// Both arrays hold three entries, and OnFinishedMsg_10 loops over indices 0 to 2 of both,
		// so their sizes must stay in step.
		m_cycleSprList		= new TweenAlpha[3];
		m_cycleSprList[0]	= t_frontPanel.SafeFind("CycleMusic").GetSafeComponent<TweenAlpha>();
		m_cycleSprList[1]	= t_frontPanel.SafeFind("CycleRank").GetSafeComponent<TweenAlpha>();
		m_cycleSprList[2]	= t_frontPanel.SafeFind("CycleDrama").GetSafeComponent<TweenAlpha>();
		m_allowPanelList	= new TweenAlpha[3];
		m_allowPanelList[0]	= t_frontPanel.SafeFind("Arrow_0").GetSafeComponent<TweenAlpha>();
		m_allowPanelList[1]	= t_frontPanel.SafeFind("Arrow_1").GetSafeComponent<TweenAlpha>();
		m_allowPanelList[2]	= t_frontPanel.SafeFind("Arrow_2").GetSafeComponent<TweenAlpha>();
		for (int i=0; i<MessageList.Length; ++i)
		{
			m_tutorialMessage.Add(MessageList[i]);
		}
		m_messageCount		= 0;
		// The second reward in the reward dialog shows the icon and name of the first card in the
		// first deck; this block is skipped when there are no decks.
		if (Singleton<UserStatus>.GetInstance().playerDecks != null)
		{
			DeckData.DeckDetail d_data = Singleton<UserStatus>.GetInstance().playerDecks[0].cardList[0];
			CardData	cardData	= d_data.cardData;
			UITexture bonusTex	= m_rewardDialogCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/Reward2Base/RewardTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref bonusTex, cardData.fileIconS, null);
			UILabel bonusName	= m_rewardDialogCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/Reward2Base/NameLabel").GetSafeComponent<UILabel>();
			bonusName.text		= cardData.rewardItemName;
		}
		
		Transform t_attP	= this.transform.SafeFind("TutorialUIPanel");
		m_attentionArrow	= t_attP.SafeFind("AttentionArrowBase");
		m_attentionAreaScale= t_attP.SafeFind("AttentionAreaBase").GetSafeComponent<TweenScale>();
		m_attentionAreaSpr	= m_attentionAreaScale.transform.SafeFind("AttentionAreaSpr").GetSafeComponent<UISprite>();
		m_maskLayerCtrl		= t_attP.transform.SafeFind("MaskLayer").GetSafeComponent<MaskLayerCtrl>();
		
		//フェードを開始し、フェードが終わってからゲームスタート
		BeginGuardFadeIn(0.5f, Color.white, OnFinishedStartFadeIn);
	}
	
	/// <summary>
	/// Runs once the fade-in started at the end of Awake completes; the three slide-ins play
	/// alongside entry 0, and the tap on that entry leads to OnFinishedMsg_00.
	/// </summary>
	private void OnFinishedStartFadeIn()
	{
		m_menuCommonDisp.Init(false, true, true, true);
		m_btnTp.PlayForward();
		m_bannerTp.PlayForward();
		m_homeNewsTp.PlayForward();
		ShowMessage(OnFinishedMsg_00);
	}
	
	//--------------------------------------------------------------------
	// ECB
	//--------------------------------------------------------------------
	private void OnDispFinishedText()
	{
	}
	
	//--------------------------------------------------------------------
	// 関数
	//--------------------------------------------------------------------
	/// <summary>
	/// メッセージ表示開始。終了したらコールバックをよぶ。
	/// </summary>
	private bool ShowMessage(EventDelegate.Callback cb_)
	{
		//メッセージ数限界
		if (m_messageCount >= m_tutorialMessage.Count) return false;
		
		// Once all entries have been shown, the guard returns false and changes nothing; with 15
		// entries, m_messageCount reaches 15 after the last one. Otherwise the entry opens, the
		// counter advances, and the stored callback replaces any earlier one and waits for this
		// entry's finishing tap.
		m_charaMsgWndCtrl.Open(m_tutorialMessage[m_messageCount]);
		++m_messageCount;
		m_tapArea.gameObject.SetActive(true);
		m_textFinishCallback = cb_;
		return true;
	}
	
	/// <summary>
	/// 表示矢印を配置し表示。
	/// </summary>
	/// <param name="pos_">Position.</param>
	/// <param name="rotate_">Rotate z.</param>
	private void SetAttentionArrow(Vector3 pos_,float rotate_)
	{
		// Showing the arrow also plays its sound effect; the arrow is then moved and rotated about
		// z.
		ShowAttentionArrow(true);
		m_attentionArrow.localPosition	= pos_;
		m_attentionArrow.eulerAngles	= new Vector3(0,0,rotate_);
	}
	
	/// <summary>
	/// 表示枠を配置し表示。
	/// </summary>
	/// <param name="pos_">Position.</param>
	/// <param name="size_">Size.</param>
	private void SetAttentionArea(Vector3 pos_, Vector2 size_)
	{
		// The sprite takes the new size while its parent is scaled to zero, then the scale tween
		// is restarted and played forward from its start value.
		m_attentionAreaSpr.width		= (int)size_.x;
		m_attentionAreaSpr.height		= (int)size_.y;
		m_attentionAreaScale.transform.localPosition = pos_;
		m_attentionAreaScale.transform.localScale	= Vector3.zero;
		ShowAttentionArea(true);
		m_attentionAreaScale.ResetToBeginning();
		m_attentionAreaScale.PlayForward();
	}
	
	/// <summary>
	/// 矢印の表示。falseにするとすぐに消える。
	/// </summary>
	/// <param name="flag_">True or False.</param>
	private void ShowAttentionArrow(bool flag_)
	{
		m_attentionArrow.gameObject.SetActive(flag_);
		// The same sound plays whether the arrow is shown or hidden.
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false);
	}
	
	/// <summary>
	/// 表示枠の表示。falseにするとすぐに消える。
	/// </summary>
	/// <param name="flag_">True or False.</param>
	private void ShowAttentionArea(bool flag_)
	{
		m_attentionAreaScale.transform.gameObject.SetActive(flag_);
	}
	
	/// <summary>
	/// 表示領域指定。
	/// </summary>
	/// <param name="rect_"></param>
	private void SetMaskLayer(Rect rect_)
	{
		// The callbacks pass this rect with the same numbers as the matching attention area.
		m_maskLayerCtrl.Setting(rect_);
		ShowMaskLayer(true);
	}
	
	/// <summary>
	/// マスクレイヤー表示のオンオフ
	/// </summary>
	/// <param name="flag_">True or False.</param>
	private void ShowMaskLayer(bool flag_)
	{
		m_maskLayerCtrl.gameObject.SetActive(flag_);
	}
	
	//--------------------------------------------------------------------
	// メッセージをタップした時の処理
	//--------------------------------------------------------------------
	public void OnClickTapArea()
	{
		// A tap first completes a message that is still being typed; only a tap on a fully
		// displayed message advances the chain.
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
		if (m_charaMsgWndCtrl.IsDispFinished() == false)
		{
		  	m_charaMsgWndCtrl.SetDispAllMes();
			m_tapArea.gameObject.SetActive(true);
		}
		else
		{
			if (m_textFinishCallback != null)
			{
				// The callback is cleared before it runs because it normally calls ShowMessage,
				// which stores the next callback; clearing it afterward would erase that callback
				// and stall the chain.
				EventDelegate.Callback t_cb = m_textFinishCallback;
				m_textFinishCallback = null;
				t_cb();
			}
		}
	}
	
	//--------------------------------------------------------------------
	// 各会話ごとに次へいく為の処理
	//--------------------------------------------------------------------
	//HomeのすべてのUI説明。
	private void OnFinishedMsg_00()
	{
		ShowMessage(OnFinishedMsg_01);
	}
	private void OnFinishedMsg_01()
	{
		// Entries 2 to 4 each get an arrow, a highlighted area and a matching mask, with positions
		// given in local coordinates.
		SetAttentionArrow(new Vector3(-280f, 68f, 0), -90);
		SetAttentionArea(new Vector3(-286f, -118f, 0), new Vector2(290f,128f));
		SetMaskLayer(new Rect (-286f, -118f, 290f, 128f));
		ShowMessage(OnFinishedMsg_02);
	}
	private void OnFinishedMsg_02()
	{
		SetAttentionArrow(new Vector3(0f, -14f, 0), -90);
		SetAttentionArea(new Vector3(0f, -192f, 0), new Vector2(1123f,100f));
		SetMaskLayer(new Rect (0f, -192f, 1123f, 100f));
		ShowMessage(OnFinishedMsg_03);
	}
	private void OnFinishedMsg_03()
	{
		SetAttentionArrow(new Vector3(248f, -28f, 0), 0);
		SetAttentionArea(new Vector3(445f, -30f, 0), new Vector2(148f,140f));
		SetMaskLayer(new Rect (445f, -30f, 148f, 140f));
		ShowMessage(OnFinishedMsg_04);
	}
	//矢印消し
	private void OnFinishedMsg_04()
	{
		// All three overlays are hidden before entry 5, which has no highlight.
		ShowAttentionArrow(false);
		ShowAttentionArea(false);
		ShowMaskLayer(false);
		ShowMessage(OnFinishedMsg_05);
	}
	//ライトBOXを説明。
	private void OnFinishedMsg_05()
	{
		// Entry 6 opens the diagram: the black fill appears together with the first cycle sprite.
		m_fadeBlackFillter.gameObject.SetActive(true);
		m_cycleSprList[0].gameObject.SetActive(true);
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_47", AdxSoundManager.CueSheetType.COMMON_SE, false);
		ShowMessage(OnFinishedMsg_06);
	}
	private void OnFinishedMsg_06()
	{
		// Each of these steps shows one more arrow and one more cycle sprite, with a sound for
		// each.
		m_allowPanelList[0].gameObject.SetActive(true);
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false);
		m_cycleSprList[1].gameObject.SetActive(true);
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_47", AdxSoundManager.CueSheetType.COMMON_SE, false);
		ShowMessage(OnFinishedMsg_07);
	}
	private void OnFinishedMsg_07()
	{
		m_allowPanelList[1].gameObject.SetActive(true);
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false);
		m_cycleSprList[2].gameObject.SetActive(true);
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_47", AdxSoundManager.CueSheetType.COMMON_SE, false);
		ShowMessage(OnFinishedMsg_08);
	}
	private void OnFinishedMsg_08()
	{
		ShowMessage(OnFinishedMsg_09);
	}
	private void OnFinishedMsg_09()
	{
		// The third arrow appears with entry 10, without a new cycle sprite.
		m_allowPanelList[2].gameObject.SetActive(true);
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false);
		ShowMessage(OnFinishedMsg_10);
	}
	private void OnFinishedMsg_10()
	{
		// Both arrays fade back by playing their alpha tweens in reverse before entry 11.
		for (int i=0; i<3; i++) {
			m_cycleSprList[i].PlayReverse();
			m_allowPanelList[i].PlayReverse();
		}
		ShowMessage(OnFinishedMsg_11);
	}
	private void OnFinishedMsg_11()
	{
		// No message is shown here; the chain resumes only through the polled task, once the
		// dialog closes.
		m_rewardDialogCtrl.Open(null);
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_37", AdxSoundManager.CueSheetType.COMMON_SE, false);
		AddTask(UpdateWaitCloseDialog, null, null);
	}
	
	/// <summary>
	/// Passed to AddTask; returns false while the reward dialog object is still active, and returns
	/// true after showing entry 12, which ends the wait.
	/// </summary>
	private bool UpdateWaitCloseDialog(object value)
	{
		if (m_rewardDialogCtrl.gameObject.activeSelf == true)
			return false;

		ShowMessage(OnFinishedMsg_12);
		return true;
	}
	private void OnFinishedMsg_12()
	{
		ShowMessage(OnFinishedMsg_13);
	}
	private void OnFinishedMsg_13()
	{
		ShowMessage(OnFinishedMsg_14);
	}
	//終わり
	private void OnFinishedMsg_14()
	{
		// Entry 14 was the last; its tap loads the title level and sends a main tutorial update
		// request for MAIN007 with the flags as given.
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.TITLE_LOAD);
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN007, false, true, false);
	}
}
