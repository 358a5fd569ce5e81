/*
 * Unity component for one cell of a folder-style tree, tied to a FolderTreeCellState. Setting
 * caches the cell's sprites and labels by hierarchy path. InitStartCell only sets the title; Init
 * also shows the connector line for CONNECT cells and moves the cell to its open position, by
 * tween or at once, calling the given callback when done. Each connector has a normal and a
 * disabled sprite. SettingDisableLine walks parent or child chains and reaches other cells through
 * their state's clientData.cellBaseMain, while SetDisable greys out only this cell.
 */
using UnityEngine;

public class FolderTreeCellBaseMain : SystemCtrlObject
{
	/// <summary>
	/// Receives the cell whose move has finished.
	/// </summary>
	public delegate void OpenCallback( FolderTreeCellBaseMain createCell_ );

	FolderTreeCellState m_state;

	// 線
	UISprite m_lineH;
	UISprite m_lineUp;
	UISprite m_lineDown;

	// 本体タイトル用
	bool    m_isOpen;
	/// <summary>
	/// Child-open flag, shown on the open label as "-" when open and "+" when closed.
	/// </summary>
	bool    m_isChildOpen;
	/// <summary>
	/// Tween plus the start and end points of the open move. The stored callback runs on each tween
	/// finish.
	/// </summary>
	TweenPosition m_tp;
	Vector3 m_closePos;
	Vector3 m_openPos;
	OpenCallback m_moveCallback;

	// 無効
	GameObject	 m_disableBase;
	/// <summary>
	/// Current disable state; SetDisable compares against it to skip repeat calls.
	/// </summary>
	bool		 m_isDisable;
	UISprite m_disableLineH;
	UISprite m_disableLineUp;
	UISprite m_disableLineDown;

	// タイトル
	UILabel m_titleLabel;
	// 横線
	UISprite m_openSpr;
	UILabel m_openLabel;


	//■--------------------------------------------------
	//■ セッティング
	//■--------------------------------------------------
	void Setting( FolderTreeCellState state_ )
	{
		m_state = state_;

		// These paths must match the cell prefab's hierarchy. Setting must run before any member
		// that uses these fields.
		m_lineH		= transform.SafeFind("CellBtnBase/CellBgSpr/CellBgHLineSpr"			).GetSafeComponent<UISprite>();
		m_lineUp	= transform.SafeFind("CellBtnBase/CellBgSpr/CellBgUpLineSpr"		).GetSafeComponent<UISprite>();
		m_lineDown	= transform.SafeFind("CellBtnBase/CellBgSpr/CellBgDownLineSpr"		).GetSafeComponent<UISprite>();
		m_disableLineH		= transform.SafeFind("CellBtnBase/CellBgSpr/CellBgHDisableLineSpr"			).GetSafeComponent<UISprite>();
		m_disableLineUp		= transform.SafeFind("CellBtnBase/CellBgSpr/CellBgUpDisableLineSpr"			).GetSafeComponent<UISprite>();
		m_disableLineDown	= transform.SafeFind("CellBtnBase/CellBgSpr/CellBgDownDisableLineSpr"		).GetSafeComponent<UISprite>();
		m_disableBase		= transform.SafeFind("DisableBase"						).gameObject;
		m_titleLabel		= transform.SafeFind("CellBtnBase/CellBgSpr/CellLabel"	).GetSafeComponent<UILabel>();
		m_openSpr			= transform.SafeFind("OpenSpr"							).GetSafeComponent<UISprite>();
		m_openLabel			= m_openSpr.transform.SafeFind("OpenLabel"				).GetSafeComponent<UILabel>();
	}

	//■--------------------------------------------------
	//■ 初期化言わば生成だよ
	//■--------------------------------------------------
	public void InitStartCell( FolderTreeCellState state_ )
	{
		// Unlike Init, this does not touch lines, the tween or the position.
		Setting( state_ );

		m_titleLabel.text = state_.title;
	}

