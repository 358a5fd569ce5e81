/*
 * Plays a scripted story scene and then walks the player through any end-of-story windows.
 * Enabling the object shows a fade mask and waits for the view to finish preloading; then it fades
 * in and starts the scene. Script text is loaded as UTF-16 and handed to the view. Taps, auto-play
 * and skip modes all advance through SkipEnd. When no scene is left, SkipEnd runs, in order, a
 * pending reward window, a pending result window with its unlocked-story dialogs, and finally a
 * fade-out that restores the BGM and invokes the end callback. The shared m_isDecide flag blocks
 * input while a menu or transition is running, and Time.timeScale is raised to 100 for skipping
 * and set back to 1 afterwards.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using CriMana;

public class StorySceneMain : MenuBase
{
	/// <summary>
	/// Invoked from EventSceneEnd once the closing fade-out has finished.
	/// </summary>
	public delegate void SceneEndCallback();
	SceneEndCallback m_SceneEndCallbackFunc = null;

    /// <summary>
    /// BGM name saved in CallStartScene before the BGM is stopped, and replayed by EventSceneEnd;
    /// empty means nothing is replayed.
    /// </summary>
    string m_restoreBgmName = string.Empty;
    /// <summary>
    /// Replaced by SetResultData; read by the result window and the unlocked-story dialogs.
    /// </summary>
    private GiftData.GiftResult gift_result = new GiftData.GiftResult();

    //NGUI---------------------
    public UITweener[] ActiveTweeners;
    public UnityEngine.GameObject FadeMaskFull;
    public UnityEngine.GameObject GuardMask;
    public UnityEngine.GameObject GuardMaskTop;
    public UnityEngine.GameObject MenuBtn;
    public UnityEngine.GameObject SkipBtn;
    public UnityEngine.GameObject RewardFrame;
    /// <summary>
    /// Decides which button shows: true shows MenuBtn, false shows SkipBtn. TapTextArea and
    /// CallStartScene reapply it after the text area has been hidden.
    /// </summary>
    private bool m_bEnableMenuBtn = false;
    public void SetSceneEndCallback(SceneEndCallback _func)
    {
		m_SceneEndCallbackFunc = _func;
	}
    public void EnableMenuBtn(bool _flg)
    {
        m_bEnableMenuBtn = _flg;
        MenuBtn.SetActive(m_bEnableMenuBtn);
        SkipBtn.SetActive(!m_bEnableMenuBtn);
    }

    public StorySceneView m_StorySceneView = null;
	/// <summary>
	/// Added in Awake if it is missing; it replays log voices and is stopped when the log closes.
	/// </summary>
	CriAtomSource logVoice;

    /// <summary>
    /// Tap fast-forward of the current scene only; SkipEnd clears it and resets the speed unless
    /// auto skip is on.
    /// </summary>
    bool m_bTapSkip = false;
    /// <summary>
    /// Set by SetRewardData and cleared by CloseRewardWindow; while set, the end of the script
    /// opens the reward window first.
    /// </summary>
    bool m_bOpenRewardWindow = false;
    TextureAssetCallBack m_rewardIconTexCb = null;
    UITexture m_rewardIconTex = null;
    bool m_bOpenResultWindow = false;
    /// <summary>
    /// Index of the next entry of gift_result.love_storyList to show; SetResultData resets it to 0.
    /// </summary>
    int m_openstorylist_count = 0;
    bool m_bAutoPlay = false;
    /// <summary>
    /// Handles a tap on the text area. A tap does nothing while input is locked. If the text area
    /// is hidden, the tap only shows it again. During auto skip, the tap cancels skipping.
    /// Otherwise, when the view allows tap skip, it plays the tap SE and either completes typing
    /// text or fast-forwards the rest of the scene.
    /// </summary>
    public void TapTextArea()
    {
        if (m_isDecide == true) return;

        if (m_bDispOff == true)
        {
            m_StorySceneView.DispTextArea(true);
            MenuBtn.SetActive(m_bEnableMenuBtn);
            m_bDispOff = false;
            return;
        }

        // Cancelling auto skip consumes the tap, so a second tap is needed to skip text.
        if (m_bAutoSkip == true)
        {
            m_bAutoSkip = false;
            Time.timeScale = 1.0f;
        }
        else if (m_StorySceneView.isTapSkipEnable() == true)
        {
            AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);

			// With no text typing, the scene is fast-forwarded. LateUpdate calls SkipEnd once the
			// view reports text, fade, animation and effect as idle.
			if( m_StorySceneView.isTextActive() == false )
			{
				if( m_bTapSkip == false )
				{
					// At 100, one second of scaled time passes in 0.01 s of real time, so a 1 s
					// fade finishes in about 10 ms.
					Time.timeScale = 100.0f;
					m_bTapSkip = true;
	                m_bAutoSkip = false;
					m_StorySceneView.StopAutoSkip();
	            }
            }
			else
			{
				// Text is still typing, so the tap only completes it.
				m_StorySceneView.SkipText();
			}
		}
    }
    /// <summary>
    /// Set by PressSkipMode. Unlike the tap skip, it keeps the speed at 100 across scenes, until a
    /// tap, the sub menu or the last scene clears it.
    /// </summary>
    bool m_bAutoSkip = false;
    /// <summary>
    /// Seconds of idle time before auto-play advances. Update resets it to 2.0 while something is
    /// busy, and to 0.5 while a voice plays.
    /// </summary>
    float auto_timer = 2.0f;
    /// <summary>
    /// Ends the current scene and moves the view to the next one. When SetNextScene reports no
    /// further scene, it stops auto-play and skipping, locks input and starts the first pending
    /// step: reward, then result, then fade-out.
    /// </summary>
    public void SkipEnd()
    {
        m_bTapSkip = false;
        m_StorySceneView.SkipScene();
        // A tap skip lasts one scene; auto skip keeps the fast speed into the next scene.
        if (m_bAutoSkip == false) Time.timeScale = 1.0f;
        if (m_StorySceneView.SetNextScene() == false)
        {
            m_bAutoPlay = false;
            auto_timer = 2.0f;
            m_StorySceneView.SetTextAutoEnable(m_bAutoPlay);

            m_bAutoSkip = false;
            Time.timeScale = 1.0f;
            // The close handlers clear this lock again before they call SkipEnd to reach the next
            // step.
            m_isDecide = true;

            // Each window clears its own flag when it closes and calls SkipEnd again. With
            // SetNextScene still reporting no scene, SkipEnd then falls through to the next
            // branch.
            if (m_bOpenRewardWindow == true)
            {
                OpenRewardWindow();
            }
            else if (m_bOpenResultWindow == true)
            {
                OpenResultWindow();
            }
            else
            {
                SetSceneEnd();
            }
        }
    }
    bool m_bDispOff = false;
    /// <summary>
    /// Runs when the fade-in tween set up in SetBeginAnim finishes. It clears log frames from the
    /// earlier play, saves and stops the BGM, removes the fade mask, starts the view and applies
    /// the saved auto-play setting.
    /// </summary>
    public void CallStartScene()
    {
        // SetupTextLogList only appends frames beyond the current count, so frames from an earlier
        // script must be destroyed here or they would show stale lines.
        foreach (var iter in TextLogFrameObjList) Destroy(iter);
        TextLogFrameObjList.Clear();
        m_restoreBgmName = AdxSoundManager.GetInstance().GetCurrentBgmName();
        AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);
        FadeMaskFull.SetActive(false);

        m_bDispOff = false;
        MenuBtn.SetActive(m_bEnableMenuBtn);

        m_StorySceneView.StartScene();

		// The stored value 1 means on; a missing key reads 0, which means off.
		// OnValueChangeAutoPlaySw writes the same key.
		m_bAutoPlay = (PlayerPrefs.GetInt("OptionStoryAutoPlay", 0) == 1);
		m_StorySceneView.SetTextAutoEnable(m_bAutoPlay);
        auto_timer = 2.0f;
		
        // Releases the input lock that SetBeginAnim set while the fade-in played.
        m_isDecide = false;
    }
    /// <summary>
    /// Tweens FadeMaskFull's alpha with its from and to values swapped compared with SetBeginAnim,
    /// and calls EventSceneEnd once, when the tween finishes.
    /// </summary>
    void SetSceneEnd()
    {
        m_StorySceneView.EndScene();
        FadeMaskFull.SetActive(true);
        TweenAlpha tweenAlpha = null;
        SetTweenAlpha(FadeMaskFull, ref tweenAlpha, 0.0f, 1.0f, 1.0f, UITweener.Method.EaseIn);
        var eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "EventSceneEnd");
        // The true argument makes the delegate one-shot, so it is removed after it fires once.
        EventDelegate.Add(tweenAlpha.onFinished, eventDelegate, true);
    }
    /// <summary>
    /// Last step of the end chain. It disposes the view, restores the saved BGM and then notifies
    /// the owner.
    /// </summary>
    public void EventSceneEnd()
    {
        m_StorySceneView.Dispose();
        if (m_restoreBgmName != string.Empty) AdxSoundManager.GetInstance().PlayBgm(m_restoreBgmName, false);
		if (m_SceneEndCallbackFunc != null) m_SceneEndCallbackFunc();
    }
    /// <summary>
    /// Texture load callback: it shows the loaded icon and hides the sibling "IconLd" placeholder.
    /// </summary>
    public void IconTexLoaded(UITexture _tex)
    {
        _tex.gameObject.SetActive(true);
        _tex.gameObject.transform.parent.FindChild("IconLd").gameObject.SetActive(false);
    }
    /// <summary>
    /// Fills the reward window but does not show it; SkipEnd opens it after the last scene. A null
    /// reward or type NONE leaves no reward pending. The label reads name×count, for example
    /// "Coin×3".
    /// </summary>
    public void SetRewardData(AssetData.Asset _reward)
    {
        if (_reward == null) return;
        if (_reward.assetType == (int)AssetData.TYPE.NONE) return;

        m_bOpenRewardWindow = true;
        
        UnityEngine.GameObject windowObj = RewardFrame;

        Transform iconObj = windowObj.transform.FindChild("ItemFrame/Icon");
        m_rewardIconTex = iconObj.GetSafeComponent<UITexture>();
        // The icon stays hidden behind the loading placeholder until IconTexLoaded swaps them.
        iconObj.gameObject.SetActive(false);
        windowObj.transform.FindChild("ItemFrame/IconLd").gameObject.SetActive(true);
        m_rewardIconTexCb = new TextureAssetCallBack(ref m_rewardIconTex, _reward.fileIconS, IconTexLoaded);
        UILabel nameLabel = windowObj.transform.FindChild("ItemFrame/Name").GetSafeComponent<UILabel>();
        nameLabel.text = _reward.assetName + "×" + _reward.assetNum;
    }
    private void OpenRewardWindow()
    {
        GuardMask.SetActive(true);
        RewardFrame.SetActive(true);
        UITweener tweener = RewardFrame.GetSafeComponent<UITweener>();
        // Clears any handler left on the tween, such as a one-shot SetDisable from an earlier
        // close, so the window is not hidden when the open animation ends.
        tweener.onFinished.Clear();
        // Playing forward, rewinding and playing forward again restarts the tween from its
        // beginning even if it had already played; the other windows use the same pattern.
        tweener.PlayForward();
        tweener.ResetToBeginning();
        tweener.PlayForward();
    }
    /// <summary>
    /// Runs only while a reward is pending. It reverses the window tween, disables the frame when
    /// the tween ends, and then continues the end sequence.
    /// </summary>
    public void CloseRewardWindow()
    {
        if (m_bOpenRewardWindow == false) return;
        m_bOpenRewardWindow = false;
        
        GuardMask.SetActive(false);
        UITweener tweener = RewardFrame.GetSafeComponent<UITweener>();
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(RewardFrame.GetSafeComponent<ActiveCtrl>(), "SetDisable");
        EventDelegate.Add(tweener.onFinished, eventDelegate, true);
        tweener.PlayReverse();
        tweener.ResetToBeginning();
        tweener.PlayReverse();
        // If the result window is still to come or no unlocked-story dialog is left to show, the
        // end sequence moves on at once; otherwise the dialog's finish callback continues it.
        if ((m_bOpenResultWindow == true) || (OpenResultOpenStoryWindow() == false))
        {
            // SkipEnd sets the lock again if another window or the fade-out follows.
            m_isDecide = false;
            SkipEnd();
        }
    }

    /// <summary>
    /// A null result is ignored. Otherwise it queues the result window and restarts the
    /// unlocked-story index at the first entry.
    /// </summary>
    public void SetResultData(GiftData.GiftResult _result)
    {
        if (_result == null) return;
        
        m_bOpenResultWindow = true;

        gift_result = _result;

        m_openstorylist_count = 0;
    }
    /// <summary>
    /// True while either result frame is showing.
    /// </summary>
    public bool IsOpenResultWindow()
    {
        return ResultFrame.activeSelf || ResultFrameS.activeSelf;
    }

    /// <summary>
    /// ResultFrame is used when love_up is non-zero; ResultFrameS, which has no heart section, is
    /// used otherwise.
    /// </summary>
    public UnityEngine.GameObject ResultFrame;
    public UnityEngine.GameObject ResultFrameS;
    public OpenStoryDialogController ResultOpenStory;
    /// <summary>
    /// Picks a frame, fills the heart and tension texts, shows the background and effect that match
    /// the result grade, and plays the intro tween, which calls StartAnim on the frame when it
    /// ends.
    /// </summary>
    private void OpenResultWindow()
    {
        GuardMask.SetActive(true);
        
        UnityEngine.GameObject windowObj;
        StoryResultFrame resultWindow;

        if (gift_result.love_up != 0)
        {
            windowObj = ResultFrame;
            resultWindow = windowObj.GetSafeComponent<StoryResultFrame>();
            windowObj.SetActive(true);
            // Both values are lowered by 100, so before 350 and after 420 become 250 and 320.
            resultWindow.SetHeart(gift_result.love_before - 100, gift_result.love_after - 100);
            string pointText;
            // MAX is shown once love_before reaches lovelyLvMax × 100; with lovelyLvMax 5 that is
            // 500 or more. Below that, love_up is shown, for example 70 gives "70[-]UP！". The
            // bracketed parts are NGUI color tags.
            if (gift_result.love_before >= gift_result.lovelyLvMax * 100)
            {
                pointText = "[000000]・LOVELv[ff0000]MAX[-]";
            }
            else
            {
                pointText = "[000000]・LOVEpt[ff0000]" + gift_result.love_up + "[-]UP！";
            }
            windowObj.transform.FindChild("HeartLabel").GetSafeComponent<UILabel>().text = pointText;
        }
        else
        {
            windowObj = ResultFrameS;
            resultWindow = windowObj.GetSafeComponent<StoryResultFrame>();
            windowObj.SetActive(true);
        }
        resultWindow.SetTension(gift_result.tension_before, gift_result.tension_after);

        //---->>>>現在の基本情報Masterからの値を使用する
        string point_text;
        int nowDate = Singleton<UserStatus>.GetInstance().playerBasic.now();
        int system_mstid = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
        MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(nowDate, system_mstid);
        // Below the limit, the text shows tension_after minus tension_before, so before 3 and
        // after 5 shows 2. Otherwise it shows MAX.
        int _tensiopnMax = userDataSystem.tension_limit;
        //別の場所で使用しているのでここではキャッシュのものを使用しない
        //<<<<----
        if (gift_result.tension_before < _tensiopnMax)
        {
            point_text = "[000000]・張力Gage[ff0000]" + (gift_result.tension_after - gift_result.tension_before) + "[-]UP！";
        }
        else
        {
            point_text = "[000000]・張力Gage[ff0000]MAX[-]！";
        }
        windowObj.transform.FindChild("TensionGaugeBase/PointLabel").GetSafeComponent<UILabel>().text = point_text;

        // The render queue modifier is cleared before the effect children are rebuilt; it is then
        // aimed at the chosen background and reset.
        RenderQueueModifier rqm = windowObj.GetSafeComponent<RenderQueueModifier>();
        rqm.Clear();

        // Destroys effects from an earlier opening so they do not pile up.
        Transform EffectRoot = windowObj.transform.FindChild("Effect");
        foreach (Transform childTransform in EffectRoot)
        {
            Destroy(childTransform.gameObject);
        }

        GameObject effObj;
        GameObject bgObj;
        // _GREAT and _GOOD each pick their own background and effect; every other result uses the
        // third pair. In each case the other two backgrounds are hidden.
        if (gift_result.result == GiftData.GiftResult.RESULT_TYPE._GREAT)
        {
            windowObj.transform.FindChild("ReFavorite").gameObject.SetActive(false);
            windowObj.transform.FindChild("ReHappy").gameObject.SetActive(false);
            bgObj = windowObj.transform.FindChild("ReMarvel").gameObject;
            bgObj.SetActive(true);
            effObj = Resources.Load<GameObject>("Live2D/effect/eff_win_marvellous");
        }
        else if (gift_result.result == GiftData.GiftResult.RESULT_TYPE._GOOD)
        {
            windowObj.transform.FindChild("ReMarvel").gameObject.SetActive(false);
            windowObj.transform.FindChild("ReHappy").gameObject.SetActive(false);
            bgObj = windowObj.transform.FindChild("ReFavorite").gameObject;
            bgObj.SetActive(true);
            effObj = Resources.Load<GameObject>("Live2D/effect/eff_win_favorite");
        }
        else
        {
            windowObj.transform.FindChild("ReMarvel").gameObject.SetActive(false);
            windowObj.transform.FindChild("ReFavorite").gameObject.SetActive(false);
            bgObj = windowObj.transform.FindChild("ReHappy").gameObject;
            bgObj.SetActive(true);
            effObj = Resources.Load<GameObject>("Live2D/effect/eff_win_happy");
        }
        // Setting transform.parent keeps the world position, so the prefab's local scale and
        // position are copied explicitly afterwards.
        GameObject effObjIns = (GameObject)GameObject.Instantiate(effObj);
        effObjIns.transform.parent = EffectRoot;
        effObjIns.transform.localScale = effObj.transform.localScale;
        effObjIns.transform.localPosition = effObj.transform.localPosition;
        effObjIns.SetActive(true);

        rqm.m_target = bgObj.GetSafeComponent<UIWidget>();
        rqm.Reset();

        UITweener tweener = windowObj.GetSafeComponent<UITweener>();

        tweener.onFinished.Clear();
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(resultWindow, "StartAnim");
        EventDelegate.Add(tweener.onFinished, eventDelegate, true);
        tweener.PlayForward();
        tweener.ResetToBeginning();
        tweener.PlayForward();
    }
    /// <summary>
    /// Runs only while a result is pending. It reverses whichever frame is active, checking
    /// ResultFrame first, and disables that frame when the tween ends. Then it shows the
    /// unlocked-story dialogs, or continues the end sequence at once if there are none.
    /// </summary>
    public void CloseResultWindow()
    {
        if (m_bOpenResultWindow == false) return;
        m_bOpenResultWindow = false;
        
        GuardMask.SetActive(false);
        UnityEngine.GameObject windowObj = (ResultFrame.activeSelf) ? ResultFrame : ResultFrameS;
        UITweener tweener = windowObj.GetSafeComponent<UITweener>();
        tweener.onFinished.Clear();

        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(windowObj.GetSafeComponent<ActiveCtrl>(), "SetDisable");
        EventDelegate.Add(tweener.onFinished, eventDelegate, true);
        tweener.PlayReverse();
        tweener.ResetToBeginning();
        tweener.PlayReverse();

        if (OpenResultOpenStoryWindow() == false)
        {
            m_isDecide = false;
            SkipEnd();
        }
    }
    /// <summary>
    /// Shows one unlocked-story dialog and returns true. It returns false when the list is null,
    /// empty or used up. Each dialog's finish callback comes back here through
    /// CloseResultOpenStoryWindow. With two stories, entries 0 and 1 show in turn, and the third
    /// call returns false so SkipEnd runs.
    /// </summary>
    private bool OpenResultOpenStoryWindow()
    {
        if ((gift_result.love_storyList == null) ||
            (gift_result.love_storyList.Count <= 0) ||
            (m_openstorylist_count >= gift_result.love_storyList.Count)
            )
        {
            return false;
        }
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "CloseResultOpenStoryWindow");
        ResultOpenStory.m_finishCallback = eventDelegate;
        ResultOpenStory.OpenDialog(DramaData.STORY_TYPE.LOVELY, gift_result.love_storyList[m_openstorylist_count], true, false);
        m_openstorylist_count++;
        return true;
    }
    public void CloseResultOpenStoryWindow()
    {
        if (OpenResultOpenStoryWindow() == false)
        {
            m_isDecide = false;
            SkipEnd();
        }
    }

    public UnityEngine.GameObject SubMenuListBase;
    /// <summary>
    /// Ignored while input is locked. Opening the menu switches off auto-play and auto skip for
    /// now; the saved preference is left as it is.
    /// </summary>
    public void PressOpenSubMenuList()
    {
        if (m_isDecide == true) return;
        GuardMask.SetActive(true);
        SubMenuListBase.SetActive(true);
        UITweener tweener = SubMenuListBase.GetSafeComponent<UITweener>();
        tweener.onFinished.Clear();
        tweener.PlayForward();
        tweener.ResetToBeginning();
        tweener.PlayForward();

        m_bAutoPlay = false;
        m_StorySceneView.SetTextAutoEnable(m_bAutoPlay);

        m_bAutoSkip = false;
        Time.timeScale = 1.0f;
    }
    /// <summary>
    /// Locks input until the reverse tween ends and CloseSubMenuList runs.
    /// </summary>
    public void PressCloseSubMenuList()
    {
        m_isDecide = true;
        UITweener tweener = SubMenuListBase.GetSafeComponent<UITweener>();
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "CloseSubMenuList");
        EventDelegate.Add(tweener.onFinished, eventDelegate, true);
        tweener.PlayReverse();
        tweener.ResetToBeginning();
        tweener.PlayReverse();
    }
    public void CloseSubMenuList()
    {
        SubMenuListBase.SetActive(false);
        GuardMask.SetActive(false);

        // Rereads the saved preference, so a toggle change made in the menu takes effect here,
        // replacing any session-only PressAutoMode.
        m_bAutoPlay = (PlayerPrefs.GetInt("OptionStoryAutoPlay", 0) == 1);
        m_StorySceneView.SetTextAutoEnable(m_bAutoPlay);

        m_isDecide = false;
    }

    public UnityEngine.GameObject TextLogListBase;
    public UnityEngine.GameObject TextLogList;
    public UnityEngine.GameObject TextLogFramePrefab;
    /// <summary>
    /// Frame at index i shows TextLogDataList[i].
    /// </summary>
    List<UnityEngine.GameObject> TextLogFrameObjList = new List<UnityEngine.GameObject>();
    /// <summary>
    /// Appends frames only for log entries beyond those already built; frames that already exist
    /// are not refreshed. Each frame sits 160 units below the one before, so entry 2 is at y =
    /// -320.
    /// </summary>
    private void SetupTextLogList()
    {
        int num = TextLogFrameObjList.Count;
        int num2 = m_StorySceneView.TextLogDataList.Count;
        if (num < num2)
        {
            for (int i = num; i < num2; i++)
            {
                UnityEngine.GameObject logFrame = (UnityEngine.GameObject)Instantiate(TextLogFramePrefab);
                logFrame.transform.parent = TextLogList.transform;
                logFrame.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
                logFrame.transform.localPosition = new UnityEngine.Vector3(0.0f, -160.0f * i, 0.0f);
                logFrame.name = "TextLogFrame" + i;
                // LabelName receives the speaker name; LabelText receives the line, prefixed with
                // a black color tag.
                UILabel textLabel = logFrame.transform.FindChild("LabelName").GetSafeComponent<UILabel>();
                textLabel.text = m_StorySceneView.TextLogDataList[i].name;
                UILabel nameLabel = logFrame.transform.FindChild("LabelText").GetSafeComponent<UILabel>();
                nameLabel.text = "[000000]" + m_StorySceneView.TextLogDataList[i].text;
				
				UnityEngine.GameObject voicebtn = logFrame.transform.FindChild("VoiceBtn").gameObject;
				// The voice button shows only for entries with voices. It gets the log index as
				// its ID and this GameObject as OnClickNotify.
				if( m_StorySceneView.TextLogDataList[i].voices.Count > 0 )
				{
					voicebtn.SetActive(true);
					BtnMessageOnClickID btnid = voicebtn.GetSafeComponent<BtnMessageOnClickID>();
					btnid.ID = i;
					btnid.OnClickNotify = base.gameObject;
				}
				else
				{
					voicebtn.SetActive(false);
				}
				
                TextLogFrameObjList.Add(logFrame);
            }
            UIScrollView sv = TextLogList.GetSafeComponent<UIScrollView>();
            // With more than three entries the content is pivoted at the bottom, where the latest
            // entries sit, since they have the lowest y; otherwise it is pivoted at the top.
            if (num2 > 3)
            {
                sv.contentPivot = UIWidget.Pivot.Bottom;
            }
            else
            {
                sv.contentPivot = UIWidget.Pivot.Top;
            }
            sv.ResetPosition();
        }
    }
    /// <summary>
    /// Ignored while input is locked. It uses GuardMaskTop, resets the scale to one before the
    /// tween and builds any missing log frames.
    /// </summary>
    public void PressOpenTextLogList()
    {
        if (m_isDecide == true) return;

        GuardMaskTop.SetActive(true);
        TextLogListBase.SetActive(true);
        TextLogListBase.transform.localScale = UnityEngine.Vector3.one;
        SetupTextLogList();
        UITweener tweener = TextLogListBase.GetSafeComponent<UITweener>();
        tweener.onFinished.Clear();
        tweener.PlayForward();
        tweener.ResetToBeginning();
        tweener.PlayForward();
    }
    public void PressCloseTextLogList()
    {
        m_isDecide = true;
        UITweener tweener = TextLogListBase.GetSafeComponent<UITweener>();
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "CloseTextLogList");
        EventDelegate.Add(tweener.onFinished, eventDelegate, true);
        tweener.PlayReverse();
        tweener.ResetToBeginning();
        tweener.PlayReverse();
		// Stops any log voice that is still playing when the log closes.
		logVoice.Stop();
    }
    public void CloseTextLogList()
    {
        TextLogListBase.SetActive(false);
        GuardMaskTop.SetActive(false);
        m_isDecide = false;
    }
	/// <summary>
	/// Stops the current playback, then sets and plays each cue of the entry in list order within
	/// the same call, without waiting between them.
	/// </summary>
	public void TextLogVoiceBtnOnClickID(int _id)
	{
		logVoice.Stop();

		foreach(string voice in m_StorySceneView.TextLogDataList[_id].voices)
		{
			logVoice.cueName = voice;
			logVoice.Play();
		}
	}

    public UnityEngine.GameObject VolumeSettingBase;
    /// <summary>
    /// Ignored while input is locked. It opens the volume panel over GuardMaskTop; closing follows
    /// the same lock-then-callback pattern as the text log.
    /// </summary>
    public void PressOpenVolumeSetting()
    {
        if (m_isDecide == true) return;
        GuardMaskTop.SetActive(true);
        VolumeSettingBase.SetActive(true);
        UITweener tweener = VolumeSettingBase.GetSafeComponent<UITweener>();
        tweener.onFinished.Clear();
        tweener.PlayForward();
        tweener.ResetToBeginning();
        tweener.PlayForward();
    }
    public void PressCloseVolumeSetting()
    {
        m_isDecide = true;
        UITweener tweener = VolumeSettingBase.GetSafeComponent<UITweener>();
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "CloseVolumeSetting");
        EventDelegate.Add(tweener.onFinished, eventDelegate, true);
        tweener.PlayReverse();
        tweener.ResetToBeginning();
        tweener.PlayReverse();
    }
    public void CloseVolumeSetting()
    {
        VolumeSettingBase.SetActive(false);
        GuardMaskTop.SetActive(false);
        m_isDecide = false;
    }

    public ContainerSwitchCtrl AutoPlayToggleSw;
    /// <summary>
    /// Turns auto-play on for this session only; nothing is written to PlayerPrefs.
    /// </summary>
    public void PressAutoMode()
    {
        m_bAutoPlay = true;
        m_StorySceneView.SetTextAutoEnable(m_bAutoPlay);
    }
    /// <summary>
    /// Writes the toggle state as 1 or 0. It does not change m_bAutoPlay, which picks up the value
    /// in CloseSubMenuList or at the next CallStartScene. UIProgressBar.current is null when no bar
    /// is firing, and the call then returns.
    /// </summary>
    public void OnValueChangeAutoPlaySw()
    {
        if (UIProgressBar.current == null) return;
        ContainerSwitchCtrl toggleSw = UIProgressBar.current as ContainerSwitchCtrl;
        PlayerPrefs.SetInt("OptionStoryAutoPlay", (toggleSw.valueSw == true) ? 1 : 0);
    }

    /// <summary>
    /// Auto skip runs at speed 100 until a tap, the sub menu or the last scene clears it.
    /// </summary>
    public void PressSkipMode()
    {
        m_bAutoSkip = true;
        Time.timeScale = 100.0f;
    }
    /// <summary>
    /// Hides the text and the menu button; the next TapTextArea restores both and does nothing
    /// else.
    /// </summary>
    public void PressDispOff()
    {
        m_bDispOff = true;
        MenuBtn.SetActive(false);
        m_StorySceneView.DispTextArea(false);
    }
    /// <summary>
    /// Locks input and deactivates the object, which triggers OnDisable.
    /// </summary>
    public void SetEnd()
    {
        m_isDecide = true;
        gameObject.SetActive(false);
        FadeMaskFull.SetActive(false);
    }

    /// <summary>
    /// True from OnEnable until Update sees the view's preload finish.
    /// </summary>
    private bool start_wait = false;
    void SetBeginAnimWait()
    {
        FadeMaskFull.SetActive(true);
        start_wait = true;
    }

    /// <summary>
    /// Tweens FadeMaskFull's alpha and calls CallStartScene once, when the tween finishes. It
    /// restarts every ActiveTweener from its beginning and locks input until CallStartScene clears
    /// the lock.
    /// </summary>
    private void SetBeginAnim()
    {
        FadeMaskFull.SetActive(true);
        TweenAlpha tweenAlpha = null;
        SetTweenAlpha(FadeMaskFull, ref tweenAlpha, 1.0f, 0.0f, 1.0f, UITweener.Method.EaseIn);
        var eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "CallStartScene");
        EventDelegate.Add(tweenAlpha.onFinished, eventDelegate, true);
        for (int i = 0; i < ActiveTweeners.Length; i++)
        {
            ActiveTweeners[i].Play(true);
            ActiveTweeners[i].ResetToBeginning();
            ActiveTweeners[i].Play(true);
        }
        m_isDecide = true;
    }
    
	/// <summary>
	/// Sets the initial state: it creates logVoice if needed, shows SkipBtn rather than MenuBtn,
	/// and sets the auto-play toggle from the saved preference. m_bAutoPlay stays false until
	/// CallStartScene reads the preference.
	/// </summary>
	private void Awake()
    {	
        m_isDecide = false;
        start_wait = false;
        preset_script_name = string.Empty;
		if( logVoice == null )
		{
			logVoice = gameObject.AddComponent<CriAtomSource>();
		}

        EnableMenuBtn(false);
		
		AutoPlayToggleSw.m_onChangeValueSw = new EventDelegate(new EventDelegate.Callback(OnValueChangeAutoPlaySw));
		AutoPlayToggleSw.valueSw = (PlayerPrefs.GetInt("OptionStoryAutoPlay", 0) == 1);
		m_bAutoPlay = false;
	}
	
	/// <summary>
	/// On each activation it collects garbage, unloads unused assets, covers the screen and waits
	/// for preload. A script named earlier with LoadScriptPreset is loaded now and the name is
	/// cleared, so it loads only once.
	/// </summary>
	private void OnEnable()
	{
        GC.Collect();
        AssetbundleLoader.UnloadUnusedAssets();
        SetBeginAnimWait();
        if (preset_script_name != string.Empty)
        {
            LoadScript(preset_script_name);
            preset_script_name = string.Empty;
        }
	}
    /// <summary>
    /// Saves the volume only when GetInstance(false) returns a manager.
    /// </summary>
    private void OnDisable()
    {
        GC.Collect();
        AssetbundleLoader.UnloadUnusedAssets();
        if (AdxSoundManager.GetInstance(false) != null)
        {
            AdxSoundManager.GetInstance().SaveVolume();//ハング対策
        }
    }

    private string preset_script_name = string.Empty;
    /// <summary>
    /// Stores a script name that OnEnable loads, so a caller can choose the script before it
    /// activates the object.
    /// </summary>
    public void LoadScriptPreset(string _filename)
    {
        preset_script_name = _filename;
    }
    /// <summary>
    /// Initializes the view before the asynchronous load, so the string overload of SetLoadAsset
    /// does not need to initialize it.
    /// </summary>
    public void LoadScript(string _filename)
    {
        m_StorySceneView.Init();
        StartCoroutine(coLoadAdxScript(_filename));
    }
    /// <summary>
    /// A name containing "pd_" anywhere loads from drama/gift/, and any other name loads from
    /// drama/story/; "pd_0101" becomes "drama/gift/pd_0101.txt". The file is read through the ADX
    /// file binder.
    /// </summary>
    public IEnumerator coLoadAdxScript(string _filename)
    {
        string path;
        if (_filename.IndexOf("pd_") >= 0)
        {
            path = "drama/gift/";
        }
        else
        {
            path = "drama/story/";
        }
        CriFsLoadFileRequest request = CriFsUtility.LoadFile(AdxFileManager.GetInstance().GetBinder(), path + _filename + ".txt", 1024 * 1024);

        yield return request.WaitForDone(this);

        string _script;
        // .NET's "utf-16" decodes little-endian. A leading U+FEFF mark is removed so the first
        // script line parses cleanly.
        if (request.error == null)
        {
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("utf-16");
            _script = enc.GetString(request.bytes);
            //UTF-16ならBOM(FEFF)消す
            if (_script.Length > 0 && _script[0] == '\uFEFF')
            {
                _script = _script.Substring(1);
            }
        }
        else
        {
            // On a load error, a fallback script from Resources is used and the error is logged,
            // so the scene still gets a script.
            TextAsset _ta = Resources.Load("Live2D/script_notfound") as TextAsset;
            _script = _ta.text;
            Debug.LogError("Drama Script File Not Found : " + _filename);
        }
        SetLoadAsset(_script);
    }
    /// <summary>
    /// Passes the player's real name to the view when basic player data exists, then sets the
    /// script as TSV.
    /// </summary>
    public void SetLoadAsset(string _script)
    {
        if (Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            m_StorySceneView.PlayerNameCalled = Singleton<UserStatus>.GetInstance().playerBasic.nameReal;
        }
        m_StorySceneView.SetScript(_script, StorySceneView.SCRIPTDATATYPE._TSV);
    }
    /// <summary>
    /// Unlike the string overload, this overload initializes the view itself before setting the
    /// script.
    /// </summary>
    public void SetLoadAsset(TextAsset _script)
    {
        if (Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            m_StorySceneView.PlayerNameCalled = Singleton<UserStatus>.GetInstance().playerBasic.nameReal;
        }
        m_StorySceneView.Init();
        m_StorySceneView.SetScript(_script.text, StorySceneView.SCRIPTDATATYPE._TSV);
    }

    void Start()
    {
            
    }

    /// <summary>
    /// While waiting for preload it only polls, and returns early so auto-play cannot advance.
    /// Under auto-play it counts down only while the view is idle. A playing voice sets the timer
    /// to 0.5, so the scene advances 0.5 s after the voice ends. Any other activity sets it to 2.0,
    /// giving a 2 s pause.
    /// </summary>
    void Update()
    {
        if (start_wait == true)
        {
            if (m_StorySceneView.IsPreLoadFinshed() == true)
            {
                m_StorySceneView.PreStartScene();
                SetBeginAnim();
                start_wait = false;
            }
            return;
        }
        if (m_bAutoPlay == true)
        {
            if ((m_StorySceneView.isTextActive() == false) &&
                (m_StorySceneView.isVoiceActive() == false) &&
                (m_StorySceneView.isFadeMaskActive() == false) &&
                (m_StorySceneView.isAnimActive() == false) &&
                (m_StorySceneView.isEffectActive() == false)
                )
            {
                auto_timer -= Time.deltaTime;
                if (auto_timer <= 0.0f)
                {
                    SkipEnd();
                }
            }
            else if (m_StorySceneView.isVoiceActive())
            {
                auto_timer = 0.5f;
            }
            else
            {
                auto_timer = 2.0f;
            }
        }
        else
        {
            auto_timer = 2.0f;
        }
    }
    /// <summary>
    /// In either skip mode it calls SkipEnd as soon as text, fade, animation and effect are idle.
    /// Voice is not checked, so a playing voice does not delay the skip.
    /// </summary>
    void LateUpdate()
    {
        if ((m_bAutoSkip == true) || (m_bTapSkip == true))
        {
            if ((m_StorySceneView.isTextActive() == false) &&
                (m_StorySceneView.isFadeMaskActive() == false) &&
                (m_StorySceneView.isAnimActive() == false) &&
                (m_StorySceneView.isEffectActive() == false)
                )
            {
                SkipEnd();
            }
        }
    }

    public bool GetIsReturn()
    {
        return true;
    }
}
