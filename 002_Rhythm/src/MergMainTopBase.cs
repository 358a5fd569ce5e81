/*
 * Runs the top panel of the card merge (training) screen. It shows a base card and material
 * thumbnails, previews the level and skill gain, and switches the CardMainController between
 * selection, animation and awakening modes. SetThumbnail is the central redraw: it loads each card
 * from the UserStatus singleton, fills the labels and EXP gauge, and stores m_addLevelUp and
 * m_SkillUpEXP for later checks. OnClickAutoSelect picks materials from the card stock and sends
 * them back through SetThumbnail. On decide, MakeMergeFlag turns the stored selection into warning
 * flags, and CheckCanMerge shows one confirmation per flag until none remain and the mode becomes
 * MERG_ANIM.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class MergMainTopBase : MonoBehaviour ,CardThumbnailInterface
{

	/// <summary>
	/// Warning flags for one decide attempt; CheckCanMerge clears each flag as it shows that flag's
	/// dialog, so the object is used up over successive confirmations.
	/// </summary>
	private class MergInfo
	{
		/// <summary>
		/// Each value is cast to int to index WarningMassage, so the enum order must match the
		/// array order.
		/// </summary>
		public enum INFOTYPE
		{
			RARECARD,
			NOAWAKECARD,
			LEVELMAX,
			SKILLUPLIMIT
		}

		public bool isRareCard;
		public bool isNoAwakeCard;
		public bool isLevelMax;
		public bool isSkillUpLimit;

		/// <summary>
		/// One confirmation text per INFOTYPE value, in the same order; a new INFOTYPE needs a
		/// message at the matching position.
		/// </summary>
		public static readonly string[] WarningMassage = {
			"練習對象中包含Ｒ(★２)以上的演員。\n確定要執行嗎？",
			"練習對象中包含與基底一樣的演員。\n強化練習無法使演員覺醒。\n確定要執行嗎？",
			"演員的Lv已為MAX。\n確定要執行嗎？",
			"技能LvUP機率超過100％。\n1次強化練習只能升級1Lv。\n確定要執行嗎？",
		};
	}



	/// <summary>
	/// Caps auto-selection at 10 materials; onPressCardThumbnail also treats an index equal to this
	/// value as the base slot rather than a material slot.
	/// </summary>
	private const int MERG_MATERIAL_LENGTH = 10;
	public CardMainController Controller;
	public GameObject CardDetailDispPrefab;
	public CardThumbnail ThumbnailBase;
	public UITexture CardBg;
	public UITexture CardChara;
	public UITexture CardFrame;
	
	public Transform ThumbnailListBase;	// リストのInstance先
	/// <summary>
	/// Indexed by LABEL_LIST_ID, so the inspector order of labels must follow that enum.
	/// </summary>
	public UILabel[] LabelList;
	public CardThumbnail[] ThumbList;

	/// <summary>
	/// Indexed by GAUGE_EXP: element 0 is the current-EXP bar, element 1 the bar showing EXP to be
	/// added.
	/// </summary>
	public Transform[] GaugeExpList;
	public GameObject LvUpFrame;
	/// <summary>
	/// Digit sprites for the level-up count: element 0 is the ones digit, 1 the tens, 2 the
	/// hundreds, so at least three entries are required.
	/// </summary>
	public UISprite[] LvUpNumber;
	public GameObject SkillLvUpFrame;
	public UILabel SkillUpText;

	public TriangleDecideBtnController TriangleDecideBtn;

	/// <summary>
	/// While true, every touch and button handler here returns at once; OnEnable resets it to
	/// false.
	/// </summary>
	private bool m_isDecide = false;

	private enum GAUGE_EXP
	{
		NOW_GAUGE,
		ADD_GAUGE
	}

	private enum LABEL_LIST_ID
	{
		LV_NOW,
		LV_MAX,
		PERFORM,
		STAMINA,
		SKL_NAME,
		SKL_LV,
		LV_TITLE,
		LV_SLASH
	}

	/// <summary>
	/// A value of 0 means no base card is selected; SetThumbnail tests &gt; 0 and MakeMergeFlag
	/// tests &lt;= 0.
	/// </summary>
	private ulong kBaseDataId;
	private CardData m_BaseCardData;
	/// <summary>
	/// The list passed to SetThumbnail or SetSelectMaterialDataIds is stored by reference, so later
	/// changes to the caller's list show up here.
	/// </summary>
	private List<ulong>		mMaterialDataIds = new List<ulong>();
	/// <summary>
	/// Filled only by MakeMergeFlag, from mMaterialDataIds at decide time.
	/// </summary>
	private List<CardData>	m_MaterialCardDatas = new List<CardData>();
	public ulong SelectBaseDataId { get { return kBaseDataId; } }
	public void SetSelectBaseDataId(ulong _dataId){kBaseDataId = _dataId;}
	public CardData SelectBaseCardData { get { return m_BaseCardData; } }
	public List<ulong> SelectMaterialDataIds { get { return mMaterialDataIds; } }
	public void SetSelectMaterialDataIds(List<ulong> _list){mMaterialDataIds = _list;}
	public List<CardData> SelectMaterialCardDatas { get { return m_MaterialCardDatas; } }
	/// <summary>
	/// Valid only after MakeMergeFlag has created m_mergInfo; until then the field is null.
	/// CheckCanMerge also clears isLevelMax once its dialog has been shown.
	/// </summary>
	public bool IsMaxLvFlg{ get { return m_mergInfo.isLevelMax; } }

	/// <summary>
	/// Set by onPressCardThumbnail to the pressed material's dataId, or 0 when the pressed slot is
	/// empty.
	/// </summary>
	private ulong kSelectCardDataId;
	public ulong GetSelectMaterialCardDataId{ get{ return kSelectCardDataId; } }

	private SimpleDialogCtrl mDialogCtrl = null;
	public void SetDialogCtrl(SimpleDialogCtrl _dialog){mDialogCtrl = _dialog;}
	private GameObject mCardDetailDisp = null;
	/// <summary>
	/// Levels the base would gain from the current materials, already clamped to the levels left
	/// before levelMax.
	/// </summary>
	private int m_addLevelUp;
	/// <summary>
	/// Raw skill-up percentage before the display clamp to 100; MakeMergeFlag compares it against
	/// 100 to raise isSkillUpLimit.
	/// </summary>
	private float m_SkillUpEXP;

	private MergInfo m_mergInfo = null;

	// Use this for initialization
	void Start ()
	{
	    // Registers this object so presses and holds on every thumbnail are routed to
	    // onPressCardThumbnail and onHoldCardThumbnail.
	    ThumbnailBase.SetInterface(this);
	    for(int loop=0; loop<ThumbList.Length; ++loop)
	    {
	        ThumbList[loop].SetInterface(this);
	    }
	}

	void OnEnable()
	{
		m_isDecide = false;
	}

	/// <summary>
	/// Stores the selection and redraws everything from it. Callers must run this before
	/// MakeMergeFlag, because the decide checks read the m_SkillUpEXP it stores.
	/// </summary>
	public void SetThumbnail(ulong _baseDataId, List<ulong> _materialDataIds)
	{
		kBaseDataId = _baseDataId;
		mMaterialDataIds = _materialDataIds;
	
		// 親のカード情報呼び出し
		CardData baseData = null;
		List<CardData> materialDatas = new List<CardData>();
		
		if (_baseDataId > 0)
		{
			CardData card = Singleton<UserStatus>.GetInstance().GetCardData(_baseDataId);
			baseData = card;
			ThumbnailBase.Init(0, card, false, true, CardThumbnail.DeckParameterType.LEVEL);
			// Level labels switch to the limit-over colour scheme when the base is past its normal
			// level limit.
			bool isLimitOver = card.IsLvLimitOver();
			CardMainCalcUtil.SetLevelLabelColor( LabelList[(int)LABEL_LIST_ID.LV_NOW], isLimitOver, CardMain.LevelLabelColorSetting );
			CardMainCalcUtil.SetLevelLabelColor( LabelList[(int)LABEL_LIST_ID.LV_MAX], isLimitOver, CardMain.LevelLabelColorSetting );
			CardMainCalcUtil.SetLevelLabelColor( LabelList[(int)LABEL_LIST_ID.LV_TITLE], isLimitOver, CardMain.LevelLabelColorSetting );
			CardMainCalcUtil.SetLevelLabelColor( LabelList[(int)LABEL_LIST_ID.LV_SLASH], isLimitOver, CardMain.LevelLabelColorSetting );
		
			LabelList[(int)LABEL_LIST_ID.LV_NOW].text = card.levelNum.ToString();
			LabelList[(int)LABEL_LIST_ID.LV_MAX].text = card.levelMax.ToString();
			LabelList[(int)LABEL_LIST_ID.PERFORM].text = card.performance.ToString();
			LabelList[(int)LABEL_LIST_ID.STAMINA].text = card.toughness.ToString();
			// Only the first skill is shown; without an enabled skill the name and level fall back
			// to placeholders.
			if (card.isSkillEnable == true)
			{
				var skill = card.skill[0];
				LabelList[(int)LABEL_LIST_ID.SKL_NAME].text = skill.name;
				LabelList[(int)LABEL_LIST_ID.SKL_LV].text = "(Lv." + skill.level + ")";
			}
			else
			{
				LabelList[(int)LABEL_LIST_ID.SKL_NAME].text = "無";
				LabelList[(int)LABEL_LIST_ID.SKL_LV].text = "(Lv.--)";
			}
		
		}
		else
		{
			CardMainCalcUtil.SetLevelLabelColor( LabelList[(int)LABEL_LIST_ID.LV_NOW], false, CardMain.LevelLabelColorSetting );
			CardMainCalcUtil.SetLevelLabelColor( LabelList[(int)LABEL_LIST_ID.LV_MAX], false, CardMain.LevelLabelColorSetting );
			CardMainCalcUtil.SetLevelLabelColor( LabelList[(int)LABEL_LIST_ID.LV_TITLE], false, CardMain.LevelLabelColorSetting );
			CardMainCalcUtil.SetLevelLabelColor( LabelList[(int)LABEL_LIST_ID.LV_SLASH], false, CardMain.LevelLabelColorSetting );
			ThumbnailBase.Init(0, null, false, true, CardThumbnail.DeckParameterType.LEVEL);
		
			LabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
			LabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
			LabelList[(int)LABEL_LIST_ID.PERFORM].text = "-------";
			LabelList[(int)LABEL_LIST_ID.STAMINA].text = "-------";
			LabelList[(int)LABEL_LIST_ID.SKL_NAME].text = "無";
			LabelList[(int)LABEL_LIST_ID.SKL_LV].text = "(Lv.--)";
		}
		
		bool isMaterialCheck = false;
		// 素材のカードリスト呼び出し
		if (_materialDataIds != null)
		{
			// Slots past the material count are cleared. Materials beyond ThumbList.Length are
			// neither shown nor added to materialDatas, so the previews below count only the
			// displayed materials.
			for(int loop=0; loop<ThumbList.Length; ++loop)
			{
				if (loop < _materialDataIds.Count)
				{
					CardData card = Singleton<UserStatus>.GetInstance().GetCardData(_materialDataIds[loop]);
					materialDatas.Add(card);
					ThumbList[loop].Init(loop, card, false, true, CardThumbnail.DeckParameterType.LEVEL);

					// 属性エフェクト表示チェック
					if(card != null && baseData != null)
					{
						// A material with the base's attribute, or with attribute ALL, highlights
						// both that material and the base; this method only ever turns the base
						// highlight on.
						if( card.attribute == baseData.attribute || 
							card.attribute == CardData.ATTRIBUTE.ALL)
						{
							ThumbList[loop].ShowAttributeEffect(true);
							ThumbnailBase.ShowAttributeEffect(true);
						}
					}

					isMaterialCheck = true;
				}
				else
				{
					ThumbList[loop].Init(loop, null, false, true, CardThumbnail.DeckParameterType.LEVEL);
				}
			}
		}
		else
		{
			for(int loop=0; loop<ThumbList.Length; ++loop)
			{
				ThumbList[loop].Init(loop, null, false, true, CardThumbnail.DeckParameterType.LEVEL);
			}
		}

		// The decide button is enabled only when a base is set and at least one material slot was
		// filled.
		bool isEnable = _baseDataId > 0 && isMaterialCheck == true;
		TriangleDecideBtn.Setup(isEnable, TriangleDecideBtnController.Type.CASTING);

		//==============================================
		// 強化練習後のEXP取得
		//==============================================
		Transform GagueExpNow = GaugeExpList[(int)GAUGE_EXP.NOW_GAUGE];
		Transform GagueExpAdd = GaugeExpList[(int)GAUGE_EXP.ADD_GAUGE];
		if(baseData != null)
		{			
			// The result counts EXP in whole levels: the integer part is levels gained and the
			// fraction is progress into the next level. Example: 2.35 gives _levelUp 2 and a
			// remaining 0.35.
			float _exp_all = CardMainCalcUtil.GetMergLevelAndPercent(baseData, materialDatas);
			
			int _levelUp = 0;
			while (_exp_all >= 1.0f)
			{
				_exp_all -= 1.0f;
				_levelUp++;
			}

			// Clamps the gain to the levels left. Example: Lv 48 of max 50 with a raw gain of 5
			// gives 2; Math.Max keeps the result at 0 if levelNum already exceeds levelMax.
			if (_levelUp > baseData.levelMax - baseData.levelNum)
			{
				_levelUp = Math.Max(0, baseData.levelMax - baseData.levelNum);
			}
			
			m_addLevelUp = _levelUp;
			
			// Gauge
			GagueExpNow.gameObject.SetActive(false);
			GagueExpAdd.gameObject.SetActive(true);

			float _now = baseData.expMax > 0 ? (float)baseData.expNum / (float)baseData.expMax : 0.0f;
			float _add = _exp_all;
			GagueExpAdd.localScale = new Vector3( (_add < 1.0f) ? _add : 1.0f, GagueExpAdd.localScale.y, GagueExpAdd.localScale.z );
			
			// Lv-Up number
			if (_levelUp > 0)
			{
				LvUpFrame.SetActive(true);
				LvUpNumber[0].gameObject.SetActive(true);
				// The count is split into digit sprites. Example: 123 sets ones to cast_num_3,
				// tens to cast_num_2 and hundreds to cast_num_1; tens and hundreds are hidden when
				// not needed.
				ChangeSprite(LvUpNumber[0], "cast_num_" + _levelUp % 10);
				
				if (_levelUp >= 10)
				{
					LvUpNumber[1].gameObject.SetActive(true);
					ChangeSprite(LvUpNumber[1], "cast_num_" + ((_levelUp / 10) % 10));
					if (_levelUp >= 100)
					{
						LvUpNumber[2].gameObject.SetActive(true);
						ChangeSprite(LvUpNumber[2], "cast_num_" + ((_levelUp / 100) % 10));
					}
					else
					{
						LvUpNumber[2].gameObject.SetActive(false);
					}
				}
				else
				{
					LvUpNumber[1].gameObject.SetActive(false);
					LvUpNumber[2].gameObject.SetActive(false);
				}
			}
			else
			{
				LvUpFrame.SetActive(false);
				// With no gain and the base already at max level, both gauges are hidden.
				if (baseData.levelNum >= baseData.levelMax)
				{
					GagueExpNow.gameObject.SetActive(false);
					GagueExpAdd.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			GagueExpNow.gameObject.SetActive(false);
			GagueExpAdd.gameObject.SetActive(false);
			LvUpFrame.SetActive(false);
		}

		// The skill frame is always shown; without a base the skill gain is 0.
		SkillLvUpFrame.SetActive(true);

		// 技経験値
		var _skl_exp = baseData != null ? CardMainCalcUtil.GetMergSkill(baseData, materialDatas) : 0f;

		m_SkillUpEXP = _skl_exp;

		SkillUpText.gameObject.SetActive(true);

		var _text_color_default = Color.black;
		// Above 100 the text turns red and shows 100. Example: 130 shows red 100 with the LvUp
		// image; exactly 100 shows black 100, also with the image.
		if (_skl_exp > 100.0f)
		{
			_text_color_default = Color.red;
			_skl_exp = 100.0f;
		}

		SkillLvUpFrame.transform.FindChild("LvUpImg").gameObject.SetActive(_skl_exp >= 100.0f);
		((UILabel)SkillLvUpFrame.transform.FindChild("LabelSklPercent").GetComponent("UILabel")).color = _text_color_default;
		((UILabel)SkillLvUpFrame.transform.FindChild("LabelSklLv").GetComponent("UILabel")).color = _text_color_default;

		SkillUpText.text = _skl_exp.ToString();
	}
	
	/// <summary>
	/// Resizes the sprite to the atlas entry's own width and height, so digits of different widths
	/// are not stretched.
	/// </summary>
	private void ChangeSprite(UISprite spr_, string name_)
	{
		spr_.spriteName = name_;
		UISpriteData sprite = spr_.GetAtlasSprite();
		spr_.width = sprite.width;
		spr_.height = sprite.height;
	}

	// CardThumbnailInterface
	
	/**
	 * @brief	カード（サムネイル）をタッチした際の処理
	 * @param	引数1	押したカード（サムネイル）が配置してある場所のindex。
	 * @param	引数2	押したカードのCardData。未配置の場合はnull。
	 * @return	値1	基本はtrue。ドラッグ操作エラーの時はfalse。
	 */
	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		if ( m_isDecide )
		{
			return false;
		}

		// An index equal to MERG_MATERIAL_LENGTH opens base selection; any other index opens
		// material selection.
		if (_idx == MERG_MATERIAL_LENGTH)
		{
			// ベース
			Controller.Mode = CardMainController.MODE.MERG_BASE_SELECT;
		}
		else
		{
			// An empty slot stores 0, so material selection knows no card was pressed.
			if(_data == null)
				kSelectCardDataId = 0;
			else
				kSelectCardDataId = _data.dataId;
			Controller.Mode = CardMainController.MODE.MERG_MATERIAL_SELECT;
		}

		return true;
	}

	/**
	 * @brief	カード（サムネイル）を長押しした際の処理
	 * @param	引数1	長押ししたカード（サムネイル）が配置してある場所のindex。
	 * @param	引数2	長押ししたカードのCardData。未配置の場合はnull。
	 * @return	値1	trueの場合はタッチした際の処理を実行しない。
	 */
	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		// An empty slot returns false, so the normal press handling still runs.
		if (_data == null)
		{
			return false;
		}

		if ( mCardDetailDisp == null )
		{
			// The detail view destroys itself when closed, so each hold instantiates and sets up
			// a new one with the held card's data.
			mCardDetailDisp = (GameObject)Instantiate(CardDetailDispPrefab);
			CardDetailDisp dspScript = mCardDetailDisp.GetComponent<CardDetailDisp>();
			dspScript.Init( CardDetailDisp.DetailType.DEFAULT );
			dspScript.Setting( _data, null );
		}
		mCardDetailDisp.SetActive(true);
		return true;
	}

	public void OnClickTgtListThumnail()
	{
		if ( m_isDecide )
		{
			return;
		}

		// Expects button names whose second underscore-separated part is a number, e.g. "Item_3"
		// gives 3; the index is only logged.
		int _index = int.Parse(UIButton.current.name.Split('_')[1]);
		Debug.Log(_index);
		Controller.Mode = CardMainController.MODE.MERG_MATERIAL_SELECT;
	}

	// 自動選択
	public void OnClickAutoSelect()
	{
		if ( m_isDecide )
		{
			return;
		}

		CardData BaseCard = Singleton<UserStatus>.GetInstance().GetCardData(kBaseDataId);
		if (BaseCard == null)
		{
			return;
		}
		
		// ベースで使用してるカードの除外リスト
		Hashtable _exceptionList = new Hashtable();
		_exceptionList.Add(kBaseDataId, 0);
		for (int i = 0; i < Singleton<UserStatus>.GetInstance().playerDecks.Count; i++)
		{
			DeckData _deck = Singleton<UserStatus>.GetInstance().playerDecks[i];
			for (int j = 0; j < _deck.cardList.Count; j++)
			{
				DeckData.DeckDetail _card = _deck.cardList[j];
				if (_exceptionList.ContainsKey(_card.cardDataId))
					continue;

				_exceptionList.Add(_card.cardDataId, 0);
			}
		}

		// カードストック 一覧取得
		List<CardData> _stock_list = new List<CardData>();
		for (int j = 0; j < Singleton<UserStatus>.GetInstance().cardStock.Count; j++)
		{
			// Non-material cards are skipped if rarity is 2 or more, awakened, or their awakened
			// form is not yet owned. Awake-only and limit types, locked cards, and excluded ids
			// are also skipped.
			CardData _card = Singleton<UserStatus>.GetInstance().cardStock[j];
			// 素材専用以外で★２以上、覚醒済みは対象外
			if (_card.cardType != CardData.CARD_TYPE.MERG && (int)_card.rarity >= 2)
				continue;
			if (_card.cardType != CardData.CARD_TYPE.MERG && _card.awake > 0)
				continue;
			// 覚醒前、限界覚醒前
			if (_card.cardType == CardData.CARD_TYPE.AWAKE_ONLY || _card.cardType == CardData.CARD_TYPE.LIMIT_ONLY || _card.cardType == CardData.CARD_TYPE.AWAKE_LIMIT)
				continue;
			// ロック状態は除外
			if (_card.isLock == 1)
				continue;
			// ベースで使用してるカードは除外
			if (_exceptionList.ContainsKey(_card.dataId))
				continue;
			// 未覚醒の所持、即覚醒＆覚醒済みのみ使用可能
			if(_card.cardType != CardData.CARD_TYPE.MERG && _card.awake == 0 && Singleton<UserStatus>.GetInstance().IsAlreadyObtainedCard(_card.awakeAfterId) == false)
				continue;
						
			_stock_list.Add(_card);
		}

		var _select_base_card = Singleton<UserStatus>.GetInstance().GetCardData(kBaseDataId);
		SortParam param = new SortParam();
		param.baseCard = _select_base_card;

		int CtID          = 0;
		// LINQ OrderBy is a stable sort and each call re-sorts the whole sequence, so the last key
		// becomes the primary one. The result puts material-type cards first, then cards matching
		// the base attribute, then lower rarity, then lower level.
		List<CardData> _list = _stock_list
            .OrderBy(data => data.levelNum)
			.OrderBy(data => data.rarity)
            .OrderBy(data => data.attribute == param.baseCard.attribute?0:1)
		    .OrderBy(data => data.cardType == CardData.CARD_TYPE.MERG?0:1)
		    .ToList();// リストにして

		var workList = new List<CardData>(); // selectしたい候補を格納するためのワーク
		
		// Greedy pass in sorted order: each candidate is kept only if the base would still stay
		// below levelMax. Example: base Lv 10 of max 20 with a running gain reaching 10 gives 20
		// >= 20, so that candidate is dropped and the next one is tried.
		for(int i = 0; i < _list.Count; ++i)
		{
			var data = _list[i];
			workList.Add(data); // 作業中リストに一時追加

			if (workList.Count == 0)
				continue;

			float _exp_all = CardMainCalcUtil.GetMergLevelAndPercent(BaseCard, workList);

			int morsel = 0;
			while (_exp_all >= 1f)
			{
				_exp_all -= 1f;
				morsel++;
			}

			if (BaseCard.levelNum + morsel >= BaseCard.levelMax)
			{
				workList.Remove(data);
			}
			else
			{
				// 採用
			}
		}

		var baseDataIds = new List<ulong>();
		// Takes at most MERG_MATERIAL_LENGTH of the kept candidates, in sorted order.
		for(CtID = 0; CtID < MERG_MATERIAL_LENGTH; CtID++) // 成長の糧の枚数だけ繰り返す
		{
			// リスト内満杯なら終了
			if( workList.Count <= CtID )
				break;

			// 1つずつ取り出してidを格納
			var selectCardData = workList[CtID];
			baseDataIds.Add(selectCardData.dataId);
		}

		// 1枚もリストに追加されなかった場合はレベルMAXとして扱う
		if(baseDataIds.Count == 0 || BaseCard.levelNum >= BaseCard.levelMax)
		{
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> _buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("自動選擇", "沒有符合自動選擇條件的演員。", _buttonList, false, new SimpleDialogCtrl.Callback(OnClickDialog));
		}
		else
		{
			SetThumbnail(kBaseDataId, baseDataIds);
		}
	}

	/// <summary>
	/// Holds the base card so the ordering lambdas can compare against its attribute.
	/// </summary>
	private sealed class SortParam
	{
		public CardData baseCard;
	}

	// Click OK
	public void OnClickDialog(int index)
	{
	}

	// if true click "ok"
	public void OnClickQuestionDialog(int index)
	{
		// Confirmation dialogs list NEGATIVE first and POSITIVE second; index 1 is handled as
		// confirm. Any other index does nothing, so the remaining warnings are dropped with this
		// attempt.
		if (index == 1)
		{
			// Any flag still set leads to the next warning; otherwise the merge animation starts.
			if (m_mergInfo != null && (m_mergInfo.isNoAwakeCard || m_mergInfo.isRareCard || m_mergInfo.isLevelMax || m_mergInfo.isSkillUpLimit))
			{
				CheckCanMerge();
			}
			else
			{
				Controller.Mode = CardMainController.MODE.MERG_ANIM;
			}
		}
	}

	/// <summary>
	/// Raises the click base change event.
	/// </summary>
	public void OnClickBaseChange()
	{
		if ( m_isDecide )
		{
			return;
		}

        Controller.Mode = CardMainController.MODE.MERG_BASE_SELECT;
	}

	/// <summary>
	/// Raises the click decide event.
	/// </summary>
	public void OnClickDecide()
	{
		if ( m_isDecide )
		{
			return;
		}

		// Cleared first so an early return from MakeMergeFlag, for a missing base or materials,
		// stops here instead of reusing flags from an earlier attempt.
		m_mergInfo = null;
		MakeMergeFlag();
		if (m_mergInfo != null)
		{
			CheckCanMerge();
		}
	}

	/// <summary>
	/// Validates the selection and records every warning that applies; it opens an error notice and
	/// returns without creating m_mergInfo when the base or materials are missing.
	/// </summary>
	public void MakeMergeFlag()
	{
		// If not selected base card, open PopupDialog.
		if (kBaseDataId <= 0)
		{
			var buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("未選擇演員", "請選擇演員", buttonList, false, new SimpleDialogCtrl.Callback(OnClickDialog));
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}
	
		// If not selected material card, open PopupDialog.
		if (mMaterialDataIds == null || mMaterialDataIds.Count <= 0)
		{
			var buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("未選擇演員", "請選擇練習對象。", buttonList, false, new SimpleDialogCtrl.Callback(OnClickDialog));
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}

		m_mergInfo = new MergInfo();
		m_BaseCardData = Singleton<UserStatus>.GetInstance().GetCardData(kBaseDataId);
		Hashtable _usingCard = new Hashtable();
		// Level max is read from the freshly loaded base card, not from the preview computed in
		// SetThumbnail.
		if (m_BaseCardData.levelNum >= m_BaseCardData.levelMax)
		{
			m_mergInfo.isLevelMax = true;
		}

		if (m_SkillUpEXP > 100.0f)
		{
			m_mergInfo.isSkillUpLimit = true;
		}
	
		m_MaterialCardDatas.Clear();
		foreach (ulong _cardId in mMaterialDataIds)
		{
			// Material ids must be unique, since a repeated id makes Hashtable.Add throw.
			_usingCard.Add(_cardId, true);
			CardData _card = Singleton<UserStatus>.GetInstance().GetCardData(_cardId);

			m_MaterialCardDatas.Add(_card);

			// Unlike auto-select, this counts every material with rarity 2 or more, material-type
			// cards included.
			if ((int)_card.rarity >= 2)
			{
				m_mergInfo.isRareCard = true;
			}

			// Warns when a material is the same card as a base that is unawakened and whose
			// awakened form is not yet owned.
			if (_card.mstId == m_BaseCardData.mstId && m_BaseCardData.awake == 0 && Singleton<UserStatus>.GetInstance().IsAlreadyObtainedCard(m_BaseCardData.awakeAfterId) == false)
			{
				m_mergInfo.isNoAwakeCard = true;
			}
		}
	}

	/// <summary>
	/// Shows at most one dialog per call, checking flags in the fixed order level max, same card,
	/// skill limit, rare. Each flag is cleared before its dialog opens, so the next call from
	/// OnClickQuestionDialog moves to the next flag. With no flags left, the merge animation
	/// starts.
	/// </summary>
	public void CheckCanMerge()
	{
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> _buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();

		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");

		if (m_mergInfo.isLevelMax)
		{
			m_mergInfo.isLevelMax = false;
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("確認", MergInfo.WarningMassage[(int)MergInfo.INFOTYPE.LEVELMAX], _buttonList, false, new SimpleDialogCtrl.Callback(OnClickQuestionDialog), null, new Vector2(700, 400));
			return;
		}

		if (m_mergInfo.isNoAwakeCard)
		{
			m_mergInfo.isNoAwakeCard = false;
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("確認", MergInfo.WarningMassage[(int)MergInfo.INFOTYPE.NOAWAKECARD], _buttonList, false, new SimpleDialogCtrl.Callback(OnClickQuestionDialog), null, new Vector2(700, 400));
			return;
		}

		if (m_mergInfo.isSkillUpLimit)
		{
			m_mergInfo.isSkillUpLimit = false;
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("確認", MergInfo.WarningMassage[(int)MergInfo.INFOTYPE.SKILLUPLIMIT], _buttonList, false, new SimpleDialogCtrl.Callback(OnClickQuestionDialog), null, new Vector2(700, 400));
			return;
		}

		if (m_mergInfo.isRareCard)
		{
			m_mergInfo.isRareCard = false;
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			mDialogCtrl.Open("確認", MergInfo.WarningMassage[(int)MergInfo.INFOTYPE.RARECARD], _buttonList, false, new SimpleDialogCtrl.Callback(OnClickQuestionDialog), null, new Vector2(700, 400));
			return;
		}
		
		Controller.Mode = CardMainController.MODE.MERG_ANIM;
	}

	/// <summary>
	/// Goes to the awakening screen when the base has awakening materials in the user's cards,
	/// otherwise to awakening base selection.
	/// </summary>
	public void OnClickToMakeUp()
	{
		if ( m_isDecide )
		{
			return;
		}

		if( CardMain.GetAwakeMaterialCardByUserStatus(kBaseDataId).Count > 0 )
		{
			Controller.Mode = CardMainController.MODE.AWAKE_MAIN;
		}
		else
		{
			Controller.Mode = CardMainController.MODE.AWAKE_BASE_TOP;
		}

	}
}
