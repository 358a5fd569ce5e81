/*
 * Shows one card's details in a panel that fades in, with tabs for the base form, the evolved form
 * and level-max stats, tap-to-enlarge card art, and left/right paging through a card list.
 * Setting(list) looks up the base and evolved data in UserStatus's card pictorial table and then
 * calls Setting(card). On its first call, Setting(card) finds every UI part and starts the
 * background load, whose listener fades the panel in. CardDataSetting fills the parts, and tab
 * clicks and paging reuse it. Paging clones the frame, refills the original and slides both,
 * locking the arrows until OnFinishedFrameTween. OnClickReturn fades out, and OnFinishedDispAlpha
 * then runs the finish callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// カード情報詳細ビュー制御クラス.
/// </summary>
public class CardDetailCtrl 
    : MonoBehaviour
{
    //=========================================================================//
    // メンバ変数
    //=========================================================================//

    // オブジェクト.
    private TweenAlpha tweener = null;          // パネルトゥイーナー.
    /// <summary>
    /// bgTex also serves as the first-call flag in Setting(CardData): while it is null, the UI
    /// parts have not been looked up yet.
    /// </summary>
    private UITexture bgTex = null;             // 背景テクスチャ.
    private UITexture cardTex = null;           // カード画像用テクスチャ.
    private UITexture cardDispTex = null;       // カード拡大表示用テクスチャ.
    /// <summary>
    /// Holds the position, scale and rotation tweens of the enlarged card base, which OnClickCard
    /// always plays together in the same direction.
    /// </summary>
    private List<UITweener> cardDispTweenList = null;   // カード拡大表示用トゥイーン.
    
    // アイコン類.
    private UISprite rareIcon = null;           // レアリティ.
    /// <summary>
    /// CardDataSetting builds its sprite name from the rarity plus an "a" suffix for unevolved
    /// cards or a "b" suffix for evolved ones.
    /// </summary>
    private UISprite rareStarIcon = null;       // レアリティ(星).
    private UISprite typeIcon = null;           // タイプ(属性).

    // テキスト類.
    private UILabel cardNameLabel = null;       // カード名.
    private UILabel lvLabel = null;             // カード(レベル).
    /// <summary>
    /// The gauge fill is shown by scaling this sprite's x between 0 and 1.
    /// </summary>
    private UISprite expGage = null;            // カード(経験値ゲージ).

    private UILabel performLabel = null;        // 表現力.
    private UILabel toughnessLabel = null;      // 体力.

    private UISprite skillTypeIcon = null;      // スキル(タイプアイコン).
    private UILabel skillNameLabel = null;      // スキル(名前).
    private UILabel skillLvLabel = null;        // スキル(レベル).
    private UILabel skillEffectLabel = null;    // スキル(効果テキスト).

    private UISprite leaderSkillTypeIcon = null; // リーダースキル(タイプアイコン).
    private UILabel leaderSkillNameLabel = null; // リーダースキル(名前).
    private UILabel leaderSkillEffectLabel = null; // リーダースキル(効果テキスト).

    // 選択タブ.
    private TabSwitchAction m_normalTab;        // 進化前タブ.
    /// <summary>
    /// Its disabled state is what OnClickTab checks; Setting and paging disable it when there is no
    /// evolved id or the evolved entry has totalNum 0.
    /// </summary>
    private TabSwitchAction m_awakeTab;         // 進化後タブ.
    private TabSwitchAction m_maxTab;           // レベルMAXタブ.

    // カード情報モード.
    private enum INFO_MODE
    {
        NORMAL,                                 // 進化前.
        AWAKE,                                  // 進化後.
        MAX,                                    // レベルMAX.
    }

    // コールバック用.
    private EventDelegate m_finishCallback;     // 終了コールバック用デリゲート.
    
    // カードリスト.
    private List<CardData> m_cardList = null;    // 表示カードリスト.
    /// <summary>
    /// Index into m_cardList of the shown card; paging wraps it at both ends and skips entries
    /// whose totalNum is 0 or less.
    /// </summary>
    private int m_cardListIdx = 0;               // カードリストインデックス.

    // カード情報.
    private INFO_MODE m_infoMode = INFO_MODE.NORMAL; // カード情報表示モード.
    /// <summary>
    /// The card picked on entry or by paging; the MAX tab always shows this card's max values,
    /// whichever form it is.
    /// </summary>
    private CardData m_clickCardData = null;    // 表示カード情報.
    private CardData m_orgCardData = null;      // 進化前カード情報.
    /// <summary>
    /// Null when an unevolved card has awakeAfterId 0.
    /// </summary>
    private CardData m_awakeCardData = null;    // 進化後カード情報.

    // 表示コピー.
    private GameObject m_baseDetail = null;     // 基準対象.
    /// <summary>
    /// Clone of m_baseDetail made on each page turn; it keeps showing the previous card while it
    /// slides out and is destroyed in OnFinishedFrameTween.
    /// </summary>
    private GameObject m_copyDetail = null;     // 複製対象.

    // フラグ.
    private bool m_isBtnLock = false;           // ボタンロック.



    


    //=========================================================================//
    // メンバ関数
    //=========================================================================//

    /// <summary>
    /// 設定.
    /// </summary>
    /// <param name="cardList_">カードリスト.</param>
    /// <param name="startIdx_">開始インデックス.</param>
    /// <param name="cb_">処理終了時に呼ばれるコールバック.</param>
    public void Setting(List<CardData> cardList_, int startIdx_, EventDelegate.Callback cb_ = null)
    {
        // The list reference is kept rather than copied, so paging sees later changes to it;
        // startIdx_ must be a valid index into it.
        m_cardList = cardList_;
        m_cardListIdx = startIdx_;
        m_clickCardData = m_cardList[m_cardListIdx];

        // 進化状態取得.
        if (m_clickCardData.awake == 0)
        {
            // An unevolved card is its own base form; its evolved form is looked up by
            // awakeAfterId in the pictorial table.
            m_orgCardData = m_clickCardData;
            if (m_clickCardData.awakeAfterId != 0)
            {
                m_awakeCardData = (CardData)UserStatus.GetInstance().cardPictorialTable[m_clickCardData.awakeAfterId];
            }
            else
            {
                m_awakeCardData = null;
            }
        }
        else
        {
            // An evolved card with no original id leaves the base view without data, so switching
            // to the base tab is then ignored.
            if (m_clickCardData.awakeOriginalId != 0)
            {
                m_orgCardData = (CardData)UserStatus.GetInstance().cardPictorialTable[m_clickCardData.awakeOriginalId];
            }
            else
            {
                m_orgCardData = null;
            }
            m_awakeCardData = m_clickCardData;
        }

        // 設定.
        Setting(m_clickCardData, false, cb_);

        // 進む戻るボタン.
        transform.SafeFind("AllowBtnLeft").gameObject.SetActive(true);
        // Only this list overload turns the arrows on; calling Setting(CardData) alone leaves
        // their active state as it was.
        transform.SafeFind("AllowBtnRight").gameObject.SetActive(true);

        // ロック解除.
        m_isBtnLock = false;
    }

    /// <summary>
    /// 設定.
    /// </summary>
    /// <param name="data_">表示カード情報.</param>
    /// <param name="isMax_">レベルMAX表示か.</param>
    /// <param name="cb_">処理終了時に呼ばれるコールバック.</param>
    public void Setting(CardData data_,bool isMax_,EventDelegate.Callback cb_ = null)
    {
        // Stays false on the first call, when the background load's listener shows the panel;
        // later calls set it true and show the panel directly at the end.
        bool isSkipLoad = false;

        // 初回のみ.
        if (bgTex == null)
        {
            // コールバック.
            if (cb_ != null)
            {
                // The callback is captured only on the first call and only when one is given;
                // later calls keep the first one. It is rebuilt from the target taken as a
                // MonoBehaviour and the method's name.
                m_finishCallback = new EventDelegate();
                m_finishCallback.Set(
                    cb_.Target as MonoBehaviour,
                    cb_.Method.Name
                );
            }

            // パネルトゥイーナー取得.
            tweener = transform.GetSafeComponent<TweenAlpha>();

            // 背景テクスチャ初期化.
            bgTex = transform.SafeFind("Bg").GetSafeComponent<UITexture>();
            // The load object is not kept; OnFinishedBgLoad is passed as its listener and is what
            // activates the panel and starts the fade-in.
            TextureAssetCallBack textureAssetCallBack = new TextureAssetCallBack(
                ref bgTex, "cast_bg_common_yellow", OnFinishedBgLoad
            );

            // 表示パーツ関連のコンポーネント取得.
            Transform DetailBaseTrans = transform.SafeFind("DetailBase");
            // Parts found under this frame stay bound to the original object, which paging
            // refills; paging clones only carry copies for the slide-out.
            m_baseDetail = DetailBaseTrans.SafeFind("DetailFrame").gameObject;

            m_normalTab = DetailBaseTrans.SafeFind("TabNormal").GetSafeComponent<TabSwitchAction>();
            m_awakeTab = DetailBaseTrans.SafeFind("TabAwake").GetSafeComponent<TabSwitchAction>();
            m_maxTab = DetailBaseTrans.SafeFind("TabMax").GetSafeComponent<TabSwitchAction>();

            Transform cardBaseTrans = m_baseDetail.transform.SafeFind("CardBase");
            cardTex = cardBaseTrans.SafeFind("CardTex").GetSafeComponent<UITexture>();
            // The enlarged card sits outside DetailFrame, so paging clones do not duplicate it.
            Transform cardDispTrans = transform.SafeFind("CardDispBase/CardBase");
            cardDispTweenList = new List<UITweener>();
            cardDispTweenList.Add(cardDispTrans.GetSafeComponent<TweenPosition>());
            cardDispTweenList.Add(cardDispTrans.GetSafeComponent<TweenScale>());
            cardDispTweenList.Add(cardDispTrans.GetSafeComponent<TweenRotation>());
            cardDispTex = cardDispTrans.SafeFind("CardDispTex").GetSafeComponent<UITexture>();
            
            Transform nameBaseTrans = m_baseDetail.transform.SafeFind("NameBase");
            rareIcon = nameBaseTrans.SafeFind("RareIcon").GetSafeComponent<UISprite>();
            rareStarIcon = nameBaseTrans.SafeFind("RareStarIcon").GetSafeComponent<UISprite>();
            typeIcon = nameBaseTrans.SafeFind("TypeIcon").GetSafeComponent<UISprite>();
            cardNameLabel = nameBaseTrans.SafeFind("NameLabel").GetSafeComponent<UILabel>();

            Transform statusBaseTrans = m_baseDetail.transform.SafeFind("StatusBase");

            Transform lvBaseTrans = statusBaseTrans.SafeFind("LvBase");
            lvLabel = lvBaseTrans.SafeFind("LvLabel").GetSafeComponent<UILabel>();
            expGage = lvBaseTrans.SafeFind("ExpGageBase/ExpGage").GetSafeComponent<UISprite>();

            Transform paramBaseTrans = statusBaseTrans.SafeFind("ParamBase");
            performLabel = paramBaseTrans.SafeFind("PerformBase/PerformLabel").GetSafeComponent<UILabel>();
            toughnessLabel = paramBaseTrans.SafeFind("ToughnessBase/ToughnessLabel").GetSafeComponent<UILabel>();

            Transform skillBaseTrans = statusBaseTrans.SafeFind("SkillBase");
            Transform skillNameBaseTrans = skillBaseTrans.SafeFind("SkillNameBase");
            skillTypeIcon = skillNameBaseTrans.SafeFind("SkillTypeIcon").GetSafeComponent<UISprite>();
            skillNameLabel = skillNameBaseTrans.SafeFind("SkillNameLabel").GetSafeComponent<UILabel>();
            skillLvLabel = skillNameBaseTrans.SafeFind("SkillLvLabel").GetSafeComponent<UILabel>();
            skillEffectLabel = skillBaseTrans.SafeFind("EffectBase/EffectLabel").GetSafeComponent<UILabel>();

            Transform leaderSkillBaseTrans = statusBaseTrans.SafeFind("LeaderSkillBase");
            Transform leaderSkillNameBaseTrans = leaderSkillBaseTrans.SafeFind("SkillNameBase");
            leaderSkillTypeIcon = leaderSkillNameBaseTrans.SafeFind("SkillTypeIcon").GetSafeComponent<UISprite>();
            leaderSkillNameLabel = leaderSkillNameBaseTrans.SafeFind("SkillNameLabel").GetSafeComponent<UILabel>();
            leaderSkillEffectLabel = leaderSkillBaseTrans.SafeFind("EffectBase/EffectLabel").GetSafeComponent<UILabel>();
        }
        else
        {
            isSkipLoad = true;
        }
        

        // タブ無効化解除.
        m_awakeTab.Disable(false);

        // 進化前.
        if (data_.awake == 0)
        {
            // For unevolved data the evolved tab, re-enabled just above, is disabled again when
            // there is no evolved id or the evolved entry has totalNum 0. When the pictorial table
            // is null or empty, the check is skipped and the tab stays enabled.
            m_normalTab.Switch();
            m_infoMode = INFO_MODE.NORMAL;

            // データがない場合は、進化後タブを遷移させない.
            if ((UserStatus.GetInstance().cardPictorialTable != null)&&(UserStatus.GetInstance().cardPictorialTable.Count > 0))
            {
                // The || short-circuits, so awakeAfterId 0 disables the tab without a table
                // lookup.
                if ((data_.awakeAfterId == 0) || (0 == (UserStatus.GetInstance().cardPictorialTable[data_.awakeAfterId] as CardData).totalNum))
                {
                    m_awakeTab.Disable(true);
                }
            }
        }
        else
        {
            // Evolved data opens on the evolved tab, which is never disabled on this path.
            m_awakeTab.Switch();
            m_infoMode = INFO_MODE.AWAKE;
        }

        // カード情報設定.
        CardDataSetting(data_, isMax_);

        // ロード済みなら、スキップ.
        if (isSkipLoad)
        {
            // On later calls the background is already loaded, so the listener is called by hand
            // to show the panel and replay the fade-in.
            OnFinishedBgLoad(null);
        }
    }

    /// <summary>
    /// カードデータセット.
    /// </summary>
    /// <param name="data_"></param>
    /// <param name="isMax_"></param>
    public void CardDataSetting(CardData data_,bool isMax_)
    {
        // カードテクスチャ.
        TextureAssetCallBack textureAssetCallBack = new TextureAssetCallBack(
            ref cardTex, CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.L, data_.mstId)
        );
        // The suffix picks the star sprite variant: an evolved SR card gets cast_star_3b and an
        // unevolved one cast_star_3a. A rarity or attribute outside the listed cases leaves the
        // previous sprite in place.
        string StarSpr = "a";
        if (data_.awake != 0) StarSpr = "b";
        // レアリティ.
        switch (data_.rarity)
        {
            case CardData.RARITY.N:
                YmCmnLib.GetInstance().ChangeSpriteNGUI(rareIcon, "cast_Rarity_N");
                YmCmnLib.GetInstance().ChangeSpriteNGUI(rareStarIcon, "cast_star_1"+StarSpr);
                break;
            case CardData.RARITY.R:
                YmCmnLib.GetInstance().ChangeSpriteNGUI(rareIcon, "cast_Rarity_R");
                YmCmnLib.GetInstance().ChangeSpriteNGUI(rareStarIcon, "cast_star_2"+StarSpr);
                break;
            case CardData.RARITY.SR:
                YmCmnLib.GetInstance().ChangeSpriteNGUI(rareIcon, "cast_Rarity_SR");
                YmCmnLib.GetInstance().ChangeSpriteNGUI(rareStarIcon, "cast_star_3"+StarSpr);
                break;
            case CardData.RARITY.UR:
                YmCmnLib.GetInstance().ChangeSpriteNGUI(rareIcon, "cast_Rarity_UR");
                YmCmnLib.GetInstance().ChangeSpriteNGUI(rareStarIcon, "cast_star_4"+StarSpr);
                break;
        }

        // タイプ.
        switch (data_.attribute)
        {
            case CardData.ATTRIBUTE.DANCE:
                YmCmnLib.GetInstance().ChangeSpriteNGUI(typeIcon, "common_dance_icon");
                break;
            case CardData.ATTRIBUTE.MUSIC:
                YmCmnLib.GetInstance().ChangeSpriteNGUI(typeIcon, "common_music_icon");
                break;
            case CardData.ATTRIBUTE.STORY:
                YmCmnLib.GetInstance().ChangeSpriteNGUI(typeIcon, "common_story_icon");
                break;
            case CardData.ATTRIBUTE.ALL:
                YmCmnLib.GetInstance().ChangeSpriteNGUI(typeIcon, "common_all_icon");
                break;
        }

        // カード名.
        cardNameLabel.text = data_.nameMain;

        // カードレベル.
        if (false == isMax_)
        {
            // The normal view shows the current level over the max; for example, level 12 of 40
            // gives Lv.12/40.
            lvLabel.text = "Lv." + data_.levelNum.ToString() + "/" + data_.levelMax.ToString();
            // Zero experience sets the width to 0 without dividing. Otherwise, for example, 30 of
            // 120 gives 0.25, and anything above expMax stays at 1.
            if (0 == data_.expNum) {
                expGage.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
            } else {
                // The gauge width is the current experience as a fraction of the maximum, clamped
                // to between 0 and 1.
                expGage.transform.localScale = new Vector3((float)Mathf.Clamp((float)data_.expNum / (float)data_.expMax, 0.0f, 1.0f),1.0f,1.0f);
            }
            performLabel.text = data_.performance.ToString();
            toughnessLabel.text = data_.toughness.ToString();
        }
        else
        {
            // The max view shows levelMax on both sides, a full gauge and the max stats.
            lvLabel.text = "Lv." + data_.levelMax.ToString() + "/" + data_.levelMax.ToString();
            expGage.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            performLabel.text = data_.performanceMax.ToString();
            toughnessLabel.text = data_.toughnessMax.ToString();
        }

        // カード固有スキル.
        if (data_.skill != null && data_.skill.Count > 0)
        {
            // Only the first entry of skill is shown.
            CardData.Skill skill = data_.skill[0];
            skillTypeIcon.gameObject.SetActive(true);
            YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(skillTypeIcon, MusicalGameUtill.SkillType2SprName(skill.type));
            skillNameLabel.text = skill.name;
            if (false == isMax_)
            {
                // skill.level is shown plus one, so level 0 with max_lv 5 reads Lv.1/5. The effect
                // text asked for here is the level-1 growth text, whatever the current level.
                skillLvLabel.text = "Lv." + (skill.level + 1).ToString() + "/" + skill.max_lv.ToString();
                skillEffectLabel.text = skill.GetGrowSkillText(1);
            }
            else
            {
                skillLvLabel.text = "Lv." + (skill.max_lv).ToString() + "/" + skill.max_lv.ToString();
                skillEffectLabel.text = skill.GetGrowSkillText(skill.max_lv);
            }
        }
        else
        {
            // The icon is activated in both branches, so a card without a skill shows the
            // empty-skill icon and placeholder text instead of hiding the row.
            skillTypeIcon.gameObject.SetActive(true);
            YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(skillTypeIcon, "musical_icon_skill_empty");
            skillNameLabel.text = string.Empty;
            skillLvLabel.text = "--/--";
            skillEffectLabel.text = "---";
        }

        // リーダースキル.
        if (data_.leaderSkill != null && data_.leaderSkill.Count > 0)
        {
            // Only the first leader skill is shown.
            CardData.LeaderSkill leaderSkill = data_.leaderSkill[0];
            leaderSkillTypeIcon.gameObject.SetActive(true);
            YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(leaderSkillTypeIcon, MusicalGameUtill.LeaderSkillType2SprName(leaderSkill.type));
            leaderSkillNameLabel.text = leaderSkill.name;
            leaderSkillEffectLabel.text = leaderSkill.text;
        }
        else
        {
            leaderSkillTypeIcon.gameObject.SetActive(true);
            YmCmnLib.GetInstance().ChangeSpriteNGUINoFit(leaderSkillTypeIcon, "musical_icon_skill_empty");
            leaderSkillNameLabel.text = string.Empty;
            leaderSkillEffectLabel.text = "---";
        }
    }
    
    //=========================================================================//
    // イベントリスナー
    //=========================================================================//

    /// <summary>
    /// 背景読み込み完了時のリスナー.
    /// </summary>
    /// <param name="_tex">背景テクスチャ.</param>
    public void OnFinishedBgLoad( UITexture _tex )
    {
        // 表示.
        gameObject.SetActive(true);

        // アニメーション再生.
        tweener.PlayForward();
    }

    /// <summary>
    /// クリック時のリスナー.
    /// </summary>
    public void OnClickCard()
    {
        // The sound plays on every click. If the enlarged card is mid-tween, neither scale below
        // matches and nothing else happens.
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);

        // 拡大表示じゃない場合.
        if (cardDispTex.transform.parent.localScale.x == 0.65f)
        {
            // テクスチャをコピー.
            cardDispTex.mainTexture = cardTex.mainTexture;

            // 表示.
            cardDispTex.transform.parent.parent.gameObject.SetActive(true);

            // 拡大演出再生.
            for (int i = 0; i < cardDispTweenList.Count;++i )
            {
                // The enlarged view copies whatever texture CardDataSetting last put on cardTex,
                // so it matches the card currently shown.
                cardDispTweenList[i].PlayForward();
            }
        }
        // 拡大表示の場合.
        else if (cardDispTex.transform.parent.localScale.x == 1.22f)
        {
            // At scale 1.22 the tweens run backwards; OnFinishedTweenCardDisp then hides the
            // overlay once x is back at 0.65.
            for (int i = 0; i < cardDispTweenList.Count; ++i)
            {
                cardDispTweenList[i].PlayReverse();
            }
        }
    }

    /// <summary>
    /// カード拡大縮小アニメーション終了時のリスナー.
    /// </summary>
    public void OnFinishedTweenCardDisp()
    {
        // 拡大表示じゃない場合は非表示.
        if (cardDispTex.transform.parent.localScale.x == 0.65f)
        {
            // The overlay is hidden only at the 0.65 scale OnClickCard checks, so a finish at 1.22
            // leaves it shown.
            cardDispTex.transform.parent.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// タブクリック時のリスナー.
    /// </summary>
    public void OnClickTab()
    {
        // タブ取得.
        string tabStr = UIButton.current.name;
        // The mode comes from the clicked button's name; an unknown name falls back to NORMAL.
        INFO_MODE mode = INFO_MODE.NORMAL;
        switch (tabStr)
        {
            case "TabNormal":
                mode = INFO_MODE.NORMAL;
                break;
            case "TabAwake":
                mode = INFO_MODE.AWAKE;
                break;
            case "TabMax":
                mode = INFO_MODE.MAX;
                break;
        }

        // Clicking the tab already active does nothing, not even the sound.
        if (mode == m_infoMode)
        {
            return;
        }

        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);


        // 進化できない時の対策.
        if (mode == INFO_MODE.AWAKE)
        {
            // By this point the sound has already played, even though a disabled evolved tab is
            // refused here.
            if (m_awakeTab.IsDisable())
            {
                return;
            }
        }        


        // The base tab is refused when no base data was found for the current card.
        if (mode == INFO_MODE.NORMAL && m_orgCardData == null)
        {
            return;
        }

        // 表示.
        switch (mode)
        {
            case INFO_MODE.NORMAL:
                CardDataSetting(m_orgCardData, false);
                break;
            case INFO_MODE.AWAKE:
                CardDataSetting(m_awakeCardData, false);
                break;
            case INFO_MODE.MAX:
                // MAX shows the entered or paged-to card at its max values, whether that card is
                // the base or the evolved form.
                CardDataSetting(m_clickCardData,true);
                break;
        }      

        // タブ表示切り替え.
        switch (m_infoMode)
        {
            // The old mode's tab is switched before the new one's, so m_infoMode must still hold
            // the old mode here and is updated last.
            case INFO_MODE.NORMAL:
                m_normalTab.Switch();
                break;
            case INFO_MODE.AWAKE:
                m_awakeTab.Switch();
                break;
            case INFO_MODE.MAX:
                m_maxTab.Switch();
                break;
        }

        switch (mode)
        {
            case INFO_MODE.NORMAL:
                m_normalTab.Switch();
                break;
            case INFO_MODE.AWAKE:
                m_awakeTab.Switch();
                break;
            case INFO_MODE.MAX:
                m_maxTab.Switch();
                break;
        }

        m_infoMode = mode;
    }

    /// <summary>
    /// Clears the evolved tab's disabled flag first, even when the mode is unchanged, so callers
    /// re-apply Disable(true) afterwards, as the paging handlers do.
    /// </summary>
    private void SetActiveTab(INFO_MODE mode_)
    {
        // タブ無効化解除.
        if (m_awakeTab.IsDisable())
        {
            m_awakeTab.Disable(false);
        }

        if (mode_ == m_infoMode)
        {
            return;
        }

        // タブ表示切り替え.
        switch (m_infoMode)
        {
            case INFO_MODE.NORMAL:
                m_normalTab.Switch();
                break;
            case INFO_MODE.AWAKE:
                m_awakeTab.Switch();
                break;
            case INFO_MODE.MAX:
                m_maxTab.Switch();
                break;
        }

        switch (mode_)
        {
            case INFO_MODE.NORMAL:
                m_normalTab.Switch();
                break;
            case INFO_MODE.AWAKE:
                m_awakeTab.Switch();
                break;
            case INFO_MODE.MAX:
                m_maxTab.Switch();
                break;
        }

        // Like OnClickTab, this switches the old mode's tab and then the new one before recording
        // the new mode.
        m_infoMode = mode_;
    }

    /// <summary>
    /// リターンボタンクリック時のリスナー.
    /// </summary>
    public void OnClickReturn()
    {
        // Return is ignored unless the panel is fully opaque, which rules out clicks during either
        // fade.
        if (transform.GetSafeComponent<UIPanel>().alpha != 1.0f)
        {
            return;
        }

        switch (m_infoMode)
        {
            // The current tab is switched once more before fading out, the same call used when
            // leaving a tab.
            case INFO_MODE.NORMAL:
                m_normalTab.Switch();
                break;
            case INFO_MODE.AWAKE:
                m_awakeTab.Switch();
                break;
            case INFO_MODE.MAX:
                m_maxTab.Switch();
                break;
        }

        // 終了演出再生.
        tweener.PlayReverse();
    }

    /// <summary>
    /// 表示アルファ演出終了時のリスナー.
    /// </summary>
    public void OnFinishedDispAlpha()
    {
        // Acts only at alpha 0, so the end of the fade-in is ignored; only the end of the fade-out
        // runs the callback and hides the object.
        if (transform.GetSafeComponent<UIPanel>().alpha == 0.0f)
        {
            // コールバック.
            if (m_finishCallback != null) m_finishCallback.Execute();

            // 非表示.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// カードリストインデックス
    /// </summary>
    /// <param name="add_"></param>
    private void ChangeCardListIndex(int add_)
    {
        // Steps by add_ with wrap-around until it reaches a card with totalNum above 0. For
        // example, with 5 cards, index 4 and add_ 1 gives 0, and index 0 and add_ -1 gives 4.
        do
        {
            if (add_ < 0)
            {
                m_cardListIdx = ((m_cardListIdx + add_) >= 0) ? m_cardListIdx + add_ : m_cardList.Count - 1;
            }
            else if (add_ > 0)
            {
                m_cardListIdx = ((m_cardListIdx + add_) < m_cardList.Count) ? m_cardListIdx + add_ : 0;
            }

        } while (m_cardList[m_cardListIdx].totalNum <= 0);


        // This repeats the base/evolved lookup from Setting(list), so tab clicks after paging use
        // the new card's forms.
        m_clickCardData = m_cardList[m_cardListIdx];

        // 進化状態取得.
        if (m_clickCardData.awake == 0)
        {
            m_orgCardData = m_clickCardData;
            if (m_clickCardData.awakeAfterId != 0)
            {
                m_awakeCardData = (CardData)UserStatus.GetInstance().cardPictorialTable[m_clickCardData.awakeAfterId];
            }
            else
            {
                m_awakeCardData = null;
            }
        }
        else
        {
            if (m_clickCardData.awakeOriginalId != 0)
            {
                m_orgCardData = (CardData)UserStatus.GetInstance().cardPictorialTable[m_clickCardData.awakeOriginalId];
            }
            else
            {
                m_orgCardData = null;
            }
            m_awakeCardData = m_clickCardData;
        }
    }

    /// <summary>
    /// 右移動.
    /// </summary>
    public void OnClickChangeR()
    {
        // Paging stays locked from the start of the slide until OnFinishedFrameTween.
        if (m_isBtnLock)
        {
            return;
        }

        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_09", AdxSoundManager.CueSheetType.COMMON_SE, false);

        //-----------------------------------------------------//

        m_copyDetail = (GameObject)GameObject.Instantiate(m_baseDetail);
        // The clone is made before refilling, so it keeps the previous card, and it takes the base
        // frame's parent and position.
        m_copyDetail.transform.parent = m_baseDetail.transform.parent;
        m_copyDetail.transform.localScale = Vector3.one;
        m_copyDetail.transform.localPosition = m_baseDetail.transform.localPosition;
        // The original frame, which all the part fields point at, moves off to x 1048, is refilled
        // with the next card and then slides back to 0.
        m_baseDetail.transform.localPosition = new Vector3(1048, 0, 0);

        //-----------------------------------------------------//

        //  カード情報セット.
        ChangeCardListIndex(1);        
        // ChangeCardListIndex must run first because it updates m_clickCardData and the base and
        // evolved data that the tabs use.
        CardDataSetting(m_clickCardData, false);

        //-----------------------------------------------------//
        
        // タブ表示切り替え.
        if (m_clickCardData.awake == 0)
        {
            // SetActiveTab clears the evolved tab's disabled flag, so the tab is disabled again
            // afterwards. Unlike in Setting, a null or empty pictorial table also disables it
            // here.
            SetActiveTab(INFO_MODE.NORMAL);

            // データがない場合は、進化後タブを遷移させない.
            if ((UserStatus.GetInstance().cardPictorialTable != null) && (UserStatus.GetInstance().cardPictorialTable.Count > 0))
            {
                if ((m_clickCardData.awakeAfterId == 0) || (0 == (UserStatus.GetInstance().cardPictorialTable[m_clickCardData.awakeAfterId] as CardData).totalNum))
                {
                    m_awakeTab.Disable(true);
                }
            }
            else
            {
                m_awakeTab.Disable(true);
            }
        }
        else
        {
            SetActiveTab(INFO_MODE.AWAKE);
        }

        //-----------------------------------------------------//

        TweenPosition trPos = m_baseDetail.transform.GetSafeComponent<TweenPosition>();
        // from is read after the move above, so the slide starts at x 1048.
        trPos.from = m_baseDetail.transform.localPosition;
        trPos.to = new Vector3(0,0,0);
        trPos.ResetToBeginning();
        trPos.PlayForward();

        trPos = m_copyDetail.transform.GetSafeComponent<TweenPosition>();
        trPos.from = m_copyDetail.transform.localPosition;
        trPos.to = new Vector3(-1048, 0, 0);
        // Listeners on the clone's tween are cleared so that only the base frame's tween can
        // report the end of the slide.
        trPos.onFinished = null;
        trPos.ResetToBeginning();
        trPos.PlayForward();

        m_isBtnLock = true;
    }

    /// <summary>
    /// 左移動
    /// </summary>
    public void OnClickChangeL()
    {
        if (m_isBtnLock)
        {
            return;
        }

        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_09", AdxSoundManager.CueSheetType.COMMON_SE, false);

        //-----------------------------------------------------//

        m_copyDetail = (GameObject)GameObject.Instantiate(m_baseDetail);
        m_copyDetail.transform.parent = m_baseDetail.transform.parent;
        m_copyDetail.transform.localScale = Vector3.one;
        m_copyDetail.transform.localPosition = m_baseDetail.transform.localPosition;
        // This mirrors OnClickChangeR: the refilled frame enters from x -1048, the clone leaves to
        // +1048, and the list steps back one card.
        m_baseDetail.transform.localPosition = new Vector3(-1048, 0, 0);

        //-----------------------------------------------------//

        //  カード情報セット.
        ChangeCardListIndex(-1);        
        CardDataSetting(m_clickCardData, false);

        //-----------------------------------------------------//

        // タブ表示切り替え.
        if (m_clickCardData.awake == 0)
        {
            SetActiveTab(INFO_MODE.NORMAL);

            // データがない場合は、進化後タブを遷移させない.
            if ((UserStatus.GetInstance().cardPictorialTable != null) && (UserStatus.GetInstance().cardPictorialTable.Count > 0))
            {
                if ((m_clickCardData.awakeAfterId == 0) || (0 == (UserStatus.GetInstance().cardPictorialTable[m_clickCardData.awakeAfterId] as CardData).totalNum))
                {
                    m_awakeTab.Disable(true);
                }
            }
            else
            {
                m_awakeTab.Disable(true);
            }
        }
        else
        {
            SetActiveTab(INFO_MODE.AWAKE);
        }

        //-----------------------------------------------------//

        TweenPosition trPos = m_baseDetail.transform.GetSafeComponent<TweenPosition>();
        trPos.from = m_baseDetail.transform.localPosition;
        trPos.to = new Vector3(0, 0, 0);
        trPos.ResetToBeginning();
        trPos.PlayForward();

        trPos = m_copyDetail.transform.GetSafeComponent<TweenPosition>();
        trPos.from = m_copyDetail.transform.localPosition;
        trPos.to = new Vector3(1048, 0, 0);
        trPos.onFinished = null;
        trPos.ResetToBeginning();
        trPos.PlayForward();

        m_isBtnLock = true;
    }

    /// <summary>
    /// 詳細ビューフレーム移動後
    /// </summary>
    public void OnFinishedFrameTween()
    {
        // Destroys the clone that slid out, unloads unused assets and reopens paging.
        UnityEngine.Object.Destroy(m_copyDetail);
        AssetbundleLoader.UnloadUnusedAssets();
        m_isBtnLock = false;
    }
}
