/*
 * Drives the home screen's opening sequence and its buttons. Awake queues a first-work task that
 * plays forced news and the login bonus one after another, and StartDispHome then shows either the
 * card background or the saved wallpaper and fades in. StartHome runs a chain of interruptions:
 * commercial story, mini dramas, friend bonus and footer tutorial. The mini drama and friend bonus
 * steps call StartHome again after clearing the state that chose them, until DispUIAll brings in
 * the buttons, banner, news and cards. The guard mask layer is on while the code waits on loads,
 * fades or tweens, and off when input should be accepted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static YmCmnLib;

public class HomeBaseMain : SystemCtrlBase
{
    /// <summary>
    /// Stored as 1 once a captured wallpaper texture is shown and as 0 when the card background is
    /// back.
    /// </summary>
    private const string PREFS_KEY_WALLPAPER = "home_prefs_key_wallpaper";      // 壁紙PREFSキー

    private HomeController m_controller;
    private MenuCommonDisp m_menuCommonDisp;                                    // メニュー共通処理

    /// <summary>
    /// Entries run from index 0; OnFinishedFirstNews and OnFinishedLoginBonus remove the head when
    /// its screen is done.
    /// </summary>
    private List<TASK>  m_firstTaskList;                                        // 最初に一回だけ必要な作業用リスト

    private LoginBonusBase2Main m_loginBonusBase;
    private List<SdCommercialData> m_miniDramaList;
    private MiniDramaBaseMain m_miniDramaBase;
    private HomeCardBaseMain m_homeCardBaseMain;
    private GameObject m_rightAnchor;
    private YmGameLib.Capture m_captureCtrl;
    private UITexture m_wallpaperTex;
    private HomeLoopBannerCtrl m_bannerCtrl;
    private HomeNewsBaseMain m_newsBase;
    private TweenPosition m_bannerTp;
    private TweenPosition m_btnTp;
    private TweenPosition m_homeNewsTp;
    private TweenPositionDisp m_headerDisp;
    private TweenPositionDisp m_footerDisp;
    private GameObject m_colliderPlane;
    private FooterTutorialMain m_footerTutorialMain;
    private FrameFillterCtrl m_frameFillterCtrl;
    private MiniTutorialCtrl m_miniTutorialCtrl;

    private HomeFriendBonusCtrl m_friendBonusCtrl;

    private void Awake()
    {
        m_controller = Controller<HomeController>();

        m_menuCommonDisp = m_controller.MenuCommonDisp;
        m_loginBonusBase = transform.SafeFind("FirstDispPanel/LoginBonusBase2").GetSafeComponent<LoginBonusBase2Main>();
        m_miniDramaBase = transform.SafeFind("MiniDramaBase").GetSafeComponent<MiniDramaBaseMain>();
        m_homeCardBaseMain = transform.SafeFind("BgPanel/HomeCardBase").GetSafeComponent<HomeCardBaseMain>();
        m_rightAnchor = transform.SafeFind("UIPanel/RightAnchor").gameObject;

        m_captureCtrl = new YmGameLib.Capture();
        m_wallpaperTex = transform.SafeFind("BgPanel/HomeCardBase/WallpaperTex").GetSafeComponent<UITexture>();

        m_bannerTp = transform.SafeFind("UIPanel/BannerBase").GetSafeComponent<TweenPosition>();
        m_bannerCtrl = transform.SafeFind("UIPanel/BannerBase/LoopBannerPosBase/LoopBannerBase").GetSafeComponent<HomeLoopBannerCtrl>();
        m_newsBase = transform.SafeFind("BgPanel/HomeNewsBase").GetSafeComponent<HomeNewsBaseMain>();
        m_btnTp = transform.SafeFind("UIPanel/RightAnchor/BoxBtnBase").GetSafeComponent<TweenPosition>();
        m_homeNewsTp = transform.SafeFind("BgPanel/HomeNewsBase").GetSafeComponent<TweenPosition>();

        m_headerDisp = m_menuCommonDisp.transform.SafeFind("Header").GetSafeComponent<TweenPositionDisp>();
        m_footerDisp = m_menuCommonDisp.transform.SafeFind("Footer").GetSafeComponent<TweenPositionDisp>();

        m_colliderPlane = transform.SafeFind("ColliderPlane").gameObject;

        m_footerTutorialMain = transform.SafeFind("FooterTutorialPanel").GetSafeComponent<FooterTutorialMain>();
        m_frameFillterCtrl = transform.SafeFind("FillterPanel").GetSafeComponent<FrameFillterCtrl>();

        m_miniTutorialCtrl = transform.SafeFind("MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();


        // Stays null unless InitCheckFirstWork finds help points, so StartHome skips the friend
        // bonus by default.
        m_friendBonusCtrl = null;
        // コマーシャルドラマを取得
        m_miniDramaList = Singleton<UserStatus>.GetInstance().GetSdCommercialDataList();
        // Init builds the queue, update feeds its entries one at a time, and term starts the home
        // display once the queue is empty.
        AddTask(UpdateCheckFirstWork, InitCheckFirstWork, TermCheckFirstWork);
    }

    /// <summary>
    /// 壁紙反転.
    /// </summary>
    public void OnClickWallpaper()
    {
        // Toggles on the stored flag: 0 loads the captured texture as wallpaper, any other value
        // goes back to the card background.
        int resultBool = PlayerPrefs.GetInt(PREFS_KEY_WALLPAPER, 0);
        if (resultBool == 0)
        {
            // The mask stays on until OnFinishedReadTex, which also stores the flag as 1.
            DispGuardMaskLayer(true);
            m_captureCtrl.Name = "ARSO.ari";
            m_captureCtrl.Callback = OnFinishedReadTex;
            StartCoroutine(m_captureCtrl.CoroutineReadTex(true));
        }
        else
        {
            m_wallpaperTex.gameObject.SetActive(false);
            // The cards are set up again only when HomeBgTex was turned off;
            // HomeCardBaseMain.Setting returns at once while that component is disabled.
            if(!transform.SafeFind("BgPanel/HomeCardBase/HomeBgTex").gameObject.activeSelf)
            {
                transform.SafeFind("BgPanel/HomeCardBase/HomeBgTex").gameObject.SetActive(true);
                m_homeCardBaseMain.Setting();
            }
            PlayerPrefs.SetInt(PREFS_KEY_WALLPAPER, 0);
        }
    }

    /// <summary>
    /// カメラ
    /// </summary>
    public void OnClickCamera()
    {
        Application.LoadLevel("WebCamTest");
    }

    /// <summary>
    /// 接続
    /// </summary>
    public void OnClickConnect()
    {
        Application.LoadLevel("SocketTest");
    }

    ///<summary>
    ///読み込み終了
    ///</summary>
    private void OnFinishedReadTex()
    {
        m_wallpaperTex.mainTexture = m_captureCtrl.Tex2d;
        m_wallpaperTex.gameObject.SetActive(true);
        PlayerPrefs.SetInt(PREFS_KEY_WALLPAPER, 1);
        DispGuardMaskLayer(false);
    }

    /// <summary>
    /// 最初の一回だけ必要な処理
    /// </summary>
    private bool InitCheckFirstWork(object value_)
    {
        //★強制ニュース
        m_firstTaskList = new List<TASK>();
        // With a login bonus, news is queued before the bonus and the forced-news flag is saved as
        // false; without one, news is queued only when that flag is set, and the flag is then
        // cleared.
        if (Singleton<UserStatus>.GetInstance().loginBonus != null)
        {
            var news = new TASK(UpdateDispNews);
            m_firstTaskList.Add(news);

            var bonus = new TASK(UpdateDispLoginBonus);
            m_firstTaskList.Add(bonus);

            int helpPoint = Singleton<UserStatus>.GetInstance().loginBonus.musicalHelpPoint;
            // A positive count such as 3 makes StartHome open the friend bonus panel later; 0
            // leaves m_friendBonusCtrl null.
            if (helpPoint > 0)
            {
                m_friendBonusCtrl = transform.SafeFind("FriendBonusPanel").GetSafeComponent<HomeFriendBonusCtrl>();
            }

            Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.FORCE_NEWS, false);
        }
        else
        {
            PlayerData.BadgeInfo badgeData = Singleton<UserStatus>.GetInstance().badgeInfo;
            if (badgeData.force_news == true)
            {
                var news = new TASK(UpdateDispNews);
                m_firstTaskList.Add(news);
                Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.FORCE_NEWS, false);
            }
        }

        return true;
    }

    /// <summary>
    /// 最初の一回だけ必要な処理
    /// </summary>
    private bool UpdateCheckFirstWork(object value_)
    {
        // An empty queue ends this task, which runs TermCheckFirstWork and so StartDispHome.
        if (m_firstTaskList.Count <= 0)
        {
            return true;
        }

        // isExec keeps the head from being added again on every poll while its screen is open; the
        // head leaves only through its finish callback, and then the next entry starts.
        if (m_firstTaskList[0].isExec == false)
        {
            AddTask(m_firstTaskList[0].update, m_firstTaskList[0].value, m_firstTaskList[0].init, m_firstTaskList[0].term);
            m_firstTaskList[0].isExec = true;
        }

        return false;        
    }

    /// <summary>
    /// 最初の一回だけ必要な処理
    /// </summary>
    private bool TermCheckFirstWork(object value_)
    {
        StartDispHome();
        return true;
    }

    private bool UpdateDispNews(object value_)
    {
        // Waits until no request is in flight before opening the news.
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
        {
            return false;
        }

        EventDelegate callBack = new EventDelegate();
        // The callback is bound by method name, so renaming OnFinishedFirstNews breaks the link
        // without any compile error.
        callBack.Set(this, "OnFinishedFirstNews");
        m_controller.OpenNews(callBack);
        return true;
    }
    private void OnFinishedFirstNews()
    {
        m_firstTaskList.RemoveAt(0);
    }

    /// <summary>
    /// ログインボーナス
    /// </summary>
    private bool UpdateDispLoginBonus(object value_)
    {
        // The task ends at once; the queue only moves on when OnFinishedLoginBonus removes the
        // head.
        m_loginBonusBase.SetCallback(OnFinishedLoginBonus);
        m_loginBonusBase.gameObject.SetActive(true);
        return true;
    }

    private void OnFinishedLoginBonus()
    {
        m_firstTaskList.RemoveAt(0);
    }




    /// <summary>
    /// 終わったコマーシャルドラマ消す
    /// </summary>
    private void RequestSdCommercialEnd()
    {
        // Reports the head mini drama as finished; OnFinishedRequestSdCommercialEnd removes it
        // once the request completes.
        RequestManager.GetInstance().RequestSdCommercialEnd(m_miniDramaList[0].masterId);
    }

    private void OnFinishedRequestSdCommercialEnd()
    {
        // Drops the finished drama and starts the next one; once the list is empty,
        // UpdateDispMiniDrama ends the mini drama task.
        m_miniDramaList.RemoveAt(0);
        if (m_miniDramaList.Count > 0)
        {
            m_miniDramaBase.Setting(m_miniDramaList[0].masterId, m_miniDramaList[0].script_list, OnFinishedMiniDrama);
        }
    }

    private void StartDispHome()
    {
        // 壁紙確認
        int nohomeBool = PlayerPrefs.GetInt(PREFS_KEY_WALLPAPER, 0);
        // Flag 0 shows the card background and fades in over 1 s; otherwise the captured wallpaper
        // is read first and the fade takes 0.5 s.
        if (nohomeBool == 0)
        {
            transform.SafeFind("BgPanel/HomeCardBase/HomeBgTex").gameObject.SetActive(true);
            m_homeCardBaseMain.Setting();
            BeginGuardFadeIn(1f, Color.white, OnFinishedFadeIn);
        }
        else
        {
            DispGuardMaskLayer(true);
            m_captureCtrl.Name = "ARSO.ari";
            m_captureCtrl.Callback = OnFinishedReadTexStart;
            StartCoroutine(m_captureCtrl.CoroutineReadTex(true));
        }
    }

    ///<summary>
    ///読み込み終了
    ///</summary>
    private void OnFinishedReadTexStart()
    {
        m_wallpaperTex.mainTexture = m_captureCtrl.Tex2d;
        m_wallpaperTex.gameObject.SetActive(true);
        // The cards are set up under the wallpaper, as after the wallpaper button, since DispUIAll starts them turning.
        m_homeCardBaseMain.Setting();
        DispGuardMaskLayer(false);

        BeginGuardFadeIn(0.5f, Color.white, OnFinishedFadeIn);
    }

    /// <summary>
    /// The mask goes on before StartHome, so input stays blocked until one of its branches turns it
    /// off.
    /// </summary>
    private void OnFinishedFadeIn()
    {
        // 終了後にフィルタを追加
        DispGuardMaskLayer(true);

        StartHome();
    }

    /// <summary>
    /// はだしのゲン掲載お知らせチェック.
    /// </summary>
    private bool UpdateAtom(object value_)
    {
        if (m_menuCommonDisp.WebView.IsActive())
        {
            return false;
        }

        DispGuardMaskLayer(false);
        return true;
    }

    private void OnClosedAtomDialog()
    {
        // 終了後にフィルタを追加
        DispGuardMaskLayer(true);

        StartHome();
    }

    /// <summary>
    //  コマーシャルドラマチェック
    /// </summary>
    private bool CheckCommercialDrama()
    {
        // Returns true after starting a fade to the story view, which makes StartHome stop; the
        // story ID comes from the stored commercial story data.
        if (Singleton<UserStatus>.GetInstance().commercialStroryData == null)
        {
            return false;
        }

        EventStoryViewController.StoryType = DramaData.STORY_TYPE.COMMERCIAL;
        EventStoryViewController.StoryID = Singleton<UserStatus>.GetInstance().commercialStroryData.id;
        m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW);
        return true;
    }

    /// <summary>
    /// The checks run in a fixed order, and the first one that applies takes over and returns. The
    /// mini drama and friend bonus paths come back here through UpdateReserveStartHome after
    /// emptying the list or nulling the control, so the next pass moves on to the later checks.
    /// </summary>
    private void StartHome()
    {
        bool isCommercialDrama = CheckCommercialDrama();
        if (isCommercialDrama == true)
        {
            return;
        }

        if ((m_miniDramaList != null) && (m_miniDramaList.Count > 0))
        {
            DispGuardMaskLayer(false);
            AddTask(UpdateDispMiniDrama, InitDispMiniDrama, null);
            return;
        }

        // ともぼたん
        if (m_friendBonusCtrl != null)
        {
            DispGuardMaskLayer(false);
            m_friendBonusCtrl.Open(OnFinishedFriendBonus);
            return;
        }
        
        // The menu header and footer are set up only after the earlier interruptions are done.
        m_menuCommonDisp.Init(_btn_return: false, _header: true, _footer: true, _fadedelay: true);

        // Only a level 1 player with exp 4 or less gets the footer tutorial: exp 3 qualifies, exp
        // 5 does not. OnFinishedFooterTutorial then calls DispUIAll.
        if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.FOOTER) &&
            Singleton<UserStatus>.GetInstance().playerState.level == 1 &&
            Singleton<UserStatus>.GetInstance().playerState.exp <= 4)
        {
            DispGuardMaskLayer(false);
            m_footerTutorialMain.Setting();
            return;
        }
        
        DispUIAll();
        DispGuardMaskLayer(false);
    }
    

    /// <summary>
    /// ミニドラマ初期化
    /// </summary>
    private bool InitDispMiniDrama(object value_)
    {
        
		// とりあえず
		m_frameFillterCtrl.Show(OnFinishedFrameFillterShow, 1f);
        return true;
    }

    private void OnFinishedFrameFillterShow()
    {
        m_miniDramaBase.gameObject.SetActive(true);
        m_miniDramaBase.Setting(m_miniDramaList[0].masterId, m_miniDramaList[0].script_list, OnFinishedMiniDrama);
    }

    private void OnFinishedMiniDrama()
    {
        // A masterId of 0 skips the end request and goes straight to removing the entry.
        if (m_miniDramaList[0].masterId != 0)
        {
            Request(RequestSdCommercialEnd, OnFinishedRequestSdCommercialEnd);
        }
        else
        {
            OnFinishedRequestSdCommercialEnd();
        }
    }

    /// <summary>
    /// Polled until OnFinishedRequestSdCommercialEnd has emptied the list. It then hides the drama,
    /// restarts the home BGM and hides the filter, whose callback reserves the next StartHome.
    /// </summary>
    private bool UpdateDispMiniDrama(object value_)
    {
        // ミニドラマ終了
        if (m_miniDramaList.Count <= 0)
        {
            m_miniDramaBase.gameObject.SetActive(false);
            Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_home01");
            m_frameFillterCtrl.Hide(OnFinishedFrameFillterHide,0f);
            return true;
        }

        return false;
    }

    private void OnFinishedFrameFillterHide()
    {
        m_frameFillterCtrl.End();
        //init のタイミングで DisableFillterLayer を実行すると、一回だけちらつくので。
        AddTask(UpdateReserveStartHome);
    }
    /// <summary>
    /// Accumulated by UpdateReserveStartHome and reset to 0 when it fires.
    /// </summary>
    private float m_delayTime = 0f;
    private bool UpdateReserveStartHome(object value_)
    {
        m_delayTime += Time.deltaTime;
        // Waits at least 1/12 s, about five frames at 60 fps.
        if(m_delayTime < (1f/12f))
        {
            return false;
        }
        m_delayTime = 0f;
        StartHome();        
        return true;
    }

    private void OnFinishedFriendBonus()
    {
        
        // Nulling the control makes the next StartHome pass skip the friend bonus.
        m_friendBonusCtrl = null;
        AddTask(UpdateReserveStartHome);
    }

    /// <summary>
    /// Activates the right anchor and plays the button, banner and news tweens forward, enables
    /// banner taps, builds the news and starts card rotation.
    /// </summary>
    private void DispUIAll()
    {
        // 出現部分の処理
        m_rightAnchor.SetActive(true);
        m_btnTp.PlayForward();

        // バナー
        m_bannerCtrl.isButtonEnable = true;
        m_bannerTp.PlayForward();
        m_newsBase.CreateNews();
        m_homeNewsTp.PlayForward();

        // カード
        m_homeCardBaseMain.StartWork();

        //チュートリアル画面に遷移する
        if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.HOME) &&
            Singleton<UserStatus>.GetInstance().playerState.level >= 2)
        {
            // The home tutorial opens only from level 2 on; both callers also clear the mask after
            // DispUIAll returns.
            DispGuardMaskLayer(false);
            m_miniTutorialCtrl.gameObject.SetActive(true);
            return;
        }

      
    }

     /// <summary>
    /// 解説終了
    /// </summary>
    public void OnFinishedFooterTutorial()
    {
        m_footerTutorialMain.gameObject.SetActive(false);

        DispUIAll();
        DispGuardMaskLayer(false);
    }

    /// <summary>
    /// Lookボタン
    /// </summary>
    public void OnClickLook()
    {
        // Reverses the button, banner and news tweens, hides the header and footer and activates
        // the collider plane; its handler, OnClickColliderPlane, undoes each step.
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE);

        // 出現部分の処理
        m_btnTp.PlayReverse();
        // バナー
        m_bannerTp.PlayReverse();
        m_homeNewsTp.PlayReverse();

        m_headerDisp.Hide();
        m_footerDisp.Hide();
        m_colliderPlane.SetActive(true);
        DispGuardMaskLayer(true);
        AddTask(UpdateLookWait);
    }

    private bool UpdateLookWait(object value_)
    {
        // NGUI tweens disable themselves when they finish, so the mask lifts only after all three
        // have stopped.
        if (m_btnTp.enabled || m_bannerTp.enabled || m_homeNewsTp.enabled)
        {
            return false;
        }

        DispGuardMaskLayer(false);
        return true;
    }

    /// <summary>
    /// Lookボタン（解除）
    /// </summary>
    public void OnClickColliderPlane()
    {
        // 出現部分の処理
        m_btnTp.PlayForward();
        // バナー
        m_bannerTp.PlayForward();
        m_homeNewsTp.PlayForward();

        m_headerDisp.Show();
        m_footerDisp.Show();
        m_colliderPlane.SetActive(false);
        // Same wait as OnClickLook: the mask stays on until the three tweens finish.
        DispGuardMaskLayer(true);
        AddTask(UpdateLookWait);
    }

    /// <summary>
    /// 作業用タスク
    /// </summary>
    private class TASK
    {
        /// <summary>
        /// Each delegate is passed to AddTask in the matching role, together with value, when
        /// UpdateCheckFirstWork starts the entry.
        /// </summary>
        public UpdateSystemCtrl.TaskDelegate init;
        public UpdateSystemCtrl.TaskDelegate update;
        public UpdateSystemCtrl.TaskDelegate term;
        public object value;
        /// <summary>
        /// Set once the entry has been handed to AddTask, so it is added only once.
        /// </summary>
        public bool isExec;

        public TASK(UpdateSystemCtrl.TaskDelegate update_, UpdateSystemCtrl.TaskDelegate init_ = null, UpdateSystemCtrl.TaskDelegate term_ = null, object value_ = null)
        {
            init = init_;
            update = update_;
            term = term_;
            value = value_;
            isExec = false;
        }
    }
}
