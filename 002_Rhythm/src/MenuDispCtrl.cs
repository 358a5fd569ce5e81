using UnityEngine;

/**
* @brief		メニュー表示制御
*/
public class MenuDispCtrl : MonoBehaviour
{
	/** @brief		オープン開始時に再生するTween */
	public UITweener	openTweener;

	/** @brief		表示中かどうか */
	private bool		m_isDisp;
	/** @brief		処理完了時についでに表示切替も行うか */
	private bool		m_isActiveCtrl;

	/**
	* @brief		表示中かどうか
	*/
	public bool disp
	{
		get {return m_isDisp;}
	}

	/**
	* @brief		初期化
	*/
	private void Start()
	{
		// The shown state starts as the object's active state; Show and Hide only act when it
		// differs.
		m_isDisp = gameObject.activeSelf;
	}
	
	/**
	* @brief		強制表示切替
	*/
	public void Disp( bool isShow_ )
	{
		if( isShow_ )
		{
			Show( false );
		}
		else
		{
			Hide( false );
		}
	}

	/**
	* @brief		表示する
	* @param[in]	isActiveCtrl_		表示切替もついでにする場合はtrue
	*/
	public void Show( bool isActiveCtrl_ )
	{
		// Repeated Show calls are ignored, so the tween is not replayed.
		if(m_isDisp == true)
		{
			return;
		}
		
		// 土台部分を出す
		if(isActiveCtrl_)
		{
			gameObject.SetActive(true);
		}

		// アニメ中
		if(openTweener != null)
		{
			openTweener.PlayForward();
		}

		// A Show cancels the deactivation that a Hide still in its reverse play asked for.
		m_isActiveCtrl = false;
		m_isDisp = true;
	}

	/**
	* @brief		表示する
	*/
	public void Show()
	{
		Show(false);
	}
    
	/**
	* @brief		非表示する
	* @param[in]	isActiveCtrl_		表示切替もついでにする場合はtrue
	*/
	public void Hide( bool isActiveCtrl_ )
	{
		// Hide with the tween present defers deactivation until the reverse play ends.
		if(m_isDisp == false)
		{
			return;
		}

		// アニメ中
		if(openTweener != null)
		{
			if(isActiveCtrl_)
			{
				// 終了コールバック登録
				EventDelegate.Add(openTweener.onFinished, OnFinishedOpenTweenerHide);
				
				// 記憶しておく
				m_isActiveCtrl = isActiveCtrl_;
			}
			openTweener.PlayReverse();
		}
		else
		{
			if(isActiveCtrl_)
			{
				// その場で非表示
				gameObject.transform.gameObject.SetActive(false);
			}
		}

		m_isDisp = false;
	}

	/**
	* @brief		非表示する
	*/
	public void Hide()
	{
		Hide(false);
	}

	/**
	* @brief	アニメ中かどうか
	*
	* @retval : true = アニメ中
	*/
	public bool IsAnim()
	{
		// This reads openTweener without a null check, unlike Show and Hide.
		return this.openTweener.enabled;
	}

	/**
	* @brief		非表示アニメ完了コールバック
	*/
	public void OnFinishedOpenTweenerHide()
	{
		// A Show during the reverse sets m_isDisp back to true, so the object is not deactivated.
		if(m_isActiveCtrl == true
		&& m_isDisp == false)
		{
			gameObject.SetActive(false);
			
			// 終了コールバック除去
			EventDelegate.Remove(openTweener.onFinished, OnFinishedOpenTweenerHide);
		}
	}
}
