/*
 * Drives a collection-tree scene through the base class's boot and scene phases. Boot requests
 * fetch player data and a set of master tables, and once they finish OnFinishedRequestBoot passes
 * the inspector-set tree and group indices to CastTreeBaseMain. Scene init starts the music,
 * registers this controller and looks up the shared menu. Scene requests then load character,
 * item, story, card pictorial and tree unlock data, after which a background chosen by
 * CastTreeBaseMain.TreeIndex is loaded. The load callback sets up the menu and title and only then
 * calls StartSceneMain; the public methods are UI entry points for the title, going back or
 * opening a story.
 */
using UnityEngine;

public class CastTreeController : SceneCtrlBase
{
	//メニュー
	private MenuCommonDisp		m_menuCommonDisp;

	//SafeFind
	//	BgPanel/BgTex
	//	MenuCommonDispPanel/MenuCommonDisp

	//■-------------------------------------------------
	//■ 起動時の処理系
	//■-------------------------------------------------

	//リクエスト前の処理
	protected override void OnInitBoot()
	{
	}

	//リクエスト処理
	protected override void OnRequestBoot()
	{
		//プレイヤー基本情報
		RequestManager.GetInstance().RequestPlayerBasic();
		RequestManager.GetInstance().RequestPlayerState();

		// コレクションツリーレシピマスタ
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.COLLECTION_TREE_MST );
		// コレクションツリーアセットマスタ
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST );
		// ストーリーのメンバーストーリーワークマスタ
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.STORY_MEMBER );
		// ストーリーの特別ストーリーワークマスタ
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.STORY_LOVELY );
		// ユーザーデータマスタ
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.USER_DATA_SYSTEM );

		//カードマスタ 
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_MST )			;
		//カードスキルマスタ 
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_MST )		;
		//カードスキル詳細マスタ 
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL )	;
		//カードリーダースキルマスタ 
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST ) ;
		//カードリーダースキル詳細マスタ 
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL ) ;
		//スキルイベント継続条件マスタ 
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE )	;
		//スキルイベントターゲット条件マスタ 
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET )	;
		//スキルイベント発動条件マスタ 
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_PROC )		;
		
		// ストーリーデータ取得
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.COMMON_SD_COMMERCIAL_SCRIPT_MST );

		// アセットマスタ
		MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.ASSET_MST );
	}

	//リクエストの終了
	protected override void OnFinishedRequestBoot()
	{
		// 初期に立てるツリー情報を設定
		CastTreeBaseMain.SetSettingTreeInfo( testTreeIdx, testTreeGroupIdx );
	}

	/// <summary>
	/// Public so they can be set in the Unity inspector, both defaulting to 0. Within this class
	/// they are read only in OnFinishedRequestBoot, so changing them after the boot requests finish
	/// does not change which tree is set up.
	/// </summary>
	public int testTreeIdx		= 0;
	public int testTreeGroupIdx = 0;

	//■-------------------------------------------------
	//■ 表示処理
	//■-------------------------------------------------
	//シーン固有の初期化処理
	protected override void OnInitScene()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong( "bgm_dressroom01" );

		// The controller is registered with the base before the dialog builder is touched. The
		// builder gets a UIButtonCustom component, and all of its parts are hidden before any
		// dialog is shown.
		SetController( this );
		DialogBuilder().AppendComponent<UIButtonCustom>();
		DialogBuilder().PartsAllActive( false );

		//メニュー
		m_menuCommonDisp = sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();

		SetGuardFadeOut(Color.white);
	}

	//リクエスト処理
	protected override void OnRequestScene()
	{
		// キャラクターデータ取得
		RequestManager.GetInstance().RequestCharacterDataList();

		// アイテムデータ取得
		RequestManager.GetInstance().RequestItemList();

		// ドラマデータ取得
		RequestManager.GetInstance().RequestStoryDataList();

		// カード図鑑データ取得
		RequestManager.GetInstance().RequestCardPictorial();

		// ツリーデータ取得
		RequestManager.GetInstance().RequestCollectionTreeUnlockList();

		// ストーリーデータ取得
		RequestManager.GetInstance().RequestStoryDataList();
	}

	//リクエスト終了後の描画処理
	protected override void OnFinishedRequestScene()
	{
		//背景テクスチャをアセットから張り替える
		UITexture bg_tex = sceneMain.SafeFind("BgPanel/BgTex").GetSafeComponent<UITexture>();
		// The cast turns CastTreeBaseMain.TreeIndex into the tree enum. MAIN loads
		// collectiontree_bg_1, and CHARA_0 to CHARA_6 load collectiontree_bg_chr0 to
		// collectiontree_bg_chr6. An index matching none of these cases starts no load, so
		// OnFinishedAssetLoadBg is not reached from here and StartSceneMain is not called.
		switch( (CollectionTreeData.TREE_INDEX)CastTreeBaseMain.TreeIndex )
		{
			case CollectionTreeData.TREE_INDEX.MAIN: 	new TextureAssetCallBack( ref bg_tex, "collectiontree_bg_1", OnFinishedAssetLoadBg );	break;
			case CollectionTreeData.TREE_INDEX.CHARA_0: new TextureAssetCallBack( ref bg_tex, "collectiontree_bg_chr0", OnFinishedAssetLoadBg );break;
			case CollectionTreeData.TREE_INDEX.CHARA_1: new TextureAssetCallBack( ref bg_tex, "collectiontree_bg_chr1", OnFinishedAssetLoadBg );break;
			case CollectionTreeData.TREE_INDEX.CHARA_2: new TextureAssetCallBack( ref bg_tex, "collectiontree_bg_chr2", OnFinishedAssetLoadBg );break;
			case CollectionTreeData.TREE_INDEX.CHARA_3: new TextureAssetCallBack( ref bg_tex, "collectiontree_bg_chr3", OnFinishedAssetLoadBg );break;
			case CollectionTreeData.TREE_INDEX.CHARA_4: new TextureAssetCallBack( ref bg_tex, "collectiontree_bg_chr4", OnFinishedAssetLoadBg );break;
			case CollectionTreeData.TREE_INDEX.CHARA_5: new TextureAssetCallBack( ref bg_tex, "collectiontree_bg_chr5", OnFinishedAssetLoadBg );break;
			case CollectionTreeData.TREE_INDEX.CHARA_6: new TextureAssetCallBack( ref bg_tex, "collectiontree_bg_chr6", OnFinishedAssetLoadBg );break;
		}
	}

	/// <summary>
	/// Runs as the callback of the background texture load, and its tex_ argument is not read. Menu
	/// setup and the title come after the background is in place, and StartSceneMain is last, so
	/// the scene starts with both ready.
	/// </summary>
	private void OnFinishedAssetLoadBg( UITexture tex_ )
	{
		// メニューコモンセットアップ
		m_menuCommonDisp.Init( true, true, true );

		// ヘッダータイトル
		string title = "DCT Collection";
		// Every listed tree index produces the same title, "No." followed by the group index; for
		// example group 3 gives "No.3". Only an index outside the enum cases keeps the default
		// title.
		switch( (CollectionTreeData.TREE_INDEX)CastTreeBaseMain.TreeIndex )
		{
			case CollectionTreeData.TREE_INDEX.MAIN:	title = "No."+CastTreeBaseMain.TreeGroupIndex ;break;
			case CollectionTreeData.TREE_INDEX.CHARA_0:	title = "No."+CastTreeBaseMain.TreeGroupIndex ;break;
			case CollectionTreeData.TREE_INDEX.CHARA_1:	title = "No."+CastTreeBaseMain.TreeGroupIndex ;break;
			case CollectionTreeData.TREE_INDEX.CHARA_2: title = "No."+CastTreeBaseMain.TreeGroupIndex ;break;
			case CollectionTreeData.TREE_INDEX.CHARA_3: title = "No."+CastTreeBaseMain.TreeGroupIndex ;break;
			case CollectionTreeData.TREE_INDEX.CHARA_4:	title = "No."+CastTreeBaseMain.TreeGroupIndex ;break;
			case CollectionTreeData.TREE_INDEX.CHARA_5:	title = "No."+CastTreeBaseMain.TreeGroupIndex ;break;
			case CollectionTreeData.TREE_INDEX.CHARA_6:	title = "No."+CastTreeBaseMain.TreeGroupIndex ;break;
		}
		m_menuCommonDisp.InitTitle(	_enable:true
									,_label:title
									,_fadedelay:true
									);

		StartSceneMain();
	}

	//シーン固有の更新処理
	protected override bool OnUpdateScene()
	{
		// Updates the shared library singleton once per scene update. The constant false is the
		// value handed back to the base update loop.
		Singleton<YmCmnLib>.GetInstance().Update();
		
		return false;
	}

	//■-------------------------------------------------
	//■ Public関数
	//■-------------------------------------------------
	//タイトルの描画を行うか
	public void StartTitleDisp( bool isDisp_ )
	{
		// Title display is switched by activating or deactivating only the menu's LeftAnchor
		// child; the rest of the menu is left as it is.
		m_menuCommonDisp.transform.SafeFind("LeftAnchor").gameObject.SetActive( isDisp_ );
	}

	//戻るアイコン入力待ち
	public void OnClickReturn()
	{
		// Leaves through the shared menu's fade-and-load to the CAST_TREE_MENU level.
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_MENU);
	}

	//ドラマへ遷移する
	public void ChangeSceneDrama( int storyId_ )
	{
		// The story scene reads its input from static fields on EventStoryViewController, so these
		// must be set before the fade-and-load starts. The story type is always COLLECTION, and
		// storyId_ is passed through unchanged.
		EventStoryViewController.DCTCollectionBackEnableCheck = true;

		EventStoryViewController.StoryType = DramaData.STORY_TYPE.COLLECTION;
		EventStoryViewController.StoryID  = storyId_;

		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW);
	}

}
