/*
 * Describes one item master entry with its type, display text, value and quantity, plus enums for
 * item types and fixed jewel and tree key ids. Icon names and unit labels are derived from mstId
 * and type on each read.
 */
using UnityEngine;

public class ItemData
{
	public int 				  mstId				; //ID
	public int				  group				; //组
	public string			  name				; //名前
	public TYPE				  type				; //種類
	public bool				  listUsedFlg		; //リスト表示するかフラグ
	public string			  flavorText		; //フレーバーテキスト
	public string			  unit				; //単位
	public int				  value				; //品物の値
	public int				  num				; //数量

	public enum TYPE{
		NONE			,
		JEWEL			,
		HEAL			,
		GACHA_TICKET	,
		POINT_UP		,
		STAFF			,
		CARD_HAVE		,
		TREE_KEY		,
		MAX				,
	}

	public enum JEWEL_MST{
		NONE			= 0		,
		BUY				= 1001	,
		FREE			= 1002	,
	}

	/// <summary>
	/// Members without an explicit value count up from the previous one, so CHARA_7 is 7007 and
	/// COMMON_3 is 7103.
	/// </summary>
	public enum TREE_KEY_ID{
		CHARA_1			= 7001   ,
		CHARA_2			,
		CHARA_3			,
		CHARA_4			,
		CHARA_5			,
		CHARA_6			,
		CHARA_7			,
		COMMON_1		= 7101	,
		COMMON_2		,
		COMMON_3		,
	}

	/// <summary>
	/// Builds a new instance from data's fields, but group and listUsedFlg are not copied, so the
	/// copy holds 0 and false there.
	/// </summary>
	public static ItemData Instantiate(ItemData data)
	{
		return new ItemData() { mstId = data.mstId, name = data.name, type = data.type
			, flavorText = data.flavorText, unit = data.unit, value = data.value, num = data.num};
	}

	public static string GetFileIconS(int _mstId)
	{
		return "item_s_"+_mstId;
	}

	/// <summary>
	/// All three sizes use a prefix plus mstId, so mstId 1001 gives item_s_1001, item_m_1001 and
	/// item_l_1001.
	/// </summary>
	public string fileIconS	{ get {return GetFileIconS(mstId);} }
	public string fileIconM	{ get {return "item_m_"+mstId;} }
	public string fileIconL	{ get {return "item_l_"+mstId;} }

	public string unitTitle
	{
		get{
			// Only HEAL and STAFF yield a label; every other type, including NONE and MAX, falls
			// through to an empty string.
			switch(type)
			{
			case TYPE.JEWEL:			break;
			case TYPE.HEAL:				return "ＡＰ";
			case TYPE.GACHA_TICKET:				break;
			case TYPE.POINT_UP:		break;
			case TYPE.STAFF:			return "訪問次數";
			case TYPE.CARD_HAVE:	break;
			}
			return string.Empty;
		}
	}
		
	public string unitValue
	{
		get{
			switch(type)
			{
			case TYPE.JEWEL:			break;
			case TYPE.HEAL:				return string.Empty;
			case TYPE.GACHA_TICKET:		return "張";
			case TYPE.POINT_UP:			break;
			case TYPE.STAFF:			return "次";
			case TYPE.CARD_HAVE:		return "張";
			}
			return string.Empty;
		}
	}
}
