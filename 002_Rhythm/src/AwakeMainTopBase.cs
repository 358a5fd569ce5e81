/*
 * Drives a screen that combines a selected base card and material card into a result card. It
 * fills three panels (base, material, result) from user card data, computes whether the pair
 * raises the limit-break count and clamps it to the maximum, then gates the decide button through
 * ordered checks, warnings and a confirmation dialog before switching the controller into the
 * animation mode. SetThumbnail is the entry point: it resets and rebuilds every card reference and
 * flag, and the decide flow reads what it leaves. Warning dialogs set an acknowledgment flag and
 * re-enter OnClickDecide, so all checks run again with that warning skipped.
 */
using UnityEngine;

/// <summary>
/// 天導のトップに常駐するコンポーネント
/// </summary>
public class AwakeMainTopBase : MonoBehaviour , CardThumbnailInterface
{
	#region Public Fields
	/// <summary>
	/// Navigation works by assigning Mode here; its limitBreakDialogCtrl is also read for the final
	/// confirmation dialog.
	/// </summary>
	public CardMainController Controller;
	/// <summary>
	/// Instantiated on the first long-press of a thumbnail, then only reactivated on later holds.
	/// </summary>
	public GameObject CardDetailDispPrefab;

	public CardThumbnail ThumbnailResult;
	public UITexture CardBg;
	public UITexture CardChara;
	public UITexture CardFrame;

	public CardThumbnail ThumbnailBase;
	public UITexture ThumbnailBaseTex;
	public CardThumbnail ThumbnailTgt;
	public UITexture ThumbnailTgtTex;

	/// <summary>
	/// Indexed by LABEL_LIST_ID; only LV_NOW through STAMINA (0–3) are written for the result
	/// panel, so this array needs at least four entries.
	/// </summary>
	public UILabel[] ResultLabelList;
	public UISprite ResultRarity;
	public Transform ResultFriendBase;
	public Transform ResultLimitBreakFrame;	// 突破限界 演出セット
	public Transform ResultLimitLvFrame;

	/// <summary>
	/// Indexed up to LV_SLASH (6), so this array and OtherLabelList need seven entries in that enum
	/// order.
	/// </summary>
	public UILabel[] BaseLabelList;
	public UISprite BaseRarity;
	public Transform BaseFriendBase;
	public Transform BaseLimitBreakFrame;	// 突破限界 演出セット
	
	public UILabel[] OtherLabelList;
	public UISprite OtherRarity;
	public Transform OtherFriendBase;
	public Transform OtherLimitBreakFrame;	// 突破限界 演出セット

	public Transform AwakeTypeBase;	// 天導のタイプ

	/**トライアングルの決定ボタンの制御.*/
	public TriangleDecideBtnController TriangleDecideBtn;

	#endregion

	#region Properties

	/// <summary> ベースに選んでいるユーザーカードのData.dataId. </summary>
	public ulong SelectBaseDataId { get { return mCardBaseData != null ? mCardBaseData.dataId : 0; } }
	/// <summary>
	/// Only replaces the stored card; panels and warning flags keep whatever the last SetThumbnail
	/// call set. The SelectBaseDataId getter returns 0 while no card is stored.
	/// </summary>
	public void SetSelectBaseDataId(ulong _dataId)
	{
		mCardBaseData = Singleton<UserStatus>.GetInstance().GetCardData(_dataId);
	}
	/// <summary> サポートに選んでいるユーザーカードのData.dataId. </summary>
	public ulong SelectMaterialDataId { get { return mCardMaterialData != null ? mCardMaterialData.dataId : 0; } }
	/// <summary>
	/// Same as SetSelectBaseDataId, but for the material card.
	/// </summary>
	public void SetSelectMaterialDataId(ulong _dataId)
	{
		mCardMaterialData = Singleton<UserStatus>.GetInstance().GetCardData(_dataId);
	}
	// ダイアログ参照
	public void SetDialogCtrl(SimpleDialogCtrl _dialog) { mDialogCtrl = _dialog; }
	#endregion

	#region Private Fields

	/// <summary> 決定中. </summary>
	private bool m_isDecide = false;

