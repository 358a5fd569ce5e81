/*
 * Builds the drama part of an album card-detail dialog. Awake collects or creates the drama frames
 * under DramaList. Setup(cardMstId) works out a newbie story ID and a member story ID from master
 * and user card data, marks each drama playable or locked, and calls UpdateFrame. UpdateFrame
 * shows a frame only when its story master record exists and wires its button either to
 * OnClickDramaPlay or to the unlock-condition dialog. Playing a drama fades out through the
 * AlbumController, StorySceneStart swaps the album for the story scene, and StorySceneEnd,
 * registered as that scene's end callback, brings the album back. Awake must run before Setup,
 * because Setup indexes the frame list that Awake builds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// アルバムシーンのカード詳細ダイアログ
/// ドラマ再生フレーム
/// </summary>
public class CardDetailDrama : MonoBehaviour
{
    #region ENUM
    /// <summary>
    /// ドラマ種別
    /// </summary>
    private enum DramaType
    {
        /// <summary>
        /// Enum values double as indexes into m_dramaEnable and m_dramaFrameGuiList, so Newbie uses
        /// frame 0 and Cast uses frame 1.
        /// </summary>
        Newbie, // 初登場ドラマ
        Cast,   // 演""者ドラマ
        /// <summary>
        /// Max is 2 and sizes m_dramaEnable, while MaxDramaNum is 3, so frame 2 is built in Awake
        /// but Setup only ever hides it.
        /// </summary>
        Max,
    }
    /// <summary>
    /// 利用可否
    /// </summary>
    private enum EnableType
    {
        /// <summary>
        /// As the first member, NoVoice is the value every slot of a new m_dramaEnable array starts
        /// with; UpdateFrame registers no click handler for it.
        /// </summary>
        NoVoice,    // 不明
        PlayOK,     // 再生可能
        PlayNG,     // 再生不可
    }
    #endregion

    #region DATA
    /// <summary>
    /// ドラマフレームGUI
    /// </summary>
    private class DramaFrameGui
    {
        public GameObject m_root;                           // ItemControllerから登録
        public UILabel m_TitleLabel;                        // ItemControllerから登録
        public UIButtonCustom m_Button;                     // ItemControllerから登録
        public GameObject m_LockImageObj;                   // ItemControllerから登録
        public UILabel m_DramaNameLabel;                    // ItemControllerから登録

        /// <summary>
        /// Each child is resolved by a fixed path under the frame, so every path must exist in the
        /// frame object or prefab; a missing child makes FindChild return null and the next call
        /// throws.
        /// </summary>
        public DramaFrameGui(Transform tr)
        {
            m_root = tr.gameObject;
            m_TitleLabel = tr.FindChild("TitleLabel").GetComponent<UILabel>();
            m_Button = tr.FindChild("Button").GetComponent<UIButtonCustom>();
            m_LockImageObj = tr.FindChild("Button/ButtonImage/LockImage").gameObject;
            m_DramaNameLabel = tr.FindChild("DramaName/ScrollLabel").GetComponent<UILabel>();
        }
    }
    #endregion

    /// <summary>
    /// 初回登場ドラマ利用可否
    /// </summary>
    private EnableType[] m_dramaEnable = null;

    /// <summary>
    /// DramaFrame追加用Prefab
    /// </summary>
    public GameObject dramaFramePrefab;
    /// <summary>
    /// DramaFrameを格納するルート
    /// </summary>
    private Transform m_dramaListObj;
    /// <summary>
    /// DramaFrame数
    /// </summary>
    private static readonly int MaxDramaNum = 3;
    /// <summary>
    /// DramaFrameのTransform
    /// </summary>
    private Transform[] dramaFrames = new Transform[MaxDramaNum];
    /// <summary>
    /// DramaFrameGui一覧
    /// </summary>
    private List<DramaFrameGui> m_dramaFrameGuiList;
    /// <summary>
    /// カード詳細画面の参照
    /// </summary>
    private AlbumController m_albumController = null;

    private MasterData.CardMst m_cardMst = null;        // カードマスターデータの参照
    private CardData m_cardPictorialData = null;        // カードユーザーデータの参照

    // 汎用ダイアログ
    private SimpleDialogCtrl m_cmnDialog = null;
    // storySceneMainの参照
    private StorySceneMain m_storySceneMain = null;

    // ドラマ非表示
    private GameObject m_nothingFrameGui;

    // ドラマ再生データ
    private int m_newbieStoryId = 0;            // 初回ドラマ
    /// <summary>
    /// Both story IDs are reset to 0 at the start of every Setup, and 0 means no story.
    /// </summary>
    private int m_memberStoryId = 0;            // メンバードラマ
    /// <summary>
    /// Chosen by OnClickDramaPlay and read by StorySceneStart only after the fade-out completes, so
    /// it must be set before the fade begins.
    /// </summary>
    private string m_targetStoryFileName = String.Empty;
    private int m_targetStoryId = 0;            // 再生しようとしているストーリーID
    /// <summary>
    /// Counts frames that UpdateFrame actually made visible during the current Setup; Setup shows
    /// NothingFrame when it is still 0.
    /// </summary>
    private int activeDramaNum = 0;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        // 参照
        m_cmnDialog = GameObject.Find("DialogPanelSimple").transform.FindChild("Dialog").GetComponent<SimpleDialogCtrl>();

        m_nothingFrameGui = transform.FindChild("NothingFrame").gameObject;

        // AlbumController is looked up by name and may be absent, leaving m_albumController null;
        // OnClickDramaPlay and both story scene callbacks go through it.
        if (GameObject.Find("AlbumController") != null)
        {
            m_albumController = GameObject.Find("AlbumController").GetComponent<AlbumController>();
        }

        // ドラマ初期化
        m_dramaListObj = this.transform.transform.FindChild("DramaList");
        m_dramaFrameGuiList = new List< DramaFrameGui >();
        for (int i = 0; i < MaxDramaNum; i ++)
        {
            // Frames already placed in the scene as DramaFrame0 to DramaFrame2 are reused; only
            // missing ones are cloned from dramaFramePrefab and renamed the same way, so a later
            // lookup by name finds them.
            Transform newTransform = m_dramaListObj.FindChild("DramaFrame" + i.ToString());
            if (newTransform != null)
            {
                dramaFrames[i] = newTransform;
            }
            else
            {
                dramaFrames[i] = ((GameObject)Instantiate(dramaFramePrefab)).transform;
                dramaFrames[i].gameObject.name = "DramaFrame" + i.ToString();
            }
            // Parenting under DramaList puts the frame into the UIGrid that Setup repositions.
            dramaFrames[i].parent = m_dramaListObj;

            // Entries are added in index order, so m_dramaFrameGuiList[i] always wraps
            // dramaFrames[i], and its index is the DramaType value.
            DramaFrameGui gui = new DramaFrameGui(dramaFrames[i]);
            m_dramaFrameGuiList.Add(gui);
        }
    }

    /// <summary>
    /// カード情報有効取得
    /// </summary>
    private bool isCardEnable
    {
        // True only when both the master record and the user pictorial record were found by the
        // last Setup.
        get { return (m_cardMst != null && m_cardPictorialData != null); }
    }

    /// <summary>
    /// マスターデータ取得
    /// </summary>
    public void Setup(int cardMstId)
    {
        // 一旦非表示
        for (int i = 0; i < MaxDramaNum; i++)
        {
            // Every frame starts hidden, and the counter and IDs are reset, so nothing from a
            // previously shown card stays on screen.
            m_dramaFrameGuiList[i].m_root.SetActive(false);
        }
        activeDramaNum = 0;

        m_newbieStoryId = 0;
        m_memberStoryId = 0;

        // マスター再取得
        m_cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(cardMstId);

        // カードデータ取得
        m_cardPictorialData = Singleton<UserStatus>.GetInstance().GetCardPictorial(cardMstId);

        // A fresh array per call leaves both slots at NoVoice until the branches below fill them;
        // if the card data is missing they stay that way.
        m_dramaEnable = new EnableType[(int)DramaType.Max];

        if (isCardEnable)
        {
            // NothingFrame is hidden here and shown again below only if no frame ends up visible.
            m_nothingFrameGui.SetActive(false);

            // ストーリーマスターID取得
            if (m_cardPictorialData.awake > 0)
            {
                // For an awakened card (awake > 0), the newbie story comes from the card it was
                // awakened from, found by awakeOriginalId; if that record is missing the ID stays
                // 0 and the drama is locked.
                MasterData.CardMst cardOrigin = Singleton<MasterStatus>.GetInstance().GetCardMst(m_cardPictorialData.awakeOriginalId);
                if (cardOrigin != null)
                {
                    m_newbieStoryId = cardOrigin.story_newbie_mst_id;
                }
            }
            else
            {
                m_newbieStoryId = m_cardPictorialData.storyNewbieMstId;
            }
            // Example: an ID of 0 gives PlayNG and skips UpdateFrame, so the frame stays hidden;
            // any nonzero ID gives PlayOK, and UpdateFrame decides visibility from the story
            // master.
            m_dramaEnable[(int)DramaType.Newbie] = (m_newbieStoryId != 0) ? EnableType.PlayOK : EnableType.PlayNG;
            if (m_dramaEnable[(int)DramaType.Newbie] == EnableType.PlayOK)
            {
                UpdateFrame((int)DramaType.Newbie);
            }

            // ストーリーマスターID取得
            if (m_cardPictorialData.awake == 0)
            {
                // The member story uses the opposite choice: an unawakened card (awake == 0) reads
                // it from the card it awakens into, via awakeAfterId, and an awakened card carries
                // its own.
                MasterData.CardMst cardAfter = Singleton<MasterStatus>.GetInstance().GetCardMst(m_cardPictorialData.awakeAfterId);
                if (cardAfter != null)
                {
                    m_memberStoryId = cardAfter.story_member_mst_id;
                }
            }
            else
            {
                m_memberStoryId = m_cardPictorialData.storyMemberMstId;
            }
            // Playable only when a member story exists and isAlreadyAwake is true; a nonzero ID
            // with isAlreadyAwake false still gets a frame, but a locked one.
            if (m_memberStoryId != 0 && m_cardPictorialData.isAlreadyAwake == true)
            {
                m_dramaEnable[(int)DramaType.Cast] = EnableType.PlayOK;
            }
            else 
            {
                m_dramaEnable[(int)DramaType.Cast] = EnableType.PlayNG;
            }

            // Unlike Newbie, Cast is updated whether playable or not, so a locked Cast drama is
            // still visible when its story master record exists.
            UpdateFrame((int)DramaType.Cast);
        }
        // Also covers missing card data, where no frame was updated at all.
        if( activeDramaNum == 0 )
        {
            m_nothingFrameGui.SetActive(true);
        }
        // Re-laying out the grid closes the gaps left by hidden frames.
        m_dramaListObj.GetSafeComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// フレーム情報更新
    /// </summary>
    private void UpdateFrame(int index)
    {
        // index must be a DramaType value below Max, because it also indexes m_dramaEnable.
        DramaFrameGui frameGui = m_dramaFrameGuiList[index];

        // ドラマ情報取得
        switch ((DramaType)index)
        {
            case DramaType.Newbie:
                frameGui.m_TitleLabel.text = "初次登台劇情";

                // The frame is shown and counted only when the story master record is found, and
                // its flavor_text becomes the scrolling drama name.
                MasterData.StoryNewbie storyNewbieMst = Singleton<MasterStatus>.GetInstance().GetStoryNewbie(m_newbieStoryId);
                if (null != storyNewbieMst)
                {
                    activeDramaNum ++;
                    frameGui.m_root.SetActive(true);
                    frameGui.m_DramaNameLabel.GetComponent<ScrollLabel>().Setup(storyNewbieMst.flavor_text);
                }
                else
                {
                    frameGui.m_root.SetActive(false);
                }
                break;
            case DramaType.Cast:
                frameGui.m_TitleLabel.text = "演員劇情";

                // Same rule as Newbie, using the member story master.
                MasterData.StoryMember storyMemberMst = Singleton<MasterStatus>.GetInstance().GetStoryMember(m_memberStoryId);
                if (null != storyMemberMst)
                {
                    activeDramaNum ++;
                    frameGui.m_root.SetActive(true);
                    frameGui.m_DramaNameLabel.GetComponent<ScrollLabel>().Setup(storyMemberMst.flavor_text);
                }
                else
                {
                    frameGui.m_root.SetActive(false);
                }
                break;
        }

        // 無い場合は非表示だせど、データ更新は行ってしまう
        // 先に更新しようとするとNRE出る可能性あり
        frameGui.m_Button.onClick.Clear();
        // Clearing onClick first stops handlers from an earlier Setup from piling up. A PlayOK
        // slot hides the lock image and plays the drama, and a PlayNG slot shows the lock and
        // opens the unlock dialog.
        if (m_dramaEnable[index] == EnableType.PlayOK)
        {
            // 利用可能
            frameGui.m_LockImageObj.SetActive(false);
            // The lambda captures the index parameter, so each frame's button passes its own
            // DramaType value.
            EventDelegate.Add(frameGui.m_Button.onClick, () => { OnClickDramaPlay(index); });
        }
        else if (m_dramaEnable[index] == EnableType.PlayNG)
        {
            // 利用不可
            frameGui.m_LockImageObj.SetActive(true);
            EventDelegate.Add(frameGui.m_Button.onClick, ShowTermDialog);
        }
    }

    /// <summary>
    /// ドラマ再生ボタン押下
    /// </summary>
    public void OnClickDramaPlay(int index)
    {
        // Does nothing when the card data from Setup is missing.
        if (isCardEnable)
        {
            AdxSoundManager.GetInstance().PlayAdx(
                AdxSoundManager.CueSheetType.COMMON_SE,
                "yt_03",
                false
            );

            // Cases 0 and 1 repeat Setup's awake-based ID choice instead of reusing
            // m_newbieStoryId or m_memberStoryId. The resulting ID is turned into a script file
            // name by DramaData.GetScriptFileName with the matching story type.
            switch (index)
            {
                case 0:
                    if (m_cardPictorialData.awake > 0)
                    {
                        MasterData.CardMst cardOrigin = Singleton<MasterStatus>.GetInstance().GetCardMst(m_cardPictorialData.awakeOriginalId);
                        m_targetStoryId = cardOrigin.story_newbie_mst_id;
                    }
                    else
                    {
                        m_targetStoryId = m_cardPictorialData.storyNewbieMstId;
                    }
                    m_targetStoryFileName = DramaData.GetScriptFileName(DramaData.STORY_TYPE.NEWBIE, m_targetStoryId);
                    break;
                case 1:
                    if (m_cardPictorialData.awake == 0)
                    {
                        MasterData.CardMst cardAfter = Singleton<MasterStatus>.GetInstance().GetCardMst(m_cardPictorialData.awakeAfterId);
                        m_targetStoryId = cardAfter.story_member_mst_id;
                    }
                    else
                    {
                        m_targetStoryId = m_cardPictorialData.storyMemberMstId;
                    }
                    m_targetStoryFileName = DramaData.GetScriptFileName(DramaData.STORY_TYPE.MEMBER, m_targetStoryId);
                    break;
                case 2:
                    break;
            }

            // The scene switch happens in StorySceneStart, handed to the fade controller's Out, so
            // the album stays on screen until the fade-out finishes.
            m_albumController.GetFadeCtrl().Out(StorySceneStart);
        }
    }

    /// <summary>
    /// ストーリーシーン開始
    /// </summary>
    private void StorySceneStart()
    {
        // Hides the card detail, the album base and the fade controller, then activates the story
        // scene, registers StorySceneEnd as its end callback and enables its menu button before
        // loading the script chosen in OnClickDramaPlay.
        m_albumController.m_albumBase.GetComponent<AlbumBaseMain>().SetCardDetailDispActive(false);
        m_albumController.m_albumBase.gameObject.SetActive(false);
        m_albumController.GetFadeCtrl().gameObject.SetActive(false);

        m_albumController.m_storySceneMain.gameObject.SetActive(true);
        
        m_albumController.m_storySceneMain.SetSceneEndCallback(StorySceneEnd);
        m_albumController.m_storySceneMain.EnableMenuBtn(true);

        m_albumController.m_storySceneMain.LoadScript(m_targetStoryFileName);
    }

    /// <summary>
    /// ストーリーシーン終了
    /// </summary>
    private void StorySceneEnd()
    {
        // Undoes StorySceneStart: the story scene goes off, the card detail and album come back,
        // and the re-enabled fade controller fades in with no completion callback.
        m_albumController.m_storySceneMain.gameObject.SetActive(false);

        m_albumController.m_albumBase.GetComponent<AlbumBaseMain>().SetCardDetailDispActive(true);
        m_albumController.m_albumBase.gameObject.SetActive(true);
        m_albumController.GetFadeCtrl().gameObject.SetActive(true);
        m_albumController.GetFadeCtrl().In(null);
    }

    /// <summary>
    /// ドラマ解放条件ダイアログ
    /// </summary>
    private void ShowTermDialog()
    {
        // Plays a common sound effect, then opens a single-OK dialog whose message names the
        // current card from m_cardMst.
        AdxSoundManager.GetInstance().PlayAdx(
            AdxSoundManager.CueSheetType.COMMON_SE,
            "yt_01",
            false
        );

        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
        btnList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

        // ダイアログ表示
        m_cmnDialog.Open("解鎖條件", Utility.ColorDefaultTextStr + "「" + m_cardMst.name + "」進行特別練習", btnList, true, null, Color.white, new Vector2(680, 300));
    }
}
