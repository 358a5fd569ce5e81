/*
 * Drives a slide-out theatre menu: Awake collects every tween and panel under LeftAnchor/MenuBase
 * into two lists, and the tap handlers play those tweens forward or in reverse. OnClickMenu and
 * Close flip the shared m_isOpen flag and start the tweens. OnOpenFinished then finishes the
 * change: it hides the panels after a close, re-enables the group-1 tweens and swaps the
 * touch/close label sprite. m_isCutModeChange is set by OnClickMenuChangeMode and Close, and it
 * stops the next finished close from switching the theatre controller back to MAIN mode.
 */
using System.Collections;
using UnityEngine;

public class TheaterMenuMain : MonoBehaviour
{
    /// <summary>
    /// Taken from TheaterComponent; when it is null, Awake fetches the tutorial controller instead,
    /// and OnOpenFinished skips the mode change.
    /// </summary>
    private TheatreController m_menuController;
    private TutorialTheatreController m_tutorialTheatreController;

    /// <summary>
    /// Holds every tween that the menu toggle drives: the three circle scale tweens, the black
    /// filter's alpha tween, and the scale and alpha tweens of each menu base. Their tweenGroup
    /// chooses the handling: group 0 plays with each toggle, and group 1 is only re-enabled once a
    /// close has finished.
    /// </summary>
    private ArrayList m_CtrlTween = null;
    /// <summary>
    /// Five transforms (the black filter and Menu00Base to Menu03Base), shown when the menu opens
    /// and hidden again by OnOpenFinished after a close.
    /// </summary>
    private ArrayList m_MenuList = null;
    private bool m_isOpen;

    private UILabel m_epLabel;
    private TweenColor m_epLabelTc;
    private TweenPosition m_epLabelTp;
    private BoxCollider m_collider;

    private float m_dispEp;

    /// <summary>
    /// While true, the next finished close leaves the theatre mode unchanged; OnOpenFinished clears
    /// it afterwards.
    /// </summary>
    private bool m_isCutModeChange = false;

    private UISprite m_touchIcon;
    private TweenScale m_lightPlane;
    private TweenAlpha m_blackFillter = null;
    private UIButton m_openButton = null;
    private UISprite m_newIcon = null;
    private UISprite m_newLayout = null;

