/*
 * Shows the cards from GetDeckCardList(1) on the home background, one at a time, and rotates
 * through them. Awake clones the CharaTexBase template as the current card; Setting fills it and
 * leaves the component disabled, and StartWork enables it and adds a timer task. Drags, arrow
 * buttons and the timer all go through ChangeCharaTexBase, which clones a second card beside the
 * first, slides both, and destroys the old one when the slide ends. m_isChange and the guard mask
 * block further changes until a short wait after the swap. Tapping the card plays a random voice
 * line for its character.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static YmCmnLib;

public class HomeCardBaseMain : SystemCtrlBase
{
    private const string PREFS_KEY_WALLPAPER = "home_prefs_key_wallpaper";      // 壁紙PREFSキー

    private HomeController m_controller;
    private HomeBaseMain m_sceneMain;

    public float cardChangeTime = 10.0f;

    private CriAtomSource m_voice;
    private CardData m_dispCardData;
    private List<CardData> m_deckCardList;          // デッキ編成のカードリスト
    private int m_deckCardIdx;                      // デッキ情報のどの人なのか

    private GameObject m_charaTexBase;

    private HomeCharaTexBaseMain m_currentCharaTexBaseMain;
    private HomeCharaTexBaseMain m_nextCharaTexBaseMain;

    /// <summary>
    /// Updated only when a slide finishes, so a tap during a change uses the previous card's
    /// character.
    /// </summary>
    private int m_dispCharaId;                      // キャラの表示しているID
    // あたり判定用
    private int[] voiceAssetNameList = {
        409,// ねえ
        401,// おはよ
        405,// おかえり
        402,// いってきます
        403,// おやすみ 
        408,// ゲーム止められない
        407,// ちょっと待って  はるかには間違い言葉 使ってないのでいれませんでした
        404,// プレイバック  
        406,// おつかれさま 
        409,
        409
    };
    /// <summary>
    /// Picks an index into voiceAssetNameList in OnClickCard; 409 is listed three times, so it
    /// comes up in 3 of 11 cases.
    /// </summary>
    System.Random rand = new System.Random();

    /// <summary>
    /// Set on the first accepted drag and cleared by OnDragOut, so one drag gesture changes the
    /// card at most once.
    /// </summary>
    private bool m_isDrag;                          // ドラッグ中

    /// <summary>
    /// True from ChangeCharaTexBase until UpdateWaitDestroy ends; drags, arrow buttons and the
    /// timer are ignored during that time.
    /// </summary>
    private bool m_isChange;                        // カード交換中

    /// <summary>
    /// Seconds left before the timer advances the card; reset to cardChangeTime when a change
    /// starts and again when it ends.
    /// </summary>
    private float m_time;

    private float m_destroyTime;

    private void Awake()
    {
        m_controller = Controller<HomeController>();
        m_sceneMain = SceneMainComponent<HomeBaseMain>();
        m_voice = transform.GetSafeComponent<CriAtomSource>();

        m_charaTexBase = transform.SafeFind("CharaTexBase").gameObject;

        m_isDrag = false;

        m_deckCardList = Singleton<DORVELIOCmnLib>.GetInstance().GetDeckCardList(1);

        m_deckCardIdx = 0;
        if (m_deckCardList.Count > 0)
        {
            m_dispCharaId = m_deckCardList[m_deckCardIdx].characterId;
        }

        // CardDetailBase複製処理
        GameObject newCharaBase = (GameObject)Instantiate(m_charaTexBase);
        // The clone takes the template's parent, position and scale; the template stays as the
        // source for every later clone.
        newCharaBase.transform.parent = m_charaTexBase.transform.parent;
        newCharaBase.transform.localPosition = m_charaTexBase.transform.localPosition;
        newCharaBase.transform.localScale = m_charaTexBase.transform.localScale;
        newCharaBase.transform.gameObject.SetActive(true); 

        // 複製したオブジェクトを作成
        m_currentCharaTexBaseMain = newCharaBase.transform.GetSafeComponent<HomeCharaTexBaseMain>();

        // An empty deck disables the component, so Setting and the click, long-press and drag
        // handlers return early.
        if (m_deckCardList.Count <= 0)
        {
            enabled = false;
        }

        m_time = cardChangeTime;
    }

    /// <summary>
    /// Always returns false, so the task keeps running. Once m_time reaches 0 it advances one card,
    /// unless a change is already under way. With cardChangeTime 10, the next slide starts 10 s
    /// after the previous one finished.
    /// </summary>
    private bool UpdateChangeCard(object value_)
    {
        m_time -= Time.deltaTime;
        if (m_time > 0.0f)
        {
            return false;
        }

        if (m_isChange == true)
        {
            return false;
        }
        ChangeCharaTexBase(YmCmnLib.DRAG_DIRECTION.LEFT);
        return false;
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    public void Setting()
    {
        // Sets up the current card once and then disables the component, so taps and drags are
        // ignored until StartWork enables it.
        if (enabled == false)
        {
            return;
        }

        m_currentCharaTexBaseMain.Setting(m_deckCardList[m_deckCardIdx]);
        m_currentCharaTexBaseMain.gameObject.SetActive(true);

        enabled = false;
    }

    public void StartWork()
    {
        // An empty deck keeps the component disabled, as Awake left it.
        if (m_deckCardList.Count <= 0)
        {
            return;
        }
        enabled = true;

        AddTask(UpdateChangeCard);
    }

    /// <summary>
    /// カードクリック
    /// </summary>
    public void OnClickCard()
    {
        if (enabled == false)
        {
            return;
        }

        // ロード中なら抜ける
        if (m_voice.status == CriAtomSource.Status.Playing || m_voice.status == CriAtomSource.Status.Prep)
        {
            return;
        }

        // 違う番号
        if(m_dispCharaId < 1 || m_dispCharaId>7)
        {
            return;
        }

        // NextDouble lies in [0,1), so with 11 entries randomInt runs from 0 to 10; for example
        // 0.5 × 11 = 5.5 gives index 5. Only character IDs 1 to 7 reach this point.
        int randomInt = (int)(rand.NextDouble() * voiceAssetNameList.Length);
        string cueSheetName = AdxSoundManager.CueSheetName[(int)AdxSoundManager.CueSheetType.VOICE];
        string cueName = AdxSoundManager.GetVoiceCueName(m_dispCharaId, voiceAssetNameList[randomInt]);
        m_voice.cueSheet = cueSheetName;
        m_voice.cueName = cueName;
        m_voice.volume = 1f;
        m_voice.Play();
    }

    /// <summary>
    /// 長押し
    /// </summary>
    public void OnLongPressCard()
    {
        if (enabled == false)
        {
            return;
        }

        // Opens a dialog that shows only its base sprite, resized to 380 by 440, and the TestBase
        // part; OnClickTestBtnToClose closes it.
        DialogBuilder().PartsAllActive(false)
            .PartsActive<UISprite>("DialogBaseSpr", true)
            .ChangeSpriteSize("DialogBaseSpr", new Vector2(380f, 440f))
            .PartsActive<SystemSearchObject>("TestBase", true)
            .Open(0f);
    }

    /// <summary>
    ///  ダイアログ閉じる
    /// </summary>
    public void OnClickTestBtnToClose()
    {
        DialogBuilder().Close();
    }

    /// <summary>
    /// ドラッグ開始
    /// </summary>
    public void OnDrag(Vector2 delta_)
    {
        if (enabled == false || m_isDrag || m_isChange)
        {
            return;
        }
        // 最小感度
        if (Mathf.Abs(delta_.x) <= 32f)
        {
            return;
        }

        YmCmnLib.DRAG_DIRECTION dire;

        // A drag to the left (negative x) brings in the next card and a drag to the right the
        // previous one; x movement of 32 or less was rejected above.
        if (delta_.x < 0f)
        {
            dire = YmCmnLib.DRAG_DIRECTION.LEFT;
        }
        else
        {
            dire = YmCmnLib.DRAG_DIRECTION.RIGHT;
        }
        ChangeCharaTexBase(dire);

        m_isDrag = true;
    }
    public void OnDragOut(GameObject draggedObject_)
    {
        m_isDrag = false;
    }

    /// <summary>
    /// キャラのデータを変更する
    /// 移動方向
    /// dire_	左右
    /// </summary>
    private void ChangeCharaTexBase(YmCmnLib.DRAG_DIRECTION dire_)
    {
        // マスクかける
        DispGuardMaskLayer(true);
        // The timer is reset here as well as when the slide ends.
        m_isChange = true;
        m_time = cardChangeTime;

        Vector3 movePos = Vector3.zero;
        // LEFT steps forward and wraps past the end, RIGHT steps back and wraps below 0. With 3
        // cards, index 2 plus LEFT gives 0, and index 0 plus RIGHT gives 2.
        if (dire_ == YmCmnLib.DRAG_DIRECTION.LEFT)
        {
            // movePos already includes the template position, so the new card lands at the
            // template position plus movePos; with the template at x = 0, a LEFT change places it
            // at x = 1136.
            movePos = m_charaTexBase.transform.localPosition + new Vector3(1136, 0, 0);
            m_deckCardIdx++;
            if (m_deckCardIdx >= m_deckCardList.Count)
            {
                m_deckCardIdx = 0;
            }
        }
        else
        {
            movePos = m_charaTexBase.transform.localPosition + new Vector3(-1136, 0, 0);
            m_deckCardIdx--;
            if (m_deckCardIdx < 0)
            {
                m_deckCardIdx = m_deckCardList.Count - 1;
            }
        }

        GameObject newCharaBase = (GameObject)Instantiate(m_charaTexBase);
        newCharaBase.transform.parent = m_charaTexBase.transform.parent;
        newCharaBase.transform.localPosition = m_charaTexBase.transform.localPosition + movePos;
        newCharaBase.transform.localScale = m_charaTexBase.transform.localScale;
        newCharaBase.name = "CharaTexBase";

        m_nextCharaTexBaseMain = newCharaBase.transform.GetSafeComponent<HomeCharaTexBaseMain>();
        m_nextCharaTexBaseMain.Setting(m_deckCardList[m_deckCardIdx]);
        m_nextCharaTexBaseMain.gameObject.SetActive(true);

        // Both cards slide by -movePos.x: with the template at x = 0 and LEFT, the current card
        // goes from 0 to -1136 and the new one from 1136 to 0. Only the new card's tween reports
        // completion.
        m_currentCharaTexBaseMain.TweenMoveLR(m_charaTexBase.transform.localPosition.x, 
                                        m_charaTexBase.transform.localPosition.x - movePos.x, null);

        m_nextCharaTexBaseMain.TweenMoveLR(newCharaBase.transform.localPosition.x,
                                        newCharaBase.transform.localPosition.x - movePos.x, OnFinishedTweenMoveCharaTexBase);
    }

    /// <summary>
    ///  入れ替え後に元のキャラを消す
    /// </summary>
    public void OnFinishedTweenMoveCharaTexBase()
    {
        // The old card object is destroyed and the new one becomes current, so the character ID
        // now follows the card on screen.
        Destroy(m_currentCharaTexBaseMain.gameObject);
        m_currentCharaTexBaseMain = m_nextCharaTexBaseMain;

        m_dispCharaId = m_deckCardList[m_deckCardIdx].characterId;
        m_time = cardChangeTime;

        // Changes stay blocked and the mask stays on for another 0.1 s after the swap.
        m_destroyTime = 0.1f;
        AddTask(UpdateWaitDestroy);
    }

    private bool UpdateWaitDestroy(object value_)
    {
        m_destroyTime -= Time.deltaTime;
        if(m_destroyTime > 0.0f)
        {
            return false;
        }

        m_isChange = false;

        DispGuardMaskLayer(false);

        return true;
    }


    /// <summary>
    /// 右進行
    /// </summary>
    public void OnClickChangeR()
    {
        // Steps to the next card, the same direction as a left drag or the timer.
        if (m_isChange == true)
        {
            return;
        }
        ChangeCharaTexBase(YmCmnLib.DRAG_DIRECTION.LEFT);
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE);
    }

    /// <summary>
    ///  左進行
    /// </summary>
    public void OnClickChangeL()
    {
        // Steps to the previous card, the same direction as a right drag.
        if (m_isChange == true)
        {
            return;
        }
        ChangeCharaTexBase(YmCmnLib.DRAG_DIRECTION.RIGHT);
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE);
    }
}
