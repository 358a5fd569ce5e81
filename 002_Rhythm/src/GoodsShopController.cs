/*
 * Runs the goods shop scene. Awake finds the shared UI pieces and loads common resources. Update
 * then drives a step machine NO → CONNECT → MAIN: entering a step sends server requests, and the
 * machine advances only when RequestManager reports nothing in flight. The first batch fetches
 * player basics and master data. The mode then becomes GOODS, and the second batch fetches the
 * shop lists. Entering MAIN shows the UI and fades in. Separately, GoodsMode changes are queued,
 * and UpdateGoodsMode works off the head of the queue through TERM, an optional CONNECT and INIT.
 * Nothing runs until the user's session key exists.
 */
using UnityEngine;
using System.Collections.Generic;

//========================================
//グッズメインコントローラ
//========================================
public class GoodsShopController : MonoBehaviour
{
	// [Add] 2015.08.27
	public enum GOODS_MODE : int
	{
		MAIN = 0,
	}

	// [Add] 2015.08.27
	private enum GOODS_MODE_WORK_STEP : int
	{
		TERM = 0,
		CONNECT,
		INIT,
	}

	/// <summary>
	/// Chooses which request batch SetRequest sends. NO is the default and is used for the first
	/// batch.
	/// </summary>
	public enum MODE : int
	{
		NO = 0,
		GOODS,
		MAX,
	}

	private enum STEP : int
	{
		NO = 0,
		CONNECT,
		MAIN,
		EXIT,
		MAX,
	}


	//========================================
	//公開変数
	//========================================
	public bool isTestLogin;

	//========================================
	//内部変数
	//========================================
	private MODE             m_mode;
	private STEP             m_step;
	public Transform         m_goodsBase;
	private MenuCommonDisp   m_menuCommonDisp;
	private Transform        m_footer;
	private GameObject       m_guardMask;
	private TweenPositionDisp m_dispFooter;
	private GameObject       m_goConnect;
	private CheckTouch       m_checkTouch;
	private FadeCtrl		 m_fadeFillter;
	private MiniTutorialCtrl m_miniTutorial;

	/// <summary>
	/// Starts at MAX, which differs from the NO set in Start, so the first Update runs the entry
	/// work for NO.
	/// </summary>
	private STEP             m_stepHis = STEP.MAX;

	// [Add] 2015.08.27
	private GOODS_MODE					m_goodsMode;
	private GOODS_MODE					m_prevGoodsMode;
	/// <summary>
	/// Pending mode switches; only the head is processed, and it stays in the list until its switch
	/// completes.
	/// </summary>
	private List<GOODS_MODE>			m_OrderGoodsModeList;
	private GOODS_MODE_WORK_STEP        m_goodsModeStep;
	private int 						m_baseCount;
	/// <summary>
	/// Callback run once after a queued switch's requests finish, then cleared.
	/// </summary>
	private EventDelegate				m_OrderGoodsModeDelegate;

	// [Add] 2015.06.01
	public GOODS_MODE GoodsMode
	{
		get {
			return m_goodsMode;
		}
		// Queues the change instead of applying it; the getter keeps returning the old mode until
		// the INIT sub-step.
		set {
			SetGoodsMode(value);
		}
	}

	// [Add] 2015.06.01
	public GOODS_MODE PrevGoodsMode
	{
		get {
			return m_prevGoodsMode;
		}
	}

	//============================================
	//プロパティ
	//============================================
	public MODE Mode
	{
		get
		{
			return m_mode;
		}
	}


	//============================================
	//初期化
	//============================================
	private void Awake ()
	{
		if( isTestLogin )
		{
			Singleton<DORVELIOCmnLib>.GetInstance().TestLogin();
		}

		Boot.DebugInit( false );

		m_checkTouch = transform.GetSafeComponent<CheckTouch>();

		// Both objects are found by name, so the scene must contain them when Awake runs.
		m_fadeFillter = GameObject.Find("FadeFillter").GetSafeComponent<FadeCtrl>();
		m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
		m_guardMask.SetActive( false );

		m_menuCommonDisp = m_goodsBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_menuCommonDisp.SetBgAsset( "cast_bg_common_yellow" );
		// The return button calls SetReturn by method name, so renaming that method breaks the
		// button.
		m_menuCommonDisp.SetReturnDelegate( this, "SetReturn" );
		m_miniTutorial = m_goodsBase.Find("MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();
			
		m_footer = m_menuCommonDisp.transform.FindChild( "Footer" );
		m_dispFooter = m_footer.GetSafeComponent<TweenPositionDisp>();

		UnityEngine.Transform uiRoot = GameObject.Find( "UI Root (2D)" ).transform;
		UnityEngine.Transform indicator = Utility.FindChild( uiRoot, "Indicator" );
		m_goConnect = indicator.SafeFind( "IndConnect" ).gameObject;
		m_goConnect.SetActive(false);

		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();

		m_OrderGoodsModeList = new List<GOODS_MODE>();
		m_goodsMode = GOODS_MODE.MAIN;
		m_goodsModeStep = GOODS_MODE_WORK_STEP.TERM;
	}

	//============================================
	//開始
	//============================================
	private void Start()
	{
		m_step = STEP.NO;
	}

	/// <summary>
	/// Gives the same answer as IsGoodsModeOrder: true while any switch is queued or in progress.
	/// </summary>
	public bool IsOrderGoodsMode()
	{
		if( 0 < m_OrderGoodsModeList.Count )
		{
			return true;
		}
		return false;
	}

	public CheckTouch GetCheckTouchCtrl()
	{
		return m_checkTouch;
	}

	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}

