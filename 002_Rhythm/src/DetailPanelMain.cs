/*
 * Pops up a title and message panel by scaling it in and out. Open stores the texts and activates
 * the object, and OnEnable then plays the scale-in and writes the labels, so texts must be stored
 * before activation. Both buttons play the scale-out. The finish callback deactivates the panel
 * only when the scale has reached zero, so finishing the scale-in leaves it shown.
 */
using UnityEngine;

/// <summary>
/// 詳細パネルメインクラス
/// </summary>
public class DetailPanelMain : MonoBehaviour {

    private TweenScale m_tweenScale = null;
    private UILabel m_titleLabel = null;
    private UILabel m_msgLabel = null;

	/// <summary>
	/// 初期処理
	/// </summary>
	void Awake () {
        m_tweenScale = transform.GetSafeComponent<TweenScale>();
        m_titleLabel = transform.SafeFind("LabelTitle").GetSafeComponent<UILabel>();
        m_msgLabel = transform.SafeFind("LabelMsg").GetSafeComponent<UILabel>();
	}
    
    string titleText = "";
    string msgText = "";

    /// <summary>
    /// 表示
    /// </summary>
    public void Open( string title_ , string message_ )
    {
        titleText = title_;
        msgText = message_;

        gameObject.SetActive(true);
    }

    void OnEnable()
    {
        m_tweenScale.PlayForward();

        m_titleLabel.text = titleText;
        m_msgLabel.text = msgText;
    }

    /// <summary>
    /// 閉じるボタン押下
    /// </summary>
    public void OnClickClose()
    {
        m_tweenScale.PlayReverse();
    }

    /// <summary>
    /// 変更ボタン押下
    /// </summary>
    public void OnClickPositive()
    {
        m_tweenScale.PlayReverse();
    }

    /// <summary>
    /// オープン演出完了
    /// </summary>
    public void OnFinishedTweenScale()
    {
        if ( transform.localScale == Vector3.zero )
        {
            gameObject.SetActive(false);
        }
    }
}
