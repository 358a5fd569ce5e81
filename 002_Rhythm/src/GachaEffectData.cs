/*
 * Holds the data that drives the gacha effect. GachaEffectData chooses the board color and gacha
 * grade from the effect type and the high-color flag, and it carries one GachaCardEffectData per
 * drawn card. Each card maps its rarity to a sheet grade, and that grade picks the sheet image and
 * tint from a fixed table.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ演出用データ
/// </summary>
public class GachaEffectData {

	public enum EffectType{
		None,
		Solo,
		All,
		Max,
	}

	/// <summary>
	/// ガチャ ランク
	/// </summary>
	public enum GachaGrade
	{
		GG_BLUE = 0,	// 藍
		GG_RED = 1,		// 赤
		GG_YELLOW = 2	// 黄色
	}

	/// <summary>
	/// 背景とかのデータ
	/// </summary>
	public bool isBoardHighColor;
	public int mekuriEffectType;

	/// <summary>
	/// Indexed by GetBoradColor: 0 for the multi-card normal board, 1 for Solo normal or multi-card
	/// high, 2 for Solo high.
	/// </summary>
	private static readonly UnityEngine.Color32[] BINDER_COLOR_LIST = new Color32[] { new Color32(50, 152, 211, 255), new Color32(211, 50, 50, 255), new Color32(211, 193, 50, 255) };

	/// <summary>
	/// Defaults to Solo, so a fresh instance reveals cards one by one unless changed.
	/// </summary>
	public EffectType effectType = EffectType.Solo;
	public List<GachaCardEffectData> cardEffectData = new List<GachaCardEffectData>();
	
	/// <summary>
	/// カードの枚数から、シートが白とか青とか
	/// </summary>
	public Color32 GetBoradColor()
	{
		// Solo draws use the two upper colors and other types use the two lower ones, with
		// isBoardHighColor moving one step up.
		if(EffectType.Solo == effectType)
		{
			return (isBoardHighColor) ? BINDER_COLOR_LIST[2] : BINDER_COLOR_LIST[1];
		}
		else
		{
			return (isBoardHighColor) ? BINDER_COLOR_LIST[1] : BINDER_COLOR_LIST[0];
		}
	}

	public GachaGrade GetGachaGrade()
	{
		// Only Solo draws reach red or yellow; all other effect types are blue, whatever the
		// high-color flag says.
		if(EffectType.Solo == effectType)
		{
			return (isBoardHighColor) ? GachaGrade.GG_YELLOW : GachaGrade.GG_RED;
		}
		else
		{
			return GachaGrade.GG_BLUE;
		}
	}
}

/// <summary>
/// ガチャ１体分データ
/// </summary>
public class GachaCardEffectData{
	
	public enum SheetGrade{
		D,
		C,
		B,
		A,
		MAX
	}

	/// <summary>
	/// capsule_type ごとにあるコンテンツ用の台紙の設定
	/// </summary>
	public static readonly ProfileOpt[] PROFILE_SETTING_LIST = new ProfileOpt[]
		{
			new ProfileOpt("gacha_mekuri2_silver",255, 180, 132),	// gacha_mekuri2_silver_b
			new ProfileOpt("gacha_mekuri2_silver",255, 255, 255),	// gacha_mekuri2_silver_c
			new ProfileOpt("gacha_mekuri2_silver",255, 228, 000),	// gacha_mekuri2_silver_g
			new ProfileOpt("gacha_mekuri2_rainbow",255, 255, 255)	// gacha_mekuri2_rainbow_n
		};

	/// <summary>
	/// 台紙の各パラメータ
	/// </summary>
	public class ProfileOpt{
		public string img;
		public float r;
		public float g;
		public float b;

		/// <summary>
		/// 生成
		/// </summary>
		public ProfileOpt(string _img, float _r, float _g, float _b) {
			img = _img;
			// Stores each channel as a 0..1 fraction, for example 180 becomes about 0.706.
			r = _r / 255.0f;
			g = _g / 255.0f;
			b = _b / 255.0f;
		}
	}

	/// <summary>
	/// Used for the sort order, for the animation clip names and for the "ProfileAnime" child
	/// names.
	/// </summary>
	public int index;
	public CardData card;
	public SheetGrade sheetGrade;
	public bool isSpot;
	public bool isNew;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GachaCardEffectData() {}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GachaCardEffectData(int idx,CardData c,SheetGrade sg,bool isSp,bool isN){
		index = idx;
		card = c;
		sheetGrade = sg;
		isSpot = isSp;
		isNew = isN;
	}

	public static SheetGrade Rare2Grade(CardData.RARITY rare){
		// Maps N to D, R to C, SR to B and UR to A; any other rarity stays at D.
		SheetGrade ret_val = SheetGrade.D;
		switch(rare){
			case CardData.RARITY.N:
				ret_val = SheetGrade.D;
				break;
			case CardData.RARITY.R:
				ret_val = SheetGrade.C;
				break;
			case CardData.RARITY.SR:
				ret_val = SheetGrade.B;
				break;
			case CardData.RARITY.UR:
				ret_val = SheetGrade.A;
				break;
		}
		return ret_val;
	}

	public static GachaCardEffectData GetDummy(int idx,CardData.RARITY rare,bool isSp){
		SheetGrade _sheetGrade = Rare2Grade(rare);
		CardData card = CardData.getTestData();
		// Marks even indices as new, and the initializer sets the rarity on the test card after
		// the constructor has run.
		return new GachaCardEffectData(idx,card,_sheetGrade,isSp,(idx%2==0)){card = {rarity = rare}};
	}

	public ProfileOpt GetProfileOpt(){
		// The enum value is used directly as the table index.
		return PROFILE_SETTING_LIST[(int)(sheetGrade)];
	}
}
