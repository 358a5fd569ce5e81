using UnityEngine;
using System.Collections.Generic;

//====================================================================================
// 汎用ダイアログ
//------------------------------------------------------------------------------------
// Open〜 で文言と出すボタンを決め、その後 Set〜Callback で各ボタンのコールバックを登録する。
// ボタンを押すと閉じ、閉じ終わったら「閉じる」のコールバック、押したボタンのコールバックの順に
// 呼ぶ（コールバックから次のダイアログを開ける）。プロフィールボタンは閉じずに呼ぶ。
// ボタンは子孫の BTN_NAME のオブジェクト、文言は TitleLabel / MsgLabel。
//====================================================================================
public class DialogCtrl : MonoBehaviour
{
	public enum BTN_TYPE
	{
		NONE = -1,
		POSITIVE = 0,
		NEGATIVE,
		CLOSE,
		BUY_STONE,
		FRIEND_ORDER,
		GO_OUT,
		PROFILE,
		MUSIC,
		DANCE,
		STORY,
		MAX,
	}

	private static readonly string[] BTN_NAME = new string[]
	{
		"PositiveBtn",
		"NegativeBtn",
		"CloseBtn",
		"BuyStoneBtn",
		"FriendOrderBtn",
		"GoOutBtn",
		"ProfileBtn",
		"MusicBtn",
		"DanceBtn",
		"StoryBtn",
	};

	// 購入確認のアイテム一行
	public class ItemFrameInfo
	{
		public string iconAssetName;
		public string msg;
		public string dispEp;
		public string dispStone;
	}

	private EventDelegate.Callback[] m_callbackList = new EventDelegate.Callback[(int)BTN_TYPE.MAX];
	private BTN_TYPE m_pushBtnType = BTN_TYPE.NONE;
	private bool m_isClose = false;
	private List<GameObject> m_itemFrameList = new List<GameObject>();

//--------------------------------------------- 表示

	public void OpenMessage( string title_, string msg_ )
	{
		Open( title_, msg_, BTN_TYPE.CLOSE );
	}
	public void OpenMessageTall( string title_, string msg_ )
	{
		Open( title_, msg_, BTN_TYPE.CLOSE );
	}
	public void OpenMessagePositive( string title_, string msg_ )
	{
		Open( title_, msg_, BTN_TYPE.POSITIVE, BTN_TYPE.CLOSE );
	}
	public void OpenMessageNegative( string title_, string msg_ )
	{
		Open( title_, msg_, BTN_TYPE.NEGATIVE, BTN_TYPE.CLOSE );
	}
	public void OpenMessage2Button( string title_, string msg_ )
	{
		Open( title_, msg_, BTN_TYPE.POSITIVE, BTN_TYPE.NEGATIVE, BTN_TYPE.CLOSE );
	}
	public void OpenMessageBuyStone( string title_, string msg_ )
	{
		Open( title_, msg_, BTN_TYPE.BUY_STONE, BTN_TYPE.NEGATIVE, BTN_TYPE.CLOSE );
	}
	public void OpenFriendOrder( string title_, string msg_ )
	{
		Open( title_, msg_, BTN_TYPE.FRIEND_ORDER, BTN_TYPE.GO_OUT, BTN_TYPE.PROFILE, BTN_TYPE.CLOSE );
	}
	public void OpenGoOut( string title_, string msg_ )
	{
		Open( title_, msg_, BTN_TYPE.GO_OUT, BTN_TYPE.PROFILE, BTN_TYPE.CLOSE );
	}

	//====================================================================================
	// 購入確認（所持数 -> 支払い -> 残り と、買うアイテムの一覧）
	//====================================================================================
	public void OpenItemList( string title_, string msg_, int haveEp_, int priceEp_, int afterEp_, int haveStone_, int priceStone_, int afterStone_, ItemFrameInfo[] list_ )
	{
		Open( title_, msg_, BTN_TYPE.POSITIVE, BTN_TYPE.NEGATIVE, BTN_TYPE.BUY_STONE, BTN_TYPE.CLOSE );

		SetLabel( transform, "HaveEpLabel", haveEp_.ToString() );
		SetLabel( transform, "PriceEpLabel", priceEp_.ToString() );
		SetLabel( transform, "AfterEpLabel", afterEp_.ToString() );
		SetLabel( transform, "HaveStoneLabel", haveStone_.ToString() );
		SetLabel( transform, "PriceStoneLabel", priceStone_.ToString() );
		SetLabel( transform, "AfterStoneLabel", afterStone_.ToString() );

		Transform _itemList = Utility.FindChild( transform, "ItemList" );
		if ( _itemList == null )
		{
			return;
		}
		_itemList.gameObject.SetActive( true );
		Transform _base = _itemList.SafeFind( "ItemFrame" );
		_base.gameObject.SetActive( false );

		for ( int i = 0; i < list_.Length; i++ )
		{
			GameObject _frame = (GameObject)Instantiate( _base.gameObject );
			_frame.transform.parent = _itemList;
			_frame.transform.localScale = Vector3.one;
			_frame.transform.localPosition = _base.localPosition + new Vector3( 0.0f, -_base.GetSafeComponent<UIWidget>().height * i, 0.0f );
			_frame.SetActive( true );
			m_itemFrameList.Add( _frame );

			UITexture _icon = Utility.FindChild( _frame.transform, "IconTex" ).GetSafeComponent<UITexture>();
			new TextureAssetCallBack( ref _icon, list_[i].iconAssetName );
			SetLabel( _frame.transform, "MsgLabel", list_[i].msg );
			SetLabel( _frame.transform, "EpLabel", list_[i].dispEp );
			SetLabel( _frame.transform, "StoneLabel", list_[i].dispStone );
		}
	}