    private void Awake()
    {
        m_menuController = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
        if (m_menuController == null)
        {
            m_tutorialTheatreController = Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl;
        }

        // Awake needs this exact hierarchy; every later field lookup in this class depends on
        // these children existing.
        Transform anchor = transform.SafeFind("LeftAnchor");

        Transform menu = anchor.SafeFind("MenuBase");
        m_openButton = menu.GetSafeComponent<UIButton>();
        m_CtrlTween = new ArrayList();
        //enumのパーツ（背景）
        TweenScale[] ts0 = menu.SafeFind("CircleN").GetComponents<TweenScale>();
        foreach (var tw in ts0)
        {
            m_CtrlTween.Add(tw);
        }
        //Nのパーツに背景テクスチャを設定
        UITexture uit0 = menu.SafeFind("CircleN").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref uit0, "my_parts03_theatremenu");
        //enumのパーツ（中間）
        TweenScale[] ts1 = menu.SafeFind("CircleM").GetComponents<TweenScale>();
        foreach (var tw in ts1)
        {
            m_CtrlTween.Add(tw);
        }
        UITexture uit1 = menu.SafeFind("CircleM").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref uit1, "my_parts04_theatremenu");
        //enumのパーツ（手前）
        TweenScale[] ts2 = menu.SafeFind("CircleF").GetComponents<TweenScale>();
        foreach (var tw in ts2)
        {
            m_CtrlTween.Add(tw);
        }
        UITexture uit2 = menu.SafeFind("CircleF").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref uit2, "my_parts05_theatremenu");

        m_MenuList = new System.Collections.ArrayList();

        //touchアイコン
        m_touchIcon = menu.SafeFind("SpotLight/touch").GetSafeComponent<UISprite>();
        m_newIcon = menu.SafeFind("SpotLight/NewIcon").GetSafeComponent<UISprite>();


        //アニメーション背景
        m_lightPlane = menu.SafeFind("LightPlane").GetSafeComponent<TweenScale>();
        UITexture tt = m_lightPlane.transform.GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref tt, "my_parts01_theatremenu");

        //背景フィルター
        m_blackFillter = menu.SafeFind("BlackFillter").GetSafeComponent<TweenAlpha>();
        m_CtrlTween.Add(m_blackFillter);
        // The filter is in both lists, so its alpha tween plays with the menu and its object is
        // shown and hidden with the panels.
        m_MenuList.Add(m_blackFillter.transform);

        //メニューリスト
        Transform tf = menu.SafeFind("Menu00Base");
        m_newLayout = tf.SafeFind("NewIcon").GetSafeComponent<UISprite>();
        m_MenuList.Add(tf);
        m_CtrlTween.Add(tf.GetSafeComponent<TweenScale>());
        m_CtrlTween.Add(tf.GetSafeComponent<TweenAlpha>());

        tf = menu.SafeFind("Menu01Base");
        m_MenuList.Add(tf);
        m_CtrlTween.Add(tf.GetSafeComponent<TweenScale>());
        m_CtrlTween.Add(tf.GetSafeComponent<TweenAlpha>());

        tf = menu.SafeFind("Menu02Base");
        m_MenuList.Add(tf);
        m_CtrlTween.Add(tf.GetSafeComponent<TweenScale>());
        m_CtrlTween.Add(tf.GetSafeComponent<TweenAlpha>());

        tf = menu.SafeFind("Menu03Base");
        m_MenuList.Add(tf);
        m_CtrlTween.Add(tf.GetSafeComponent<TweenScale>());
        m_CtrlTween.Add(tf.GetSafeComponent<TweenAlpha>());

        m_isCutModeChange = false;
    }

    // Use this for initialization
    void Start()
    {
        m_isOpen = false;
    }

    void OnEnable()
    {
        // Runs on each activation, so both new-markers follow the current isNewAvatar value
        // whenever the menu comes back.
        RenewNewIconDisp();
    }

    public void SetColliderEnable(bool flag_)
    {
        if( m_collider == null)
        {
            // The collider is looked up on the first call and cached for later calls.
            m_collider = transform.SafeFind("LeftAnchor/MenuBase").GetComponent<BoxCollider>();
        }

        m_collider.enabled = flag_;
    }

    public void RenewNewIconDisp()
    {
        if(Singleton<UserStatus>.GetInstance().isNewAvatar)
        {
            m_newIcon.gameObject.SetActive(true);
            m_newLayout.gameObject.SetActive(true);
        }
        else
        {
            m_newIcon.gameObject.SetActive(false);
            m_newLayout.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// タッチ用（呼び出し）
    /// </summary>
    public void OnClickMenu()
    {
        // Each tap inverts the state, so the same handler both opens and closes.
        m_isOpen = (m_isOpen) ? false : true;

        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.TAP_MENU);

        foreach (Transform o in m_MenuList)
        {
            // Panels are only activated here; on close they stay visible while the reverse tweens
            // run, and OnOpenFinished hides them later.
            if (m_isOpen) { o.gameObject.SetActive(true); }
        }

        foreach (UITweener uit in m_CtrlTween)
        {
            if (m_isOpen)
            {
                // Opening plays group-0 tweens forward and disables every other group, so only
                // group 0 animates while the menu is open.
                if (uit.tweenGroup == 0)
                {
                    uit.PlayForward();
                    uit.enabled = true;
                }
                else
                {
                    uit.enabled = false;
                }
            }
            else
            {
                // Closing reverses group 0 only; the other groups stay disabled until
                // OnOpenFinished re-enables group 1.
                if (uit.tweenGroup == 0)
                {
                    uit.PlayReverse();
                    uit.enabled = true;
                }
            }
        }

        if (m_isOpen)
        {
            Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_92", AdxSoundManager.CueSheetType.COMMON_SE);
            m_lightPlane.gameObject.SetActive(true);
            // Resetting first makes the light animation start from its beginning on every open
            // instead of resuming.
            m_lightPlane.ResetToBeginning();
            m_lightPlane.PlayForward();
        }
        else
        {
            m_lightPlane.gameObject.SetActive(false);
        }
    }

    public void OnClickMenuChangeMode()
    {
        // Toggles as a normal tap, then sets the flag so that a close reached this way keeps the
        // current theatre mode.
        OnClickMenu();
        m_isCutModeChange = true;
    }

    public void OnOpenFinished()
    {
        // This branch handles the end of a close; the else branch swaps in the close-label sprite
        // once an open has finished.
        if (!m_isOpen)
        {
            foreach (Transform o in m_MenuList)
            {
                o.gameObject.SetActive(false);
            }

            foreach (UITweener uit in m_CtrlTween)
            {
                if (uit.tweenGroup == 1)
                {
                    uit.enabled = true;
                }
            }

            // A normal close returns the controller to MAIN; a flagged close, or a run without a
            // theatre controller, skips this.
            if (!m_isCutModeChange && m_menuController != null)
            {
                m_menuController.TheaterMode = TheatreController.THEATER_MODE.MAIN;
            }

            m_isCutModeChange = false;

            Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(m_touchIcon, "my_text_touch");
        }
        else
        {
            Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(m_touchIcon, "my_text_close");
        }
    }

    public void Close()
    {
        if(!m_isOpen)
        {
            return;
        }

        m_isOpen = false;

        // A programmatic close must not reset the theatre mode, so it takes the same path as
        // OnClickMenuChangeMode.
        m_isCutModeChange = true;

        foreach (UITweener uit in m_CtrlTween)
        {
            // Unlike OnClickMenu, this reverses and enables every tween whatever its group, and it
            // plays no tap sound.
            uit.PlayReverse();
            uit.enabled = true;
        }

        m_lightPlane.gameObject.SetActive(false);
    }

    public void SetActiveOpen(bool flag_)
    {
        // Only the button component is toggled; the collider is handled separately by
        // SetColliderEnable.
        m_openButton.enabled = flag_;
    }
}
