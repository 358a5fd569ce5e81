/*
 * Asks whether to spend one item of a type and, on Use, takes the first owned entry of that type
 * with stock left. A coroutine sends the use order and then refetches the item list before showing
 * the result. While those requests run, m_isWork makes Use and Cancel do nothing. Closing plays
 * the TweenScale in reverse, or hides at once if there is none; the dialog then hides and calls
 * the callback once.
 */
using UnityEngine;
using System.Collections;

//====================================================================================
// アイテム使用ダイアログ
//------------------------------------------------------------------------------------
// Open で使うかどうかを聞き（所持数を NumLabel に出す）、使うと一つ使って所持品を取り直し、
// 結果の文言を出す。閉じ終わるとコールバックを呼ぶ。使ったかどうかは IsUse で読める。
//====================================================================================
public class ItemUseDialogCtrl : MonoBehaviour
{
	private ItemData.TYPE m_type;
	private string m_resultMsg;
	private EventDelegate.Callback m_callback;
	private bool m_isUse = false;
	private bool m_isWork = false;

	public bool IsUse
	{
		get { return m_isUse; }
	}

	public void Open( string title_, string msg_, string resultMsg_, ItemData.TYPE type_, EventDelegate.Callback callback_ )
	{
		m_type = type_;
		m_resultMsg = resultMsg_;
		m_callback = callback_;
		m_isUse = false;
		m_isWork = false;

		gameObject.SetActive( true );
		SetLabel( "TitleLabel", title_ );
		SetLabel( "MsgLabel", msg_ );
		SetLabel( "NumLabel", Singleton<UserStatus>.GetInstance().GetItemStockNumByType( type_ ).ToString() );
		SetActive( "UseBtn", true );
		SetActive( "CancelBtn", true );
		SetActive( "OkBtn", false );

		TweenScale _scale = GetComponent<TweenScale>();
		if ( _scale != null )
		{
			// Drops a close handler still pending from an earlier Close, so a dialog reopened
			// mid-close is not hidden when this forward play finishes.
			EventDelegate.Remove( _scale.onFinished, OnFinishedClose );
			_scale.PlayForward();
		}
	}

//--------------------------------------------- ボタン

	public void OnClickUse()
	{
		if ( m_isWork )
		{
			return;
		}

		ItemData _item = null;
		foreach ( ItemData _data in Singleton<UserStatus>.GetInstance().GetItemType( m_type ) )
		{
			if ( _data.num > 0 )
			{
				_item = _data;
				break;
			}
		}
		// Nothing left to use: the dialog closes as not used.
		if ( _item == null )
		{
			Close();
			return;
		}

		m_isWork = true;
		StartCoroutine( UseItem( _item.mstId ) );
	}

	public void OnClickCancel()
	{
		if ( m_isWork )
		{
			return;
		}
		Close();
	}

	public void OnClickOk()
	{
		Close();
	}

	private IEnumerator UseItem( int mstId_ )
	{
		RequestManager _request = MonoSingleton<RequestManager>.GetInstance();
		_request.RequestOrderUseItem( mstId_ );
		while ( _request.GetIsRequesting( false ) )
		{
			yield return null;
		}
		// The list is refetched only after the use order completes, so the count shown next
		// already has the spent item taken off.
		_request.RequestItemList( true );
		while ( _request.GetIsRequesting( false ) )
		{
			yield return null;
		}

		// Set only here, so closing by Cancel, or because no stock was left, reports the item as
		// not used.
		m_isUse = true;
		m_isWork = false;
		SetLabel( "MsgLabel", m_resultMsg );
		SetLabel( "NumLabel", Singleton<UserStatus>.GetInstance().GetItemStockNumByType( m_type ).ToString() );
		SetActive( "UseBtn", false );
		SetActive( "CancelBtn", false );
		SetActive( "OkBtn", true );
	}

	private void Close()
	{
		TweenScale _scale = GetComponent<TweenScale>();
		if ( _scale == null )
		{
			OnFinishedClose();
			return;
		}
		// One-shot, so the handler runs once, when this reverse play ends.
		EventDelegate.Add( _scale.onFinished, OnFinishedClose, true );
		_scale.PlayReverse();
	}

	private void OnFinishedClose()
	{
		gameObject.SetActive( false );
		if ( m_callback != null )
		{
			// Cleared before the call so a second finish, or a close started from inside the
			// callback, cannot run it again.
			EventDelegate.Callback _callback = m_callback;
			m_callback = null;
			_callback();
		}
	}

	private void SetLabel( string name_, string text_ )
	{
		Transform _label = Utility.FindChild( transform, name_ );
		if ( _label != null )
		{
			_label.GetSafeComponent<UILabel>().text = text_;
		}
	}

	private void SetActive( string name_, bool isActive_ )
	{
		Transform _obj = Utility.FindChild( transform, name_ );
		if ( _obj != null )
		{
			_obj.gameObject.SetActive( isActive_ );
		}
	}
}