	//====================================================================================
	// 表示の共通処理
	//====================================================================================
	protected virtual void Open( string title_, string msg_, params BTN_TYPE[] btnList_ )
	{
		for ( int i = 0; i < m_callbackList.Length; i++ )
		{
			m_callbackList[i] = null;
		}
		m_pushBtnType = BTN_TYPE.NONE;
		m_isClose = false;

		foreach ( GameObject _frame in m_itemFrameList )
		{
			Destroy( _frame );
		}
		m_itemFrameList.Clear();
		Transform _itemList = Utility.FindChild( transform, "ItemList" );
		if ( _itemList != null )
		{
			_itemList.gameObject.SetActive( false );
		}

		gameObject.SetActive( true );
		SetLabel( transform, "TitleLabel", title_ );
		SetLabel( transform, "MsgLabel", msg_ );
		for ( int i = 0; i < BTN_NAME.Length; i++ )
		{
			Transform _btn = Utility.FindChild( transform, BTN_NAME[i] );
			if ( _btn != null )
			{
				_btn.gameObject.SetActive( System.Array.IndexOf( btnList_, (BTN_TYPE)i ) >= 0 );
			}
		}

		TweenScale _scale = GetComponent<TweenScale>();
		if ( _scale != null )
		{
			EventDelegate.Remove( _scale.onFinished, OnFinishedClose );
			_scale.PlayForward();
		}
	}

	private void SetLabel( Transform root_, string name_, string text_ )
	{
		Transform _label = Utility.FindChild( root_, name_ );
		if ( _label == null )
		{
			return;
		}
		_label.gameObject.SetActive( text_ != null );
		_label.GetSafeComponent<UILabel>().text = text_;
	}

//--------------------------------------------- コールバック

	protected void SetCallback( BTN_TYPE type_, EventDelegate.Callback callback_ )
	{
		m_callbackList[(int)type_] = callback_;
	}
	public void SetPositiveCallback( EventDelegate.Callback callback_ )		{ SetCallback( BTN_TYPE.POSITIVE, callback_ ); }
	public void SetNegativeCallback( EventDelegate.Callback callback_ )		{ SetCallback( BTN_TYPE.NEGATIVE, callback_ ); }
	public void SetCloseCallback( EventDelegate.Callback callback_ )		{ SetCallback( BTN_TYPE.CLOSE, callback_ ); }
	public void SetBuyStoneCallback( EventDelegate.Callback callback_ )		{ SetCallback( BTN_TYPE.BUY_STONE, callback_ ); }
	public void SetFriendOrderCallback( EventDelegate.Callback callback_ )	{ SetCallback( BTN_TYPE.FRIEND_ORDER, callback_ ); }
	public void SetGoOutCallback( EventDelegate.Callback callback_ )		{ SetCallback( BTN_TYPE.GO_OUT, callback_ ); }
	public void SetProfileCallback( EventDelegate.Callback callback_ )		{ SetCallback( BTN_TYPE.PROFILE, callback_ ); }

	//====================================================================================
	// 閉じる原因になったボタン（閉じるのコールバック中も読める）
	//====================================================================================
	public BTN_TYPE GetPushBtnType()
	{
		return m_pushBtnType;
	}

//--------------------------------------------- ボタン

	public void OnClickPositive()		{ Push( BTN_TYPE.POSITIVE ); }
	public void OnClickNegative()		{ Push( BTN_TYPE.NEGATIVE ); }
	public void OnClickClose()			{ Push( BTN_TYPE.CLOSE ); }
	public void OnClickBuyStone()		{ Push( BTN_TYPE.BUY_STONE ); }
	public void OnClickFriendOrder()	{ Push( BTN_TYPE.FRIEND_ORDER ); }
	public void OnClickGoOut()			{ Push( BTN_TYPE.GO_OUT ); }
	public void OnClickProfile()
	{
		if ( m_callbackList[(int)BTN_TYPE.PROFILE] != null )
		{
			m_callbackList[(int)BTN_TYPE.PROFILE]();
		}
	}

	protected void Push( BTN_TYPE type_ )
	{
		if ( m_isClose || gameObject.activeSelf == false )
		{
			return;
		}
		m_isClose = true;
		m_pushBtnType = type_;

		TweenScale _scale = GetComponent<TweenScale>();
		if ( _scale == null )
		{
			OnFinishedClose();
			return;
		}
		EventDelegate.Add( _scale.onFinished, OnFinishedClose, true );
		_scale.PlayReverse();
	}

	private void OnFinishedClose()
	{
		EventDelegate.Callback _close = m_callbackList[(int)BTN_TYPE.CLOSE];
		EventDelegate.Callback _push = ( m_pushBtnType != BTN_TYPE.CLOSE ) ? m_callbackList[(int)m_pushBtnType] : null;
		m_isClose = false;
		gameObject.SetActive( false );

		if ( _close != null )
		{
			_close();
		}
		if ( _push != null )
		{
			_push();
		}
	}
}