	//■--------------------------------------------------
	//■ 初期化言わば生成だよ
	//■--------------------------------------------------
	public void Init( FolderTreeCellState state_, Vector3 openPos_, OpenCallback openCb_, bool isFast_ = false )
	{
		Setting( state_ );

		// 親状態のとき線はOFFにしておく
		if( state_.type == FolderTreeCellState.TYPE.CONNECT )
		{
			// Only CONNECT cells turn on a line, chosen by their direction; DATA cells keep their
			// lines as the prefab has them.
			switch( state_.direction )
			{
				case FolderTreeCellState.DIRECTION.UP:		SetActiveLineUp( true );	break;
				case FolderTreeCellState.DIRECTION.DOWN:	SetActiveLineDown( true );	break;
				case FolderTreeCellState.DIRECTION.RIGHT:	SetActiveLineH( true );		break;
			}
		}


		// The current position becomes the closed position, so the cell must already sit at its
		// start point when Init is called.
		m_closePos = transform.localPosition;
		m_openPos  = openPos_;
		m_isOpen   = false;
		m_tp = transform.GetSafeComponent<TweenPosition>();

		// テキストセット
		m_titleLabel.text = state_.title;

		// Normally the callback comes later, through OnFinishedTweenMove. With isFast_ the cell is
		// placed at once and openCb_ is called directly, so it must not be null.
		if( !isFast_ )
		{
			// 移動命令
			Open( openCb_ );
		}
		else
		{
			// 即時配置かつ終了時コールバック
			m_isOpen = true;
			transform.localPosition = m_openPos;

			openCb_( this );
		}
	}

	static FolderTreeCellBaseMain s_prevGetRewardCell = null;

	//■--------------------------------------------------
	//■ 報酬を受け取った時の報酬中のカラーリング処理
	//■--------------------------------------------------
	public void SettingRewardGet()
	{
		// The same pink is applied to the rank, love level and drama target sprites and to the
		// cover sprite.
		Color col = new Color32( 235, 84, 155, 255 );
		transform.SafeFind("CellBtnBase/CellBgSpr/RankTgtSpr"	).GetSafeComponent<UISprite>().color = col;
		transform.SafeFind("CellBtnBase/CellBgSpr/LoveLvTgtSpr"	).GetSafeComponent<UISprite>().color = col;
		transform.SafeFind("CellBtnBase/CellBgSpr/DramaTgtSpr"	).GetSafeComponent<UISprite>().color = col;

		transform.SafeFind("CellBtnBase/CellBgSpr/CoverSpr"	).GetSafeComponent<UISprite>().color = col;

	}

	//■--------------------------------------------------
	//■ 消化途中の線の無効かを更新
	//■--------------------------------------------------
	public void SettingDisableLine( bool isDisable_, bool isChild_ = false, FolderTreeCellState state_ = null )
	{
		// Works on the parent list when isChild_ is false and on the child list otherwise. The
		// lists come from state_, or from this cell's own state when state_ is null.
		System.Collections.Generic.List<FolderTreeCellState> data;
		// 先に更新するデータを探る
		if( state_ != null )
		{
			if( !isChild_ )	data = state_.parentList;
			else			data = state_.childList;
		}
		else
		{
			if( !isChild_ )	data = m_state.parentList;
			else			data = m_state.childList;
		}

		foreach( FolderTreeCellState cellState in data )
		{
			// 引き継ぐデータを作る
			System.Collections.Generic.List<FolderTreeCellState> takeOnData = new System.Collections.Generic.List<FolderTreeCellState>();
			FolderTreeCellState state = cellState;
			// Follows the first parent or child link through CONNECT cells and collects each one,
			// stopping after the first DATA cell. Every CONNECT cell on the way needs a first
			// link, and the chain must end at a DATA cell.
			while( true )
			{
				takeOnData.Add( state );
				if( state.type == FolderTreeCellState.TYPE.DATA ) break;
				if( !isChild_ )	state = state.parentList[0];
				else			state = state.childList[0];
			}

			// 引き継ぎぶんだけ無効化にする
			foreach( FolderTreeCellState tgt in takeOnData )
			{
				// A CONNECT cell toggles the disabled line of its own direction on its own
				// component.
				if( tgt.type == FolderTreeCellState.TYPE.CONNECT )
				{
					// 線を無効にする
					switch( tgt.direction )
					{
						case FolderTreeCellState.DIRECTION.RIGHT:	tgt.clientData.cellBaseMain.SetDisableLineH( isDisable_ );		break;
						case FolderTreeCellState.DIRECTION.UP:		tgt.clientData.cellBaseMain.SetDisableLineUp( isDisable_ );		break;
						case FolderTreeCellState.DIRECTION.DOWN:	tgt.clientData.cellBaseMain.SetDisableLineDown( isDisable_ );	break;
					}
				}
				else
				{
					// 親の場合は親方向のみ無効にする
					if( !isChild_ )
					{
						// On the parent side, the DATA end of the chain gets the line matching the
						// starting state's direction, not its own.
						switch( state_ != null ? state_.direction : m_state.direction )
						{
							case FolderTreeCellState.DIRECTION.RIGHT:	tgt.clientData.cellBaseMain.SetDisableLineH( isDisable_ );		break;
							case FolderTreeCellState.DIRECTION.UP:		tgt.clientData.cellBaseMain.SetDisableLineUp( isDisable_ );		break;
							case FolderTreeCellState.DIRECTION.DOWN:	tgt.clientData.cellBaseMain.SetDisableLineDown( isDisable_ );	break;
						}
					}
					else
					{
						// On the child side the line is toggled on this cell, not on the target,
						// and is chosen by the target's direction.
						switch( tgt.direction )
						{
							// 逆向きから変える
							case FolderTreeCellState.DIRECTION.RIGHT:	SetDisableLineH( isDisable_ );		break;
							case FolderTreeCellState.DIRECTION.UP:		SetDisableLineUp( isDisable_ );		break;
							case FolderTreeCellState.DIRECTION.DOWN:	SetDisableLineDown( isDisable_ );	break;
						}
					}
				}
			}
		}

	}

