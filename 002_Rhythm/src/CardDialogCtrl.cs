using UnityEngine;

//====================================================================================
// カード画面のダイアログ
//------------------------------------------------------------------------------------
// DialogCtrl に、デッキのおすすめ編成（総合 / 音楽 / ダンス / ストーリー）のボタンと、
// 文字入力（子孫の Input の UIInput）を加えたもの。
//====================================================================================
public class CardDialogCtrl : DialogCtrl
{
	private UIInput m_input;

	public void OpenDeckAutoButton( string title_, string msg_ )
	{
		Open( title_, msg_, BTN_TYPE.POSITIVE, BTN_TYPE.MUSIC, BTN_TYPE.DANCE, BTN_TYPE.STORY, BTN_TYPE.NEGATIVE, BTN_TYPE.CLOSE );
	}

	//====================================================================================
	// 文字入力（text_ を入力欄に入れて開く）
	//====================================================================================
	public void OpenInputText( string title_, string msg_, string text_ )
	{
		Open( title_, msg_, BTN_TYPE.POSITIVE, BTN_TYPE.NEGATIVE, BTN_TYPE.CLOSE );
		SetInputActive( true );
		GetInputTextUI().value = text_;
	}

	protected override void Open( string title_, string msg_, params BTN_TYPE[] btnList_ )
	{
		SetInputActive( false );
		base.Open( title_, msg_, btnList_ );
	}

	public string GetInputText()
	{
		return GetInputTextUI().value;
	}

	public UIInput GetInputTextUI()
	{
		if ( m_input == null )
		{
			m_input = Utility.FindChild( transform, "Input" ).GetSafeComponent<UIInput>();
		}
		return m_input;
	}

	private void SetInputActive( bool isActive_ )
	{
		Transform _input = Utility.FindChild( transform, "Input" );
		if ( _input != null )
		{
			_input.gameObject.SetActive( isActive_ );
		}
	}

	public void SetMusicCallback( EventDelegate.Callback callback_ )	{ SetCallback( BTN_TYPE.MUSIC, callback_ ); }
	public void SetDanceCallback( EventDelegate.Callback callback_ )	{ SetCallback( BTN_TYPE.DANCE, callback_ ); }
	public void SetStoryCallback( EventDelegate.Callback callback_ )	{ SetCallback( BTN_TYPE.STORY, callback_ ); }

	public void OnClickMusic()	{ Push( BTN_TYPE.MUSIC ); }
	public void OnClickDance()	{ Push( BTN_TYPE.DANCE ); }
	public void OnClickStory()	{ Push( BTN_TYPE.STORY ); }
}
