/*
 * Fetches the game's master tables, caches each raw server response in PreviewLabs.PlayerPrefs,
 * and feeds the decoded rows into Singleton<MasterStatus>. UpdateMasterRecode starts a coroutine
 * that walks MasterStatus's version master list and calls RequestMasterRecode for each type, in
 * batches of REQUEST_UNIT_NUM, waiting until RequestManager reports no pending requests between
 * batches. RequestMasterRecode picks an endpoint name and a row handler per MASTER_TYPE and hands
 * them to RequestOrderMst, which marks the request pending in RequestManager and calls
 * connectMaster. connectMaster either replays the cached text for that type or calls the single
 * server endpoint, stores the reply, and decodes it (column/row arrays go through
 * ConvertArrayToHash). After a table's handler has run, its version master revision is saved under
 * a name-plus-id key, and the Flush calls in SaveData, OnApplicationQuit and OnApplicationPause
 * write the prefs out.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorbetor;
using static MasterData;
using static MasterBase;

/// <summary>
/// Derives from MonoSingleton, which is what gives it the Unity lifecycle hooks and
/// StartCoroutine/StopAllCoroutines used below; the rest of this class reaches itself through
/// MasterManager.GetInstance().
/// </summary>
public class MasterManager : MonoSingleton<MasterManager>
{
    // ダウンロードする靜態表をリクエスト毎に分けて、極端に大量のデータを一度にサーバーから流さないように調整する
    // サーバーと回線状態によって調整が必要
    // 彈數を減らせばユーザーが靜態表更新中に送るリクエストが遅延しにくい
    // 彈數を増やせば靜態表更新開始から完了するまでの時間が短くなる
    static readonly int REQUEST_UNIT_NUM = 10;
    
	/// <summary>
	/// The integer value of each member is used in three places: it becomes master_mst_id in the
	/// server request, it is part of the PlayerPrefs cache key, and UpdateMasterRecodeInternal
	/// casts VersionMaster.id back to this enum. Renumbering a member therefore orphans its cached
	/// data and changes what the server is asked for. MAX takes the value after the last explicit
	/// member, so it equals 170001.
	/// </summary>
	public enum MASTER_TYPE:int
	{
		/// <summary>
		/// No case in RequestMasterRecode matches NONE (nor MAX), so passing either one sends
		/// nothing.
		/// </summary>
		NONE = 0,
		
		//■静的
		//------------------------------------------------------------------
		VERSION_MASTER	                = 1, 	// バージョン管理
		
		
		
		//■コモン
		//------------------------------------------------------------------
		COMMON_NG_WORD                  = 1000, // NGワードマスタ
		
		
		
		//■シリーズ
		//------------------------------------------------------------------
		SERIES_MST                 		= 1100, // シリーズマスタ
		
		
		
		//■カード
		//------------------------------------------------------------------
		CARD_MST                 		= 10000,// カードマスタ
		/// <summary>
		/// Its case in RequestMasterRecode only breaks, so no request is made for this table;
		/// CARD_FUTION_CASH behaves the same way.
		/// </summary>
		CARD_GROUP                 		= 10001,// カード_GROUPマスタ
		
		CARD_GROW_TYPE                 	= 10002,// 汎用カードグロータイプマスタ
		CARD_FUTION_CASH               	= 10003,// カード合成経験値マスタ
		CARD_FUTION_SYSTEM             	= 10004,// カード合成金額マスタ
		
		CARD_COMBINE_GROUP              = 10005,// 合成カードグループ
		
		CARD_COPYRIGHT_GROUP            = 10006,// 著作権グループ
		
		
		
		//■カード・スキル
		//------------------------------------------------------------------
		CARD_SKILL_MST                 	= 10100,// カードスキルマスタ
		CARD_SKILL_DETAIL              	= 10101,// カードスキル詳細マスタ
		CARD_SKILL_GROW_TYPE           	= 10102,// カードスキルグロータイプマスタ
		
		
		
		//■カード・デッキ
		//------------------------------------------------------------------
		CARD_DECK_RANK                 	= 10200,// カードデッキランクマスタ
		
		CARD_DECK_NICKNEME_MST         	= 10300,// カードデッキ異名マスタ
		CARD_DECK_NICKNEME_TERMS       	= 10301,// カードデッキ異名条件マスタ
		
		
		
		//■カード・リーダースキル
		//------------------------------------------------------------------
		CARD_LEADER_SKILL_MST          	= 10400,// カードLEADERスキルマスタ
		CARD_LEADER_SKILL_DETAIL       	= 10401,// カードLEADERスキル詳細マスタ
		
		
		
		//■カード・共通システムマスタ
		//------------------------------------------------------------------
		CARD_COMMON_SYSTEM_MST			= 10500,// カード共通システムマスタ
		
		
		
		//■ガチャ_ガイア
		//------------------------------------------------------------------
		GACHA_GAIA_MST                 	= 20000,// ガチャ_ガイアマスタ
		/// <summary>
		/// The GACHA_GAIA_* members all have empty cases in RequestMasterRecode, so listing them in
		/// the version master only increases the batch count in UpdateMasterRecodeInternal.
		/// </summary>
		GACHA_GAIA_GROUP               	= 20001,// ガチャ_ガイアグループマスタ
		GACHA_GAIA_CARD                	= 20002,// ガチャ_ガイアカードマスタ
		GACHA_GAIA_DISPLAY_RATE        	= 20003,// ガチャ_ガイア表示排出率マスタ
		
		
		//■ガチャ_フォース
		//------------------------------------------------------------------
		GACHA_SYSTEM                   	= 20100,// ガチャシステムマスタ
		GACHA_COMMERCIAL               	= 20200,// ガチャCMマスタ
		
		
		
		//■劇場_アバター
		//------------------------------------------------------------------
		THEATRE_AVATAR_MST             	= 30000,// 劇場_アバターマスタ
		THEATRE_AVATAR_SALE            	= 30001,// 劇場_アバター販売マスタ
		THEATRE_AVATAR_TERMS           	= 30002,// 劇場_アバター條件マスタ
		
		
		
		//■劇場_観客の歡声
		//------------------------------------------------------------------
		THEATRE_CHEER_GROUP            	= 30100,// 劇場_観客の歡声グループマスタ
		THEATRE_CHEER_MANAGER          	= 30101,// 劇場_観客の歡声マスタ
		THEATRE_CHEER_DROPITEM         	= 30102,// 劇場_観客の歡声特典マスタ
		
		
		
		//■劇場_豊穣祭
		//------------------------------------------------------------------
		THEATRE_HARVEST_SYSTEM         	= 30200,// 劇場_豊穣祭システムマスタ
		THEATRE_HARVEST_GROUP          	= 30201,// 劇場_豊穣祭グループマスタ
		THEATRE_HARVEST_MANAGER        	= 30202,// 劇場_豊穣祭マスタ
		THEATRE_HARVEST_DROPITEM       	= 30203,// 劇場_豊穣祭特典マスタ
		
		
		
		//■劇場_SDキャラドレス
		//------------------------------------------------------------------
		THEATRE_SD_CHAR_DRESS_MANAGER	= 30300,// 劇場_SDキャラドレスマスタ
		THEATRE_SD_CHAR_DRESS_TERMS		= 30301,// 劇場_SDキャラドレス条件マスタ
		
		
		
		//■劇場_SDキャラトークマスタ
		//------------------------------------------------------------------
		THEATRE_SD_CHAR_TALK_MANAGER    = 30400,// 劇場_SDキャラトークマスタ
		THEATRE_SD_CHAR_TALK_TERMS		= 30401,// 劇場_SDキャラトーク条件マスタ
		
		
		
		//■劇場_スキルマスタ
		//------------------------------------------------------------------
		THEATRE_SKILL					= 30500,// 劇場_スキルマスタ
		
		
		
		//■劇場_観客ポジションマスタ
		//------------------------------------------------------------------
		THEATRE_SPECTATOR_POSTION		= 30600,// 劇場_観客ポジションマスタ
		
		
		
		//■バックステージマスタ
		//------------------------------------------------------------------
		BACKSTAGE_MST                   = 40000,// バックステージマスタ
		BACKSTAGE_GROUP                 = 40001,// バックステージグループマスタ
		BACKSTAGE_SYSTEM                = 40002,// バックステージシステムマスタ

		
		
		//■バックステージプレゼントマスタ
		//------------------------------------------------------------------	
		BACKSTAGE_PRESENT_MST           = 40100,// バックステージプレゼントマスタ
		BACKSTAGE_PRESENT_REACTION      = 40101,// バックステージプレゼントリアクションマスタ
		BACKSTAGE_PRESENT_TERMS         = 40102,// バックステージプレゼント條件マスタ
		

		
		//■バックステージトークマスタ
		//------------------------------------------------------------------	
		BACKSTAGE_TALK                  = 40200,// バックステージトークマスタ
		
		
		
		//■バックステージ
		//------------------------------------------------------------------	
		BACKSTAGE_VISIT	                = 40300,// バックステージ
		
		
		//■データ
		//------------------------------------------------------------------
		USER_DATA_SYSTEM                = 50000,// ユーザデータマスタ
		USER_DATA_LV                    = 50100,// ユーザーレベルマスタ
		
		
		
	    //■パフォーム
		//------------------------------------------------------------------
		PERFORM_MST                     = 60000,// パフォームマスタ
		PERFORM_SYSTEM                  = 60001,// パフォームシステムマスタ
		PERFORM_TERMS                   = 60002,// パフォーム条件マスタ
		PERFORM_MUSICAL_GROUP           = 60003,// 楽曲グループマスタ
		PERFORM_CLEAR_VOICE             = 60004,// パフォームクリアボイスマスタ
		
		
	    //■パフォーム結果報酬
		//------------------------------------------------------------------
		PERFORM_REWARD_DROP             = 60100,// パフォーム結果報酬ドロップマスタ
		PERFORM_REWARD_ITEM             = 60101,// パフォーム結果報酬ドロップアイテムマスタ
		
		PERFORM_REWARD_CLEAR_MANAGER	= 60102,// パフォーム結果報酬_クリアマスタ
		PERFORM_REWARD_COMBO_MANAGER    = 60103,// パフォーム結果報酬_コンボマスタ
		PERFORM_REWARD_DEFAULT_MANAGER  = 60104,// パフォーム結果報酬_基礎報酬マスタ
		PERFORM_REWARD_FULL_MANAGER     = 60105,// パフォーム結果報酬_終盤スコアマスタ
		PERFORM_REWARD_MC_MANAGER	    = 60106,// パフォーム結果報酬_MCマスタ
		PERFORM_REWARD_RANK_MANAGER	    = 60107,// パフォーム結果報酬_最高ランクマスタ
		
		
		//■パフォーム_テンション
		//------------------------------------------------------------------
		PERFORM_TENSION_LOTTERY         = 60200,// パフォーム_テンション抽選マスタ
		PERFORM_TENSION_MANAGER	        = 60201,// パフォーム_テンションマスタ
		
		//■パフォーム_ボーナス
		//------------------------------------------------------------------
		PERFORM_SERIES_BONUS            = 60401,// パフォーム_シリーズボーナスマスタ
		PERFORM_DRESS_BONUS             = 60402,// パフォーム_ドレスボーナスマスタ
		
		//■パフォーム_報酬
		//------------------------------------------------------------------
		PERFORM_PUBLICLY_MC_CARD        = 60500,// パフォーム_MCカードマスタ
		
		
		
	    //■クエスト
		//------------------------------------------------------------------
		QUEST_MANAGER                   = 70000,// クエストマスタ
		QUEST_CONTENTS                  = 70001,// クエストコンテンツマスタ
		
		
	    //■クエストクリア
		//------------------------------------------------------------------
		QUEST_CLEAR_TERMS               = 70100,// クエストクリア條件マスタ
		QUEST_CLEAR_REWARD              = 70101,// クエストクリア報酬マスタ
		QUEST_CLEAR_UNLOCK              = 70102,// クエストクリア解禁マスタ
		
		
		
	    //■ストーリー
		//------------------------------------------------------------------
		STORY_SYSTEM	                = 80000,// ストーリー
		/// <summary>
		/// STORY_MAIN and STORY_BACKSTAGE have empty cases, while STORY_NEWBIE, STORY_MEMBER,
		/// STORY_LOVELY and STORY_EVENT are each requested with their own endpoint name.
		/// </summary>
		STORY_MAIN			            = 80100,// ストーリー：メイン
		STORY_NEWBIE		            = 80101,// ストーリー：ルーキー編
		STORY_MEMBER		            = 80102,// ストーリー：メンバー個別編
		STORY_LOVELY		            = 80103,// ストーリー：メンバー個別編
		STORY_BACKSTAGE		            = 80104,// ストーリー：バックステージ
		STORY_EVENT		                = 80105,// ストーリー：イベント
		
		
	    //■ストーリークリア
		//------------------------------------------------------------------
		STORY_CLEAR_REWARD              = 80200,// ストーリークリア報酬
		
		
		
	    //■ストーリー_コレクション
		//------------------------------------------------------------------
		STORY_COLLECTION                = 80300,// ストーリーコレクションマスタ
		
		
		
	    //■スキル_条件
		//------------------------------------------------------------------
		SKILL_TERMS_CONTINUE            = 90000,// スキル総則_継続条件マスタ
		SKILL_TERMS_PROC                = 90001,// スキル総則_発動条件マスタ
		SKILL_TERMS_TARGET              = 90002,// スキル総則_スキル対象条件マスタ
		
		
		
	    //■キャラクター
		//------------------------------------------------------------------
		CHARACTER_LOVELY                = 100000,   //キャラクターらぶりんぐ
		
		
		
	    //■CPKストリーミング
		//------------------------------------------------------------------
		CPK_FILE_VERSION                = 110000,
		
		
		
	    //■イベント
		//------------------------------------------------------------------
		EVENT_MANAGER                   = 120000,   // イベント管理マスタ
		/// <summary>
		/// The EVENT_* members that do have a case in RequestMasterRecode all go through the
		/// reflection path there, and each one needs a matching case in MasterType2GenericType.
		/// </summary>
		EVENT_POINT_REWARD_DROP         = 120001,   // イベントポイント報酬ドロップマスタ
		EVENT_POINT_REWARD_ITEM         = 120002,   // イベントポイント報酬アイテムマスタ
		EVENT_RANKING_REWARD_RANGE      = 120003,   // イベントランキング報酬範囲マスタ
		EVENT_RANKING_REWARD_ITEM       = 120004,   // イベントランキング報酬アイテムマスタ
		EVENT_RANKING_REWARD_AGREE      = 120005,   // イベントランキング報酬アイテムマスタ
		EVENT_STORY_CONFIG              = 120006,   // イベントストーリー設定マスタ
		EVENT_STORY_CONTENTS            = 120007,   // イベントストーリーコンテンツマスタ
		EVENT_STORY_CLEAR_REWARD        = 120008,   // イベントストーリークリア報酬マスタ
		EVENT_STORY_CLEAR_UNLOCK        = 120009,   // イベントストーリークリア解禁マスタ
		EVENT_STORY_CLEAR_TERMS         = 120010,   // イベントストーリークリア条件マスタ
		EVENT_BATTLE_CONFIG             = 120011,   // イベントバトル設定マスタ
		EVENT_POINT_BOOST_MANAGER       = 120012,   // イベントブーストマネージャーマスタ
		/// <summary>
		/// Neither this member nor EVENT_POINT_BOOST_GROUP appears in RequestMasterRecode's switch
		/// or in MasterType2GenericType, so a version master entry for them makes no request.
		/// </summary>
		EVENT_POINT_BOOST_CONTENTS      = 120013,   // イベントブーストマネージャーコンテンツマスタ
		EVENT_POINT_BOOST_GROUP         = 120014,   // イベントブーストマネージャグループマスタ
		
		/// <summary>
		/// It sits outside the 120000–120014 run but is still listed with the other event members
		/// in both RequestMasterRecode and MasterType2GenericType.
		/// </summary>
		EVENT_SPECIAL_EFFECT_CARD       = 120101,   // イベント 特効カードマスタ
		
		
	    //■アゲーマスタ
		//------------------------------------------------------------------
		USER_AGREE_MST					= 130000,	// アゲー マスタ
		
		
		
	    //■アセットマスタ
		//------------------------------------------------------------------
		ASSET_MST						= 140000,	// アセットマスタ
		
		
		
	    //■コレクションマスタ
		//------------------------------------------------------------------
		COLLECTION_TREE_MST				= 150000,	// コレクションツリーマスタ
		COLLECTION_TREE_ASSET_MST		= 150001,	// コレクションツリーアセットマスタ
		
		
		
	    //■演出シナリオマスタ
		//------------------------------------------------------------------
		COMMON_SD_COMMERCIAL_SCRIPT_MST	= 160000,	// 演出CMシナリオマスタ
		
		
		
	    //■SNSコメントマスタ
		//------------------------------------------------------------------
		COMMON_SOCIAL_CONNECTOR_TEXT_MST = 170000,	// SNSコメントマスタ
		
		
		//■最大数を算出するためのデータ構造
		//------------------------------------------------------------------
		MAX										// マスタの最大数(配列作成に使用)
	};
	
	
    /// <summary>
    /// Signature of a per-table handler; RequestOrderMst calls it once with the whole decoded table
    /// (for example a List&lt;CardMst&gt;), not once per row.
    /// </summary>
    public delegate void MstRecodeCallback<DataType> (DataType data);
    
    static private MstRecodeCallback<List<NgWord>> cbNgWord;                                // NGワードマスタ

    // シリーズ
    static private MstRecodeCallback<List<SeriesMst>> cbSeriesMst;                          // シリーズマスタ
	
    // カード
    static private MstRecodeCallback<List<CardMst>> cbCardMst;                              // カードマスタ
    static private MstRecodeCallback<List<CardGrowType>> cbCardGrowType;                    // カード育成タイプマスタ
    static private MstRecodeCallback<List<CardFusionSystem>> cbCardFusionSystem;            // カード合成システムマスタ
    static private MstRecodeCallback<List<CardCombineGroup>> cbCardCombineGroup;            // 合成カードグループマスタ
    static private MstRecodeCallback<List<CardCopyrightGroup>> cbCardCopyrightGroup;        // 著作権カードグループマスタ
	
    static private MstRecodeCallback<List<CardSkillMst>> cbCardSkillMst;                    // カードスキルマスタ
    static private MstRecodeCallback<List<CardSkillDetail>> cbCardSkillDetail;              // カードスキル詳細マスタ
    static private MstRecodeCallback<List<CardSkillGrowType>> cbCardSkillGrowType;          // カードスキル育成タイプマスタ

    static private MstRecodeCallback<List<CardLeaderSkillMst>> cbCardLeaderSkillMst;        // カードリーダースキルマスタ
    static private MstRecodeCallback<List<CardLeaderSkillDetail>> cbCardLeaderSkillDetail;  // カードリーダースキル詳細マスタ
	
    static private MstRecodeCallback<List<CardCommonSystemMst>> cbCardCommonSystemMst;      // カード共通システムマスタ

    // ガチャ
    static private MstRecodeCallback<List<GachaSystem>> cbGachaSystem;                      // ガチャシステムマスタ
    static private MstRecodeCallback<List<GachaCommercial>> cbGachaCommercial;              // ガチャCMマスタ
    
    // 劇場
    static private MstRecodeCallback<List<TheatreAvatarMst>> cbTheatreAvatarMst;            // 劇場アバターマスタ	
    static private MstRecodeCallback<List<Terms>> cbTheatreAvatarTerms;                     // 劇場アバター条件マスタ
	
    // バックステージ
    static private MstRecodeCallback<List<BackstagePresentMst>> cbBackstagePresentMst;      // バックステージプレゼントマスタ
	
    // データ
    static private MstRecodeCallback<List<UserDataSystem>> cbUserDataSystem;                // ユーザーデータシステムマスタ
    static private MstRecodeCallback<List<UserDataLv>> cbUserDataLv;                        // ユーザーデータレベルマスタ

    // パフォーム
    static private MstRecodeCallback<List<PerformMst>> cbPerformMst;                        // パフォームマスタ
    static private MstRecodeCallback<List<PerformSystem>> cbPerformSystem;                  // パフォームシステムマスタ
    static private MstRecodeCallback<List<PerformMusicalGroup>> cbPerformMusicalGroup;      // 楽曲グループマスタ
    static private MstRecodeCallback<List<PerformSeriesBonus>> cbPerformSeriesBonus;        // パフォームシリーズボーナスマスタ
    static private MstRecodeCallback<List<PerformDressBonus>> cbPerformDressBonus;          // パフォームドレスボーナスマスタ
    static private MstRecodeCallback<List<PerformPubliclyMcCard>> cbPerformPubliclyMcCard;  // パフォーム MCカードマスタ

    // ストーリー
    static private MstRecodeCallback<List<StoryNewbie>> cbStoryNewbie;                      // ストーリールーキーマスタ
    static private MstRecodeCallback<List<StoryMember>> cbStoryMember;                      // ストーリーメンバーマスタ
    static private MstRecodeCallback<List<StoryLovely>> cbStoryLovely;                      // ストーリーめっちゃLOVE
    static private MstRecodeCallback<List<StoryEvent>> cbStoryEvent;                        // ストーリーイベント
    static private MstRecodeCallback<List<StoryClearReward>> cbStoryClearReward;            // ストーリークリア報酬マスタ	

    // スキル条件
    static private MstRecodeCallback<List<SkillContinueTerms>> cbSkillContinueTerms;        // スキル継続条件マスタ
    static private MstRecodeCallback<List<SkillProcTerms>> cbSkillProcTerms;                // スキル発動条件マスタ
    static private MstRecodeCallback<List<SkillTargetTerms>> cbSkillTargetTerms;            // スキル効果対象条件マスタ

    // バージョン
    static private MstRecodeCallback<List<CharacterLovely>> cbCharacterLovely;              // キャラクターめっちゃLOVE
    static private MstRecodeCallback<List<CpkVersion>> cbCpkVersion;                        // CPKストリーミングバージョン
    static private MstRecodeCallback<List<UserAgree>> cbUserAgree;                          // アゲーバージョン
    
	
    // アセット
    static private MstRecodeCallback<List<AssetMst>>				cbAssetMst;				// アセットマスタ
	
    // コレクション
    static private MstRecodeCallback<List<CollectionTreeMst>>		cbCollectionTreeMst;	// コレクションツリーマスタ
    static private MstRecodeCallback<List<CollectionTreeAssetMst>>	cbCollectionTreeAssetMst;// コレクションツリーアセットマスタ
	
    // 演出CMシナリオマスタ
    static private MstRecodeCallback<List<CommonSdCommercialScriptMst>>	cbCommonSdCommercialScriptMst;	// 演出CMシナリオマスタ
	
    // SNSコメント
    static private MstRecodeCallback<List<SnsCommentMst>>			cbSnsCommentMst;		// SNSコメントマスタ
	
    static private MstRecodeCallback<List<VersionMaster>>           cbVersionMaster;		// バージョン管理マスタ

    /// <summary>
    /// Writes out everything held in PreviewLabs.PlayerPrefs, including the cached tables and the
    /// download revisions set by SetDownloadRevision.
    /// </summary>
    public void SaveData()
    {
        PreviewLabs.PlayerPrefs.Flush();
    }

    /// <summary>
    /// Flushes first and then lets the singleton base class run its own quit handling.
    /// </summary>
    public override void OnApplicationQuit()
    {
        PreviewLabs.PlayerPrefs.Flush();
        base.OnApplicationQuit();
    }

    /// <summary>
    /// Unity sends true when the app goes into the background and false when it comes back, so the
    /// flush happens only on the way out.
    /// </summary>
    public void OnApplicationPause(bool _isPause)
    {
        if (_isPause)
        {
            PreviewLabs.PlayerPrefs.Flush();
        }
    }

    /// <summary>
    /// Builds the per-type cache key; for example, CARD_MST (10000) gives
    /// "MasterRecodeInClientValues_10000". connectMaster both reads and writes this key, so the two
    /// sides stay in step only while the enum values stay the same.
    /// </summary>
    string GetMasterRecodePrefsKey(int _type)
    {
        //DownLoadが完了しているものから削除するのでClient_を付ける
        return "MasterRecodeInClientValues_" + _type;
    }

    /// <summary>
    /// Gets one table either from the cached response or from the server, and always ends by
    /// calling cb exactly once per attempt with (data, error, http code, reconnector).
    /// _isForceServer skips the cache, _isForceResData forbids the network, and _isArray picks
    /// between the column/row format and a direct decode into DataType. On the network path cb runs
    /// later from the HTTP handler; on the cache and error paths it runs before this method
    /// returns.
    /// </summary>
    void connectMaster<DataType>(MASTER_TYPE _type, RequestManager.StdCallback<DataType> cb, bool _isForceServer = false, bool _isForceResData = false, bool _isArray = true)
    {
        string prefKey = GetMasterRecodePrefsKey((int)_type);

        string retSnap;
        // A forced read ignores the cache entirely; the stored value is still compared later, in
        // the loaded handler.
        if (_isForceServer) retSnap = null;
        else retSnap = PreviewLabs.PlayerPrefs.GetString(prefKey);
        // An empty stored string counts as "not cached", so a missing key and an empty value take
        // the same branch.
        if (retSnap != null && retSnap.Length == 0) retSnap = null;

		// Branch table: not forced and cached → replay the cache; not cached and _isForceResData
		// false → server; not cached (or forced) with _isForceResData true → the final error
		// branch. For example, _isForceServer true with _isForceResData true always ends in the
		// error log and a default result.
		if (retSnap == null && _isForceResData == false)
        {
            Log.i("★有新版本的靜態表。更新開始: " + _type);
            
			
            // Every table uses this one endpoint; the server tells them apart by master_mst_id.
            string url = "common/get_master_recode";
            Hashtable arg = new Hashtable();
			// Needs a logged-in session: the sid is read from UserStatus at request time.
			var sKey = Singleton<UserStatus>.GetInstance().sKey;
			arg.Add("sid", sKey.sid);
			arg.Add("version", Ralnezo.ServerConnector.GetGameVersion());
			arg.Add("platform", 2);
            arg.Add("rnd", 0);
            arg.Add("login", 0);
            arg.Add("version_mst_revision", 0);
            arg.Add("master_mst_id", (int)_type);
            // Must agree with the decode branch chosen in the loaded handler, which also keys off
            // _isArray.
            arg.Add("is_array", _isArray ? 1 : 0);
            
            Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler();
            // Retrying reuses the same handler, so a reconnect sends the identical URL and lands
            // in the same loaded/error delegates below.
            RequestManager.Reconnector recon = new RequestManager.Reconnector(delegate() {
                Log.i("reconnect : " + url);
                Dorbetor.Http.connect(hdl);
            });
			// The arguments travel in the path itself: they are JSON-encoded, then passed through
			// Ralnezo.Security in X_OR mode, then appended after a slash.
			hdl.url = url + "/" + Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, NewJSON.JsonEncode(arg));
            Log.i("Connecting URL: " + url);

			hdl.timeout = 60;

            // The response bytes are read as UTF-8 text and stored exactly as received, before
            // decoding, so the cache branch later replays the same text through the same Rpc
            // decoding.
            hdl.loaded = delegate(byte[] in_data) {
                string enc_data = Encoding.UTF8.GetString(in_data);
                // On a forced download the cache is rewritten only when the new text differs; a
                // normal download always overwrites it.
                if (_isForceServer)
                {
                    if (PreviewLabs.PlayerPrefs.GetString(prefKey) != enc_data)
                    {//保存されている情報と異なる場合はなにかあったと考え
                        PreviewLabs.PlayerPrefs.SetString(prefKey, enc_data);
                    }
                }
                else
                {
                    PreviewLabs.PlayerPrefs.SetString(prefKey, enc_data);
                }

                // Single-object replies are decoded straight into DataType; there is no row
                // conversion on this path.
                if (!_isArray)
                {
                    var rpc = new Ralnezo.Rpc<DataType, RequestManager.ErrorResponse>(Ralnezo.Security.Mode.X_OR, in_data);
                    cb(rpc.data, rpc.err, -1, recon);
                }
                else
                {
                    // Array replies arrive as column names plus rows of strings and need
                    // ConvertArrayToHash to become DataType.
                    var rpc = new Ralnezo.Rpc<MasterDataArray, RequestManager.ErrorResponse>(Ralnezo.Security.Mode.X_OR, in_data);
                    
                    // When the reply has no data (for example, an error reply), dat stays default,
                    // which is null for the List types used here; RequestOrderMst then skips the
                    // table handler.
                    DataType dat = default(DataType);
                    if (rpc.data != null)
                    {
                        dat = ConvertArrayToHash<DataType>(_type, rpc.data);
                    }
                    
                    cb(dat, rpc.err, -1, recon);
                }
            };
            // On an HTTP failure the callback gets no error object but the handler's error code.
            // The reconnector is passed along so the retry can resend the same request.
            hdl.error = delegate (int error_code, Dorbetor.HttpHandler handle) {
                cb(default(DataType), null, error_code, recon);
            };
            Dorbetor.Http.connect(hdl);
        }
        else if (retSnap != null)
        {
            // Cached path: there is nothing to retry, so the reconnector handed to cb does
            // nothing.
            Log.i("相同版本的靜態表。不須更新: " + _type);
            if (!_isArray)
            {
                var rpc = new Ralnezo.Rpc<DataType, RequestManager.ErrorResponse>(Ralnezo.Security.Mode.X_OR, retSnap);
                cb(rpc.data, rpc.err, -1, new RequestManager.Reconnector(delegate() {}));
            }
            else
            {
                var rpc = new Ralnezo.Rpc<MasterDataArray, RequestManager.ErrorResponse>(Ralnezo.Security.Mode.X_OR, retSnap);

                DataType dat = default(DataType);
                if (rpc.data != null)
                {
                    dat = ConvertArrayToHash<DataType>(_type, rpc.data);
                }

                cb(dat, rpc.err, -1, new RequestManager.Reconnector(delegate() {}));
            }
        }
        else
        {
            // Reached only when there is no usable cache and _isForceResData forbids asking the
            // server; the -1 code and null error go to the caller's error check.
            Log.e("※無此資料的靜態表。異常狀態: " + _type);
            cb(default(DataType), null, -1, new RequestManager.Reconnector(delegate () { }));
        }
    }

    /// <summary>
    /// Compact table format: k holds the column names, and each entry of v is one row with one
    /// string per column, in the same order as k.
    /// </summary>
    public class MasterDataArray
    {
        public List<string> k = new List<string>();
        public List<List<string>> v = new List<List<string>>();
    }

    /// <summary>
    /// Turns the column/row form into a list of name→value objects and round-trips it through JSON
    /// so that NewJSON.JsonDecode can fill DataType. For example, k=["id","name"] and
    /// v=[["1","a"],["2","b"]] become [{"id":"1","name":"a"},{"id":"2","name":"b"}], and every
    /// value stays a string. The _type argument is not read.
    /// </summary>
    DataType ConvertArrayToHash<DataType>(MASTER_TYPE _type, MasterDataArray _dat)
    {
        ArrayList l_list = new ArrayList();

        // キー構成要素数
        int l_keyLenght = _dat.k.Count;

        // 要素数
        int l_length = _dat.v.Count;

        // 要素なしの場合は空の値を返す
        if (l_length <= 0)
        {
            // With zero rows, no list is built; the result is whatever JsonDecode returns for
            // empty input.
            return NewJSON.JsonDecode<DataType>(string.Empty);
        }

        // キー構成要素とデータ構成要素の要素数が異なる場合
        List<string> l_values = _dat.v[0];
        // Only the first row is checked, and a mismatch is only logged; the loop below still runs.
        if (l_values.Count != l_keyLenght)
        {
            Debug.LogError("different master keys and values length");
        }

        for (int i = 0; i < l_length; i++)
        {
            List<string> l_val = _dat.v[i];

            Hashtable l_hash = new Hashtable();
            for (int n = 0; n < l_keyLenght; n++)
            {
                // A row shorter than k makes l_val[n] throw, extra entries in a row are ignored,
                // and a repeated column name in k makes Hashtable.Add throw.
                l_hash.Add(_dat.k[n], l_val[n]);
            }
            l_list.Add(l_hash);
        }

        string l_json = NewJSON.JsonEncode(l_list);
        DataType l_returnList = NewJSON.JsonDecode<DataType>(l_json);

        return l_returnList;
    }

    /// <summary>
    /// Wraps connectMaster with RequestManager bookkeeping: the API name is marked pending first,
    /// and on a reply that the error check accepts, the handler runs, the version revision is
    /// saved, and the pending mark is cleared. If isNoHost is true, nothing is sent after the mark
    /// is set.
    /// </summary>
    void RequestOrderMst<DataType>(MASTER_TYPE _type, string _requestAPI, MstRecodeCallback<DataType> _cb, bool _isForceServer = false, bool _isForceResData = false, MasterData.VersionMaster _vm_data=null, bool _isArray = true)
    {
        RequestManager.GetInstance().setRequest(_requestAPI, true);

        if (RequestManager.GetInstance().isNoHost == false)
        {
            connectMaster<DataType>(_type, (DataType _dat, RequestManager.ErrorResponse _err, int _httpcode, RequestManager.Reconnector _recon) => {
                
                // Error reply, HTTP code and reconnector all go to RequestManager; only a false
                // result continues to the handler and to clearing the pending mark.
                if (RequestManager.GetInstance().GetErrorResponce(_err, _httpcode, _recon, true, _requestAPI) == false)
                {
                    // A null table (no data or empty decode) skips both the handler and the
                    // revision save, but still clears the pending mark.
                    if (_dat != null)
                    {
                        _cb(_dat);
                        if (_vm_data != null)
                        {
                            // Key is the version entry's name followed by its id, for example name
                            // "X" with id 10000 gives "X10000". Because it is saved after the
                            // handler has run, a table that was never delivered keeps its old
                            // revision.
                            string l_key = _vm_data.name + _vm_data.id.ToString();
                            MasterManager.GetInstance().SetDownloadRevision(l_key, _vm_data.revision);
                        }
                    }
                    RequestManager.GetInstance().setRequest(_requestAPI, false);
                }
            }, _isForceServer, _isForceResData, _isArray);
        }
    }   


    /// <summary>
    /// Same flow as RequestOrderMst, but the handler takes object so that callers can pick DataType
    /// at run time. It must stay public and keep this name, because RequestMasterRecode finds it
    /// with GetMethod("RequestOrderMstSub"); a second overload with this name would make that
    /// lookup ambiguous.
    /// </summary>
    public void RequestOrderMstSub<DataType>(MASTER_TYPE _type, string _requestAPI, MstRecodeCallback<object> _cb, bool _isForceServer = false, bool _isForceResData = false, MasterData.VersionMaster _vm_data = null, bool _isArray = true)
    {
        RequestManager.GetInstance().setRequest(_requestAPI, true);

        if (RequestManager.GetInstance().isNoHost == false)
        {
            connectMaster<DataType>(_type, (DataType _dat, RequestManager.ErrorResponse _err, int _httpcode, RequestManager.Reconnector _recon) => {
                
                if (RequestManager.GetInstance().GetErrorResponce(_err, _httpcode, _recon, true, _requestAPI) == false)
                {
                    if (_dat != null)
                    {
                        // The typed table is passed as object; the event handler in
                        // RequestMasterRecode casts it back to IList.
                        _cb(_dat);
                        if (_vm_data != null)
                        {
                            string l_key = _vm_data.name + _vm_data.id.ToString();
                            MasterManager.GetInstance().SetDownloadRevision(l_key, _vm_data.revision);
                        }
                    }
                    RequestManager.GetInstance().setRequest(_requestAPI, false);
                }
            }, _isForceServer, _isForceResData, _isArray);
        }
    }   

    public void CancelUpdate()
    {
        // This stops only the batching coroutine; requests already handed to Dorbetor.Http still
        // complete and still run their handlers.
        StopAllCoroutines();
        
        RequestManager.GetInstance().NowMasterUpdate = false; //一応もどす
    }
    
    //静的表の再取得----------------------------------------------------------------
    //サインアップ時も通る
    public void UpdateMasterRecode()
    {
        // Only one update pass at a time. StartCoroutine runs the coroutine up to its first yield
        // right away, so NowMasterUpdate is already true when this call returns.
        if (RequestManager.GetInstance().NowMasterUpdate == false)
        {
            StartCoroutine(UpdateMasterRecodeInternal());
        }
    }

	/// <summary>
	/// Requests each table listed in the version master. Hashtable order is not defined, so the
	/// order of tables is not either.
	/// </summary>
	IEnumerator UpdateMasterRecodeInternal()
	{
        RequestManager.GetInstance().NowMasterUpdate = true;
        
		Hashtable versionMst = Singleton<MasterStatus>.GetInstance().versionMasterList;
        
        int requestCount = 0;
		foreach (DictionaryEntry de in versionMst){
			VersionMaster data = (VersionMaster)de.Value;
            MASTER_TYPE type = (MASTER_TYPE)data.id;

            // VERSION_MASTER is skipped here and fetched only through
            // RequestOrderMstVersionMaster.
            if (type == MASTER_TYPE.VERSION_MASTER) {
                //skip. ここでやろうとすると2回ロードするかも
            } else {
                // Entries not flagged IsNotUpdate are fetched with _isForceServer true, bypassing
                // the cache; flagged entries may be served from it. The entry is also passed on so
                // that its revision can be saved after success.
                RequestMasterRecode(type, data.IsNotUpdate == false, data);
                requestCount++;
                // The count includes types whose case is empty and so sent nothing. With 25
                // entries, 10 are issued, the coroutine waits until GetIsRequesting(true) is
                // false, 10 more follow, another wait, then the last 5 are issued with no wait
                // after them.
                if (requestCount >= REQUEST_UNIT_NUM)
                {
                    requestCount = 0;
                    while (RequestManager.GetInstance().GetIsRequesting(true))
                    {
                        yield return null;
                    }
                }
            }
		}

		// Cleared as soon as the last batch is issued, so requests from that final batch can still
		// be in flight.
		RequestManager.GetInstance().NowMasterUpdate = false;
	}

    
    public void DeleteMasterRecode()
    {
        // Removes the whole PreviewLabs save file, which takes the download revisions with it, not
        // just the cached tables.
        PreviewLabs.PlayerPrefs.DeleteSaveFile();
    }
	
	/// <summary>
	/// Maps an event master type to the List&lt;T&gt; used as the generic argument for
	/// RequestOrderMstSub. Any other type logs and returns null, and MakeGenericMethod(null) would
	/// then throw, so every event type routed to reflection needs a case here.
	/// </summary>
	public static System.Type MasterType2GenericType(MasterManager.MASTER_TYPE type)
	{
		switch(type)
		{
		case MasterManager.MASTER_TYPE.EVENT_MANAGER:
			return typeof(System.Collections.Generic.List<EventManager>);
		case MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP:
			return typeof(System.Collections.Generic.List<EventPointRewardDrop>);
		case MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM:
			return typeof(System.Collections.Generic.List<EventPointRewardItem>);
		case MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE:
			return typeof(System.Collections.Generic.List<EventRankingRewardRange>);
		case MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM:
			return typeof(System.Collections.Generic.List<EventRankingRewardItem>);
		case MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE:
			return typeof(System.Collections.Generic.List<EventRankingRewardAgree>);
		case MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG:
			return typeof(System.Collections.Generic.List<EventStoryConfig>);
		case MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS:
			return typeof(System.Collections.Generic.List<EventStoryContents>);
		case MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD:
			return typeof(System.Collections.Generic.List<EventStoryClearReward>);
		case MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK:
			return typeof(System.Collections.Generic.List<EventStoryClearUnlock>);
		case MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS:
			return typeof(System.Collections.Generic.List<EventStoryClearTerms>);
		case MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG:
			return typeof(System.Collections.Generic.List<EventBattleConfig>);
		case MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER:
			return typeof(System.Collections.Generic.List<EventPointBoostManager>);
		case MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD:
			return typeof(System.Collections.Generic.List<EventSpecialEffectCard>);			
		default:
			Debug.LogError("MasterType unkwon:" + type.ToString());
			return null;
		}
	}
	
    /// <summary>
    /// Downloads the version master and stores each entry in MasterStatus, where
    /// UpdateMasterRecodeInternal later reads them. Being called during an update only logs an
    /// error; the request is still made. No VersionMaster entry is passed, so no revision is saved
    /// for this table.
    /// </summary>
    public void RequestOrderMstVersionMaster(bool _isForceServer = false, bool _isForceResData=false)
    {
        if (RequestManager.GetInstance().NowMasterUpdate)
        {//NowMasterUpdate中に 静的表取得をすると変。
            Debug.LogError("RequestOrderMstVersionMaster : Error : 在靜態表更新時，收到要求靜態表版本更新的要求");
        }
        RequestOrderMst((MasterManager.MASTER_TYPE.VERSION_MASTER), "OrderMstVersionMaster", (List<VersionMaster> _dat) =>
        {
            foreach (VersionMaster vm in _dat)
            {
                Singleton<MasterStatus>.GetInstance().SetVersionMaster(vm);
            }
        },
        _isForceServer,
        _isForceResData
        );
    }

	/// <summary>
	/// Dispatches one master type to its endpoint name and row handler. Every call passes false for
	/// _isForceResData, so a missing cache always falls back to the server. Types with an empty
	/// case, or with no case at all, send nothing.
	/// </summary>
	public void RequestMasterRecode(MASTER_TYPE _type, bool _isForceServer = false, MasterData.VersionMaster _vm_data = null)
	{
        switch (_type)
		{
        case MasterManager.MASTER_TYPE.VERSION_MASTER:
            // Only _isForceServer is forwarded; _vm_data is not used for the version master.
            RequestOrderMstVersionMaster(_isForceServer);
			break;
		case MasterManager.MASTER_TYPE.COMMON_NG_WORD:
			// The first row goes to SetNgWord with true and every later row with false; an empty
			// table never makes the true call.
			RequestOrderMst((MasterManager.MASTER_TYPE.COMMON_NG_WORD), "OrderMstCommonNgMst", (List<NgWord> _dat) =>
			{
                // ダウンロード先頭データか？
                bool isFirst = true;
				// 引数で受け取ったリストをMasterManagerで保持しているリストに入れていく
				foreach(NgWord data in _dat)
				{
                    Singleton<MasterStatus>.GetInstance().SetNgWord(data, isFirst);

                    // 2件目以降から先頭データ判定をfalse
                    isFirst = false;
				}

			},
            _isForceServer
			, false
            , _vm_data);
			break;

		//■シリーズ----------------------------------------------
		case MasterManager.MASTER_TYPE.SERIES_MST:
			RequestOrderMst((MASTER_TYPE.SERIES_MST), "OrderMstSeriesMst", (List<SeriesMst> _dat) =>
			{
				foreach(SeriesMst data in _dat)
				{
					Singleton<MasterStatus>.GetInstance().SetSeriesMst(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;

		//■カード----------------------------------------------
		case MasterManager.MASTER_TYPE.CARD_MST:
			RequestOrderMst((MASTER_TYPE.CARD_MST), "OrderMstCardMst", (List<CardMst> _dat) =>
			{
				foreach(CardMst data in _dat)
				{
					Singleton<MasterStatus>.GetInstance().SetCardMst(data);
                    // Each card row is also passed to SetCardCombineGroupCardIdList, in addition
                    // to the card table itself.
                    Singleton<MasterStatus>.GetInstance().SetCardCombineGroupCardIdList(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		
		case MasterManager.MASTER_TYPE.CARD_GROUP:
			break;
		
		case MasterManager.MASTER_TYPE.CARD_GROW_TYPE:
			RequestOrderMst((MasterManager.MASTER_TYPE.CARD_GROW_TYPE), "OrderMstCardGrowType", (List<CardGrowType> _dat) =>
			{
				foreach(CardGrowType data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetCardGrowType(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		
		case MasterManager.MASTER_TYPE.CARD_FUTION_CASH:
			break;
		
		case MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM:
			RequestOrderMst((MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM), "OrderMstCardFusionSystem", (List<CardFusionSystem> _dat) =>
			                {
				foreach(CardFusionSystem data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetCardFusionSystem(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
            
        case MasterManager.MASTER_TYPE.CARD_COMBINE_GROUP:
            RequestOrderMst((MasterManager.MASTER_TYPE.CARD_COMBINE_GROUP), "OrderMstCardCombineGroup", (List<CardCombineGroup> _dat) =>
            {
				foreach(CardCombineGroup data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetCardCombineGroup(data);
				}
            }, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
            
		case MasterManager.MASTER_TYPE.CARD_COPYRIGHT_GROUP:
			RequestOrderMst((MasterManager.MASTER_TYPE.CARD_COPYRIGHT_GROUP), "OrderMstCardCopyrightGroup", (List<CardCopyrightGroup> _dat) =>
			{
				foreach(CardCopyrightGroup data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetCardCopyrightGroup(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;

		//■カード・スキル----------------------------------------------
		case MasterManager.MASTER_TYPE.CARD_SKILL_MST:
            // The list is cleared before the request goes out. On the network path it stays empty
            // until the reply arrives, and it is never refilled if isNoHost stops the request.
            Singleton<MasterStatus>.GetInstance().CleanCardSkillMstList();
			RequestOrderMst((MasterManager.MASTER_TYPE.CARD_SKILL_MST), "OrderMstCardSkillMst", (List<CardSkillMst> _dat) =>
			{
				foreach(CardSkillMst data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetCardSkillMst(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		
		case MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL:
			RequestOrderMst((MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL), "OrderMstCardSkillDetail", (List<CardSkillDetail> _dat) =>
			{
				foreach(CardSkillDetail data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetCardSkillDetail(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		
		case MasterManager.MASTER_TYPE.CARD_SKILL_GROW_TYPE:
			RequestOrderMst((MasterManager.MASTER_TYPE.CARD_SKILL_GROW_TYPE), "OrderMstCardSkillGrowType", (List<CardSkillGrowType> _dat) =>
			{
				foreach(CardSkillGrowType data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetCardSkillGrowType(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;

		//■カード・デッキ----------------------------------------------
		
		case MasterManager.MASTER_TYPE.CARD_DECK_RANK:
			break;
		
		case MasterManager.MASTER_TYPE.CARD_DECK_NICKNEME_MST:
			break;
		
		case MasterManager.MASTER_TYPE.CARD_DECK_NICKNEME_TERMS:
			break;
			

		//■カード・リーダースキル----------------------------------------------
		case MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST:
            // Same clear-then-request order as CARD_SKILL_MST, with the same empty window.
            Singleton<MasterStatus>.GetInstance().CleanCardLeaderSkillMstList();
			RequestOrderMst((MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST), "OrderMstCardLeaderSkillMst", (List<CardLeaderSkillMst> _dat) =>
			{
				foreach(CardLeaderSkillMst data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetCardLeaderSkillMst(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		
		case MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL:
			RequestOrderMst((MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL), "OrderMstCardLeaderSkillDetail", (List<CardLeaderSkillDetail> _dat) =>
			{
				foreach(CardLeaderSkillDetail data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetCardLeaderSkillDetail(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;

		//■カード・共通システムマスタ----------------------------------------------
		case MasterManager.MASTER_TYPE.CARD_COMMON_SYSTEM_MST:
			RequestOrderMst((MasterManager.MASTER_TYPE.CARD_COMMON_SYSTEM_MST), "OrderMstCardCommonSystemMst", (List<CardCommonSystemMst> _dat) =>
			{
				foreach(CardCommonSystemMst data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetCardCommonSystemMst(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;		
		
		//■ガチャ_ガイア----------------------------------------------
		case MasterManager.MASTER_TYPE.GACHA_GAIA_MST:
			break;
		
		case MasterManager.MASTER_TYPE.GACHA_GAIA_GROUP:
			break;
		
		case MasterManager.MASTER_TYPE.GACHA_GAIA_CARD:
			break;
		
		case MasterManager.MASTER_TYPE.GACHA_GAIA_DISPLAY_RATE:
			break;

		//■ガチャ_フォース----------------------------------------------
		case MasterManager.MASTER_TYPE.GACHA_SYSTEM:
			RequestOrderMst((MasterManager.MASTER_TYPE.GACHA_SYSTEM), "OrderMstGachaSystem", (List<GachaSystem> _dat) =>
			{
				foreach(GachaSystem data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetGachaSystem(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		
		case MasterManager.MASTER_TYPE.GACHA_COMMERCIAL:
			{
				RequestOrderMst((MasterManager.MASTER_TYPE.GACHA_COMMERCIAL), "OrderMstGachaCommercial", (List<GachaCommercial> _dat) =>
			                {
					foreach(GachaCommercial data in _dat)
				{
					Singleton<MasterStatus>.GetInstance().SetGachaCommercial(data);
					}
				}, 
					_isForceServer
					, false
					, _vm_data
					);
				break;
			}

		//■劇場_アバター----------------------------------------------
		case MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST:
		{
			// 客席データインポート開始
            if (RequestManager.GetInstance().isNoHost == false)
            {

				// The outer isNoHost check also keeps RequestOrderMst from marking the API pending
				// when there is no host.
				RequestOrderMst((MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST), "OrderMstTheatreAvatarMst", (List<TheatreAvatarMst> _dat) =>
				{
					foreach(TheatreAvatarMst data in _dat)
					{
						Singleton<MasterStatus>.GetInstance().SetTheatreAvatarMst(data);
					}
					// Both this table and THEATRE_AVATAR_TERMS call
					// UpdateTheatreAvatarMstListByMusical after loading, so whichever arrives
					// second rebuilds the list with both tables present.
					Singleton<MasterStatus>.GetInstance().UpdateTheatreAvatarMstListByMusical();
				}, 
					_isForceServer
					, false
					, _vm_data
					);
			}
			// 客席データインポート終了
			break;
		}
		case MasterManager.MASTER_TYPE.THEATRE_AVATAR_SALE:
			break;
		
		case MasterManager.MASTER_TYPE.THEATRE_AVATAR_TERMS:
		{
			// 客席データインポート開始
            if (RequestManager.GetInstance().isNoHost == false)
            {
				RequestOrderMst((MasterManager.MASTER_TYPE.THEATRE_AVATAR_TERMS), "OrderMstTheatreAvatarTerms", (List<Terms> _dat) =>
				{
					foreach(Terms data in _dat)
					{
						Singleton<MasterStatus>.GetInstance().SetTheatreAvatarTerms(data);
					}
					// Runs the same rebuild as the avatar table, for the reason given there.
					Singleton<MasterStatus>.GetInstance().UpdateTheatreAvatarMstListByMusical();
				}, 
					_isForceServer
					, false
					, _vm_data
					);
			}
			// 客席データインポート終了
			break;
		}

		//■劇場_観客の歡声----------------------------------------------
		case MasterManager.MASTER_TYPE.THEATRE_CHEER_GROUP:
			break;
		
		case MasterManager.MASTER_TYPE.THEATRE_CHEER_MANAGER:
			break;
		
		case MasterManager.MASTER_TYPE.THEATRE_CHEER_DROPITEM:
			break;

		//■劇場_豊穣祭----------------------------------------------
		case MasterManager.MASTER_TYPE.THEATRE_HARVEST_SYSTEM:
			break;
		
		case MasterManager.MASTER_TYPE.THEATRE_HARVEST_GROUP:
			break;
		
		case MasterManager.MASTER_TYPE.THEATRE_HARVEST_MANAGER:
			break;
		
		case MasterManager.MASTER_TYPE.THEATRE_HARVEST_DROPITEM:
			break;

		//■劇場_SDキャラドレス
		//------------------------------------------------------------------
		case MasterManager.MASTER_TYPE.THEATRE_SD_CHAR_DRESS_MANAGER:
			break;
		
		case MasterManager.MASTER_TYPE.THEATRE_SD_CHAR_DRESS_TERMS:
			break;

		//■劇場_SDキャラトークマスタ
		//------------------------------------------------------------------
		case MasterManager.MASTER_TYPE.THEATRE_SD_CHAR_TALK_MANAGER:
			break;
		
		case MasterManager.MASTER_TYPE.THEATRE_SD_CHAR_TALK_TERMS:
			break;

		//■劇場_スキルマスタ
		//------------------------------------------------------------------
		case MasterManager.MASTER_TYPE.THEATRE_SKILL:
			break;

		//■劇場_観客ポジションマスタ
		//------------------------------------------------------------------
		case MasterManager.MASTER_TYPE.THEATRE_SPECTATOR_POSTION:
			break;

		//■バックステージマスタ
		//------------------------------------------------------------------
		case MasterManager.MASTER_TYPE.BACKSTAGE_MST:
			break;
		
		case MasterManager.MASTER_TYPE.BACKSTAGE_GROUP:
			break;
		
		case MasterManager.MASTER_TYPE.BACKSTAGE_SYSTEM:
			break;

		//■バックステージプレゼントマスタ
		//------------------------------------------------------------------
		
		case MasterManager.MASTER_TYPE.BACKSTAGE_PRESENT_MST:
		{
			if (RequestManager.GetInstance().isNoHost == false)
			{
				RequestOrderMst((MasterManager.MASTER_TYPE.BACKSTAGE_PRESENT_MST), "OrderMstBackstagePresentMst", (List<BackstagePresentMst> _dat) =>
				{
					// An empty table is logged but still processed; nothing is stored for it.
					if(_dat.Count == 0){
						Debug.LogError("RequestOrderMst data count 0");
					}
					foreach(BackstagePresentMst data in _dat)
					{
						Singleton<MasterStatus>.GetInstance().SetBackstagePresentMst(data);
					}
				}, 
					_isForceServer
					, false
					, _vm_data
					);
			}
			break;
		}
		
		case MasterManager.MASTER_TYPE.BACKSTAGE_PRESENT_REACTION:
			break;
		
		case MasterManager.MASTER_TYPE.BACKSTAGE_PRESENT_TERMS:
			break;

		//■バックステージトークマスタ
		//------------------------------------------------------------------
		case MasterManager.MASTER_TYPE.BACKSTAGE_TALK:
			break;

		//■バックステージ
		//------------------------------------------------------------------
		case MasterManager.MASTER_TYPE.BACKSTAGE_VISIT:
			break;

		//■データ----------------------------------------------
		case MasterManager.MASTER_TYPE.USER_DATA_SYSTEM:
			RequestOrderMst((MasterManager.MASTER_TYPE.USER_DATA_SYSTEM), "OrderMstUserDataSystem", (List<UserDataSystem> _dat) =>
			                {
				foreach(UserDataSystem data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetUserDataSystem(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		
		case MasterManager.MASTER_TYPE.USER_DATA_LV:
			RequestOrderMst((MasterManager.MASTER_TYPE.USER_DATA_LV), "OrderMstUserDataLv", (List<UserDataLv> _dat) =>
			{
				foreach(UserDataLv data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetUserDataLv(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		//■パフォーム----------------------------------------------
		case MasterManager.MASTER_TYPE.PERFORM_MST:
			RequestOrderMst((MasterManager.MASTER_TYPE.PERFORM_MST), "OrderMstPerformMst", (List<PerformMst> _dat) =>
			                {
				foreach(PerformMst data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetPerformMst(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		
		case MasterManager.MASTER_TYPE.PERFORM_SYSTEM:
			RequestOrderMst((MasterManager.MASTER_TYPE.PERFORM_SYSTEM), "OrderMstPerformSystem", (List<PerformSystem> _dat) =>
			                {
				foreach(PerformSystem data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetPerformSystem(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		
		case MasterManager.MASTER_TYPE.PERFORM_TERMS:
			break;
		
		case MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP:
			RequestOrderMst((MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP), "OrderMstPerformMusicalGroup", (List<PerformMusicalGroup> _dat) =>
				                {
					foreach(PerformMusicalGroup data in _dat)
				{
					Singleton<MasterStatus>.GetInstance().SetPerformMusicalGroup(data);
					}
				}, 
					_isForceServer
					, false
					, _vm_data
					);
				break;
		
		case MasterManager.MASTER_TYPE.PERFORM_CLEAR_VOICE:
			break;
			
			
		//■パフォーム結果報酬----------------------------------------------
		
		case MasterManager.MASTER_TYPE.PERFORM_REWARD_DROP:
			break;
		
		case MasterManager.MASTER_TYPE.PERFORM_REWARD_ITEM:
			break;
		
		case MasterManager.MASTER_TYPE.PERFORM_REWARD_CLEAR_MANAGER:
			break;
		
		case MasterManager.MASTER_TYPE.PERFORM_REWARD_COMBO_MANAGER:
			break;
		
		case MasterManager.MASTER_TYPE.PERFORM_REWARD_DEFAULT_MANAGER:
			break;
		
		case MasterManager.MASTER_TYPE.PERFORM_REWARD_FULL_MANAGER:
			break;
		
		case MasterManager.MASTER_TYPE.PERFORM_REWARD_MC_MANAGER:
			break;
		
		case MasterManager.MASTER_TYPE.PERFORM_REWARD_RANK_MANAGER:
			break;

		//■パフォーム_テンション
		//------------------------------------------------------------------

		case MasterManager.MASTER_TYPE.PERFORM_TENSION_LOTTERY:
			break;
		
		case MasterManager.MASTER_TYPE.PERFORM_TENSION_MANAGER:
			break;
		
		//■パフォーム_ボーナス
		//------------------------------------------------------------------
		case MasterManager.MASTER_TYPE.PERFORM_SERIES_BONUS:
			RequestOrderMst((MasterManager.MASTER_TYPE.PERFORM_SERIES_BONUS), "OrderMstPerformSeriesBonus", (List<PerformSeriesBonus> _dat) =>
					{
					foreach(PerformSeriesBonus data in _dat)
				{
					Singleton<MasterStatus>.GetInstance().SetPerformSeriesBonusMst(data);
					}
				}, 
					_isForceServer
					, false
					, _vm_data
					);
			break;

		case MasterManager.MASTER_TYPE.PERFORM_DRESS_BONUS:
			RequestOrderMst((MasterManager.MASTER_TYPE.PERFORM_DRESS_BONUS), "OrderMstPerformDressBonus", (List<PerformDressBonus> _dat) =>
					{
					foreach(PerformDressBonus data in _dat)
				{
					Singleton<MasterStatus>.GetInstance().SetPerformDressBonusMst(data);
					}
				}, 
					_isForceServer
					, false
					, _vm_data
					);
			break;
		
		//■パフォーム_報酬
		//------------------------------------------------------------------
		case MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD:
			RequestOrderMst((MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD), "OrderMstPerformPubliclyMcCard", (List<PerformPubliclyMcCard> _dat) =>
					{
					foreach(PerformPubliclyMcCard data in _dat)
				{
					// Method name used as it stands on MasterStatus.
					Singleton<MasterStatus>.GetInstance().SePerformPubliclyMcCardMst(data);
					}
				}, 
					_isForceServer
					, false
					, _vm_data
					);
			break;
			
		//■クエスト----------------------------------------------
		case MasterManager.MASTER_TYPE.QUEST_MANAGER:
			break;
		
		case MasterManager.MASTER_TYPE.QUEST_CONTENTS:
			break;

			
		//■クエストクリア----------------------------------------------
		case MasterManager.MASTER_TYPE.QUEST_CLEAR_TERMS:
			break;
		
		case MasterManager.MASTER_TYPE.QUEST_CLEAR_REWARD:
			break;
		
		case MasterManager.MASTER_TYPE.QUEST_CLEAR_UNLOCK:
			break;

		//■ストーリー----------------------------------------------
		case MasterManager.MASTER_TYPE.STORY_SYSTEM:
			break;
		
		case MasterManager.MASTER_TYPE.STORY_MAIN:
			break;
		
		case MasterManager.MASTER_TYPE.STORY_NEWBIE:
			RequestOrderMst((MasterManager.MASTER_TYPE.STORY_NEWBIE), "OrderMstStoryNewbie", (List<StoryNewbie> _dat) =>
					{
					foreach(StoryNewbie data in _dat)
				{
					Singleton<MasterStatus>.GetInstance().SetStoryNewbie(data);
					}
				}, 
					_isForceServer
					, false
					, _vm_data
					);
			break;
		
		case MasterManager.MASTER_TYPE.STORY_MEMBER:
			RequestOrderMst((MasterManager.MASTER_TYPE.STORY_MEMBER), "OrderMstStoryMember", (List<StoryMember> _dat) =>
			                {
				foreach(StoryMember data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetStoryMember(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
			
		case MasterManager.MASTER_TYPE.STORY_LOVELY:
			RequestOrderMst((MasterManager.MASTER_TYPE.STORY_LOVELY), "OrderMstStoryLovely", (List<StoryLovely> _dat) =>
			                {
				foreach(StoryLovely data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetStoryLovely(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		
		case MasterManager.MASTER_TYPE.STORY_BACKSTAGE:
			break;
		
		case MasterManager.MASTER_TYPE.STORY_EVENT:
			RequestOrderMst((MasterManager.MASTER_TYPE.STORY_EVENT), "OrderMstStoryEvent", (List<StoryEvent> _dat) =>
			                {
				foreach(StoryEvent data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetStoryEvent(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
			
		//■ストーリークリア----------------------------------------------
		case MasterManager.MASTER_TYPE.STORY_CLEAR_REWARD:
			RequestOrderMst((MasterManager.MASTER_TYPE.STORY_CLEAR_REWARD), "OrderMstStoryClearReward", (List<StoryClearReward> _dat) =>
			                {
				foreach(StoryClearReward data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetStoryClearReward(data);
				}
			}, 
				_isForceServer, false, _vm_data);
			break;
            
        //■スキル_条件----------------------------------------------
		case MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE:
			RequestOrderMst((MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE), "OrderMstSkillContinueTerms", (List<MasterData.SkillContinueTerms> _dat) =>
			{
				foreach(MasterData.SkillContinueTerms data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetSkillContinueTerms(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		
		case MasterManager.MASTER_TYPE.SKILL_TERMS_PROC:
			RequestOrderMst((MasterManager.MASTER_TYPE.SKILL_TERMS_PROC), "OrderMstSkillProcTerms", (List<MasterData.SkillProcTerms> _dat) =>
			{
				foreach(MasterData.SkillProcTerms data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetSkillProcTerms(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;
		
		case MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET:
			RequestOrderMst((MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET), "OrderMstSkillTargetTerms", (List<MasterData.SkillTargetTerms> _dat) =>
			{
				foreach(MasterData.SkillTargetTerms data in _dat)
			{
				Singleton<MasterStatus>.GetInstance().SetSkillTargetTerms(data);
				}
			}, 
				_isForceServer
				, false
				, _vm_data
				);
			break;

		// キャラクターめっちゃ好き----------------------------------------------
		case MasterManager.MASTER_TYPE.CHARACTER_LOVELY:
			RequestOrderMst((MasterManager.MASTER_TYPE.CHARACTER_LOVELY), "OrderMstCharacterLovely", (List<CharacterLovely> _dat) =>
					{
                    // ダウンロード先頭データか？
					bool isFirst = true;
					// 引数で受け取ったリストをMasterManagerで保持しているリストに入れていく
					foreach (CharacterLovely data in _dat)
					{
                        // Same first-row pattern as the NG word table: only the first row is
                        // passed with true.
                        if (isFirst == true)
                        {
                            // 先頭データなら準備処理を行う
                            Singleton<MasterStatus>.GetInstance().SetCharacterLovely(data, true);

                            // 先頭データ判定をfalse
                            isFirst = false;
                        }
                        else
                        {
                            Singleton<MasterStatus>.GetInstance().SetCharacterLovely(data, false);
                        }
					}
				}, 
					_isForceServer
					, false
					, _vm_data
					);
			break;
			
		// CPKストリーミングバージョン----------------------------------------------
		case MasterManager.MASTER_TYPE.CPK_FILE_VERSION:
			RequestOrderMst((MasterManager.MASTER_TYPE.CPK_FILE_VERSION), "OrderMstCpkVersion", (List<CpkVersion> _dat) =>
					{
					foreach(CpkVersion data in _dat)
				{
					Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(data);
					}
				},
					_isForceServer
					, false
					, _vm_data
					);
			break;

		// イベント----------------------------------------------
		case MasterManager.MASTER_TYPE.EVENT_MANAGER:
		case MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP:
		case MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM:
		case MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE:
		case MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM:
		case MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE:
		case MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG:
		case MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS:
		case MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD:
		case MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK:
		case MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS:
		case MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG:
		case MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER:
		case MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD:
			// Event tables have no compile-time row type here, so the List<T> type is looked up
			// and RequestOrderMstSub is built for it by reflection.
			Type target = MasterType2GenericType(_type);
			MethodInfo method = this.GetType().GetMethod("RequestOrderMstSub").MakeGenericMethod(target);
			
			// Each element of the decoded list goes to MasterStatus with the master type, which
			// picks where it is stored.
			MstRecodeCallback<object> callback = (object _dat) => 
			{
				foreach(var data in (IList)_dat)
				{
					Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(_type, data);
				}
			};
			
			// The endpoint name is built from the enum member name, for example
			// "OrderMstEVENT_MANAGER". Arguments must match RequestOrderMstSub's parameter order
			// exactly, with the array format forced on.
			method.Invoke(
				this, 
				new object[]{
					_type,
					"OrderMst" + _type.ToString(),
					callback,
					_isForceServer,
					false,
					_vm_data,
					true
				}
			);
			break;
		
		//■アゲーデータのマスタ ----------------------------------------------
		case MasterManager.MASTER_TYPE.USER_AGREE_MST:
			RequestOrderMst((MasterManager.MASTER_TYPE.USER_AGREE_MST), "OrderMstUserAgree", (List<UserAgree> _dat) =>
			                {
					foreach(UserAgree data in _dat)
				{
					Singleton<MasterStatus>.GetInstance().SetUserAgree(data);
					}
				},
					_isForceServer
					, false
					, _vm_data
					);
			break;

		//■アセットマスタ ----------------------------------------------
		case MasterManager.MASTER_TYPE.ASSET_MST:
			RequestOrderMst((MasterManager.MASTER_TYPE.ASSET_MST), "OrderMstAssetMst", (List<AssetMst> _dat) =>
			                {
					foreach(AssetMst data in _dat)
				{
					Singleton<MasterStatus>.GetInstance().SetAssetMst(data);
					}
				}, 
					_isForceServer
					, false
					, _vm_data
					);
			break;

		//■コレクションマスタ ----------------------------------------------
		case MasterManager.MASTER_TYPE.COLLECTION_TREE_MST:
			RequestOrderMst((MasterManager.MASTER_TYPE.COLLECTION_TREE_MST), "OrderMstCollectionTreeMst", (List<CollectionTreeMst> _dat) =>
			                {
					// The whole list is handed over at once instead of row by row.
					Singleton<MasterStatus>.GetInstance().SetCollectionTreeMst(_dat);
				},
					_isForceServer
					, false
					, _vm_data
					);
			break;
			
		//■コレクションアセットマスタ ----------------------------------------------
		case MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST:
			RequestOrderMst((MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST), "OrderMstCollectionTreeAssetMst", (List<CollectionTreeAssetMst> _dat) =>
			                {
					Singleton<MasterStatus>.GetInstance().SetCollectionTreeAssetMst(_dat);
				}, 
					_isForceServer
					, false
					, _vm_data
					);
			break;

		//■演出CMシナリオマスタ----------------------------------------------
		case MasterManager.MASTER_TYPE.COMMON_SD_COMMERCIAL_SCRIPT_MST:
			RequestOrderMst((MasterManager.MASTER_TYPE.COMMON_SD_COMMERCIAL_SCRIPT_MST), "OrderMstCommonSdCommercialScriptMst", (List<CommonSdCommercialScriptMst> _dat) =>
					{
						// Also stored as a whole list in a single call.
						Singleton<MasterStatus>.GetInstance().SetCommonSdCommercialScriptMstList(_dat);
					}, 
					_isForceServer
					, false
					, _vm_data
					);
			break;

		//■SNSコメントマスタ----------------------------------------------
		case MasterManager.MASTER_TYPE.COMMON_SOCIAL_CONNECTOR_TEXT_MST:
			RequestOrderMst((MasterManager.MASTER_TYPE.COMMON_SOCIAL_CONNECTOR_TEXT_MST), "OrderMstSocialConnectorTextMst", (List<SnsCommentMst> _dat) =>
			                {
					foreach(SnsCommentMst data in _dat)
				{
					Singleton<MasterStatus>.GetInstance().SetSocialConnectorText(data);
					}
				},
					_isForceServer
					, false
					, _vm_data
					);
			break;
		}
	}
	
	/// <summary>
	/// Reads the revision saved after the last successful download of a table; a key that was never
	/// written returns 0.
	/// </summary>
	public int GetDownloadRevision(string _name)
    {
        string l_key = _name + "DownLoadRevision";
        int l_rev = PreviewLabs.PlayerPrefs.GetInt(l_key, 0);//初期値は0

        return l_rev;
    }
    
    /// <summary>
    /// Writes only when the revision changed. Like the cached tables, it reaches storage through
    /// the Flush calls in SaveData, OnApplicationQuit and OnApplicationPause.
    /// </summary>
    public void SetDownloadRevision(string _name, int _rev)
    {
        string l_key = _name + "DownLoadRevision";
        int l_bfRev = GetDownloadRevision(_name);

        if (_rev != l_bfRev)
        {
            PreviewLabs.PlayerPrefs.SetInt(l_key, _rev);
        }
    }
}
