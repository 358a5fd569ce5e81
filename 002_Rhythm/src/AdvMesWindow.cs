/*
 * A message window that opens and closes with a scale tween and types its message one character at
 * a time from Update. Typing pauses while the window is closed or its tween is running. isActMes
 * is true while text is still typing or the window is animating, and the controller uses it to
 * decide when an entry may advance. The cursor appears once a non-empty message is fully shown.
 */
using Dorbetor;
using UnityEngine;

public class AdvMesWindow : MenuBase {
    private string m_message = string.Empty;	// メッセージ
    private UILabel m_mesStr;		// メッセージ
    private GameObject m_goName;	// 名前フレーム
    private UILabel m_nameStr;		// 名前
    private GameObject m_goCursor;	// カーソル
    private float m_mesDispTimeSetting = 0.05f;	// 一文字あたりの表示間隔
    private int m_mesDispLoc;		// 表示している文字ロケーション
    private float m_mesDispTime;	// 文字列表示更新用タイマー

    private bool m_isClose = true;					// 閉じている
    private bool m_isAct;							// アニメ実行中
    private TweenScale m_anim;					// アニメ

    // プロパティ
    public bool isAct {
        get { return m_isAct; }
    }
	public bool		isActMes{
		// E.g. with 12 of 20 characters shown this is true; after SetDispAllMes it stays true only
		// while a tween is running.
		get { return (m_mesDispLoc < m_message.Length || m_isAct); }
	}

//---------------------------
// コールバック
//---------------------------
    // 初期化。MenuBase初期化前に一度だけコール
    void Awake()
    {
        m_mesStr = transform.SafeFind("MessageStr").GetSafeComponent<UILabel>();
        m_goName = transform.SafeFind("NameFrame").gameObject;
        m_nameStr = m_goName.transform.SafeFind("NameStr").GetSafeComponent<UILabel>();
        m_goCursor = transform.SafeFind("Cursor").gameObject;
        m_goCursor.SetActive(false);
        m_nameStr.text = string.Empty;
        m_mesStr.text = string.Empty;
        // Zero scale matches m_isClose starting true, so the first SetShow plays the opening
        // tween.
        transform.localScale = Vector3.zero;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        SetMesString();
        if(m_message.Length > 0 && m_mesDispLoc >= m_message.Length) {
            if(!m_goCursor.activeSelf) {
                m_goCursor.SetActive(true);
            }
        }else{
            if(m_goCursor.activeSelf) {
                m_goCursor.SetActive(false);
            }
        }
    }

//---------------------------
// public
//---------------------------
    // アクター表示
    public void SetShow(string _mes)
    {
		m_message = Utility.ConvMesString(_mes);
        m_mesDispLoc = 0;
        m_mesDispTime = Time.realtimeSinceStartup;

        // アクター自体を閉じている場合は表示
        if(m_isClose) {
            // If the window is already open, the new text simply types from the start. The label
            // is not cleared here; SetFontSize does that.
            SetTweenScale(
                this.gameObject, ref m_anim,
                0.0f, 1.0f, 0.3f, UITweener.Method.EaseIn);
            m_isClose = false;
            m_isAct = true;
            EventDelegate.Set(m_anim.onFinished, OnFinishTween);
        }
    }
    public void SetHide()
    {
        // Plays the closing tween even when the window is already closed.
        SetTweenScale(
            this.gameObject, ref m_anim,
            1.0f, 0.0f, 0.3f, UITweener.Method.EaseIn);
        m_isClose = true;
        m_isAct = true;
        EventDelegate.Set(m_anim.onFinished, OnFinishTween);
    }
    public void SetName(string _name)
    {
        if(string.IsNullOrEmpty(_name)) {
            if(m_goName.activeSelf) {
                m_goName.SetActive(false);
            }
            return;
        }

        if(!m_goName.activeSelf) {
            m_goName.SetActive(true);
        }

        // Setting the same name again causes no delay.
        if(m_nameStr.text.CompareTo(_name) != 0) {
            m_nameStr.text = _name;
            m_mesDispTime = Time.realtimeSinceStartup + 0.5f;		// 初めて表示する時は、"0.5秒名前だけ表示"の猶予を0.5秒与える
        }
    }
    // 文章全表示(タップによる強制送り）
    public void SetDispAllMes()
    {
        m_mesDispLoc	= m_message.Length;
        m_mesStr.text	= m_message.Substring(0, m_mesDispLoc);
    }

    // 文字サイズ設定
    public void SetFontSize(int _size)
    {
		if(_size > 0) {
			m_mesStr.fontSize	= _size;
		}else{
			// A size of zero or less falls back to 35.
			m_mesStr.fontSize	= 35;
		}
		// Clearing the label keeps the previous message from showing at the new size.
		m_mesStr.text		 = string.Empty;
    }

//---------------------------
// コールバック
//---------------------------
    public void OnFinishTween()
    {
        m_isAct = false;
    }

    // 文章
    private void SetMesString()
    {
        if(this.gameObject.activeSelf && m_mesStr != null && !m_isAct && !m_isClose) {
            float time = Time.realtimeSinceStartup - m_mesDispTime;
            // At most one character is added per frame, and only after more than 0.05 s since the
            // last one, so a low frame rate also slows typing.
            if(m_message.Length > m_mesDispLoc && time > m_mesDispTimeSetting) {
                m_mesDispLoc++;
					// []で囲まれた部分は色データ
					if(m_message.Length > m_mesDispLoc && m_message[m_mesDispLoc] == '[') {
						// A '[' skips to just past its closing ']', so a color tag is never shown
						// half written, whatever its length.
						int close = m_message.IndexOf(']', m_mesDispLoc);
						// Without a closing bracket the position moves up to 8 more characters,
						// clamped to the length. E.g. in "ab[x]c", going from 1 to 2 finds '[',
						// then ']' at 4, so "ab[x]" is shown.
						m_mesDispLoc = (close >= 0) ? close + 1 : Mathf.Min(m_mesDispLoc + 8, m_message.Length);
					}
                m_mesStr.text = m_message.Substring(0, m_mesDispLoc);
                m_mesDispTime = Time.realtimeSinceStartup;
            }
        }
    }
}