	/// <summary> 限界突破ボーナス有り. </summary>
	private bool m_isLimitBreak = false;

	/// <summary> 突破限界上限だったので警告出す. </summary>
	private bool m_isOverLimitBreak = false;
	/// <summary>
	/// Set when the user accepts the limit-overflow warning so the next pass through OnClickDecide
	/// skips it; cleared by SetThumbnail and by cancelling the final confirmation.
	/// </summary>
	private bool m_isOverLimitBreakOK = false;
	 
	/// <summary> 昇格先が低稀少のため警告をだす. </summary>
	private bool m_isOverRarity = false;
	/// <summary>
	/// Rarity-warning counterpart of m_isOverLimitBreakOK, with the same set and clear points.
	/// </summary>
	private bool m_isOverRarityOK = false;


	/// <summary>
	/// The friend icon and gauge objects are looked up by child name in every SetThumbnail call and
	/// are null before the first call.
	/// </summary>
	private GameObject m_ResultImgFriendIcon;		// 仲間度  
	private GameObject m_ResultGaugeFriend;			// 仲間ゲージ
	private GameObject m_BaseImgFriendIcon;			// 仲間度
	private GameObject m_BaseGaugeFriend;			// 仲間ゲージ
	/// <summary>
	/// Child "GaugeExpNow"; its x scale is set to the friendly ratio to fill the gauge.
	/// </summary>
	private GameObject m_BaseGaugeBar;
	private GameObject m_OtherImgFriendIcon;		// 仲間度
	private GameObject m_OtherGaugeFriend;			// 仲間ゲージ
	private GameObject m_OtherGaugeBar;

	/// <summary>
	/// Kept for the component's lifetime once created.
	/// </summary>
	private GameObject mCardDetailDisp;

	/// <summary> ベースに選んでいるユーザーカード. </summary>
	private CardData mCardBaseData = null;
	/// <summary> サポートに選んでいるユーザーカード. </summary>
	private CardData mCardMaterialData = null;

	/// <summary> 結果ユーザーカード. </summary>
	private CardData mCardResultData = null;
	/// <summary> シンプルダイアログへの参照. </summary>
	private SimpleDialogCtrl mDialogCtrl = null;
	#endregion

	/// <summary>
	/// Resizes the sprite to the atlas entry's own width and height so star images of different
	/// sizes are not stretched. The name must exist in the atlas, because sprData is used without a
	/// check.
	/// </summary>
	private void ChangeSprite(UISprite spr_, string name_){
		spr_.spriteName = name_;

		UISpriteData sprData = spr_.GetAtlasSprite();
		spr_.width = sprData.width;
		spr_.height = sprData.height;
	}