	public void AllOffDisableLine()
	{
		// Each call uses the default false, so all three disabled lines are hidden.
		SetDisableLineH();
		SetDisableLineUp();
		SetDisableLineDown();
	}

	//■--------------------------------------------------
	//■ 関数
	//■--------------------------------------------------
	public FolderTreeCellState GetState()
	{
		return m_state;
	}

	//子を開く状態にいれる
	public void ChildOpen()
	{
		m_isChildOpen = true;
		m_openLabel.text = "-";
	}

	//子を閉じる状態にいれる
	public void ChildClose()
	{
		m_isChildOpen = false;
		m_openLabel.text = "+";
	}

	//子を開く状態か？
	public bool IsChildOpen()
	{
		return m_isChildOpen;
	}

	//本体を展開する
	public void Open( OpenCallback cb_ )
	{
		// The callback stays stored after the move and runs again on any later tween finish.
		m_moveCallback = cb_;

		//-----------------------------------
		//　アニメ設定し再生する
		//-----------------------------------
		m_tp.from = m_closePos;
		m_tp.to   = m_openPos;
		m_tp.PlayForward();
	}

	//TweenPositionからコール
	public void OnFinishedTweenMove()
	{
		// m_isOpen is flipped rather than set, so it follows the number of finished tweens.
		m_isOpen = !m_isOpen;

		if( m_moveCallback != null )
		{
			m_moveCallback( this );
		}
	}

	// 線の表示管理
	public void SetActiveLineH( bool isDisp_ )
	{
		m_lineH.gameObject.SetActive( isDisp_ );
	}
	public void SetActiveLineUp( bool isDisp_ )
	{
		m_lineUp.gameObject.SetActive( isDisp_ );
	}
	public void SetActiveLineDown( bool isDisp_ )
	{
		m_lineDown.gameObject.SetActive( isDisp_ );
	}

	// 無効線の表示管理
	public GameObject SetDisableLineH( bool isDisp_ = false )
	{
		// The default false hides the line. Returning the GameObject lets callers use it after the
		// toggle.
		m_disableLineH.gameObject.SetActive( isDisp_ );
		return m_disableLineH.gameObject;
	}
	public GameObject SetDisableLineUp( bool isDisp_ = false )
	{
		m_disableLineUp.gameObject.SetActive( isDisp_ );
		return m_disableLineUp.gameObject;
	}
	public GameObject  SetDisableLineDown( bool isDisp_ = false )
	{
		m_disableLineDown.gameObject.SetActive( isDisp_ );
		return m_disableLineDown.gameObject;
	}

	// 無効化命令
	public void SetDisable( bool isDisable_ )
	{
		// Does nothing when the state is unchanged, so the line mirroring below runs only on a
		// real change.
		if( m_isDisable == isDisable_ ) return;

		m_isDisable = isDisable_;
		if( m_isDisable )
		{
			// Each disabled line copies whether its normal line is shown, so only visible
			// connectors get a disabled overlay.
			SetDisableLineH( m_lineH.gameObject.activeSelf );
			SetDisableLineUp( m_lineUp.gameObject.activeSelf );
			SetDisableLineDown( m_lineDown.gameObject.activeSelf );

			m_disableBase.SetActive( true );
		}
		else
		{
			// Enabling the cell again hides every disabled line and the disable base.
			SetDisableLineH();
			SetDisableLineUp();
			SetDisableLineDown();

			m_disableBase.SetActive( false );
		}
	}

	public bool IsDisable()
	{
		return m_isDisable;
	}

}
