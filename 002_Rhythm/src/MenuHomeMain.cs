/*
 * Runs the home screen's show and hide fades and sets up its badge labels and background texture.
 * SetEnd locks input through m_isDecide and fades the object out. When that fade ends,
 * EventSetActiveFalse clears the lock, rewinds the fades to their visible start and turns the
 * object off, so the next activation starts from a reset state. Setting resolves child references
 * once, and both Awake and CheckBadge go through it.
 */
using UnityEngine;

public class MenuHomeMain : MenuBase
{
    public UITweener[] ActiveTweeners;

    private TweenAlpha m_homeAnim;
    private UILabel m_badgeMailLabel;
    private UILabel m_badgePresentLabel;
    private UILabel m_badgeBingoLabel;
    private Transform m_bingoButton;
    private int m_infoCount;
    private UITweener[] m_infoAnim;
    private UILabel m_infoLabel;
    private TheatreController.MODE m_selectMode;

    public void SetEnd()
    {
        m_isDecide = true;
        SetEndAnim();
    }

    private void SetBeginAnim()
    {
        SetTweenAlpha(base.gameObject, ref this.m_homeAnim, 0f, 1f, 0.2f, UITweener.Method.EaseIn);

        foreach (var item in ActiveTweeners)
        {
            // The first Play sets the tween direction so ResetToBeginning rewinds to the matching
            // end; the second Play then runs it from there.
            item.Play(true);
            item.ResetToBeginning();
            item.Play(true);
        }
    }

    private void SetEndAnim()
    {
        foreach (var item in ActiveTweeners)
        {
            item.Play(false);
            item.ResetToBeginning();
            item.Play(false);
        }

        SetTweenAlpha(base.gameObject, ref this.m_homeAnim, 1f, 0f, 0.2f, UITweener.Method.EaseIn);

        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "EventSetActiveFalse");
        // The final true registers the callback as one-shot, so it is removed after it fires once.
        EventDelegate.Add(this.m_homeAnim.onFinished, eventDelegate, true);
    }

    public void EventSetActiveFalse()
    {
        Dorbetor.Log.d(base.name + ": Set Active false.");
        m_isDecide = false;
        SetBeginAnim();
        base.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Each activation starts with no theatre mode selected; GetSelectedMode reports this
        // value.
        this.m_selectMode = TheatreController.MODE.NO;
    }

    private void Awake()
    {
        Setting();
        this.CheckBadge();

        if (this.m_bingoButton != null)
        {
            this.m_bingoButton.GetSafeComponent<BingoButtonCtrl>().CheckShow();
        }
    }

    private void Setting()
    {
        // The label reference doubles as the done flag, so the lookups run once.
        if (this.m_badgeMailLabel == null)
        {
            Transform anchor = base.transform.SafeFind("RightAnchor/BoxBtnBase");
            this.m_badgeMailLabel = anchor.SafeFind("BtnMail/Badge/Label").GetSafeComponent<UILabel>();
            this.m_badgePresentLabel = anchor.SafeFind("BtnPresent/Badge/Label").GetSafeComponent<UILabel>();
            // Plain Find, unlike the lookups around it, lets the bingo button be absent; its badge
            // label is read only when the button exists.
            this.m_bingoButton = anchor.Find("BtnBingo");
            if (this.m_bingoButton != null)
            {
                this.m_badgeBingoLabel = anchor.SafeFind("BtnBingo/Badge/Label").GetSafeComponent<UILabel>();
            }
            UITexture bgTexture = anchor.SafeFind("Bg").GetSafeComponent<UITexture>();
            new TextureAssetCallBack(ref bgTexture, "my_base_button", null);
        }
    }
    public void CheckBadge()
    {
        Setting();
        // Hides the mail button's Badge object, which is the label's parent.
        this.m_badgeMailLabel.parent.gameObject.SetActive(false);
    }
    private void Start()
    {
        m_isDecide = false;
    }

    private void Update()
    {

    }
    public void ChangeNextInfomation()
    {
        m_infoCount++;
    }
    public TheatreController.MODE GetSelectedMode()
    {
        return this.m_selectMode;
    }
    public void PressOpenSubMenuList()
    {
        if (m_isDecide)
        {
            return;
        }
    }
    public void PressCloseSubMenuList()
    {
    }
    public void PressOpenSubMenuSoundSetting()
    {
        if (m_isDecide)
        {
            return;
        }
    }
    public void PressCloseSubMenuSoundSetting()
    {
    }
}
