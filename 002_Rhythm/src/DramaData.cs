/*
 * Holds a player's story lists and maps a story type and id to a script file name. The int
 * overload zero-pads the id to a width that depends on the type. For example, MAIN with 12 gives
 * "md_0012", and EVENT with 12 gives "ed_00000012". The string overload prefixes the id unchanged.
 * Both overloads return null for NONE and MAX.
 */
using System.Collections.Generic;

public class DramaData
{
	public enum STORY_TYPE
	{
		NONE=0,
		MAIN,                                               //メインストーリー
		MEMBER,                                             //メンバーストーリー
		EVENT,                                              //イベストーリー
		LOVELY,                                             //カード別ストーリー
		NEWBIE,                                             //入団編ストーリー
		BACKSTAGE,                                          //舞台裏
		COLLECTION,                                         //ストーリーコレクション
		MAX,
		
		/// <summary>
		/// Placed well past MAX, so it lies outside the NONE–MAX range.
		/// </summary>
		COMMERCIAL = 200,                                   //CM用シナリオデータなど
	}
	
	public List<ChapterData> MainDrama;
	public List<ChapterData> EventDrama;
	public List<CharaList> MainCharaDrama;
	public CharaList OtherCharaDrama;
	public List<EpisodeData> CollectionDrama;                  //コレクションストーリー
	
	//■scriptパス名(SD_0090010100など)取得
	public static string GetScriptFileName(STORY_TYPE _type, int _id)
	{
		switch( _type )
		{
		case STORY_TYPE.MAIN:
			// The format pads to at least four digits; longer ids keep every digit, so 12345 gives
			// "md_12345".
			return "md_" + _id.ToString("0000");
		case STORY_TYPE.MEMBER:
			return "sd_" + _id.ToString("000000");
		case STORY_TYPE.EVENT:
			return "ed_" + _id.ToString("00000000");
		case STORY_TYPE.LOVELY:
			return "ld_" + _id.ToString("00000");
		case STORY_TYPE.NEWBIE:
			return "gd_" + _id.ToString("00000");
		case STORY_TYPE.BACKSTAGE:
			return "pd_" + _id.ToString("000000000");
		case STORY_TYPE.COMMERCIAL:
			return "cm_" + _id.ToString("000000");
		case STORY_TYPE.COLLECTION:
			return "cl_" + _id.ToString("000000");
			
		default:
			return null;
		}
	}
	
	//■scriptパス名(SD_0090010100など)取得
	public static string GetScriptFileName(STORY_TYPE _type, string _id)
	{
		// No padding is done here, so the caller must pass an id that is already formatted: "12"
		// gives "md_12", not "md_0012".
		switch( _type )
		{
		case STORY_TYPE.MAIN:
			return "md_" + _id;
		case STORY_TYPE.MEMBER:
			return "sd_" + _id;
		case STORY_TYPE.EVENT:
			return "ed_" + _id;
		case STORY_TYPE.LOVELY:
			return "ld_" + _id;
		case STORY_TYPE.NEWBIE:
			return "gd_" + _id;
		case STORY_TYPE.BACKSTAGE:
			return "pd_" + _id;
		case STORY_TYPE.COMMERCIAL:
			return "cm_" + _id;
		case STORY_TYPE.COLLECTION:
			return "cl_" + _id;
			
		default:
			return null;
		}
	}
	
	/// <summary>
	/// Every story list on the returned instance is null.
	/// </summary>
	public static DramaData getTestData() {
		DramaData dramaData = new DramaData();
		return dramaData;
		
	}
	
	//◆
	public class EpisodeData {
		/// <summary>
		/// alRead is true once this reaches 1 or more.
		/// </summary>
		public int readCount;    //隠し引数。クライアント情報。ストーリープレイ回数
		public int id;
		public int cardId;
		public string title;
		public string subtitle;
		public string image;
		public int override_story_type;				//上書きするストーリーの種類(シリアルコードから再生した際のデータ)
		
		public bool alRead {
			get {
				return readCount > 0;
			}
		}
		/// <summary>
		/// Both image names are derived from cardId: the S type here and the C type in cardCutin.
		/// </summary>
		public string cardIconS {
			get {
				return CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.S, cardId);
			}
		}
		public string cardCutin {
			get {
				return CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.C, cardId);
			}
		}
	}
	
	//◆
	public class ChapterData {
		public int number;
		public string text;
		public string image;
		public List<EpisodeData> Episode;
	}
	
	//◆
	public class CharaList
	{
		public List<EpisodeData> MainEpisode;
		public List<EpisodeData> SubEpisode;
		public List<EpisodeData> ExtEpisode;
	}
	
	//イベントストーリ
	//◆
	public class EventStory {
		public List<Contents> contents;
		public List<AssetData.Asset> completeReward;
		/// <summary>
		/// Kept next to completeReward for the whole event story, separate from each Contents' own
		/// clearFlg.
		/// </summary>
		public bool completeFlg;
		
		public class Contents {
			public string name;
			public int contentsId;
			public string termsText;
			public List<AssetData.Asset> assets;
			public bool rewardSendFlg;
			public bool clearFlg;
			public bool newFlg;
		}
	}


	//商品用ストーリー
	public class CommercialStory {
		public int id;
	}
}