	#region MonoBehaviour functions
	//　カードサムネイルのコールバックを設定
	void Start()
	{
		// All three thumbnails report taps and holds back to this component through the
		// CardThumbnailInterface callbacks below.
		ThumbnailResult.SetInterface(this, null);
		ThumbnailBase.SetInterface(this, null);
		ThumbnailTgt.SetInterface(this, null);
	}
	void OnEnable()
	{
		// Each time the panel is enabled again, the decide lock is released.
		m_isDecide = false;
	}
	#endregion
	#region Public functions
	// サムネイルの設定を行う. Animのタイミングで呼び出す.
	public void SetThumbnail(ulong _baseDataId, ulong _materialDataId)
	{
		// フラグ初期化
		bool bBaseCard = false;// ベースサムネイル存在フラグ

		// Each call starts from a clean state: a card id of 0 leaves its field null, and that null
		// is what the later rarity, limit-break and decide checks test.
		mCardBaseData = null;
		mCardMaterialData = null;
		mCardResultData = null;

		m_isOverLimitBreak = false;
		m_isOverLimitBreakOK = false;
		
		m_isOverRarity = false;
		m_isOverRarityOK = false;
		
		// 初期化表示ウィンドウ
		ResultLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
		ResultLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
		ResultLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-------";
		ResultLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-------";
		ResultRarity.enabled = false;
		// The friend widgets are hidden here and shown again only for panels that receive a card.
		m_ResultImgFriendIcon = ResultFriendBase.SafeFind("ImgFriendIcon").gameObject;
		m_ResultImgFriendIcon.SetActive(false);
		m_ResultGaugeFriend = ResultFriendBase.SafeFind("GaugeFriendBase").gameObject;
		m_ResultGaugeFriend.SetActive(false);

		// 初期化表示ウィンドウ
		BaseLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
		BaseLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
		BaseLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-------";
		BaseLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-------";
		BaseLabelList[(int)LABEL_LIST_ID.NAME].text = string.Empty;
		BaseRarity.enabled = false;
		m_BaseImgFriendIcon = BaseFriendBase.SafeFind("ImgFriendIcon").gameObject;
		m_BaseImgFriendIcon.SetActive(false);
		m_BaseGaugeFriend = BaseFriendBase.SafeFind("GaugeFriendBase").gameObject;
		m_BaseGaugeFriend.SetActive(false);
		// Cached fill bar inside the base friend gauge, scaled later by the friendly ratio.
		m_BaseGaugeBar = m_BaseGaugeFriend.transform.SafeFind("GaugeExpNow").gameObject;

		// 初期化表示ウィンドウ
		OtherLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
		OtherLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
		OtherLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-------";
		OtherLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-------";
		OtherLabelList[(int)LABEL_LIST_ID.NAME].text = string.Empty;
		OtherRarity.enabled = false;
		m_OtherImgFriendIcon = OtherFriendBase.SafeFind("ImgFriendIcon").gameObject;
		m_OtherImgFriendIcon.SetActive(false);
		m_OtherGaugeFriend = OtherFriendBase.SafeFind("GaugeFriendBase").gameObject;
		m_OtherGaugeFriend.SetActive(false);
		m_OtherGaugeBar = m_OtherGaugeFriend.transform.SafeFind("GaugeExpNow").gameObject;

		//　ベースサムネイルの表示
		if (0 < _baseDataId)
		{
			// The result is used right away without a null check, so any nonzero id must resolve
			// to a card.
			var baseData = Singleton<UserStatus>.GetInstance().GetCardData(_baseDataId);

			var isLvLimitOver = baseData.IsLvLimitOver();
			// All four level labels get the same tint, chosen by whether the card is past its
			// level limit.
			CardMainCalcUtil.SetLevelLabelColor(BaseLabelList[(int)LABEL_LIST_ID.LV_NOW],   isLvLimitOver, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(BaseLabelList[(int)LABEL_LIST_ID.LV_MAX],   isLvLimitOver, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(BaseLabelList[(int)LABEL_LIST_ID.LV_TITLE], isLvLimitOver, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(BaseLabelList[(int)LABEL_LIST_ID.LV_SLASH], isLvLimitOver, CardMain.LevelLabelColorSetting);

			ThumbnailBase.Init(0, baseData, false, true, CardThumbnail.DeckParameterType.LEVEL);
			BaseLabelList[(int)LABEL_LIST_ID.LV_NOW].text = baseData.levelNum.ToString();
			BaseLabelList[(int)LABEL_LIST_ID.LV_MAX].text = baseData.levelMax.ToString();
			BaseLabelList[(int)LABEL_LIST_ID.PERFORM].text = baseData.performance.ToString();
			BaseLabelList[(int)LABEL_LIST_ID.STAMINA].text = baseData.toughness.ToString();
			BaseLabelList[(int)LABEL_LIST_ID.NAME].text = baseData.nameMain;

			// The sprite name is built from the rarity and a suffix, "b" when awake > 0 and "a"
			// otherwise; for example, rarity 4 with awake 1 gives "cast_star_4b".
			int rarity = (int)baseData.rarity;
			string rarityType;
			rarityType = baseData.awake > 0 ? "b" : "a";
			string rarityResult = "cast_star_" + rarity + rarityType;
			BaseRarity.enabled = true;
			ChangeSprite(BaseRarity, rarityResult);

			m_BaseImgFriendIcon.SetActive(true);
			m_BaseGaugeFriend.SetActive(true);

			// The ratio stays 0 when friendlyMax is 0 to avoid dividing by zero; for example, 30
			// of 120 gives an x scale of 0.25.
			float friendRate = 0f;
			if (baseData.friendlyMax > 0)
				friendRate = (float)baseData.friendlyNum / (float)baseData.friendlyMax;
			m_BaseGaugeBar.transform.localScale = new Vector3(friendRate, 1f, 1f);

			// 突破限界の表示
			CardMainCalcUtil.ShowLimitBreakStatus(baseData, BaseLimitBreakFrame.transform, true);
			// From here on, bBaseCard is equivalent to mCardBaseData being non-null.
			bBaseCard = true;
			
			mCardBaseData = baseData;
		}
		else
		{
			CardMainCalcUtil.SetLevelLabelColor(BaseLabelList[(int)LABEL_LIST_ID.LV_NOW],   false, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(BaseLabelList[(int)LABEL_LIST_ID.LV_MAX],   false, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(BaseLabelList[(int)LABEL_LIST_ID.LV_TITLE], false, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(BaseLabelList[(int)LABEL_LIST_ID.LV_SLASH], false, CardMain.LevelLabelColorSetting);

			// Thumbnail, labels, limit-break frame and rarity star are all reset to their empty
			// look.
			ThumbnailBase.Init(0, null, false, true, CardThumbnail.DeckParameterType.LEVEL);
			BaseLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
			BaseLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
			BaseLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-----";
			BaseLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-----";
			BaseLabelList[(int)LABEL_LIST_ID.NAME].text = string.Empty;
			BaseLimitBreakFrame.gameObject.SetActive(false);
			BaseRarity.enabled = false;
		}



		//　マテリアルサムネイルの表示
		if (0 < _materialDataId)
		{
			// Mirrors the base branch for the material card, writing to the Other* widgets.
			var materialData = Singleton<UserStatus>.GetInstance().GetCardData(_materialDataId);

			var isLvLimitOver = materialData.IsLvLimitOver();
			CardMainCalcUtil.SetLevelLabelColor(OtherLabelList[(int)LABEL_LIST_ID.LV_NOW],   isLvLimitOver, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(OtherLabelList[(int)LABEL_LIST_ID.LV_MAX],   isLvLimitOver, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(OtherLabelList[(int)LABEL_LIST_ID.LV_TITLE], isLvLimitOver, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(OtherLabelList[(int)LABEL_LIST_ID.LV_SLASH], isLvLimitOver, CardMain.LevelLabelColorSetting);

			ThumbnailTgt.Init(0, materialData, false, true, CardThumbnail.DeckParameterType.LEVEL);
			OtherLabelList[(int)LABEL_LIST_ID.LV_NOW].text = materialData.levelNum.ToString();
			OtherLabelList[(int)LABEL_LIST_ID.LV_MAX].text = materialData.levelMax.ToString();
			OtherLabelList[(int)LABEL_LIST_ID.PERFORM].text = materialData.performance.ToString();
			OtherLabelList[(int)LABEL_LIST_ID.STAMINA].text = materialData.toughness.ToString();
			OtherLabelList[(int)LABEL_LIST_ID.NAME].text = materialData.nameMain;

			int rarity = (int)materialData.rarity;
			string rarityType;
			rarityType = materialData.awake > 0 ? "b" : "a";
			string rarityResult = "cast_star_" + rarity + rarityType;
			OtherRarity.enabled = true;
			ChangeSprite(OtherRarity, rarityResult);

			m_OtherImgFriendIcon.SetActive(true);
			m_OtherGaugeFriend.SetActive(true);

			float friendRate = 0f;
			if (materialData.friendlyMax > 0)
				friendRate = (float)materialData.friendlyNum / (float)materialData.friendlyMax;
			m_OtherGaugeBar.transform.localScale = new Vector3(friendRate, 1f, 1f);


			// 突破限界の表示
			CardMainCalcUtil.ShowLimitBreakStatus(materialData, OtherLimitBreakFrame.transform, true);

			mCardMaterialData = materialData;
		}
		else
		{
			CardMainCalcUtil.SetLevelLabelColor(OtherLabelList[(int)LABEL_LIST_ID.LV_NOW],   false, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(OtherLabelList[(int)LABEL_LIST_ID.LV_MAX],   false, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(OtherLabelList[(int)LABEL_LIST_ID.LV_TITLE], false, CardMain.LevelLabelColorSetting);
			CardMainCalcUtil.SetLevelLabelColor(OtherLabelList[(int)LABEL_LIST_ID.LV_SLASH], false, CardMain.LevelLabelColorSetting);

			// Empty material: the same reset as the empty base branch, applied to the Other*
			// widgets.
			ThumbnailTgt.Init(0, null, false, true, CardThumbnail.DeckParameterType.LEVEL);
			OtherLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
			OtherLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
			OtherLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-----";
			OtherLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-----";
			OtherLabelList[(int)LABEL_LIST_ID.NAME].text = string.Empty;
			OtherLimitBreakFrame.gameObject.SetActive(false);
			OtherRarity.enabled = false;
		}

		// 上位種類ペアは合体ボタン表示しない
		// ベース未選択ならマテリアルのサムネ表示はあってもしなくても効果は同じ
		TriangleDecideBtn.Setup(OtherRarity.enabled, TriangleDecideBtnController.Type.CASTING);

		//稀少度比較して警告処理
		if (mCardBaseData != null && mCardMaterialData != null && (int)mCardBaseData.rarity < (int)mCardMaterialData.rarity)
		{
			// The warning applies when the base has a lower rarity than the material; equal
			// rarities raise no warning.
			m_isOverRarity = true;
		}

		// Limit-break mode applies if either selected card has awake > 0.
		m_isLimitBreak = false;
		if ((mCardBaseData != null && 0 < mCardBaseData.awake) ||
			(mCardMaterialData != null && 0 < mCardMaterialData.awake))
		{
			// どちらかが限界突破済みなら限界突破
			m_isLimitBreak = true;
		}

		if (m_isLimitBreak)
		{
			// Exactly one info panel shows in limit-break mode; otherwise "CastInfoKakusei" shows
			// only when both cards are selected.
			AwakeTypeBase.SafeFind("CastInfoGentotsu").gameObject.SetActive(true);
			AwakeTypeBase.SafeFind("CastInfoKakusei").gameObject.SetActive(false);
			ResultLimitLvFrame.gameObject.SetActive(true);
		}
		else
		{
			AwakeTypeBase.SafeFind("CastInfoGentotsu").gameObject.SetActive(false);
			if (mCardBaseData != null && mCardMaterialData != null)
			{
				AwakeTypeBase.SafeFind("CastInfoKakusei").gameObject.SetActive(true);
			}
			else
			{
				AwakeTypeBase.SafeFind("CastInfoKakusei").gameObject.SetActive(false);
			}
			ResultLimitLvFrame.gameObject.SetActive(false);				// 突破限界ではない
			// In limit-break mode this frame stays as it is here, and it is filled below only when
			// a result card exists.
			ResultLimitBreakFrame.gameObject.SetActive(false);	// 突破限界による値の上昇はない
		}

		if (bBaseCard)
		{
			// A result is built only when the base card's post-awake card id is already in the
			// user's obtained set; otherwise the result panel shows placeholders.
			int iCardId = mCardBaseData.GetMasterAwakeAfterId();
			if (Singleton<UserStatus>.GetInstance().IsAlreadyObtainedCard(iCardId))
			{
				// The result starts as the Clone of the table entry for that id; only limitNum and
				// levelMax are changed below.
				mCardResultData = ((CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[iCardId]).Clone();

				// 突破限界のみ計算（他のステータスは合体と考え方同じ）
				if (m_isLimitBreak && mCardMaterialData != null)
				{
					// 突破限界＋＋
					int limit_base = mCardBaseData.limitNum + mCardMaterialData.limitNum;
					// 覚醒していれば＋＋
					if (0 < mCardBaseData.awake)
					{
						++limit_base;
					}
					if (0 < mCardMaterialData.awake)
					{
						++limit_base;
					}
					mCardResultData.limitNum = limit_base;
					if (CardData.GetMaxLimitBreakNum() < mCardResultData.limitNum)
					{
						mCardResultData.limitNum = CardData.GetMaxLimitBreakNum();
						m_isOverLimitBreak = true;
					}
					// The level cap is recalculated from the clamped limit count so both shown
					// values stay consistent.
					mCardResultData.levelMax = mCardResultData.GetMaxLvFromLimitBreakNum(mCardResultData.limitNum);
				}
			}
		}

		if (mCardResultData != null)
		{
			var viewResultCard = mCardResultData;
			// Level, performance and toughness come straight from the table entry, so the result
			// panel does not combine the two cards' stats.
			ThumbnailResult.Init(0, viewResultCard, false, true, CardThumbnail.DeckParameterType.LEVEL);
			ThumbnailResult.ShowCursor(false);
			ResultLabelList[(int)LABEL_LIST_ID.LV_NOW].text = viewResultCard.levelNum.ToString();
			ResultLabelList[(int)LABEL_LIST_ID.LV_MAX].text = viewResultCard.levelMax.ToString();
			ResultLabelList[(int)LABEL_LIST_ID.PERFORM].text = viewResultCard.performance.ToString();
			ResultLabelList[(int)LABEL_LIST_ID.STAMINA].text = viewResultCard.toughness.ToString();

			int rarity = (int)viewResultCard.rarity;
			string rarityType;
			rarityType = viewResultCard.awake > 0 ? "b" : "a";
			string rarityResult = "cast_star_" + rarity + rarityType;
			ResultRarity.enabled = true;
			ChangeSprite(ResultRarity, rarityResult);
			// The result friend gauge is shown, but its bar scale is not set in this method.
			m_ResultImgFriendIcon.SetActive(true);
			m_ResultGaugeFriend.SetActive(true);

			// 突破限界したなら条件を表示する
			if(m_isLimitBreak)
			{
				// In limit-break mode the frame shows the result's clamped limit count.
				CardMainCalcUtil.ShowLimitBreakStatus(viewResultCard, ResultLimitBreakFrame.transform, true);
			}
		}
		else
		{
			// Reached when there is no base card or when the post-awake card has not been obtained
			// yet.
			ThumbnailResult.Init(0, null, false, true, CardThumbnail.DeckParameterType.LEVEL);
			ThumbnailResult.ShowCursor(false);
			ResultLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
			ResultLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
			ResultLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-----";
			ResultLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-----";
			ResultLimitBreakFrame.gameObject.SetActive(false);
			ResultRarity.enabled = false;
		}
	}

	/// <summary>
	/// カードサムネイルタップ時のコールバック
	/// </summary>
	/// <param name="_idx">_idx</param>
	/// <param name="_data">_data</param>
	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		// Index 0 opens base reselection and index 1 opens material reselection; any other index
		// is reported as not handled.
		bool _ret = false;
		if (_idx == 0)
		{
			OnClickBaseChange();
			_ret = true;
		}
		else if (_idx == 1)
		{
			OnClickOtherChange();
			_ret = true;
		}
		return _ret;
	}

	/// <summary>
	/// カードサムネイル長押し時のコールバック
	/// </summary>
	/// <param name="_idx">_idx</param>
	/// <param name="_data">_data</param>
	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		// Empty thumbnails have no details to show, so the hold is left unhandled.
		if (_data == null) return false;
		// カード詳細表示
		if (this.mCardDetailDisp == null)
		{
			// The detail view is created and filled with the held card only on this first
			// creation.
			this.mCardDetailDisp = (GameObject)Instantiate(this.CardDetailDispPrefab);
			CardDetailDisp disp = this.mCardDetailDisp.GetComponent<CardDetailDisp>();
			disp.Init(CardDetailDisp.DetailType.DEFAULT);
			disp.Setting(_data, null);
		}
		this.mCardDetailDisp.SetActive(true);
		return true;
	}

	/// <summary>
	/// ベースカードを選び直すボタン
	/// </summary>
	public void OnClickBaseChange()
	{
		// Ignored while a decision is locked in.
		if (m_isDecide)
		{ // 決定時は何もしない.
			return;
		}
		// Switching Mode hands control to the base selection screen.
		Controller.Mode = CardMainController.MODE.AWAKE_BASE_SELECT;
	}

	/// <summary>
	/// 対象カードを選び直すボタン
	/// </summary>
	public void OnClickOtherChange()
	{
		if (m_isDecide)
		{ // 決定時は何もしない.
			return;
		}
		// A material can only be chosen after a base; without a dialog controller the click does
		// nothing.
		if (mCardBaseData == null)
		{
			if (mDialogCtrl != null)
			{
				mDialogCtrl.Open("未選擇演員", "請選擇要做為基底的演員。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
			}
			return;
		}
		Controller.Mode = CardMainController.MODE.AWAKE_MATERIAL_SELECT;
	}
	/// <summary>
	/// 決定ボタン
	/// </summary>
	public void OnClickDecide()
	{
		// Checks run in a fixed order: base present, material present, base has a post-awake id,
		// material matches, neither card at the limit maximum, rarity warning, overflow warning,
		// then confirmation or immediate start. Each hard failure plays "yt_02" and returns.
		if (m_isDecide)
		{ // 決定時は何もしない.
			return;
		}
		var soundMap = AdxSoundManager.GetInstance(true);
		if (mCardBaseData == null)
		{
			if (mDialogCtrl != null)
			{
				mDialogCtrl.Open("未選擇演員", "請選擇演員。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
			}
			soundMap.PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}
		if (mCardMaterialData == null)
		{
			if (mDialogCtrl != null)
			{
				mDialogCtrl.Open("未選擇演員", "請選擇練習對象。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
			}
			soundMap.PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}

		// A post-awake id of 0 means the base card has nowhere to advance to.
		int base_awake = mCardBaseData.GetMasterAwakeAfterId();
		if (0 == base_awake)
		{
			if (mDialogCtrl != null)
			{	// 覚醒できません
				mDialogCtrl.Open("不可覺醒", "這個演員無法覺醒。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
			}
			soundMap.PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}

		// The material passes if it has the same post-awake target id as the base, or if its
		// cardType is AWAKE_ONLY, LIMIT_ONLY or AWAKE_LIMIT.
		if (base_awake != mCardMaterialData.GetMasterAwakeAfterId() &&
			mCardMaterialData.cardType != CardData.CARD_TYPE.AWAKE_ONLY &&
			mCardMaterialData.cardType != CardData.CARD_TYPE.LIMIT_ONLY &&
			mCardMaterialData.cardType != CardData.CARD_TYPE.AWAKE_LIMIT)
		{
			if (mDialogCtrl != null)
			{	// 同じタイプを選んでください
				mDialogCtrl.Open("不可覺醒", "請選擇相同演員。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
			}
			soundMap.PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}
		// The check uses <= so a card already at the maximum is refused, while a pair that only
		// overflows when summed reaches the warning below instead.
		if (CardData.GetMaxLimitBreakNum() <= mCardBaseData.limitNum ||			// 突破限界上限になっている
			CardData.GetMaxLimitBreakNum() <= mCardMaterialData.limitNum)
		{
			if (mDialogCtrl != null)
			{
				mDialogCtrl.Open("不可突破限界", "這個演員不可突破限界。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
			}
			soundMap.PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return;
		}

		// Warnings appear only when a dialog controller is set; otherwise the flow moves on as if
		// they had been accepted. Rarity is checked first, so both warnings can appear one after
		// the other across re-entries.
		if(m_isOverRarity && !m_isOverRarityOK && mDialogCtrl != null)
		{
			// 稀少度警告を出す
			mDialogCtrl.Open("注意", "所選擇的演員稀有度高於\n要進行特別練習的演員。\n確定要執行嗎？", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK), false, new SimpleDialogCtrl.Callback(OnClickRarityOverDialogCallback), null, null);
			soundMap.PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			return;
		}

		// m_isOverLimitBreak comes from the clamp in SetThumbnail, so this warning depends on that
		// method having been called with the current pair.
		if (m_isOverLimitBreak && !m_isOverLimitBreakOK && mDialogCtrl != null)
		{
			// 突破限界上限により、突破限界が上限に達する
			mDialogCtrl.Open("注意", "本組合超過突破限界的上限值。\n突破限界的效果僅至上限為止\n確定要執行嗎？", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK), false, new SimpleDialogCtrl.Callback(OnClickLimitOverDialogCallback), null, null);
			soundMap.PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			return;
		}

		// 天導開始前にまず確認表示
		if (m_isLimitBreak && mCardResultData != null && Controller.limitBreakDialogCtrl != null)
		{
			Transform baseTrans = Controller.limitBreakDialogCtrl.transform;
			UITexture tex = (baseTrans.SafeFind("TexThumnail")).GetComponent<UITexture>();
			// Loads the result card's small icon into the dialog's thumbnail texture.
			new TextureAssetCallBack(ref tex, mCardResultData.fileIconS);

			// 突破限界：0 → 0
			// Lv. 上限：0 → 0
			string labelStatus;
			// The text uses NGUI color tags, with before values in one color and after values in
			// another. For example, limit 1 to 3 and level cap 60 to 80 gives two lines: "突破限界1→3"
			// and "Lv.上限60→80".
			labelStatus = "[000000]突破限界";
			labelStatus += mCardBaseData.limitNum;
			labelStatus += "→";
			labelStatus += "[f08c00]";
			labelStatus += mCardResultData.limitNum;
			labelStatus += "\n";
			labelStatus += "[000000]Lv.上限";
			labelStatus += mCardBaseData.levelMax;
			labelStatus += "→[f08c00]";
			labelStatus += mCardResultData.levelMax;
			UILabel label = (baseTrans.SafeFind("LabelStatus")).GetComponent<UILabel>();
			label.text = labelStatus;

			Controller.limitBreakDialogCtrl.Open(
						"突破限界",
						mCardResultData.nameMain,
						SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK),
						false,
						new SimpleDialogCtrl.Callback(OnClickFinalDecide),
						null,
						new Vector2(670f, 500f)
						);


			// If a warning was raised, its dialog already played "yt_03" when it opened, so the
			// sound is played here only when neither warning flag is set.
			if (!(m_isOverLimitBreak || m_isOverRarity))
			{
				// こちらの場合は警告が表示されていないのでここでサウンド処理
				soundMap.PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
		}
		else
		{
			// そのまま実行する
			soundMap.PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			// Without limit-break there is nothing to confirm, so the animation mode starts
			// directly.
			Controller.Mode = CardMainController.MODE.AWAKE_ANIM;
		}

	}

	// 最終決定ボタン
	public void OnClickFinalDecide(int index)
	{
		// Button index 1 is treated as OK; any other index is treated as cancel.
		if (index == 1)
		{
			Controller.Mode = CardMainController.MODE.AWAKE_ANIM;
		}
		else
		{	// キャンセル対応
			// Cancelling clears both acknowledgments so the next decide shows the warnings again.
			m_isOverLimitBreakOK = false;
			m_isOverRarityOK = false;
		}
	}

	/// <summary>
	/// 復帰ボタン
	/// </summary>
	public void OnClickToMerg()
	{
		// Ignored while a decision is locked in.
		if (m_isDecide)
		{ // 決定時は何もしない.
			return;
		}
		// With no base card, or a base at full parameters, this returns to the merge base
		// selection; otherwise it returns to the merge main screen with the base kept.
		if(mCardBaseData == null || mCardBaseData.isMaxParameter)
		{
			Controller.Mode = CardMainController.MODE.MERG_BASE_TOP;
		}
		else
		{
			Controller.Mode = CardMainController.MODE.MERG_MAIN;
		}
	}

	// 突破限界上限警告ダイアログイベント
	public void OnClickLimitOverDialogCallback(int index)
	{
		// Only OK (index 1) re-runs the decide checks; cancel leaves the flag false and does
		// nothing else.
		if (index == 1)
		{
			m_isOverLimitBreakOK = true;
			OnClickDecide();
		}
	}

	// 稀少度警告ダイアログイベント
	public void OnClickRarityOverDialogCallback(int index)
	{
		if (index == 1)
		{
			// Re-entry runs every check again, so the overflow warning can still follow this one.
			m_isOverRarityOK = true;
			OnClickDecide();
		}
	}

	#endregion



	#region Private Enum
	/// <summary>
	/// Positions in the label arrays; this order must match how the arrays are laid out on the
	/// component.
	/// </summary>
	private enum LABEL_LIST_ID
	{
		LV_NOW = 0,
		LV_MAX,
		PERFORM,
		STAMINA,
		NAME,
		LV_TITLE,
		LV_SLASH
	}
	#endregion
}
