/*
 * Builds the view of a friend's theatre. It switches on the visitor rows and seats each entry of
 * the user's visitor list, collects the chair sprites, the stage, wall and floor textures and
 * twelve interior slots, then starts asset loads chosen by a deck's ids. SettingLoadFriendTheatre
 * has to run first, because it fills the fields that SetTheaterAvatorDispAll and
 * ChangeInteriorTexture index into. The caller's callback waits in a list that is run and cleared
 * by the handler given to the floor texture load. OpenFriendList sends a friend request and opens
 * the friend dialog when the request finishes.
 */
using UnityEngine;
using System.Collections;

public class FriendTheatreBaseMain : SystemCtrlBase
{
	/// <summary>
	/// Rows of seats. Each active row gives ten chairs named chair_N, and N keeps counting across
	/// rows instead of restarting.
	/// </summary>
	public GameObject[] visitorLines;

	private UITexture       m_stageTex;
	private UITexture		m_wallTexL;
	private UITexture		m_wallTexR;
	private UITexture 		m_floorTex;
	/// <summary>
	/// UISprite chairs collected in row order, then handed by ref to the chair atlas load.
	/// </summary>
	private ArrayList       m_visitorPool;
	private UITexture[]     m_interiorTex;

	private FriendGoListCtrl m_friendGoListDialog;

	/// <summary>
	/// Holds the caller's callback until OnFinishedSetTheaterAvatorDispAll runs it.
	/// EventDelegate.Set replaces whatever was already stored.
	/// </summary>
	private System.Collections.Generic.List< EventDelegate > m_layoutCallback = new System.Collections.Generic.List<EventDelegate>();

	private void Awake()
	{
		m_friendGoListDialog = transform.SafeFind( "MenuPanel/FriendGoListDialog" ).GetSafeComponent< FriendGoListCtrl >();
	}

	private void SettingVisitor()
	{
		for( int i=0; i<visitorLines.Length; i++ )
		{
			visitorLines[ i ].SetActive( true );
		}

		var line = new TheaterMain.VisitarLine();
		line.SettingNoActive(visitorLines);
		line.AllVisitarDispOff();

		// visitor.index is one-based, so index 1 selects line.all[0].
		foreach( var visitor in Singleton<UserStatus>.GetInstance().visitorList )
		{
			// Only visitors with a non-zero type are logged, but every visitor is seated.
			if( (int)visitor.visitorType != 0 )
				Debug.Log( "set user visitor : index = " + ( visitor.index - 1 ).ToString() );

			var stand =	line.all[ visitor.index - 1 ];
			stand.gameObject.SetActive( true );
			stand.Setting(visitor);
		}
	}

	private void SettingTexture()
	{
		SettingVisitor();

		//初回のみの処理.
		m_visitorPool  = new ArrayList();
		int poolIndex  = 0;		
		// Example: with two active rows the pool gets chair_0..chair_9 from the first and
		// chair_10..chair_19 from the second. An inactive row is skipped and does not advance
		// poolIndex.
		for( int i=0; i<visitorLines.Length; i++ )
		{
			if( visitorLines[i].activeSelf == false ) continue;
			int count = 10;
			for( int j=0; j<count; j++ )
			{
				m_visitorPool.Add( visitorLines[ i ].transform.SafeFind( "chair_" + ( poolIndex + j ).ToString() ).GetSafeComponent< UISprite >() );
			}
			poolIndex += count;
		}

        
        var theater = transform.SafeFind("BackgroundPanel/Theater");
		m_stageTex			= theater.SafeFind( "Stage" ).GetSafeComponent< UITexture >();
		m_wallTexL			= theater.SafeFind( "WallL" ).GetSafeComponent< UITexture >();
		m_wallTexR			= theater.SafeFind( "WallR" ).GetSafeComponent< UITexture >();
		m_floorTex			= theater.SafeFind( "Floor" ).GetSafeComponent< UITexture >();

		// Slots Avator_0..Avator_11. SetTheaterAvatorDispAll calls ChangeInteriorTexture once per
		// interiorId entry, so that array must not be longer than twelve.
		m_interiorTex 					= new UITexture[ 12 ];
		var 			avatorObj		= transform.SafeFind( "MenuPanel/TheaterMain/Avator" );
		for( var i = 0; i < m_interiorTex.Length; ++i )
		{
			m_interiorTex[ i ] 			= avatorObj.SafeFind( "Avator_" + i).GetSafeComponent< UITexture >();			
		}
	}

