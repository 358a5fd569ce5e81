/*
 * A modal dialog with a title, a message, up to three styled buttons built from (type, label)
 * pairs, an optional close button and a dimming guard mask. Open fills it in and scales it in. A
 * button press plays the scale in reverse, and OnFinishedScale hides the dialog and calls the
 * stored callback with the pressed index, or -1 for the close button. The mask stays up one more
 * frame through a coroutine, so a callback that opens another dialog keeps it. The Android back
 * key targets the close button, else a NEGATIVE, else a POSITIVE button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleDialogCtrl : MonoBehaviour
{
    /// <summary>
    /// Wraps one button slot: its UIButtonCustom, plus the sprite on the ButtonImage child and the
    /// label on ButtonImage/ButtonLabel.
    /// </summary>
    private class CustomButton
    {
        public Transform m_transform;
        public UILabel m_label;
        public UISprite m_sprite;
        public UIButtonCustom m_button;
        public BTN_TYPE m_type = BTN_TYPE.NONE;

        public CustomButton(Transform baseTr)
        {
            m_transform = baseTr;
            m_button = m_transform.GetComponent<UIButtonCustom>();
            m_label = m_transform.FindChild("ButtonImage/ButtonLabel").GetComponent<UILabel>();
            m_sprite = m_transform.FindChild("ButtonImage").GetComponent<UISprite>();
        }

        /// <summary>
        /// Renames the transform to the index so OnClickButton can parse it back. The type picks
        /// the click cue, label colour and sprite, and NONE leaves the previous styling in place.
        /// </summary>
        public void Setting(KeyValuePair<BTN_TYPE, string> data, int index)
        {
            m_label.text = data.Value;
            m_transform.name = index.ToString();
            m_type = data.Key;
            switch (data.Key)
            {
                case BTN_TYPE.POSITIVE:
                    m_button.adxCueNameByOnClick = "yt_03";
                    m_label.color = Color.white;
                    m_sprite.spriteName = "cmn_win_button_blue";
                    break;

                case BTN_TYPE.NEGATIVE:
                    m_button.adxCueNameByOnClick = "yt_02";
                    m_label.color = Color.white;
                    m_sprite.spriteName = "cmn_win_button_red";
                    break;

                case BTN_TYPE.PURCHASE:
                    m_button.adxCueNameByOnClick = "yt_03";
                    m_label.color = Color.white;
                    m_sprite.spriteName = "cmn_win_button_purple";
                    break;

                case BTN_TYPE.MOVE_SCENE:
                    m_button.adxCueNameByOnClick = "yt_03";
                    m_label.color = Utility.ColorDefaultText;
                    m_sprite.spriteName = "cmn_win_button_white";
                    break;
            }
        }
    }

    public enum BTN_TYPE
    {
        POSITIVE,
        NEGATIVE,
        PURCHASE,
        MOVE_SCENE,
        NONE,
    }

    public enum PresetType
    {
        OK,
        CANCEL_OK,
        MAX
    }

    public delegate void Callback(int index);

    /// <summary>
    /// Lazy preset cache indexed by PresetType; its two entries cover OK and CANCEL_OK, so MAX is
    /// out of range.
    /// </summary>
    private static List<KeyValuePair<BTN_TYPE, string>>[] PresetButtonList = new List<KeyValuePair<BTN_TYPE, string>>[2];
    public UIPanel m_parentPanel;
    public Transform m_guardMask;
    private UITexture m_guardMaskTexture;
    /// <summary>
    /// Slots BtnOrg0 to BtnOrg2: one button uses the middle slot, two use the outer slots and three
    /// use all of them.
    /// </summary>
    private CustomButton[] m_btnOriginal = new CustomButton[3];
    private UISprite m_sprite;
    private Callback m_originalCallback;
    private int m_pushBtnIndex;
    private UILabel m_labelTitle;
    private UILabel m_labelMsg;
    private TweenScale m_scale;
    private GameObject m_btnClose;
    private EscClickerNGUI m_escClickerNGUI;
    /// <summary>
    /// Needs children LabelMsg, ContainerBtn/BtnOrg0..2, CloseBtn and LabelTitle, and m_guardMask
    /// set in the inspector. It ends with the buttons, the dialog and the mask all hidden.
    /// </summary>
    private void Awake()
    {
        m_sprite = GetComponent<UISprite>();
        m_labelMsg = transform.SafeFind("LabelMsg").GetComponent<UILabel>();
        for (int i = 0; i < m_btnOriginal.Length; i++)
        {
            m_btnOriginal[i] = new CustomButton(transform.SafeFind("ContainerBtn/BtnOrg" + i.ToString()));
        }
        m_btnClose = transform.SafeFind("CloseBtn").gameObject;
        m_labelTitle = transform.SafeFind("LabelTitle").GetComponent<UILabel>();
        m_scale = GetComponent<TweenScale>();
        m_escClickerNGUI = GetComponent<EscClickerNGUI>();

        dlgTerm();
        gameObject.SetActive(false);
        m_guardMask.gameObject.SetActive(false);
        m_guardMaskTexture = m_guardMask.GetComponent<UITexture>();
    }

    /// <summary>
    /// Returns false and changes nothing if the dialog is already open, so that call's callback is
    /// never invoked. Windows default to 670x400. Button counts other than 1 to 3 leave the slots
    /// as they are, which is hidden after Awake or a close.
    /// </summary>
    public bool Open(string title, string msg, List<KeyValuePair<BTN_TYPE, string>> buttonList, bool isDispColseBtn, Callback callback = null, Color32? msgColor = null, Vector2? winSize = null)
    {
        if (gameObject.activeSelf)
        {
            return false;
        }
        gameObject.SetActive(true);
        m_guardMask.gameObject.SetActive(true);
        m_guardMaskTexture.color = new Color(0, 0, 0, 0.5f);

        if (winSize.HasValue)
        {
            m_sprite.width = (int)winSize.Value.x;
            m_sprite.height = (int)winSize.Value.y;
        }
        else
        {
            m_sprite.width = 670;
            m_sprite.height = 400;
        }
        if (!msgColor.HasValue)
        {   // 未指定の場合は標準色に変える
            msgColor = Utility.ColorDefaultText;
        }

        // The title's anchors span the window width, so it follows the chosen size.
        m_labelTitle.leftAnchor.absolute = 0;
        m_labelTitle.rightAnchor.absolute = m_sprite.width;
        m_labelTitle.text = title;
        m_labelMsg.text = msg;
        m_labelMsg.color = msgColor.Value;

        m_originalCallback = callback;

        switch (buttonList.Count)
        {
            case 1:
                m_btnOriginal[0].m_transform.gameObject.SetActive(false);
                m_btnOriginal[1].m_transform.gameObject.SetActive(true);
                m_btnOriginal[2].m_transform.gameObject.SetActive(false);
                // The index given to Setting is the position in buttonList, not the slot: a lone
                // button in slot 1 reports 0, and two buttons in slots 0 and 2 report 0 and 1.
                m_btnOriginal[1].Setting(buttonList[0], 0);
                break;
            case 2:
                m_btnOriginal[0].m_transform.gameObject.SetActive(true);
                m_btnOriginal[1].m_transform.gameObject.SetActive(false);
                m_btnOriginal[2].m_transform.gameObject.SetActive(true);
                m_btnOriginal[0].Setting(buttonList[0], 0);
                m_btnOriginal[2].Setting(buttonList[1], 1);
                break;
            case 3:
                m_btnOriginal[0].m_transform.gameObject.SetActive(true);
                m_btnOriginal[1].m_transform.gameObject.SetActive(true);
                m_btnOriginal[2].m_transform.gameObject.SetActive(true);
                m_btnOriginal[0].Setting(buttonList[0], 0);
                m_btnOriginal[1].Setting(buttonList[1], 1);
                m_btnOriginal[2].Setting(buttonList[2], 2);
                break;
        }

        m_btnClose.SetActive(isDispColseBtn);
        // Clears the previous back-key target before a new one is chosen; if no button qualifies
        // it stays cleared.
        SetAndroidBackButton(null);

        if (isDispColseBtn)
        {   // 閉じるボタンがある場合はそれを
            SetAndroidBackButton(m_btnClose);
        }
        else
        {
            int index = -1;
            // activeSelf is checked because hidden slots keep the m_type from earlier dialogs.
            index = System.Array.FindIndex(m_btnOriginal, item => item.m_button.gameObject.activeSelf && item.m_type == BTN_TYPE.NEGATIVE);
            if (index >= 0)
            {   // NEGATIVEがある場合はそこに
                SetAndroidBackButton(m_btnOriginal[index].m_button.gameObject);
            }
            else
            {
                index = System.Array.FindIndex(m_btnOriginal, item => item.m_button.gameObject.activeSelf && item.m_type == BTN_TYPE.POSITIVE);
                if (index >= 0)
                {   // POSITIVEがある場合はそこに
                    SetAndroidBackButton(m_btnOriginal[index].m_button.gameObject);
                }
                else
                {   // どちらも無い場合処理継続
                }
            }
        }

        OpenTween();
        return true;
    }

    private void SetAndroidBackButton(GameObject btnObject)
    {
        if (btnObject != null)
        {
            m_escClickerNGUI.tgtTransform = btnObject.transform;
            m_escClickerNGUI.tgtObject = btnObject;
            m_escClickerNGUI.tgtCollider = btnObject.collider;
        }
        else
        {
            m_escClickerNGUI.tgtTransform = null;
            m_escClickerNGUI.tgtObject = null;
            m_escClickerNGUI.tgtCollider = null;
        }
    }

    private void OpenTween()
    {
        // Clearing onFinished drops the OnFinishedScale added by the last close, so it does not
        // fire when the open tween ends.
        m_scale.onFinished.Clear();
        m_scale.PlayForward();
    }

    private void CloseTween()
    {
        m_scale.onFinished.Clear();
        EventDelegate ed = new EventDelegate();
        ed.Set(this, "OnFinishedScale");
        EventDelegate.Add(m_scale.onFinished, ed, true);
        m_scale.PlayReverse();
    }

    public void OnClickCloseButton()
    {
        AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);
        CloseTween();
        // Setting the index after starting the tween works because the callback only reads it when
        // the reverse scale finishes.
        m_pushBtnIndex = -1;
    }

    public void OnClickButton()
    {
        m_pushBtnIndex = int.Parse(UIButtonCustom.current.name);
        CloseTween();
    }

    private void dlgTerm()
    {
        for (int i = 0; i < m_btnOriginal.Length; i++)
        {
            m_btnOriginal[i].m_transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The dialog is hidden before the callback so the callback can call Open again. The coroutine
    /// runs on m_parentPanel because Unity cannot start coroutines on an inactive GameObject.
    /// </summary>
    public void OnFinishedScale()
    {
        dlgTerm();
        m_scale.enabled = false;
        gameObject.SetActive(false);
        if (m_originalCallback != null)
        {
            m_originalCallback(m_pushBtnIndex);
        }
        m_parentPanel.StartCoroutine(DisableMyself());
    }

    /// <summary>
    /// If no new dialog opened, the mask is dropped to alpha 1 of 255 for one frame, then hidden,
    /// unless Open reactivated the dialog in the meantime.
    /// </summary>
    private IEnumerator DisableMyself()
    {
        if (!gameObject.activeSelf)
        {
            m_guardMaskTexture.color = new Color32(0, 0, 0, 1);
        }
        yield return null;
        if (!gameObject.activeSelf)
        {
            m_guardMask.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Built once per type and shared, so changing a returned list changes every later dialog that
    /// uses the preset.
    /// </summary>
    public static List<KeyValuePair<BTN_TYPE, string>> GetButtonPreset(PresetType type)
    {
        if (PresetButtonList[(int)type] != null)
        {   // すでに生成済みならそれを返す
            return PresetButtonList[(int)type];
        }
        switch (type)
        {
            case PresetType.OK:
                PresetButtonList[(int)type] = new List<KeyValuePair<BTN_TYPE, string>>();
                PresetButtonList[(int)type].Add(new KeyValuePair<BTN_TYPE, string>(BTN_TYPE.POSITIVE, "ＯＫ"));
                break;
            case PresetType.CANCEL_OK:
                PresetButtonList[(int)type] = new List<KeyValuePair<BTN_TYPE, string>>();
                PresetButtonList[(int)type].Add(new KeyValuePair<BTN_TYPE, string>(BTN_TYPE.NEGATIVE, "取消"));
                PresetButtonList[(int)type].Add(new KeyValuePair<BTN_TYPE, string>(BTN_TYPE.POSITIVE, "ＯＫ"));
                break;
        }
        return PresetButtonList[(int)type];
    }
}
