/*
 * Builds the voice part of the album card-detail dialog. Awake gathers or creates one frame per
 * VoiceType under VoiceList, and Start finds the sibling CardDetailVoicePlayer that does the
 * playback. Setup(cardMstId) finds solo voices through performance groups that list the card as a
 * public MC, keeping only those whose voice file version exists. It takes the skill voice from an
 * extra skill voice ID or from the first skill's effect type. UpdateFrame fills the labels and
 * wires each button to OnClickSoloVoice, which passes the chosen voice ID to the player, or to the
 * unlock dialog. When nothing is found, Setup clears the card references, which also makes clicks
 * do nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アルバムシーンのカード詳細ダイアログ
/// ボイス再生フレーム
/// </summary>
public class CardDetailVoice : MonoBehaviour
{
    #region ENUM
    /// <summary>
    /// ボイス種別
    /// </summary>
    private enum VoiceType
    {
        /// <summary>
        /// Values index m_voiceEnable and m_voiceFrameGuiList, and Max also sets MaxVoiceNum, so
        /// adding a type adds a frame.
        /// </summary>
        SoloMain,   // SOLO①
        SoloSub,    // SOLO②
        Skill,      // スキルボイス
        Max,
    }
    /// <summary>
    /// 利用可否
    /// </summary>
    private enum EnableType
    {
        /// <summary>
        /// The value every new m_voiceEnable slot starts with; SoloMain stays NoVoice when no group
        /// lists the card, which changes the SoloSub label.
        /// </summary>
        NoVoice,    // 不明
        PlayOK,     // 再生可能
        PlayNG,     // 再生不可
    }
    #endregion

    #region DATA
    /// <summary>
    /// ボイスフレームGUI
    /// </summary>
    private class VoiceFrameGui
    {
        public GameObject m_root;                           // ItemControllerから登録
        public UILabel m_TitleLabel;                        // ItemControllerから登録
        public UIButtonCustom m_Button;                     // ItemControllerから登録
        public GameObject m_LockImageObj;                   // ItemControllerから登録
        public UILabel m_MusicalNameLabel;                  // ItemControllerから登録
        public UISprite m_MusicalSprite;                    // ItemControllerから登録
        /// <summary>
        /// Child paths are fixed, so each must exist under the frame; a missing one makes FindChild
        /// return null and the next call throws.
        /// </summary>
        public VoiceFrameGui(Transform tr)
        {
            m_root = tr.gameObject;
            m_TitleLabel = tr.FindChild("TitleLabel").GetComponent<UILabel>();
            m_Button = tr.FindChild("Button").GetComponent<UIButtonCustom>();
            m_LockImageObj = tr.FindChild("Button/ButtonImage/LockImage").gameObject;
            m_MusicalNameLabel = tr.FindChild("MusicalName/ScrollLabel").GetComponent<UILabel>();
            m_MusicalSprite = tr.FindChild("MusicalSprite").GetComponent<UISprite>();
        }
    }
    #endregion

    /// <summary>
    /// ボイス利用可否
    /// </summary>
    private EnableType[] m_voiceEnable = null;

    /// <summary>VoiceFrame追加用Prefab</summary>
    public GameObject voiceFramePrefab;
    /// <summary>VoiceFrameを格納するルート</summary>
    private Transform m_voiceListObj;
    /// <summary>VoiceFrame数</summary>
    private static readonly int MaxVoiceNum = (int)VoiceType.Max;
    /// <summary>VoiceFrameのTransform</summary>
    private Transform[] voiceFrames = new Transform[MaxVoiceNum];
    /// <summary>VoiceFrameGui一覧</summary>
    private List<VoiceFrameGui> m_voiceFrameGuiList;
    /// <summary>カード詳細画面の参照</summary>
    private CardDetailVoicePlayer m_voicePlayer = null;
    /// <summary>汎用ダイアログ</summary>
    private SimpleDialogCtrl m_cmnDialog = null;

    private MasterData.CardMst m_cardMst = null;        // カードマスターデータの参照
    private CardData m_cardPictorialData = null;        // カードユーザーデータの参照

    private GameObject m_nothingFrameGui;
    /// <summary>
    /// Filled by Setup with every group that lists the card as a public MC; UpdateFrame reads their
    /// names for the SoloMain label.
    /// </summary>
    private List<MasterData.PerformMusicalGroup> m_musicalGroupList = new List<MasterData.PerformMusicalGroup>();

    // ボイス再生データ
    int m_soloVoiceID = 0;              // SOLO
    private int m_skillVoiceID = 0;     // スキルボイス
    /// <summary>
    /// Set when the card has its own extra skill voice; it selects the SkillVoice cue-sheet path in
    /// the player and the skill frame title.
    /// </summary>
    private bool m_enableExSkillVoice = false;
    /// <summary>
    /// Number of voice frames shown by the current Setup; 0 makes Setup show NothingFrame and drop
    /// the card data.
    /// </summary>
    private int voiceNum = 0;
    private int m_currentTabIndex = 0;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        // NothingFrame is never hidden in Setup itself; UpdateFrame hides it when a frame is
        // shown.
        m_nothingFrameGui = transform.FindChild("NothingFrame").gameObject;

        // 参照
        m_cmnDialog = GameObject.Find("DialogPanelSimple").transform.FindChild("Dialog").GetComponent<SimpleDialogCtrl>();

        // ボイス初期化
        m_voiceListObj = this.transform.transform.FindChild("VoiceList");
        m_voiceFrameGuiList = new List<VoiceFrameGui>();
        for (int i = 0; i < MaxVoiceNum; i++)
        {
            // Frames already in the scene as VoiceFrame0 to VoiceFrame2 are reused; only missing
            // ones are cloned from voiceFramePrefab and given the same name.
            Transform newTransform = m_voiceListObj.FindChild("VoiceFrame" + i.ToString());
            if ( newTransform != null )
            {
                voiceFrames[i] = newTransform;
            }
            else
            {
                voiceFrames[i] = ((GameObject)Instantiate(voiceFramePrefab)).transform;
                voiceFrames[i].gameObject.name = "VoiceFrame" + i.ToString();
            }
            voiceFrames[i].parent = m_voiceListObj;
            
            // Entries are added in index order, so m_voiceFrameGuiList[i] always wraps
            // voiceFrames[i].
            VoiceFrameGui gui = new VoiceFrameGui(voiceFrames[i]);
            m_voiceFrameGuiList.Add(gui);
        }
    }

    /// <summary>
    /// Until Start runs, m_voicePlayer is null, so a Setup made before it skips refreshing the bind
    /// manager.
    /// </summary>
    private void Start()
    {
        // カード詳細ボイスデータの参照
        m_voicePlayer = this.transform.parent.parent.FindChild("VoicePlayer").GetComponent<CardDetailVoicePlayer>();
    }

    /// <summary>
    /// カード情報有効取得
    /// </summary>
    private bool isCardEnable
    {
        // Because Setup nulls both references when no voice was shown, this also needs at least
        // one voice to exist before OnClickSoloVoice plays anything.
        get { return (m_cardMst != null && m_cardPictorialData != null); }
    }

    /// <summary>
    /// マスターデータ取得
    /// </summary>
    public void Setup(int cardMstId)
    {
        if( m_voicePlayer != null )
        {
            // Makes the player look up, or create from its prefab, the object named
            // CpkSceneBindManager again before this card's files are checked.
            m_voicePlayer.CreateCpkSceneBindManager();
        }
        // 一旦非表示
        for (int i = 0; i < MaxVoiceNum; i++)
        {
            // All frames start hidden and the count is reset; only UpdateFrame makes a frame
            // visible again.
            m_voiceFrameGuiList[i].m_root.SetActive(false);
        }
        voiceNum = 0;

        // マスター再取得
        m_cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(cardMstId);

        // カードデータ取得
        m_cardPictorialData = Singleton<UserStatus>.GetInstance().GetCardPictorial(cardMstId);

        // Cleared so that groups from the previous card do not reach the SoloMain label.
        m_musicalGroupList.Clear();

        // A fresh array leaves every slot at NoVoice until a matching branch below sets it.
        m_voiceEnable = new EnableType[(int)VoiceType.Max];

        if (isCardEnable)
        {
            // SOLOボイス情報取得
            if (m_cardPictorialData.isMainCharacter || m_cardPictorialData.isCollaboCharacter)
            {
                Hashtable musicalGroupHash = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroupList();
                // Every group with a public MC record for this card adds itself to the list, and
                // m_soloVoiceID is overwritten only by groups whose voice file exists. After the
                // loop the ID belongs to the last such match.
                foreach (DictionaryEntry musicalGroupData in musicalGroupHash)
                {
                    MasterData.PerformMusicalGroup data = (MasterData.PerformMusicalGroup)musicalGroupData.Value;
                    MasterData.PerformPubliclyMcCard pubMcCardData =
						Singleton<MasterStatus>.GetInstance().GetPerformPubliclyMcCardMst(cardMstId, data.group_mst_id);

                    if (pubMcCardData != null)
                    {
                        // A matching group marks SoloMain playable and joins the label list
                        // whether or not its voice file exists.
                        m_voiceEnable[(int)VoiceType.SoloMain] = CheckVoiceTerm();
                        m_musicalGroupList.Add(data);
                        // とりあえず1枚目のみ
                        int soloVoiceID = pubMcCardData.mc_voice_id;

                        // タップしたタイミングでファイルが出来る可能性もゼロではないので常にファイルがないか探す
                        int now = Singleton<UserStatus>.GetInstance().playerBasic.now();

                        // Looks up file versions for the prefix SoloVoice plus the ID at the
                        // player's current time; for example, voice ID 12 searches SoloVoice12.
                        var list = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(
                            CardDetailVoicePlayer.SoloVoicePrefix + soloVoiceID.ToString(), now);

                        // Each group that has a file counts once, so two such groups raise
                        // voiceNum by 2 and refresh the same SoloMain frame twice.
                        if (list.Count > 0)
                        {
                            m_soloVoiceID = soloVoiceID;
                            voiceNum ++;
                            UpdateFrame((int)VoiceType.SoloMain);
                        }
                        else if (voiceNum == 0)
                        {
                            // A group without a file hides the SoloMain frame only while nothing
                            // is shown yet, so a frame shown for an earlier group is kept.
                            m_voiceFrameGuiList[(int)VoiceType.SoloMain].m_root.gameObject.SetActive(false);
                        }
                    }
                }

                if (m_cardPictorialData.isSkillEnable == true)
                {
                    // スキルボイス情報取得
                    m_voiceEnable[(int)VoiceType.Skill] = CheckVoiceTerm();
                    // A nonzero exSkillVoiceID selects the extra skill voice; otherwise the ID
                    // comes from the first skill's effect type through
                    // RhythmSkillController.EffectType2VoiceId, and it may come out 0.
                    if (m_cardPictorialData.exSkillVoiceID != 0)
                    {
                        m_enableExSkillVoice = true;
                        m_skillVoiceID = m_cardPictorialData.exSkillVoiceID;
                    }
                    else
                    {
                        m_enableExSkillVoice = false;
                        m_skillVoiceID = Rhythm.RhythmSkillController.EffectType2VoiceId(m_cardPictorialData.skill[0].type);
                    }

                    // The extra skill voice also needs at least one SkillVoice file version at the
                    // current time. The ordinary skill voice is shown whenever its ID is nonzero,
                    // with no file check.
                    if (m_enableExSkillVoice == true)
                    {
                        int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
                        var list = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(CardDetailVoicePlayer.SkillVoicePrefix, now);
                        if (m_skillVoiceID != 0
                                && list.Count > 0 )
                        {
                            voiceNum ++;
                            UpdateFrame((int)VoiceType.Skill);
                        }
                    }
                    else
                    {
                        if (m_skillVoiceID != 0)
                        {
                            voiceNum ++;
                            UpdateFrame((int)VoiceType.Skill);
                        }
                        else
                        {
                            m_voiceFrameGuiList[(int)VoiceType.Skill].m_root.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        
        // With nothing shown, both card references are cleared so isCardEnable turns false and any
        // click does nothing; then NothingFrame is shown.
        if (voiceNum == 0)
        {
            m_cardMst = null;
            m_cardPictorialData = null;
            m_nothingFrameGui.SetActive(true);
        }
        // Re-laying out the grid closes the gaps left by hidden frames.
        m_voiceListObj.GetSafeComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// ボイス再生
    /// </summary>
    public void OnClickSoloVoice(int index)
    {
        // SoloMain and SoloSub both play m_soloVoiceID, the ID left by the last group that had a
        // file. The skill voice plays only while isSkillEnable holds, and the extra flag picks the
        // player's SkillVoice path.
        if (isCardEnable)
        {
            switch (index)
            {
                case (int)VoiceType.SoloMain:
                    m_voicePlayer.PlaySoloVoice(m_soloVoiceID, m_cardMst.character_mst_id);
                    break;
                case (int)VoiceType.SoloSub:
                    m_voicePlayer.PlaySoloVoice(m_soloVoiceID, m_cardMst.character_mst_id);
                    break;
                case (int)VoiceType.Skill:
                    if (m_cardPictorialData.isSkillEnable)
                    {
                        m_voicePlayer.PlaySkillVoice(m_skillVoiceID, m_cardMst.character_mst_id, m_enableExSkillVoice);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// ボイス条件チェック
    /// </summary>
    EnableType CheckVoiceTerm()
    {
        // Always returns PlayOK, so every slot set through this check gets a working play button
        // and never the unlock dialog.
        EnableType ret = EnableType.PlayOK;
        // 2015/6/23時点で解放条件無くなったのでチェック処理を削除

        return ret;
    }

    /// <summary>
    /// フレーム情報更新
    /// </summary>
    private void UpdateFrame( int index )
    {
        // index must be a VoiceType value below Max, because it also indexes m_voiceEnable.
        VoiceFrameGui frameGui = m_voiceFrameGuiList[ index ];

        // 各データ更新
        if (isCardEnable)
        {
            // The frame and NothingFrame are only switched for main or collaboration characters;
            // otherwise only the button is rewired.
            if (m_cardPictorialData.isMainCharacter || m_cardPictorialData.isCollaboCharacter)
            {
                frameGui.m_root.SetActive( true );
                m_nothingFrameGui.SetActive(false);
                switch ((VoiceType)index)
                {
                    case VoiceType.SoloMain:
                        frameGui.m_TitleLabel.text = "SOLO語音①";
                        frameGui.m_MusicalNameLabel.text = String.Empty;

                        HashSet<String> musicalNameSet = new HashSet<String>();                        
                        // Only groups whose performance master is found by
                        // UserStatus.GetMusicalMstByGroupID contribute a name, and the set drops
                        // repeated names.
                        for (int i = 0; i < m_musicalGroupList.Count; i++)
                        {
                            MasterData.PerformMst performMst = UserStatus.GetMusicalMstByGroupID(m_musicalGroupList[i].group_mst_id);
                            if (performMst != null)
                            {
                                musicalNameSet.Add(m_musicalGroupList[i].name);
                            }
                        }
                        string musicalNames = String.Empty;
                        foreach (String musicalName in musicalNameSet)
                        {
                            if( !musicalNames.Equals(String.Empty) )
                            {
                                musicalNames += "，";
                            }
                            // Joins names with a full-width comma, for example A, then A，B; the
                            // label text placed in front was set to empty just above.
                            musicalNames = frameGui.m_MusicalNameLabel.text + musicalNames + musicalName;
                    }
                        frameGui.m_MusicalNameLabel.GetComponent<ScrollLabel>().Setup(musicalNames);
                        break;
                    case VoiceType.SoloSub:
                        frameGui.m_TitleLabel.text = "SOLO語音②";
                        // Shows the all-songs text only when SoloMain is still NoVoice, which
                        // means no group listed the card.
                        string subLiveName = ((int)m_voiceEnable[(int)VoiceType.SoloMain] == (int)EnableType.NoVoice) ?
                            "全部樂曲" : "SOLO語音①以外的樂曲";
                        frameGui.m_MusicalNameLabel.GetComponent<ScrollLabel>().Setup(subLiveName);
                        break;
                    case VoiceType.Skill:
                        // The title depends on whether the extra skill voice is used, and the name
                        // shown is the first skill's.
                        frameGui.m_TitleLabel.text = (m_enableExSkillVoice == true) ? "特別技能語音" : "技能語音";
                        string skillName = m_cardPictorialData.skill[0].name;
                        frameGui.m_MusicalNameLabel.GetComponent<ScrollLabel>().Setup(skillName);
                        // The sprite takes the atlas entry's width and height, so the skill
                        // caption is drawn at its native size.
                        UISpriteData spriteData = frameGui.m_MusicalSprite.atlas.GetSprite("cast_txt_skill");
                        frameGui.m_MusicalSprite.spriteName = spriteData.name;
                        frameGui.m_MusicalSprite.width = spriteData.width;
                        frameGui.m_MusicalSprite.height = spriteData.height;
                        break;
                }
            }
        }

        // ボタンイベント登録
        frameGui.m_Button.onClick.Clear();
        // Same wiring as the drama frames: clear old handlers, then PlayOK plays the voice and
        // PlayNG shows the lock and the unlock dialog.
        if (m_voiceEnable[index] == EnableType.PlayOK)
        {
            // 利用可能
            frameGui.m_LockImageObj.SetActive(false);
            // The lambda captures index, so each button plays its own voice type.
            EventDelegate.Add(frameGui.m_Button.onClick, () => { OnClickSoloVoice(index); });
        }
        else if (m_voiceEnable[index] == EnableType.PlayNG)
        {
            // 利用不可
            frameGui.m_LockImageObj.SetActive(true);
            EventDelegate.Add(frameGui.m_Button.onClick, ShowTermDialog);
        }
    }

    /// <summary>
    /// ボイス解放条件ダイアログ
    /// </summary>
    private void ShowTermDialog()
    {
        // Plays a common sound effect, then opens a single-OK dialog listing the unlock
        // conditions, each line prefixed with the default text colour.
        AdxSoundManager.GetInstance().PlayAdx(
            AdxSoundManager.CueSheetType.COMMON_SE,
            "yt_01",
            false
        );

        List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
        btnList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

        // ダイアログ表示
        m_cmnDialog.Open( "解鎖條件", Utility.ColorDefaultTextStr + "使演員覺醒" +
                                        "\n" + Utility.ColorDefaultTextStr + "或是" +
                                        "\n" + Utility.ColorDefaultTextStr + "提升演員Lv至MAX", btnList, true, null, Color.white, new Vector2(680, 300));
    }
}