	//============================================
	//戻る
	//============================================
	public void SetReturn()
	{
		STEP preStep = m_step;

		// Leaves the scene by fading to the shop top level.
		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.SHOP_ALL_TOP );
	}

	//============================================
	//通信中ディスプレイ
	//============================================
	private void SetDispConnect()
	{
		// Keeps the connecting indicator in step with RequestManager each frame, touching it only
		// when its state differs.
		if ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) )
		{
			if ( !m_goConnect.activeSelf )
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if ( m_goConnect.activeSelf )
			{
				m_goConnect.SetActive(false);
			}
		}
	}

	//============================================
	//リクエスト
	//============================================
	private void SetRequest()
	{
		// Called on entering NO (mode NO, master data) and on entering CONNECT (mode GOODS, shop
		// lists). After either batch, a player state request is also sent.
		switch( m_mode )
		{
		case MODE.NO:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic( false, true, true );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_MST );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_MST );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET );
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_PROC  );

			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST );
			break;

		case MODE.GOODS:

			// [Chg] 2015.06.02
			GOODS_MODE goodsMode = GoodsMode;
			switch ( goodsMode )
			{
			case GOODS_MODE.MAIN:
				MonoSingleton<RequestManager>.GetInstance().RequestGetGoodsShopList( true, true, true );
				MonoSingleton<RequestManager>.GetInstance().RequestGetGoodsCommercialList( true, true, true );
                MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial( true, true, true );
                MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false, true, true);
				break;

			default:
				Singleton<LogCatcher>.GetInstance().LogError( "unknown start theater mode: " + GoodsMode.ToString() );
				break;
			}

			break;
		}

		// ついでにプレイヤステータスとったろ！
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( false, true, true, true );
	}

	//============================================
	//更新
	//============================================
	private void Update ()
	{
		// AUTH NG
		UserStatus userStatus = Singleton<UserStatus>.GetInstance();

		// Without a session key the whole update is skipped, including the YmCmnLib update and the
		// indicator.
		if ( userStatus.sKey == null )
		{
			return;
		}

		Singleton<YmCmnLib>.GetInstance().Update();

		// ステップ変更時の初期化処理
		if( m_step != m_stepHis )
		{
			// Entry work runs once per step change, on the frame after the step was set.
			m_stepHis = m_step;

			switch( m_step )
			{
			case STEP.NO:
				SetRequest();
				break;

			case STEP.CONNECT:
				SetRequest();
				break;

			// [Add] 2015.07.06 接続完了直後に呼ばれるようにする
			case STEP.MAIN:
				// 表示をOnにする
				m_goodsBase.gameObject.SetActive( true );
				// Shows the shop only once the connect step has finished, then initialises the
				// header.
				m_menuCommonDisp.gameObject.SetActive( true );

				// ヘッダーを初期化
				m_menuCommonDisp.Init( true, false, false );
				m_menuCommonDisp.InitPlayerStateDisp();

				GOODS_MODE goodsMode = GoodsMode;
				switch ( goodsMode )
				{
				case GOODS_MODE.MAIN:
					m_dispFooter.Show();

					// If the ticket tutorial should show, the fade-in ends by activating it
					// through OnFinishedFadeToMiniTutorialGoodsShop; otherwise it is a plain
					// fade-in.
					if( MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.GATYA_TICKET) )
					{
						m_fadeFillter.In( this.OnFinishedFadeToMiniTutorialGoodsShop, 0.0f );
					}
					// がちゃチケチュートリアルを見終わっているか確認
					else
					{
						m_fadeFillter.In();
					}
					break;

				default:
					Singleton<LogCatcher>.GetInstance().LogError( "unknown start theater mode: " + GoodsMode.ToString() );
					break;
				}

				break;
			}
		}

		// ステップ毎の更新処理
		switch( m_step )
		{
		// The mode changes to GOODS before the step, so the CONNECT entry on the next frame sends
		// the goods batch rather than the master data batch again.
		case STEP.NO:
			if( !MonoSingleton<RequestManager>.GetInstance().
				GetIsRequesting( false ) )
			{
				m_mode = MODE.GOODS;
				m_step = STEP.CONNECT;
			}
			break;

		case STEP.CONNECT:
			// Waits for the goods batch. Only mode GOODS moves on to MAIN.
			if( !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) )
			{
				switch( m_mode )
				{
				case MODE.GOODS:
					m_step = STEP.MAIN;
					break;
				}
			}
			break;

		case STEP.MAIN:
			break;
		}

		// 切り替わりをケア
		UpdateGoodsMode();

		// Runs every frame after the step machine, even before MAIN, so queued switches are not
		// held back by the startup steps.
		SetDispConnect();
	}

	public void OnFinishedFadeToMiniTutorialGoodsShop()
	{
		m_miniTutorial.gameObject.SetActive( true );
	}

	// グッズシーン切り替えでリクエストが飛ぶ場合の制御を行う
	private void SetGoodsModeConnectCallback( EventDelegate.Callback cb_ )
	{
		// 通信終了後に呼び出すコールバックをセットする
		if ( cb_ != null )
		{
			m_OrderGoodsModeDelegate = new EventDelegate();
			m_OrderGoodsModeDelegate.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
		}

		m_goodsModeStep = GOODS_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log( "GoodsMode[Connecting]" );
		m_guardMask.SetActive(true);
	}

	// Poolに溜まっているGoodsModeを呼ぶ
	// Poolが呼ばれているかどうかはModeクラスから呼ぶ
	private void UpdateGoodsMode()
	{
		// Empty queue: nothing to switch.
		if ( m_OrderGoodsModeList.Count < 1 )
		{
			return;
		}

		// 次動くべきものを見る
		GOODS_MODE orderGoodsMode = m_OrderGoodsModeList[0];

		// もし現在のModeと同じなら位置情報の変更だけ
		if ( orderGoodsMode == m_goodsMode )
		{
			// 前シーンがこのModeなので前シーン情報を全て破壊する
			m_OrderGoodsModeList.RemoveAt( 0 );
			// A queued mode equal to the current one is dropped within a single frame, skipping
			// TERM and INIT.
			return;
		}
		else
		{
			// One sub-step per frame. A switch without requests takes a TERM frame and then an
			// INIT frame.
			switch ( m_goodsModeStep )
			{
			case GOODS_MODE_WORK_STEP.TERM:
				// 現在の情報に切り替え前に行う処理を各モードごとに実装
				switch ( m_goodsMode )
				{
				case GOODS_MODE.MAIN:
					break;
				}

				// Connectしない場合はInitFuncに移動
				if ( m_goodsModeStep != GOODS_MODE_WORK_STEP.CONNECT )
				{
					// A TERM handler that calls SetGoodsModeConnectCallback leaves the step at
					// CONNECT, which this check preserves.
					m_goodsModeStep = GOODS_MODE_WORK_STEP.INIT;
				}
				break;

			case GOODS_MODE_WORK_STEP.CONNECT:
				// 通信中
				if ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) )
				{
					// 通信が終わったら次に進む
					return;
				}

				// Runs only once no request is in flight, then the guard mask is lowered.
				if ( m_OrderGoodsModeDelegate != null )
				{
					m_OrderGoodsModeDelegate.Execute();
				}

				// InitFuncに移動
				m_OrderGoodsModeDelegate = null;
				m_goodsModeStep = GOODS_MODE_WORK_STEP.INIT;
				m_guardMask.SetActive( false );
				break;

			case GOODS_MODE_WORK_STEP.INIT:
				// 次に行う表示中の処理を各モードごとに実装
				switch ( orderGoodsMode )
				{
				case GOODS_MODE.MAIN:
					m_dispFooter.Show();
					break;
				}

				// 切り替え後の情報する
				m_prevGoodsMode = m_goodsMode;
				m_goodsMode = orderGoodsMode;
				Singleton<LogCatcher>.GetInstance().Log( "GoodsMode: " + m_prevGoodsMode + " -> " + m_goodsMode );
				// The head is removed only here, so IsOrderGoodsMode stays true for the whole
				// switch.
				m_OrderGoodsModeList.RemoveAt( 0 );
				// TERMへ
				m_goodsModeStep = GOODS_MODE_WORK_STEP.TERM;
				break;
			}
		}
	}

	/// <summary>
	/// Drops a mode equal to the current one or to the last queued entry. A mode queued earlier but
	/// not last is appended again, so only adjacent duplicates are removed.
	/// </summary>
	private void SetGoodsMode( GOODS_MODE mode_ )
	{
		// 現在のモードと一緒
		if ( m_goodsMode == mode_ )
		{
			return;
		}

		// 直前に同じGoodsModeがセットされている場合はなにもしない
		if ( 1 <= m_OrderGoodsModeList.Count )
		{
			if ( m_OrderGoodsModeList[(m_OrderGoodsModeList.Count - 1)] == mode_ )
			{
				return;
			}
		}

		m_OrderGoodsModeList.Add( mode_ );
		Singleton<LogCatcher>.GetInstance().Log( "GoodsMode[Change Order]:" + m_goodsMode + " -> " + mode_ );
	}
	
	public bool IsGoodsModeOrder()
	{
		return ( 0 < m_OrderGoodsModeList.Count )? true : false; 
	}
}
