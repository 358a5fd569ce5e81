/*
 * Opens and closes a dialog by playing a TweenScale forward or in reverse; when a closing tween
 * ends, it runs the stored close callback and deactivates the object. Close records the name of
 * the parent of the tween firing at that moment, which callers read as the clicked button.
 */
using UnityEngine;

//アニメーションオープンクローズ管理クラス
//ダイアログコントローラはこの派生クラスを継承し、hierarchyで親子関係を作成
//Dialogのルート（アニメーションさせるオブジェクト)にm_tweenScaleを設定
//Open,CloseによりTween開始、完了時Tweenメッセージが呼ばれる
public class SystemDialogBase : MonoBehaviour
{
	public TweenScale m_tweenScale;
	
	string							m_clickBtnName;
	
	public void Open( EventDelegate.Callback cb_ = null)
	{
		m_isOpen = true;
		gameObject.SetActive( true);
		if( m_tweenScale == null)
		{
			m_tweenScale = transform.SafeFind( "DialogPanel/InfoDialogBase").GetSafeComponent<TweenScale>();
		}
		
		if( cb_ != null)
		{
			m_closeCallback = new EventDelegate();
			// The callback is stored by target and method name, so it has to be an instance method
			// on a MonoBehaviour.
			m_closeCallback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name);
		}
		m_tweenScale.PlayForward();
	}
	
	public void Close()
	{
		m_isOpen = false;
		if( UITweener.current != null)
		{
			m_clickBtnName = UITweener.current.transform.parent.name;
		}
		// DialogPanel -> Window -> (Btn)
		m_tweenScale.PlayReverse();
	}
	
	public string GetClickBtnName()
	{
		return m_clickBtnName;
	}
	
	EventDelegate					m_closeCallback;
	bool							m_isOpen;
	
	public void OnFinishedTween()
	{
		//向かう方向を見て完了動作を決める
		if( m_isOpen == false)
		{
			if( m_closeCallback != null)
			{
				m_closeCallback.Execute();
			}
		}
		
		//tweenfinished時にCloseならゲームオブジェクト落とす
		if( m_isOpen == false)
		{
			gameObject.SetActive( false);
			m_closeCallback = null;
		}
	}
}
