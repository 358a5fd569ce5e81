/*
 * Shows a shared one- or two-button dialog in the current UI root, with its title, body and button
 * texts taken from a dictionary keyed by window type. LoadCallBack must fill that dictionary
 * before Open can show a configured type. Otherwise Open logs an error and shows whatever Data it
 * already holds, at first the default error dialog. Open locates the window objects, fades the
 * window in and stores the callbacks. A click hides the window, records the choice and runs the
 * matching callback. Closing a "CmnWinErr" window with the first button quits the application.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CommonWindow : MonoSingleton<CommonWindow>
{
    public delegate void CallBack();

    public enum MODE
    {
        NO,
        BTN1,
        BTN2,

        MAX
    }

    public enum DECIDE
    {
        NO,
        BTN1,
        BTN2,

        MAX
    }

    public class ReceiveData
    {
        public string mode;
        public string type;
        public string head_str;
        public string body_str;
        public string btn1_str;
        public string btn2_str;
    }

    public class Data
    {
        public MODE mode;
        public string type;
        public string headStr;
        public string bodyStr;
        public string btn1Str;
        public string btn2Str;

        /// <summary>
        /// The default content is the error dialog: type "CmnWinErr" with one button. Pressing the
        /// button of a Data that was never replaced from the loaded table therefore quits the
        /// application.
        /// </summary>
        public Data()
        {
            mode = MODE.BTN1;
            type = "CmnWinErr";
            headStr = "連線錯誤";
            bodyStr = "無法取得資料[br]結束程式";
            btn1Str = "是";
            btn2Str = string.Empty;
        }

        /// <summary>
        /// A shallow copy suffices because every field is a string or an enum. Open uses it so that
        /// edits made through SetHeadStr or SetBodyStr stay out of the loaded dictionary.
        /// </summary>
        public Data Clone()
        {
            return this.MemberwiseClone() as Data;
        }
    }

    private GameObject m_goWindow;

    private UILabel m_head;
    private UILabel m_body;
    private UILabel m_btn;
    private UILabel m_btn1;
    private UILabel m_btn2;

    private CallBack m_btn1CallBack;
    private CallBack m_btn2CallBack;

    private TweenAlpha m_anim;

    private Data m_data = new Data();
    private Dictionary<string, Data> m_dataDict;
    /// <summary>
    /// Static, so the last choice is shared and read through GetDecide. Open resets it to NO.
    /// </summary>
    private static DECIDE m_decide = DECIDE.NO;

    private void Awake()
    {
        base.Awake();

        Dorbetor.Scene.DontDestroyOnLoad(transform.gameObject);
    }

    public void Load()
    {
    }

    public bool isActive()
    {
        return GameObject.Find("UI Root (2D)") != null;
    }

    public void LoadCallBack(List<ReceiveData> _res)
    {
        m_dataDict = new Dictionary<string, Data>();

        for (int i = 0; i < _res.Count; i++)
        {
            Data data = new Data();

            data.type = _res[i].type;

            data.mode = MODE.MAX;
            for (MODE j = MODE.NO; j < MODE.MAX; j++)
            {
                // The mode text must match an enum name exactly, such as "BTN2". With no match the
                // mode stays MAX, and Open will log a mode error and leave the buttons' visibility
                // unchanged.
                if (_res[i].mode.CompareTo(j.ToString()) == 0)
                {
                    data.mode = j;
                    break;
                }
            }
            if (data.mode == MODE.MAX)
            {
                Dorbetor.Log.e("Can't find mode. " + _res[i].mode);
            }

            data.headStr = _res[i].head_str;
            // Loaded texts mark line breaks as [br], and they become newlines here. SetBodyStr
            // applies the same replacement.
            data.bodyStr = _res[i].body_str.Replace( "[br]", "\n" );
            data.btn1Str = _res[i].btn1_str;
            data.btn2Str = _res[i].btn2_str;

            // Dictionary.Add throws on a duplicate key, so each row needs a distinct type.
            m_dataDict.Add(data.type, data);
            Dorbetor.Log.i("Add Common window :" + data.type);
        }
        Dorbetor.Log.i("CommonWindow dictionary Loaded.");
    }

    public DECIDE GetDecide
    {
        get
        {
            return m_decide;
        }
    }

    public bool GetActive()
    {
        if (m_goWindow == null)
        {
            return false;
        }
        return m_goWindow.activeSelf;
    }

    public void Open(string _name, CallBack _btn1CallBack = null, CallBack _btn2CallBack = null)
    {
        if (this == null)
        {
            return;
        }

        // A window that is still open is first closed as if its first button were pressed, which
        // runs its callback before the new content replaces it.
        if (GetActive())
        {
            OnClickBtn1();
            Dorbetor.Log.i("CommonWindow is active. Force OnClick Btn1");
        }

        // The window objects are looked up again on every Open, so the dialog follows whichever UI
        // root currently exists.
        GetGameObject();

        if (m_dataDict == null)
        {
            Dorbetor.Log.e("Common window setting is not loaded.");
        }
        else if (!m_dataDict.ContainsKey(_name))
        {
            Dorbetor.Log.e("Can't find common window type.: " + _name);
        }
        else
        {
            m_data = m_dataDict[_name].Clone();
        }

        if (m_anim)
        {
            Destroy(m_anim);
            m_anim = null;
        }

        SetTweenAlpha(m_goWindow, ref m_anim, 0.0f, 1.0f, 0.3f);

        SetHeadStr(m_data.headStr);
        SetBodyStr(m_data.bodyStr);

        // ボタン
        m_btn.text = m_data.btn1Str;
        m_btn1.text = m_data.btn1Str;
        m_btn2.text = m_data.btn2Str;

        switch (m_data.mode)
        {
            case MODE.BTN1:
                m_btn.transform.parent.gameObject.SetActive(true);
                m_btn1.transform.parent.gameObject.SetActive(false);
                m_btn2.transform.parent.gameObject.SetActive(false);
                break;

            case MODE.BTN2:
                m_btn.transform.parent.gameObject.SetActive(false);
                m_btn1.transform.parent.gameObject.SetActive(true);
                m_btn2.transform.parent.gameObject.SetActive(true);
                break;

            default:
                Dorbetor.Log.e("CommonWindow mode error. " + m_data.mode );
                break;
        }

        // The callbacks are stored only after any forced close above, so that close ran the
        // previous window's callbacks, not these.
        m_btn1CallBack = _btn1CallBack;
        m_btn2CallBack = _btn2CallBack;

        m_decide = DECIDE.NO;
        m_goWindow.SetActive(true);
    }

    public void SetHeadStr(string _str)
    {
        m_data.headStr = _str;
        m_head.text = m_data.headStr;
    }

    public string GetHeadStr()
    {
        return m_data.headStr;
    }

    public void SetBodyStr(string _str)
    {
        m_data.bodyStr = _str.Replace( "[br]", "\n" );
        m_body.text = m_data.bodyStr;
    }

    public string GetBodyStr()
    {
        return m_data.bodyStr;
    }

    public void SetBtn1CallBack(CallBack _callBack)
    {
        m_btn1CallBack = _callBack;
    }

    public void SetBtn2CallBack(CallBack _callBack)
    {
        m_btn2CallBack = _callBack;
    }

    public void OnClickBtn1()
    {
        m_decide = DECIDE.BTN1;
        Base.SafeDestroy(ref m_anim);

        m_goWindow.SetActive(false);
        // The type is read before the callback runs because the callback may open another window
        // and replace m_data. The quit check then still applies to the window that was clicked.
        string type = m_data.type;
        if (m_btn1CallBack != null)
        {
            m_btn1CallBack();
        }
        Dorbetor.Log.i("Cw OnClick Btn1");

        // Error時はApp終了する。
        if (type.CompareTo("CmnWinErr") == 0)
        {
            Dorbetor.Log.e("CommonWindow error.");
            Application.Quit();
        }
    }

    public void OnClickBtn2()
    {
        m_decide = DECIDE.BTN2;
        Base.SafeDestroy(ref m_anim);

        m_goWindow.SetActive(false);
        if (m_btn2CallBack != null)
        {
            m_btn2CallBack();
        }
        Dorbetor.Log.i("Cw OnClick Btn2");
    }

    private void GetGameObject()
    {
        // Prefers "UI Root (2D)" and falls back to "UI Root". m_btn is the label under BtnCenter,
        // m_btn1 under BtnRight and m_btn2 under BtnLeft. BTN1 mode therefore shows the centre
        // button, and BTN2 shows the right and left buttons.
        GameObject root = GameObject.Find("UI Root (2D)");
        if (root == null)
        {
            root = GameObject.Find("UI Root");
        }
        Transform child = Utility.FindChild(root.transform, "MenuCommonWindow");
        m_goWindow = child.gameObject;

        Transform btnCenter = child.SafeFind("BtnCenter").transform;
        Transform btnRight = child.SafeFind("BtnRight").transform;
        Transform btnLeft = child.SafeFind("BtnLeft").transform;

        Transform find = null;

        find = child.SafeFind("HeadStr");
        m_head = find.GetSafeComponent<UILabel>();

        find = child.SafeFind("BodyStr");
        m_body = find.GetSafeComponent<UILabel>();

        find = btnCenter.SafeFind("BtnCenterStr");
        m_btn = find.GetSafeComponent<UILabel>();

        find = btnRight.SafeFind("BtnRightStr");
        m_btn1 = find.GetSafeComponent<UILabel>();

        find = btnLeft.SafeFind("BtnLeftStr");
        m_btn2 = find.GetSafeComponent<UILabel>();
    }

    /// <summary>
    /// Each call replaces any earlier tween held in _anim with a new ease-out TweenAlpha component
    /// running from _from to _to over _dur seconds.
    /// </summary>
    private void SetTweenAlpha(GameObject _go, ref TweenAlpha _anim, float _from, float _to, float _dur = 0.5f)
    {
        Base.SafeDestroy(ref _anim);

        _anim = _go.AddComponent<TweenAlpha>();
        _anim.from = _from;
        _anim.to = _to;
        _anim.method = UITweener.Method.EaseOut;
        _anim.duration = _dur;
    }
}
