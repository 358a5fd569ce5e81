/*
 * Drives an event drama screen with two panels: a TOP panel with points, ranking and the next
 * reward, and a SELECT panel of drama cells in a horizontal scroll. Awake builds
 * EVENT_DRAMA_TOP_INFO through CreateData, fills the labels, then creates one cell per drama and
 * styles cleared, next-to-open and locked entries differently. Panel switches and arrow scrolls
 * run as tasks made of init, update and term steps that share one TweenBase: its factor drives
 * panel alpha or scroll offset, update returns true once the tween is disabled, and term lowers
 * the guard mask raised by the click handler. When the static m_bStartSelectMode flag is set,
 * Awake opens straight on SELECT and then resets the flag.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// タイプ演劇ベース.
/// </summary>
public class TypeDramaBase : SystemCtrlBase
{
	/// <summary>
	/// イベント演劇セルメンバ.
	/// </summary>
	public class EVENT_DRAMA_CELL_INFO
	{
		public string  		m_name;
		public string  		m_flavorText;
		/// <summary>
		/// m_isRead is the inverse of the server newFlg. m_isClear decides whether the cell's open
		/// button stays reachable.
		/// </summary>
		public bool		 	m_isRead;
		public bool		 	m_isClear;
		/// <summary>
		/// Holds contentsId, which OnClickOpenDrama matches against eventStoryContentsMstID to find
		/// the story to play.
		/// </summary>
		public int			m_id;
	}
	
	/// <summary>
	/// イベント演劇トップ情報.
	/// </summary>
	public class EVENT_DRAMA_TOP_INFO
	{
		public int 										m_totalEvPt;
		public int 										m_rankingNow;
		/// <summary>
		/// Points still missing, computed as threshold minus current points, not the absolute
		/// threshold.
		/// </summary>
		public int 										m_targetEvPt;
		public AssetData.Asset 							m_rewardAsset;
		public List< EVENT_DRAMA_CELL_INFO > 			m_evDramaList;
		/// <summary>
		/// Index of the last released drama; the drama to open next sits at m_currentNo + 1.
		/// </summary>
		public int										m_currentNo;
		public int										m_openEvPt;

		/// <summary>
		/// ダミーデータ設定
		/// </summary>
		public void SetDummyData()
		{
			m_totalEvPt 	= 0;
			m_rankingNow 	= 0;
			m_targetEvPt 	= 100;
			m_rewardAsset 	= new AssetData.Asset( 1, 1001, 1 );
			m_evDramaList	= new List< EVENT_DRAMA_CELL_INFO >();
			// Only the names of the eight placeholder cells are set, so every read and clear flag
			// keeps its default of false.
			for( var i = 0; i < 8; ++i )
			{
				var cell = new EVENT_DRAMA_CELL_INFO();
				cell.m_name = "第1章" + ( i + 1 ).ToString() + "幕";
				m_evDramaList.Add( cell );
			}
			m_currentNo 	= 0;
			m_openEvPt 		= 500;
		}
	}
	
	/// <summary>
	/// 表示モード.
	/// </summary>
	enum MODE
	{
		TOP,		//! TOP
		SELECT,		//! セレクト.
		MAX,
	};
	
	/// <summary>
	/// スクロール方向
	/// </summary>
	enum SCROLL_MODE
	{
		LEFT,		//! 左.
		RIGHT,		//! 右.
		MAX,
	};
	
	EVENT_DRAMA_TOP_INFO 				m_evDramaTopInfo;			//! イベント演劇ＴＯＰ情報.
	TweenBase							m_tweenBase;				//! ツイーンベース.
	TweenPosition 						m_titleTweenPosition;		//! タイトルツイーン.
	/// <summary>
	/// InitChangeDisp flips this value before the tween starts, so during update and term it names
	/// the panel being switched to.
	/// </summary>
	MODE								m_dispMode;					//! 表示モード.
	SCROLL_MODE							m_scrollMode;				//! スクロールモード.
	/// <summary>
	/// Set to ±472, which is two cell widths of 236.
	/// </summary>
	float 								m_scrollSize;				//! スクロールサイズ.
	float								m_scrollStartPos;			//! スクロール開始位置.
	float								m_minX;						//! クランプ値最小.
	/// <summary>
	/// Clamp bounds for the scroll clip offset. Example: 8 dramas give 236 × (8 − 4) = 944, which
	/// leaves the last four cells in view.
	/// </summary>
	float								m_maxX;						//! クランプ値最大.
	/// <summary>
	/// Counts the dramas whose clearFlg is set, tallied in CreateData.
	/// </summary>
	int 								m_clearNum;					//!クリア話数.


	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		SearchBasicComponent();
		AppendComponent< UIButtonCustom >();

		// データテスト画面起動チェック.
		if( Controller< EventAllTopController >().startTopMode == EventAllTopController.EVENT_TOP_MODE.DRAMA_TEST )
			return;

		//ツイーンベース取得.
		m_tweenBase = transform.GetSafeComponent< TweenBase >();

		//タイトルツイーン取得.
		var parentBase = transform.parent;
		m_titleTweenPosition = parentBase.SafeFind( "Header/TitleBase" ).GetSafeComponent< TweenPosition >();

		// データ作成.
		CreateData();

		// TOPパネル.
		ChangeLabel( "NumTotalEvPtLabel", m_evDramaTopInfo.m_totalEvPt.ToString() );
		ChangeLabel( "NumRankingLabel",   m_evDramaTopInfo.m_rankingNow.ToString() );
		// A null reward means no further point reward exists, so completion text and dashes are
		// shown instead.
		if( m_evDramaTopInfo.m_rewardAsset != null )
		{
			ChangeTexture  ( "RewardTex", m_evDramaTopInfo.m_rewardAsset.fileIconS );
			ChangeLabel    ( "RewardNameLabel", Singleton< DORVELIOCmnLib >.GetInstance().GetNameFromLocalMaster( m_evDramaTopInfo.m_rewardAsset.AssetType, m_evDramaTopInfo.m_rewardAsset.assetId ) );
			ChangeLabel    ( "RewardNumLabel", m_evDramaTopInfo.m_rewardAsset.assetNum.ToString() + m_evDramaTopInfo.m_rewardAsset.unitString );
			ChangeLabel    ( "NumTargetEvPtLabel", m_evDramaTopInfo.m_targetEvPt.ToString() );
			SetActiveObject( "CompleteBaseSpr", false );
		}
		else
		{
			ChangeLabel    ( "RewardNameLabel", "全部達成！" );
			ChangeLabel    ( "RewardNumLabel", string.Empty );
			ChangeLabel    ( "NumTargetEvPtLabel", "---" );
		}
		ChangeTexture  ( "RewardInfoTex", "event_top_copy_" + EventDataAccessor.Common.eventMstID.ToString() );

		if( EventDataAccessor.Common.isEventEnable )
		{
			// ドラマ開放情報.
			if( m_evDramaTopInfo.m_currentNo < m_evDramaTopInfo.m_evDramaList.Count - 1 )
			{
				ChangeLabel    ( "NameNextDramaLabel", m_evDramaTopInfo.m_evDramaList[ m_evDramaTopInfo.m_currentNo + 1 ].m_name );
				ChangeLabel    ( "NumNextDramaEvPtLabel", m_evDramaTopInfo.m_openEvPt.ToString() );
			}
			else
			{
				ChangeLabel    ( "NameNextDramaLabel", "---" );
				ChangeLabel    ( "NumNextDramaEvPtLabel", "---" );
			}
			// 全話完了の時は演劇が消えるのでスプライトは消さない.
			if( m_evDramaTopInfo.m_evDramaList.Count > 0 && m_evDramaTopInfo.m_evDramaList[ m_evDramaTopInfo.m_evDramaList.Count - 1 ].m_isClear == false )
			{
				SetActiveObject( "ClearBaseSpr", false );
			}
		}

		//演劇選択.
		//演劇セルベース取得.
		if( EventDataAccessor.Common.isEventEnable )
		{
			var cellBase   = transform.SafeFind( "SelectPanel/ScrollPanel/CellBase" );
			int idx        = 0;
			int clearCount = 0;
			foreach( var dramaCell in m_evDramaTopInfo.m_evDramaList )
			{
				//セルのインスタンス作成.
				var cellObject = InstantiateSystemCtrlObject( cellBase.gameObject, this.AccessComponent< UIPanel >( "ScrollPanel" ).transform );
				
				//配置.
				cellObject.transform.localPosition = new Vector3( -350 + idx * 236.0f, 0, 0 );
				
				//セルへの値渡し.
				cellObject.SetValue( dramaCell );
				
				// The last cell hides its connecting line to a following cell.
				if( idx >= m_evDramaTopInfo.m_evDramaList.Count - 1 )
				{
					cellObject.SetActiveObject( "LineSpr", false );
				}

				// A cleared but unread cell gets the unread button sprite and white text with a
				// red outline. A cleared and read cell hides its new icon and adds to clearCount.
				if( dramaCell.m_isClear == true ) //クリアした演劇.
				{
					cellObject.SetActiveObject( "UnknownBaseSpr", false );
					cellObject.AccessComponent< UILabel >( "DramaNameLabel" ).transform.parent.gameObject.SetActive( false );

					//未読なら.
					if( dramaCell.m_isRead == false )
					{
						cellObject.ChangeSprite( "OpenDramaBtnSpr", "event_top_btn_unread" );
						cellObject.ChangeLabel(  "OpenDramaBtnLabel", dramaCell.m_name, YmCmnLib.GetInstance().Color( 255, 255, 255, 255 ), YmCmnLib.GetInstance().Color( 178, 25, 0, 255 ) );
						cellObject.ChangeLabel(  "OpenDramaBtnTitleLabel", dramaCell.m_flavorText, YmCmnLib.GetInstance().Color( 255, 255, 255, 255 ), YmCmnLib.GetInstance().Color( 178, 25, 0, 255 ) );
						cellObject.AccessComponent< UISprite >( "OpenDramaBtnSepalatorSpr" ).color = YmCmnLib.GetInstance().Color( 255, 255, 255, 255 );
					}
					else
					{
						cellObject.ChangeLabel(  "OpenDramaBtnLabel", dramaCell.m_name );
						cellObject.ChangeLabel(  "OpenDramaBtnTitleLabel", dramaCell.m_flavorText );
						cellObject.SetActiveObject( "NewIconSpr", false );
						clearCount++;
					}
				}
				else //クリアしていない演劇.
				{
					// 未クリアはボタン押せないように二重に非アクティブ.
					cellObject.AccessComponent< UISprite >( "OpenDramaBtnSpr" ).transform.parent.gameObject.SetActive( false );

					// Only the drama right after m_currentNo shows its name and the point
					// requirement from GetNextStoryContents. Later dramas show question marks and
					// hide the lock icon.
					if( idx == m_evDramaTopInfo.m_currentNo + 1  )	//最初に未クリアになっている演劇.
					{
						cellObject.ChangeLabel(  "UnknownInfoLabel", dramaCell.m_name );
						cellObject.ChangeLabel(  "UnknownTitleLabel", dramaCell.m_flavorText );
						var dramaData = EventDataAccessor.Drama.GetNextStoryContents();
						var dramaStr = "[00FF4B]" + dramaData.point_range + "[FFFFFF]pt達標";
						cellObject.ChangeLabel(  "TitleDramaNameLabel", dramaStr );
					}
					else //それ以上の未クリア演劇.
					{
						cellObject.ChangeLabel(  "UnknownInfoLabel", "？？？" );
						cellObject.SetActiveObject( "LockIconSpr", false );
						cellObject.ChangeLabel(  "TitleDramaNameLabel", "？？？" );
					}
				}

				idx++;
			}
			
			//クリアした話数.
			ChangeLabel( "NumAllClearLabel",  ( m_evDramaTopInfo.m_evDramaList.Count - clearCount ).ToString() );
			//スクロールパネルコールバック登録.
			this.AccessComponent< UIScrollView >( "ScrollPanel" ).onStoppedMoving = OnScrollPanelStoppedMoving;
			this.AccessComponent< UIScrollView >( "ScrollPanel" ).onDragStarted = OnScrollPanelDragStarted;
			m_minX = 0.0f;
			// See m_maxX: four cells fit in the view, so the bound is one cell width per extra
			// drama.
			m_maxX = 236.0f * ( m_evDramaTopInfo.m_evDramaList.Count - 4 );
			CheckAllowDisp();
		}

		//ランキング.
		if( !EventDataAccessor.Common.isEnableRanking )
		{
			SetActiveObject( "RankingBtn", false );
			SetActiveObject( "RankingBaseSpr", false );
		}

		// Entered when the static flag was set before this screen loaded. The panel opens on
		// SELECT without a tween, and the flag is reset so later loads start on TOP.
		if( m_bStartSelectMode == true ){
			m_dispMode = MODE.SELECT;
			SetActiveObject( "TopPanel", false );
			SetActiveObject( "SelectPanel", true );
			this.AccessComponent< UIPanel >( "SelectPanel" ).alpha = 1.0f;
			
			if( m_titleTweenPosition.transform.SafeFind( "BaseImage/TitleLabel" ).GetSafeComponent< UILabel >() != null )
				m_titleTweenPosition.transform.SafeFind( "BaseImage/TitleLabel" ).GetSafeComponent< UILabel >().text = "劇情攻略狀況";
			m_titleTweenPosition.ResetToBeginning();
			m_titleTweenPosition.PlayForward();
			m_bStartSelectMode = false;
		}

		this.SetActiveObject( "MenuCheckRewardBtn", false );
		if( !EventDataAccessor.Common.isEventEnable )
		{
			SetActiveObject( "StartDramaBase", false );
			SetActiveObject( "TargetEvPtBase", false );
			SetActiveObject( "MenuCheckRewardBtn", true );
			SetActiveObject( "RewardInfoTex", false );
		}
	}
	
	
	/// <summary>
	/// データ作成
	/// </summary>
	void CreateData()
	{
		// The story list and userStoryState are read in parallel by count, so the user state must
		// have at least as many entries as the story list.
		m_evDramaTopInfo = new EVENT_DRAMA_TOP_INFO();

		// TOPパネル.
		m_evDramaTopInfo.m_totalEvPt 	= EventDataAccessor.Common.UserEventPoint;
		m_evDramaTopInfo.m_rankingNow 	= Singleton< UserStatus >.GetInstance().playerState.eventRankingRank;
		var pointReward 				= EventDataAccessor.Common.GetNextPointReward();
		if( pointReward != null )
		{
			// Example: a threshold of 1500 with 1200 points gives a target of 300.
			m_evDramaTopInfo.m_targetEvPt 	= pointReward.point_range - EventDataAccessor.Common.UserEventPoint;
			// Only the first reward in the list is shown.
			m_evDramaTopInfo.m_rewardAsset 	= pointReward.rewardList[ 0 ];
		}
		else
		{
			m_evDramaTopInfo.m_rewardAsset 	= null;
		}

		// 演劇すべて期間外のドラマないパターンあり.
		if( EventDataAccessor.Common.isEventEnable )
		{
			// 演劇リスト.
			var storyContentsList 			= EventDataAccessor.Drama.GetStoryContentsList();
			m_evDramaTopInfo.m_evDramaList 	= new List< EVENT_DRAMA_CELL_INFO >();
			m_evDramaTopInfo.m_currentNo 	= EventDataAccessor.Drama.UserReleaseStoryContentsLastIndex;
			var userStoryState				= Singleton< UserStatus >.GetInstance().eventStoryContents.contents;
			int count = 0;
			m_clearNum = 0;
			foreach( var storyContents in storyContentsList )
			{
				var cell 			= new EVENT_DRAMA_CELL_INFO();
				cell.m_name 		= storyContents.story_event.title;
				cell.m_flavorText	= storyContents.story_event.flavor_text;
				cell.m_isRead		= !userStoryState[ count ].newFlg;
				cell.m_isClear		= userStoryState[ count ].clearFlg;
				cell.m_id			= userStoryState[ count ].contentsId;
				m_evDramaTopInfo.m_evDramaList.Add( cell );
				
				if( userStoryState[ count ].clearFlg == true )
				{
					m_clearNum++;
				}
				count++;
			}
		}
		// ドラマ解放予定情報.
		var nextDrama = EventDataAccessor.Drama.GetNextStoryContents();
		if( nextDrama != null )
		{
			// Also a remaining-points figure; it stays 0 when there is no next drama.
			m_evDramaTopInfo.m_openEvPt   = nextDrama.point_range - EventDataAccessor.Common.UserEventPoint;
		}
		else
		{
			m_evDramaTopInfo.m_openEvPt   = 0;
		}
	}


	/// <summary>
	/// ドラマ開始ボタン:クリックイベント.
	/// </summary>
	public void OnClickStartDrama()
	{
		// Raises the guard mask, then queues the panel switch. OnClickReturn queues the same task
		// but first refuses while a tween is running.
		this.DispGuardMaskLayer( true );
		AddTask(
			UpdateChangeDisp,
			InitChangeDisp,
			TermChangeDisp
		);
	}
	
	/// <summary>
	/// 切り替え処理開始.
	/// </summary>
	/// <returns> The change disp.</returns>
	/// <param name="value_"> Value.</param>
	bool InitChangeDisp( object value_ )
	{
		//演劇モードの場合そのまま.
		if( m_dispMode == MODE.TOP )
		{
			// The mode flips first, so both the update and term steps use the target panel.
			m_dispMode = MODE.SELECT;
		}
		else
		{
			m_dispMode = MODE.TOP;
		}
		
		// Both panels stay active during the transition so that they can cross-fade.
		SetActiveObject( "TopPanel", true );
		SetActiveObject( "SelectPanel", true );
		
		m_tweenBase.ResetToBeginning();
		m_tweenBase.PlayForward();
		return true;
	}
	
	/// <summary>
	/// 切り替え処理中.
	/// </summary>
	/// <returns> The change disp.</returns>
	/// <param name="value_"> Value.</param>
	bool UpdateChangeDisp( object value_ )
	{
		// The target panel's alpha follows tweenFactor and the other panel's alpha is 1 − factor.
		if( m_dispMode == MODE.TOP )
		{
			this.AccessComponent< UIPanel >( "TopPanel" ).alpha = m_tweenBase.tweenFactor;
			this.AccessComponent< UIPanel >( "SelectPanel" ).alpha = 1.0f - m_tweenBase.tweenFactor;
		}
		else
		{
			this.AccessComponent< UIPanel >( "TopPanel" ).alpha = 1.0f - m_tweenBase.tweenFactor;
			this.AccessComponent< UIPanel >( "SelectPanel" ).alpha = m_tweenBase.tweenFactor;
		}
		
		// Returning false keeps the task running until the tween disables itself.
		if( true == m_tweenBase.enabled )
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// 切り替え処理終了.
	/// </summary>
	/// <returns> The change disp.</returns>
	/// <param name="value_"> Value.</param>
	bool TermChangeDisp( object value_ )
	{
		// The outgoing panel is deactivated, the title text is set, and the title tween plays in
		// reverse for TOP and forward for SELECT.
		if( m_dispMode == MODE.TOP )
		{
			SetActiveObject( "TopPanel", true );
			SetActiveObject( "SelectPanel", false );
			if( m_titleTweenPosition.transform.SafeFind( "BaseImage/TitleLabel", false ) != null )
				if( m_titleTweenPosition.transform.SafeFind( "BaseImage/TitleLabel", false ).GetSafeComponent< UILabel >() != null )
					m_titleTweenPosition.transform.SafeFind( "BaseImage/TitleLabel" ).GetSafeComponent< UILabel >().text = "活動ＴＯＰ";
			m_titleTweenPosition.PlayReverse();
		}
		else
		{
			SetActiveObject( "TopPanel", false );
			SetActiveObject( "SelectPanel", true );
			if( m_titleTweenPosition.transform.SafeFind( "BaseImage/TitleLabel", false ) != null )
				if( m_titleTweenPosition.transform.SafeFind( "BaseImage/TitleLabel", false ).GetSafeComponent< UILabel >() != null )
					m_titleTweenPosition.transform.SafeFind( "BaseImage/TitleLabel" ).GetSafeComponent< UILabel >().text = "劇情攻略狀況";
			m_titleTweenPosition.PlayForward();
		}
		 
		this.DispGuardMaskLayer( false, 0.5f );
		return true;
	}


	/// <summary>
	/// 演劇開始.
	/// </summary>
	public void OnClickOpenDrama()
	{
		// The clicked button's parent carries the cell info that Awake stored with SetValue.
		var cell 			= ( EVENT_DRAMA_CELL_INFO )UIButtonCustom.current.transform.parent.GetSafeComponent< SystemCtrlObject >().GetValue();
		EventStoryViewController.EventEnableCheck = true;	//期間外演劇.
		EventStoryViewController.StoryType = DramaData.STORY_TYPE.EVENT;
		var storyContentsList 	= EventDataAccessor.Drama.GetStoryContentsList();
		// Linear search on m_id. If nothing matches, StoryID keeps whatever value it had before.
		foreach( var storyContents in storyContentsList )
		{
			if( storyContents.eventStoryContentsMstID == cell.m_id )
			{
				EventStoryViewController.StoryID = storyContents.story_event_mst_id;
				break;
			}
		}
		
		//演劇画面に遷移.
		var systemWork = transform.parent.SafeFind( "MenuCommonDisp" ).GetSafeComponent< MenuCommonDisp >();
		systemWork.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW );
	}
	
	/// <summary>
	/// 戻るボタン:クリックイベント.
	/// </summary>
	public void OnClickReturn()
	{
		//ツイーンベースが有効な場合何もしない.
		if( m_tweenBase.enabled == true )
			return;

		this.DispGuardMaskLayer( true );
		AddTask(
			UpdateChangeDisp,
			InitChangeDisp,
			TermChangeDisp
		);
	}
	
	/// <summary>
	/// スクロール左ボタン:クリックイベント.
	/// </summary>
	public void OnClickScrollLeft()
	{
		//ツイーンベースが有効な場合何もしない.
		if( m_tweenBase.enabled == true )
			return;
		
		//効果音再生.
		Singleton< DORVELIOCmnLib >.GetInstance().PlaySE( "yt_08", AdxSoundManager.CueSheetType.COMMON_SE);
		
		this.DispGuardMaskLayer( true );
		m_scrollMode 		= SCROLL_MODE.LEFT;
		// A negative size moves the clip offset toward m_minX by two cells.
		m_scrollSize 		= -472.0f;
		m_scrollStartPos 	= this.AccessComponent< UIPanel >( "ScrollPanel" ).clipOffset.x;
		AddTask(
			UpdateScroll,
			InitScroll,
			TermScroll
		);
	}
	
	/// <summary>
	/// スクロール右ボタン:クリックイベント.
	/// </summary>
	public void OnClickScrollRight()
	{
		//ツイーンベースが有効な場合何もしない.
		if( m_tweenBase.enabled == true )
			return;
		
		//効果音再生.
		Singleton< DORVELIOCmnLib >.GetInstance().PlaySE( "yt_08", AdxSoundManager.CueSheetType.COMMON_SE);

		this.DispGuardMaskLayer( true );
		m_scrollMode 		= SCROLL_MODE.RIGHT;
		m_scrollSize 		= 472.0f;
		m_scrollStartPos 	= this.AccessComponent< UIPanel >( "ScrollPanel" ).clipOffset.x;
		AddTask(
			UpdateScroll,
			InitScroll,
			TermScroll
		);
	}
	
	/// <summary>
	/// スクロール初期化.
	/// </summary>
	/// <returns><c>true</c>, if scroll was inited, <c>false</c> otherwise.</returns>
	/// <param name="value_">Value.</param>
	bool InitScroll( object value_ )
	{
		m_tweenBase.ResetToBeginning();
		m_tweenBase.PlayForward();
		return true;
	}
	
	/// <summary>
	/// スクロール更新.
	/// </summary>
	/// <returns><c>true</c>, if scroll was updated, <c>false</c> otherwise.</returns>
	/// <param name="value_">Value.</param>
	bool UpdateScroll( object value_ )
	{
		//値下限クランプ.
		float newPos = Mathf.Clamp( m_scrollStartPos + m_scrollSize * m_tweenBase.tweenFactor, m_minX, m_maxX );
		
		//パネル.
		this.AccessComponent< UIPanel >( "ScrollPanel" ).clipOffset = new Vector2( newPos, this.AccessComponent< UIPanel >( "ScrollPanel" ).clipOffset.y );
		// The panel transform moves by the negative of the clip offset, so the clip region and the
		// panel position stay matched while the content scrolls.
		this.AccessComponent< UIPanel >( "ScrollPanel" ).transform.localPosition = new Vector3( -newPos, this.AccessComponent< UIPanel >( "ScrollPanel" ).transform.localPosition.y, 0 );
		
		//処理が終了したか
		if( m_tweenBase.enabled == true )
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// スクロールパネルドラッグ開始コールバック.
	/// </summary>
	void OnScrollPanelDragStarted()
	{
		//効果音再生.
		Singleton< DORVELIOCmnLib >.GetInstance().PlaySE( "yt_08", AdxSoundManager.CueSheetType.COMMON_SE);
	}
	
	/// <summary>
	/// スクロールパネルストップコールバック.
	/// </summary>
	void OnScrollPanelStoppedMoving()
	{
		//表示チェック.
		CheckAllowDisp();
	}

	/// <summary>
	/// スクロール終了.
	/// </summary>
	/// <returns><c>true</c>, if scroll was termed, <c>false</c> otherwise.</returns>
	/// <param name="value_">Value.</param>
	bool TermScroll( object value_ )
	{
		// Lowers the mask raised by the arrow click, then refreshes the arrows for the new offset.
		this.DispGuardMaskLayer( false, 0.5f );
		CheckAllowDisp();
		return true;
	}
	
	/// <summary>
	/// 表示制御チェック
	/// </summary>
	void CheckAllowDisp()
	{
		var pos = this.AccessComponent< UIPanel >( "ScrollPanel" ).clipOffset;
		// Both arrows are shown first, and each is hidden again once the offset reaches its bound.
		SetActiveObject( "AllowBtnL", true );
		SetActiveObject( "AllowBtnR", true );
		if( pos.x <= m_minX )
		{
			SetActiveObject( "AllowBtnL", false );
		}
		if( pos.x >= m_maxX )
		{
			SetActiveObject( "AllowBtnR", false );
		}
	}

	// 演技開始後セレクト画面表示演技演出後の処理でYES用.
	static bool m_bStartSelectMode = false;
}