	public void SettingLoadFriendTheatre( TheatreDeckData data_, EventDelegate.Callback cb_ )
	{
		SettingTexture();

		var layoutTheatreDeckData = new LayoutTheatreDeckData();
		layoutTheatreDeckData.Setting( data_, true );
		SetTheaterAvatorDispAll( layoutTheatreDeckData, cb_ );

	}

	public void ChangeInteriorTexture( int placeId_, int interiorId_ )
	{
		// An id of -1 marks an empty slot, which gets the blank texture and a disabled widget.
		if( interiorId_ != -1 )
		{
			m_interiorTex[ placeId_ ].enabled = true;
			string fileName = Singleton<UserStatus>.GetInstance().friendInteriorList[interiorId_].assetName;

			//配置の仕方がちょっと特殊
			switch( placeId_ )
			{
			case 0:       fileName += "_left";  break;
			case 1:     fileName += "_center";break;
			case 2: fileName += "_center";break;
			case 3:      fileName += "_right"; break;
			default: break;
			}

			//テクスチャのスケールや位置はインスペクターで調整し設定してあるので
			//ここで調整する必要はない.
			new TextureAssetCallBack( ref m_interiorTex[ placeId_ ], fileName );
		}
		else
		{
			m_interiorTex[ placeId_ ].mainTexture = (Texture)UnityEngine.Resources.Load("ARPG/Menu/card_blank_transparency");
			m_interiorTex[ placeId_ ].enabled = false;
		}
	}


	void OnFinishedSetTheaterAvatorDispAll( UITexture _tex )
	{
		for( int i=0; i<m_layoutCallback.Count; i++ )
		{
			m_layoutCallback[ i ].Execute();
		}
		m_layoutCallback.Clear();
	}

	public void SetTheaterAvatorDispAll( LayoutTheatreDeckData data_, EventDelegate.Callback cb_ )
	{
		// Store the callback before any load starts, so it is already in the list when the floor
		// handler runs.
		EventDelegate.Set( m_layoutCallback, cb_ );

		for( int i=0; i<data_.interiorId.Length; i++ )
		{
			ChangeInteriorTexture( i, data_.interiorId[i] );
		}
        

        // Only the floor load below gets a completion handler; the stage, wall and chair loads are
        // given none.
        new TextureAssetCallBack(ref m_stageTex, Singleton< UserStatus >.GetInstance().friendStageList[ data_.stageId ].assetName, null);

		//壁画像左.
		new TextureAssetCallBack( ref m_wallTexL, Singleton< UserStatus >.GetInstance().friendWallList[ data_.wallId ].assetName + "_left", null);

        //壁画像右.
        new TextureAssetCallBack( ref m_wallTexR, Singleton< UserStatus >.GetInstance().friendWallList[ data_.wallId ].assetName + "_right", null);
        
		//椅子.
		new VisitorAtlasAssetCallback( ref m_visitorPool, Singleton< UserStatus >.GetInstance().friendChairList[ data_.chairId ].assetName );

        //床画像.
		new TextureAssetCallBack( ref m_floorTex, Singleton< UserStatus >.GetInstance().friendFloorList[ data_.floorId ].assetName, OnFinishedSetTheaterAvatorDispAll );

	}

	public void OpenFriendList()
	{
		// The first delegate issues the request and the second runs once it has finished.
		Request( RequestOrderPlayerFriends, OnFinishedRequestOrderPlayerFriends );
	}

	private void RequestOrderPlayerFriends()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerFriends(false, false, true, true);
	}

	private void OnFinishedRequestOrderPlayerFriends()
	{
		m_friendGoListDialog.OpenFriendGoList();
	}

}
