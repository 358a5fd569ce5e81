/*
 * Displays one card as a thumbnail: its layered or icon textures, attribute sprite, cast number,
 * one deck parameter and event badges; in deck-position mode it also lets two thumbnails swap
 * cards by drag and drop. Init hides the optional widgets and calls SettingIcon, which uses
 * SettingCardTexture for textures, SetDecideIndex for the number sprite and ShowDeckParameter for
 * the status label, all reading the shared mCardData and kDeckParameterType. Taps and long presses
 * go through PressSelectThumbnail and HoldSelectThumbnail to the default interface, using the
 * GameObject name parsed as an int as the index. In DECK_POSITION mode OnPress only records flags,
 * and Update turns them into edge, drag and release callbacks on the move interface. Exchange
 * tweens two thumbnails toward each other's slots, then re-inits each with the other's card and
 * snaps it back to its own slot.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CardThumbnail : MonoBehaviour
{
	/// <summary>
	/// Selects what SettingCardTexture loads: DECK_SELECT and DECK_POSITION build the layered base,
	/// image and frame textures, while CARD_S, CARD_M and CARD_L load one icon texture; NONE and
	/// MAX match no case there, so no texture is requested.
	/// </summary>
	public enum TYPE
	{
		NONE = 0,
		CARD_S,
		CARD_M,
		CARD_L,
		DECK_SELECT,
		DECK_POSITION,
		MAX
	}
	
	/// <summary>
	/// Order matters: ChangeDeckParameter steps to the next value by adding one modulo MAX, so MAX
	/// is the count of modes and is never shown itself.
	/// </summary>
	public enum DeckParameterType
	{
		LEVEL = 0,
		PERFORMANCE,
		TOUGHNESS,
		SKILL,
		LOVE_LEVEL,		// キャラ好感度
		POINT_BONUS,	// イベント中 得点
		TICKET_BONUS,	// イベント中 チケット
		MAX
	}

	/// <summary>
	/// AssetNameCardBaseTexture holds an L block followed by an M block, four attribute entries
	/// each; CARD_BASE_OW_L and CARD_BASE_OW_M are the start offsets 0 and 4 of those blocks.
	/// </summary>
	private const int CARD_BASE_PTN_MAX = 2;
	private const int CARD_BASE_TYPE_MAX = 4;
	private const int CARD_BASE_OW_L = 0;
	private const int CARD_BASE_OW_M = 4;
	/// <summary>
	/// AssetNameCardFrameTexture holds an L block and an M block of eight entries, one normal and
	/// one awakened entry per rarity, so an index is block offset + (rarity - 1) *
	/// CARD_FRAME_PTN_MAX + awake flag.
	/// </summary>
	private const int CARD_FRAME_PTN_MAX = 2;
	private const int CARD_FRAME_TYPE_MAX = 8;
	private const int CARD_FRAME_OW_L = 0;
	private const int CARD_FRAME_OW_M = 8;

	/*===var===*/
	public UISprite AttributeFrame;             // prefab上で入れてください
	public GameObject AttributeEffect;
	public GameObject SeriesEffect;				// My設定用エフェクト
	public GameObject EventEffect;				//pt/tit上昇エフェクト
	public UILabel SeriesEffectLabel;
	public GameObject NewIconFrame;             // prefab上で入れてください
	public GameObject SkillFrame;               // prefab上で入れてください
	public GameObject KizunaFrame;              // INSPECTOR参照 「絆」の文字　
	public UISprite NumberFrame;                // prefab上で入れてください
	public GameObject ValueFrame;               //　ステータス表示部
	public UISprite ImgCursor;
	public UISprite ImgBase;
	public UISprite ImgJoin;
	public TweenAlpha TweenJoin;				// 参加時エフェクト
	public UISprite ImgLock;
	public UISprite ImgTap;
	public UISprite ImgSkill;
	public GameObject LimitBreakBase;
	public UISprite ImgLimitBreak;
	/// <summary>
	/// Each loader is paired with the UITexture of the same name below; RequestLoad receives that
	/// texture by ref together with an optional callback that runs after loading.
	/// </summary>
	public TextureAssetCallBackCustom texCardBgTACBC = new TextureAssetCallBackCustom();
	public TextureAssetCallBackCustom texCardImageTACBC = new TextureAssetCallBackCustom();
	public TextureAssetCallBackCustom texCardFrameTACBC = new TextureAssetCallBackCustom();
	public TextureAssetCallBackCustom texCardThumnailTACBC = new TextureAssetCallBackCustom();
	public UITexture texCardBg;
	public UITexture texCardImage;
	public UITexture texCardFrame;
	public UITexture texCardThumnail;
	public TYPE kThumbnailType = TYPE.DECK_SELECT;

	/// <summary>
	/// Indexed by attribute minus one, clamped at 0, so attributes 0 and 1 both use the first
	/// entry; an attribute above 4 falls outside the four entries and throws
	/// IndexOutOfRangeException.
	/// </summary>
	private string[] SpriteNameMusicalAttribute = {
			"musical_attribute_music_s",
			"musical_attribute_dance_s",
			"musical_attribute_story_s",
			"musical_attribute_story_s",
		};

	public UILabel LevelNumLabel;
	public UILabel ValueFrameLabel;
	public GameObject LoadingIcon;
	private UISprite mSprite = null;
	private CardListCtrl mCardTableBase = null;
	/// <summary>
	/// Written only by SetDecideIndex and read back through ThumbnailIndex and by the
	/// move-interface callbacks; tap and long-press callbacks use the parsed GameObject name
	/// instead.
	/// </summary>
	private int kIndex = 0;
	private CardData mCardData;
	private CardThumbnailInterface mDefaultInterface = null;
	private CardThumbnailMoveInterface mMoveInterface = null;
	/// <summary>
	/// bEdge, bDrag and bRelease form the per-frame drag state machine in Update; bDrag stays true
	/// from the frame after a press until a release is consumed.
	/// </summary>
	private bool bEdge = false;
	private bool bDrag = false;
	private bool bRelease = false;
	private Vector3 mHoldPos;						// ドラッグ時の始まり座標
	/// <summary>
	/// Set by SetUnSelect; while it is true PressSelectThumbnail returns before calling any
	/// interface.
	/// </summary>
	private bool bUnSelected = false;
	/// <summary>
	/// Lets Exchange refuse a new swap while either thumbnail is still tweening; it is cleared only
	/// by Init, which each tween's finish callback calls.
	/// </summary>
	private bool bMoving = false;
	/// <summary>
	/// The parameter last shown; ChangeDeckParameter steps from it, and Init must store it before
	/// SettingIcon so deck-type thumbnails show the requested mode.
	/// </summary>
	private DeckParameterType kDeckParameterType;

	/*===outside===*/
	/// <summary>
	/// TEXTURE
	/// </summary>
	private string[] AssetNameCardBaseTexture = {
			"musical_panel_l_base_music",
			"musical_panel_l_base_dance",
			"musical_panel_l_base_story",
			"musical_panel_l_base_story",
			"musical_panel_m_base_music",
			"musical_panel_m_base_dance",
			"musical_panel_m_base_story",
			"musical_panel_m_base_story",
		};
	/// <summary>
	/// L frames occupy indices 0 to 7 and M frames 8 to 15, each rarity as a normal/awakened pair,
	/// laid out to match the offset formula used in SettingCardTexture.
	/// </summary>
	private string[] AssetNameCardFrameTexture = {
			"musical_panel_l_frame_normal",
			"musical_panel_l_frame_normal2",
			"musical_panel_l_frame_rare",
			"musical_panel_l_frame_rare2",
			"musical_panel_l_frame_srare",
			"musical_panel_l_frame_srare2",
			"musical_panel_l_frame_urare",
			"musical_panel_l_frame_urare2",
			"musical_panel_m_frame_normal",
			"musical_panel_m_frame_normal2",
			"musical_panel_m_frame_rare",
			"musical_panel_m_frame_rare2",
			"musical_panel_m_frame_srare",
			"musical_panel_m_frame_srare2",
			"musical_panel_m_frame_urare",
			"musical_panel_m_frame_urare2",
		};
	public UISprite sprite
	{
		get
		{
			return mSprite;
		}
		set
		{
			mSprite = value;
		}
	}

	public void SetCardTableBase(CardListCtrl _base)
	{
		mCardTableBase = _base;
	}

	/// <summary>
	/// Holds the index given to SetDecideIndex; through Init this is 0 unless the caller passed
	/// _isUseNumber.
	/// </summary>
	public int ThumbnailIndex
	{
		get
		{
			return kIndex;
		}
	}

	public CardData ThumbnailCardData
	{
		get
		{
			return mCardData;
		}
	}

	/// <summary>
	/// The move interface is optional; every DECK_POSITION callback checks it for null and is
	/// skipped when it is absent.
	/// </summary>
	public void SetInterface(CardThumbnailInterface _default,
		CardThumbnailMoveInterface _move = null)
	{
		mDefaultInterface = _default;
		mMoveInterface = _move;
	}

	/// <summary>
	/// Thumbnailの複製をつくる
	/// </summary>
	/// <returns>The clone.</returns>
	public CardThumbnail Clone()
	{
		// MemberwiseClone makes a shallow copy: the clone shares the same UI objects and the same
		// CardData reference, so it fixes which card a thumbnail held without copying the card.
		return (CardThumbnail)MemberwiseClone();
	}

	//----------------------------------------------------------------------------
	// スプライトの切り替えを行う。切り替え後のスプライトと自身の大きさが異なる場合も
	// 自動で調整を行う
	//	tgt_		…	切り替え対象のスプライト
	//	spriteName_	…	切り替え後のスプライトデータの名前
	//----------------------------------------------------------------------------
	void ChangeSprite( UISprite tgt_, string spriteName_ )
	{
		if( tgt_ == null ) return;
		
		var					beforeName = tgt_.spriteName;
		tgt_.spriteName = spriteName_;

		// 自身の大きさを変えたので使用するはずの
		// スプライトを再取得して表示しているか調べる
		var					newSprite = tgt_.GetAtlasSprite();
		if( newSprite == null )
		{
			// 表示されるはずのスプライトが見つからなかったので元に戻す
			tgt_.spriteName = beforeName;
			Debug.LogWarning( "unknown sprite name : " + spriteName_ );
			return;
		}
		
		// 切り替え後のスプライトの情報で自身の大きさを調整する
		tgt_.width = newSprite.width;
		tgt_.height = newSprite.height;
	}

	private void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
	}


	/// <summary>
	/// PressFlag and ReleaseFlag are written by the input callback OnPress and consumed in Update,
	/// so move callbacks and the drag position are handled once per frame.
	/// </summary>
	private bool PressFlag = false;

	private bool ReleaseFlag = false;
	/// <summary>
	/// Only DECK_POSITION thumbnails record presses; a press clears any pending release and a
	/// release clears any pending press, so Update sees only the latest state.
	/// </summary>
	public void OnPress(bool isDown)
	{
		if (kThumbnailType == TYPE.DECK_POSITION)
		{
			if (isDown)
			{
				PressFlag = true;
				ReleaseFlag = false;
			}
			else{
				PressFlag = false;
				ReleaseFlag = true;
			}
		}
	}

	// prefab上にある UIButton.cs から呼ばれます。
	public void OnDrop(GameObject drag)
	{
		// This thumbnail is the drop target and drag is the dragged object; Exchange checks both
		// before swapping anything.
		if (kThumbnailType == TYPE.DECK_POSITION)
		{
			Exchange(this.gameObject, drag);
		}
	}

	/// <summary>
	/// Example: OnPress(true) in frame N makes Update fire the edge callback and set bEdge; in
	/// frame N+1 bEdge turns into bDrag and drag callbacks start, one per frame, until a release
	/// clears bDrag and fires the release callback. Because bEdge and bRelease are reset at the top
	/// of every call, each callback fires on the frame its flag is consumed.
	/// </summary>
	void Update()
	{
		if (kThumbnailType == TYPE.DECK_POSITION)
		{
			if (bEdge == true)
			{
				bDrag = true;
			}
			bEdge = false;
			bRelease = false;

			if ((PressFlag == true) && (bEdge == false))
			{
				bEdge = true;
				PressFlag = false;
				ReleaseFlag = false;
				if (mMoveInterface != null)
				{
					// The press sound plays only when a move interface exists, together with the
					// edge callback.
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);
					mMoveInterface.onEdgeCardThumbnailMove(kIndex, mCardData, GetMousePosition());
				}
			}

			if ((ReleaseFlag == true) && (bRelease == false))
			{
				bRelease = true;
				bDrag = false;
				PressFlag = false;
				ReleaseFlag = false;
				if (mMoveInterface != null)
				{
					mMoveInterface.onReleaseCardThumbnailMove(kIndex, mCardData, GetMousePosition());
				}
			}

			if ((bDrag == true) && (mMoveInterface != null))
			{
				mMoveInterface.onDragCardThumbnailMove(kIndex, mCardData, GetMousePosition());
			}
		}
	}

	/// <summary>
	/// Checks run in this order: both objects non-null, both carry CardThumbnail, both are
	/// DECK_POSITION, both hold card data, the cards differ by dataId, and neither is already
	/// moving; any failure logs and returns before anything changes.
	/// </summary>
	public void Exchange(GameObject _before_obj, GameObject _after_obj)
	{
		if (_before_obj == null || _after_obj == null)
		{
			Dorbetor.Log.e("CardThumbnail Moving Select Error!!");

			return;
		}


		// 交換前の座標を保存
		Vector3 hold_before_pos = new Vector3(_before_obj.transform.localPosition.x, _before_obj.transform.localPosition.y, _before_obj.transform.localPosition.z);
		Vector3 hold_after_pos = new Vector3(_after_obj.transform.localPosition.x, _after_obj.transform.localPosition.y, _after_obj.transform.localPosition.z);


		// 交換前のデータを保存（swapできない…
		CardThumbnail hold_before_comp = _before_obj.GetComponent<CardThumbnail>();
		CardThumbnail hold_after_comp = _after_obj.GetComponent<CardThumbnail>();
		if (hold_before_comp == null || hold_after_comp == null)
		{
			Dorbetor.Log.w("CardThumbnail Moving Select Error!!");

			return;
		}

		if (hold_before_comp.kThumbnailType != TYPE.DECK_POSITION || hold_after_comp.kThumbnailType != TYPE.DECK_POSITION)
		{
			Dorbetor.Log.w("CardThumbnail Moving Select Error!!");

			return;
		}

		// These snapshots matter because the first finish callback runs Init and replaces
		// mCardData on its thumbnail; reading the live component in the second callback would
		// return the card that was just swapped in rather than the original.
		CardThumbnail hold_before_data = hold_before_comp.Clone();
		CardThumbnail hold_after_data = hold_after_comp.Clone();

		CardThumbnail before_data = _before_obj.GetComponent<CardThumbnail>();
		CardThumbnail after_data = _after_obj.GetComponent<CardThumbnail>();
		if ((before_data.mCardData == null) || (after_data.mCardData == null))
		{
			Dorbetor.Log.e("CardThumbnail Moving Select Error!!");
			return;
		}
		// The same dataId means the same card, so a swap would change nothing.
		if (before_data.mCardData.dataId == after_data.mCardData.dataId)
		{
			Dorbetor.Log.e("CardThumbnail Moving Select Error!!");
			return;
		}

		if (before_data.bMoving || after_data.bMoving)
		{
			Dorbetor.Log.w("CardThumbnail Moving Now!!");
			return;
		}
		// Both flags are set before the 0.3 second tweens start, so a second drop on either
		// thumbnail during the animation is refused.
		before_data.bMoving = true;
		after_data.bMoving = true;

		// 交換表示
		PlayTweenPosition(_before_obj, _before_obj.transform.localPosition, _after_obj.transform.localPosition, 0.3f, UITweener.Method.EaseIn, new EventDelegate(() =>
			{
				before_data.Init(before_data.ThumbnailIndex, hold_after_data.ThumbnailCardData, true, true, DeckParameterType.LEVEL);
				_before_obj.transform.localPosition = hold_before_pos;

				if (mMoveInterface != null)
					mMoveInterface.onFinishCardThumnailMove(before_data.ThumbnailIndex, before_data.ThumbnailCardData);
			}));
		PlayTweenPosition(_after_obj, _after_obj.transform.localPosition, _before_obj.transform.localPosition, 0.3f, UITweener.Method.EaseIn, new EventDelegate(() =>
			{
				after_data.Init(after_data.ThumbnailIndex, hold_before_data.ThumbnailCardData, true, true, DeckParameterType.LEVEL);
				_after_obj.transform.localPosition = hold_after_pos;

				if (mMoveInterface != null)
					mMoveInterface.onFinishCardThumnailMove(after_data.ThumbnailIndex, after_data.ThumbnailCardData);
			}));
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
	}

	/// <summary>
	/// Any existing TweenPosition is destroyed and a new one added, so old onFinished delegates are
	/// not carried over; ResetToBeginning before Play makes the tween start from _from and run
	/// once.
	/// </summary>
	private void PlayTweenPosition(GameObject _go, Vector3 _from, Vector3 _to, float _time = 0.5f, UITweener.Method _method = UITweener.Method.EaseIn, EventDelegate _delegate = null)
	{
		// TweenPositionがあったら破棄
		TweenPosition tween_pos = _go.GetComponent<TweenPosition>();
		if (tween_pos != null)
			Destroy(tween_pos);

		tween_pos = _go.AddComponent<TweenPosition>();

		tween_pos.from = _from;
		tween_pos.to = _to;
		tween_pos.duration = _time;

		tween_pos.style = UITweener.Style.Once;
		tween_pos.steeperCurves = true;
		tween_pos.method = _method;

		if (_delegate != null)
		{
			tween_pos.onFinished.Add(_delegate);
		}

		tween_pos.ResetToBeginning();
		tween_pos.Play();
	}

	/// <summary>
	/// 使い回し？用
	/// </summary>
	/// <param name="_index">Index.</param>
	/// <param name="_cardData">Card data.</param>
	/// <param name="_isUseNumber">If set to <c>true</c> is use number.</param>
	/// <param name="_isDispLevel">If set to <c>true</c> is disp level.</param>
	public void Init(int _index, CardData _cardData, bool _isUseNumber = false, bool _isDispLevel = true, DeckParameterType _dpt = DeckParameterType.LEVEL)
	{
		// Clearing bMoving here is what ends an Exchange, since both tween finish callbacks call
		// Init.
		bMoving = false;

		mCardData = _cardData;
		SetActiveObj(NewIconFrame, false);
		SetActiveObj(KizunaFrame, false);
		SetActiveObj(LevelNumLabel, false);
		SetActiveObj(AttributeFrame, false);
		SetActiveObj(NumberFrame, false);
		SetActiveObj(texCardBg, false);
		SetActiveObj(texCardImage, false);
		SetActiveObj(SkillFrame, false);
		SetActiveObj(texCardThumnail, false);
		// ImgTap is shown as the empty-slot look; SettingCardTexture hides it again once card data
		// is present.
		SetActiveObj(ImgTap, true);
		SetActiveObj(AttributeEffect, false);
		SetActiveObj(SeriesEffect, false);
		SetActiveObj(EventEffect, false);
		SetActiveObj(ImgJoin, false);
		SetActiveObj(ImgSkill, false);
		SetActiveObj(LimitBreakBase, false);
		kDeckParameterType = _dpt;
		SetActiveObj(ValueFrame, false);

		// With _isUseNumber false the index becomes 0, so SetDecideIndex hides the number frame
		// and stores 0; an index of 1 also selects the L texture set in SettingIcon.
		SettingIcon(true, _isUseNumber ? _index : 0);

		// 表示
		if (_isDispLevel == false)
		{
			SetActiveObj(KizunaFrame, false);
			SetActiveObj(LevelNumLabel, false);

		}
	}

	/// <summary>
	/// The SetActiveObj overloads skip null references, so widgets left unassigned on a prefab are
	/// simply ignored.
	/// </summary>
	private void SetActiveObj(UITexture _obj, bool is_active)
	{
		if (_obj != null)
			_obj.gameObject.SetActive(is_active);
	}

	private void SetActiveObj(UISprite _obj, bool is_active)
	{
		if (_obj != null)
			_obj.gameObject.SetActive(is_active);
	}

	private void SetActiveObj(GameObject _obj, bool is_active)
	{			
		if (_obj != null)
			_obj.SetActive(is_active);
	}

	private void SetActiveObj(UILabel _obj, bool is_active)
	{
		if (_obj != null)
			_obj.gameObject.SetActive(is_active);
	}

	private void SetActiveObj(NguiPrefabWrapper _obj, bool is_active)
	{
		if (_obj != null )
			_obj.gameObject.SetActive(is_active);
	}

	/// <summary>
	/// The frame is toggled first; the label text is written only when the frame is shown and
	/// assigned, so hiding keeps the old text.
	/// </summary>
	public void SetValueStatus(string _val, bool isActive = true)
	{
		SetActiveObj(ValueFrame, isActive);

		if (isActive == false)
			return;
		
		if (ValueFrame == null)
			return;
		
		if (ValueFrameLabel != null)
		{
			ValueFrameLabel.text = _val;
		}
	}

	/// <summary>
	/// Requires a UIButtonCustom on the same object, since the component is used without a null
	/// check. Long-press handlers are cleared on every call so repeated Init calls do not stack
	/// them, and one is added back only when card data exists. _idx of 1 selects the L textures and
	/// any other value the M textures.
	/// </summary>
	public void SettingIcon(bool is_active, int _idx, bool _isNew = false)
	{
		UIButtonCustom btn = transform.GetComponent<UIButtonCustom>();
		btn.onLongPress.Clear();

		if (mCardData != null)
		{
			SettingCardTexture(_idx == 1 ? true : false);

			SetActiveObj(NewIconFrame, _isNew);

			// 施錠中
			SetActiveObj(ImgLock, mCardData.isLock == 1);
	
			SetActiveObj(AttributeFrame, is_active);
			int attr = (int)mCardData.attribute - 1;
			attr = attr < 0 ? 0 : attr;
			ChangeSprite(AttributeFrame, SpriteNameMusicalAttribute[attr]);

			// Only cardType 0 gets a deck parameter; for other types the label and kizuna mark
			// stay as they were, which after Init means hidden.
			if (mCardData.cardType == 0)
			{
				switch (kThumbnailType)
				{
				case CardThumbnail.TYPE.DECK_SELECT:
				case CardThumbnail.TYPE.DECK_POSITION:
					ShowDeckParameter(is_active, kDeckParameterType);
					break;
				default:
					ShowDeckParameter(is_active, DeckParameterType.LEVEL);
					break;
				}
			}

			// 特訓スキルが付与されている
			if (mCardData.skill != null && mCardData.skill.Count > 0)
			{
				SetActiveObj(SkillFrame, is_active);
			}

			SetDecideIndex(is_active, _idx);

			// 長押しイベントを追加
			btn.onLongPress.Add(new EventDelegate(HoldSelectThumbnail));

			// 得点×ticket表示
			if (is_active == true && EventDataAccessor.Common.isEventEnable == true)
			{
				MasterData.EventSpecialEffectCard ctr = EventDataAccessor.Common.GetEventSpecialEffectCard(mCardData.mstId);
				if (ctr != null)
				{
					if (ctr.point_magni > 0)
					{
						ShowEventEffect(true, true);
					}
					else if (ctr.ticket_magni > 0)
					{
						ShowEventEffect(true, true);
					}
				}
			}

			// 限界突破表示
			if (LimitBreakBase != null)
			{
				CardMainCalcUtil.ShowLimitBreakStatus(mCardData, LimitBreakBase.transform, false);
			}
		}
		else 
		{
			// Without card data only the index is stored and the number frame hidden; textures,
			// attribute and labels keep whatever Init left.
			SetDecideIndex(false, _idx);
			return;
		}
	}

	private void SettingCardTexture(bool isMain_)
	{
		// テクスチャーの表示
		SetActiveObj(ImgTap, false);
		// For deck types isMain_ picks the L or M block; the widget sizes are set in the load
		// callbacks, while the uvRect crop and shader are set at once and depend on the opaque
		// flag returned by GetDeckImage.
		switch (kThumbnailType)
		{
		case CardThumbnail.TYPE.DECK_SELECT:
		case CardThumbnail.TYPE.DECK_POSITION:
			{
				// Attribute is 1-based; as in SettingIcon this value is clamped at 0, so an
				// attribute of 0 uses the first entry of AssetNameCardBaseTexture. Valid
				// attributes are 1..4 (four entries per size block).
				int attr = (int)mCardData.attribute - 1;
				attr = attr < 0 ? 0 : attr;

				SetActiveObj(texCardBg, true);
				SetActiveObj(texCardImage, true);
				SetActiveObj(texCardFrame, true);
				if (isMain_)
				{
					if (texCardBg != null)
					{
							texCardBgTACBC.RequestLoad(ref texCardBg, AssetNameCardBaseTexture[CARD_BASE_OW_L + attr], (UITexture tex_) =>
								{
									// Texサイズが192/189固定、オーサーが使うサイズに変更
									texCardBg.width = 225;
									texCardBg.height = 246;
								});
					}
					
					if (texCardImage != null)
					{
						string uri = string.Empty;
						bool opaque = mCardData.GetDeckImage(out uri);
						texCardImageTACBC.RequestLoad(ref texCardImage, uri, null);
						if (opaque)
						{
							texCardImage.uvRect = new Rect(0.33f, 0.24f, 0.36f, 0.69f);
							texCardImage.shader = Shader.Find("Unlit/ChromaPack Opaque");
						} else
						{
							texCardImage.uvRect = new Rect(0.23f, 0.46f, 0.61f, 0.47f);
							texCardImage.shader = Shader.Find("Unlit/ChromaPack Transparent 18bpp");
						}
						texCardImage.SetDirty();
					}

					if (texCardFrame != null)
					{
						int awakeType = mCardData.awake > 0 ? 1 : 0;
						// Example: rarity 4 without awakening gives 0 + 3 * 2 + 0 = 6, the L
						// "urare" frame; rarity 0 would give a negative index.
						int offset = CARD_FRAME_OW_L + (((int)mCardData.rarity - 1) * CARD_FRAME_PTN_MAX) + awakeType;
						texCardFrameTACBC.RequestLoad(ref texCardFrame, AssetNameCardFrameTexture[offset], (UITexture tex_) =>
							{
								// Texサイズが189/189固定、オーサーが使うサイズに変更
								texCardFrame.width = 225;
								texCardFrame.height = 247;
							});
					}
				}
				else
				{
					if (texCardBg != null)
					{
						texCardBgTACBC.RequestLoad(ref texCardBg, AssetNameCardBaseTexture[CARD_BASE_OW_M + attr], (UITexture tex_) =>
							{
								// Texサイズが195/118固定、オーサーが使うサイズに変更
								texCardBg.width = 225;
								texCardBg.height = 118;
							});

					}
					if (texCardImage != null)
					{
						string uri = string.Empty;
						bool opaque = mCardData.GetDeckImage(out uri);
						texCardImageTACBC.RequestLoad(ref texCardImage, uri, null);
						if (opaque)
						{
							texCardImage.uvRect = new Rect(0.245f, 0.45f, 0.55f, 0.48f);
							texCardImage.shader = Shader.Find("Unlit/ChromaPack Opaque");
						} else
						{
							texCardImage.uvRect = new Rect(0.10f, 0.61f, 0.91f, 0.32f);
							texCardImage.shader = Shader.Find("Unlit/ChromaPack Transparent 18bpp");
						}
						texCardImage.SetDirty();

					}

					if (texCardFrame != null)
					{
						int awakeType = mCardData.awake > 0 ? 1 : 0;
						// Example: rarity 3 awakened gives 8 + 2 * 2 + 1 = 13, the M "srare2"
						// frame.
						int offset = CARD_FRAME_OW_M + (((int)mCardData.rarity - 1) * CARD_FRAME_PTN_MAX) + awakeType;
						texCardFrameTACBC.RequestLoad(ref texCardFrame, AssetNameCardFrameTexture[offset], (UITexture tex_) =>
							{
								// Texサイズが195/118固定、オーサーが使うサイズに変更
								texCardFrame.width = 225;
								texCardFrame.height = 119;
							});
					}
				}
				break;
			}
		// For icon types the texture stays disabled and the loading icon shown until
		// OnFinishedLoadTex runs from the load callback.
		case CardThumbnail.TYPE.CARD_S:
			SetActiveObj(texCardThumnail, true);
			if (texCardThumnail != null)
			{
				SetVisibleLoadingIcon(true, texCardThumnail);
				texCardThumnail.enabled = false;
				texCardThumnailTACBC.RequestLoad(ref texCardThumnail, mCardData.fileIconS, OnFinishedLoadTex);
			}
			break;
		case CardThumbnail.TYPE.CARD_M:
			SetActiveObj(texCardThumnail, true);
			if (texCardThumnail != null)
			{
				SetVisibleLoadingIcon(true, texCardThumnail);
				texCardThumnail.enabled = false;
				texCardThumnailTACBC.RequestLoad(ref texCardThumnail, mCardData.fileIconM, OnFinishedLoadTex);
			}
			break;
		case CardThumbnail.TYPE.CARD_L:
			SetActiveObj(texCardThumnail, true);
			if (texCardThumnail != null)
			{
				SetVisibleLoadingIcon(true, texCardThumnail);
				texCardThumnail.enabled = false;
				texCardThumnailTACBC.RequestLoad(ref texCardThumnail, mCardData.fileIconL, OnFinishedLoadTex);
			}
			break;
		}
	}

	void SetVisibleLoadingIcon(bool v, UITexture baseTexture)
	{
		// ローディングアイコンを表示するか
		if (LoadingIcon != null)
		{
			LoadingIcon.SetActive(v);
			
		}
	}

	/// <summary>
	/// Hides the loading icon even when tex_ is null; only a non-null texture is re-enabled.
	/// </summary>
	public void OnFinishedLoadTex(UITexture tex_)
	{
		if (tex_ != null)
		{
			tex_.enabled = true;
		}
		SetVisibleLoadingIcon(false, tex_);
	}

	/// <summary>
	/// kIndex is stored whatever the value; an index of 0 or less hides the number frame. Example:
	/// 3 gives "cast_number_3"; 1 gives "cast_number_mains" when _isDeckSet, "cast_number_main" on
	/// deck types, otherwise "cast_number_1". ChangeSprite then resizes the frame to the chosen
	/// sprite.
	/// </summary>
	public void SetDecideIndex(bool _isActive, int _idx = 0, bool _isDeckSet = false)
	{
		kIndex = _idx;

		if (_idx > 0)
		{
			SetActiveObj(NumberFrame, _isActive);

			if ((_isActive == true) && (NumberFrame != null))
			{
				String param_name = "cast_number_" + _idx;
				if (_idx == 1)
				{
					if (_isDeckSet)
						param_name = "cast_number_mains";
					else if ((kThumbnailType == TYPE.DECK_SELECT) || (kThumbnailType == TYPE.DECK_POSITION))
						param_name = "cast_number_main";
				}
				ChangeSprite(NumberFrame, param_name);
			}
		}
		else
			SetActiveObj(NumberFrame, false);

	}

	/// <summary>
	/// ここでSwipeさせるか
	/// </summary>
	public void SetThumbnailType(TYPE _type)
	{
		// Choosing DECK_POSITION disables UIButtonCustom, which must be present; choosing another
		// type afterwards does not enable it again here.
		kThumbnailType = _type;

		if (kThumbnailType == TYPE.DECK_POSITION)
		{
			UIButtonCustom ubc = this.gameObject.GetComponent<UIButtonCustom>();
			ubc.enabled = false;
		}
	}

	private bool GetMouseButtonDown()
	{
		return Input.GetMouseButtonDown(0);
	}

	private bool GetMouseButtonUp()
	{
		return Input.GetMouseButtonUp(0);
	}

	/// <summary>
	/// Maps screen pixels into a 1136 by 640 space centred on the screen, using the first camera's
	/// pixel size. Example: on a 2272 by 1280 screen the top-right pixel maps to (1136 * 0.5, 640 *
	/// 0.5) = (568, 320).
	/// </summary>
	private Vector3 GetMousePosition()
	{
		float iphone_w = 1136f;
		float iphone_h = 640f;
		float fWidth = Camera.allCameras == null ? iphone_w : Camera.allCameras[0].pixelWidth;
		float fHeight = Camera.allCameras == null ? iphone_h : Camera.allCameras[0].pixelHeight;
		float scaleW = iphone_w / fWidth;
		float scaleH = iphone_h / fHeight;
		return new Vector3((Input.mousePosition.x - fWidth / 2f) * scaleW, (Input.mousePosition.y - fHeight / 2f) * scaleH, 0f);
	}

	/// <summary>
	/// 押した時用を
	/// </summary>
	public void PressSelectThumbnail()
	{
		// Every branch below parses the GameObject name as an int, so thumbnails must be named
		// with integer strings or int.Parse throws FormatException.
		Debug.Log("PressSelectThumbnail : idx = " + this.name);

		// 非選択状態のときは抜ける
		if (bUnSelected == true)
			return;
		
		// The press sound plays only when the default interface returns true; DECK_POSITION hands
		// the GameObject to the move interface, and NONE or MAX do nothing.
		switch (kThumbnailType)
		{
		case TYPE.CARD_S:
		case TYPE.CARD_M:
		case TYPE.CARD_L:
		case TYPE.DECK_SELECT:
			if (mDefaultInterface != null && mDefaultInterface.onPressCardThumbnail(int.Parse(this.name), mCardData) == true)
			{
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);
			}

			break;
		case TYPE.DECK_POSITION:
			if (mMoveInterface != null)
			{
				mMoveInterface.onPressCardThumbnailMove(int.Parse(this.name), this.gameObject);
			}

			break;
		}
	}

	/// <summary>
	/// 長押し時用を
	/// </summary>
	public void HoldSelectThumbnail()
	{
		// Registered as the long-press handler in SettingIcon; unlike presses it does not check
		// bUnSelected.
		if (mDefaultInterface != null && mDefaultInterface.onHoldCardThumbnail(int.Parse(this.name), mCardData) == true)
		{
			AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);
		}
	}


	/// <summary>
	/// 押した時用を
	/// </summary>
	public void onPressEnterThumbnail(CardListCtrl.MODE _mode, List<CardData> _list)
	{
	}

	/// <summary>
	/// カーソルを動かした時にする
	/// </summary>
	/// <param name="flag_">選択時はTrue 非選択時はFalse </param>
	public void ShowCursor(bool flag_)
	{
		if (ImgCursor != null)
		{
			ImgCursor.gameObject.SetActive(flag_);
		}
	}

	/// <summary>
	/// 参加・非参加の描画（ライブの編成画面で使用します）
	/// </summary>
	/// <param name="_flg"></param>
	public void ShowJoin(bool _flg)
	{
		if (ImgJoin != null)
		{
			ImgJoin.gameObject.SetActive(_flg);
		}
	}

	/// <summary>
	/// ロック描画
	/// </summary>
	/// <param name="_flg"></param>
	void ShowLock(bool _flg)
	{
		if (ImgLock != null)
		{
			ImgLock.gameObject.SetActive(_flg);
		}
	}

	/// <summary>
	/// カードを非活性状態にします。
	/// </summary>
	/// <param name="_flg"></param>
	public void SetUnSelect(bool _flg)
	{
		// Greys to half brightness only texCardThumnail, the icon texture of CARD_S, CARD_M and
		// CARD_L; deck-type layered textures keep their colour while presses are still ignored.
		bUnSelected = _flg;

		float c = 1.0f;
		if (_flg == true)
			c = 0.5f;

		if (texCardThumnail != null)
			texCardThumnail.color = new Color(c, c, c);
	}

	/// <summary>
	/// カード枠を表示状態にします。
	/// </summary>
	/// <param name="_flg"></param>
	public void ShowBaseFrame(bool _flg)
	{
		if (ImgBase != null)
			ImgBase.gameObject.SetActive(_flg);
	}

	/// <summary>
	/// 属性エフェクトを表示状態にします
	/// </summary>
	/// <param name="_flg"></param>
	public void ShowAttributeEffect(bool _flg)
	{
		if (AttributeEffect != null)
			AttributeEffect.SetActive(_flg);
	}

	/// <summary>
	/// 限界突破アイコンを表示状態にします
	/// </summary>
	/// <param name="_flg"></param>
	public void ShowLimitBreak(bool _flg)
	{
		if (ImgLimitBreak != null)
			ImgLimitBreak.gameObject.SetActive(_flg);
	}

	/// <summary>
	/// シリーズエフェクトを表示状態にします
	/// </summary>
	/// <param name="_flg"></param>
	public void ShowSeriesEffect(bool _flg, int awakeVal = 0)
	{
		if (SeriesEffect != null)
		{
			SeriesEffect.SetActive(_flg);
			if (_flg)
			{
				// An awakeVal of 1 shows the second child and any other value the first; both
				// children must exist, since FindChild results are used directly.
				if(awakeVal == 1){
					SeriesEffect.transform.FindChild("Fitcostume1").gameObject.SetActive(false);
					SeriesEffect.transform.FindChild("Fitcostume2").gameObject.SetActive(true);
				}else{
					SeriesEffect.transform.FindChild("Fitcostume1").gameObject.SetActive(true);
					SeriesEffect.transform.FindChild("Fitcostume2").gameObject.SetActive(false);
				}
			}
		}

	}

	/// <summary>
	/// イベント効果Effect
	/// </summary>
	/// <param name="_flg"></param>
	public void ShowEventEffect(bool _flg, bool isPoint = true)
	{
		if (EventEffect != null)
		{
			EventEffect.SetActive(_flg);
			if (_flg)
			{
				// isPoint picks which of the two children is visible; both must exist under
				// EventEffect.
				if (isPoint == true)
				{
					EventEffect.transform.FindChild("EventpointUP").gameObject.SetActive(true);
					EventEffect.transform.FindChild("EveticketUP").gameObject.SetActive(false);
				} else{
					EventEffect.transform.FindChild("EventpointUP").gameObject.SetActive(false);
					EventEffect.transform.FindChild("EveticketUP").gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// デッキ編成時，カードのステータス表示を行う
	/// </summary>
	/// <param name="_flg"></param>
	public void ShowDeckParameter(bool _flg, CardThumbnail.DeckParameterType dpt)
	{
		// The mode is stored even when _flg is false, so ChangeDeckParameter still cycles from it;
		// hiding the skill icon, kizuna mark and label first ensures only the chosen mode's widget
		// ends up visible.
		kDeckParameterType = dpt;

		SetActiveObj(ImgSkill, false);

		SetActiveObj(KizunaFrame, false);
		SetActiveObj(LevelNumLabel, false);

		if (_flg && LevelNumLabel != null && mCardData != null)
		{
			CardMainCalcUtil.SetLevelLabelColor(LevelNumLabel, false);
			Transform chlidLabel = LevelNumLabel.transform.FindChild("Label");
			if( chlidLabel != null )
			{
				UILabel childUL = chlidLabel.GetComponent<UILabel>();
				CardMainCalcUtil.SetLevelLabelColor(childUL, false);
				// The child "Label" stays visible only for LEVEL and LOVE_LEVEL.
				chlidLabel.gameObject.SetActive(dpt == DeckParameterType.LEVEL || dpt == DeckParameterType.LOVE_LEVEL);
			}

			switch (dpt)
			{
				case DeckParameterType.LEVEL:
					// カードのレベルを表示
					if (mCardData.levelNum == mCardData.levelMax)
					{
						// 絆
						SetActiveObj(KizunaFrame, true);
					}
					else
					{
						SetActiveObj(LevelNumLabel, true);
						LevelNumLabel.text = mCardData.levelNum.ToString();
						if(mCardData.IsLvLimitOver())
						{
							CardMainCalcUtil.SetLevelLabelColor(LevelNumLabel, true);
							UILabel childUL = chlidLabel.GetComponent<UILabel>();
							CardMainCalcUtil.SetLevelLabelColor(childUL, true);
						}
					}
					break;
				case DeckParameterType.PERFORMANCE:
					SetActiveObj(LevelNumLabel, true);
					LevelNumLabel.text = mCardData.performance.ToString();
					break;
				case DeckParameterType.TOUGHNESS:
					SetActiveObj(LevelNumLabel, true);
					LevelNumLabel.text = mCardData.toughness.ToString();
					break;
				case DeckParameterType.SKILL:
					// 特訓スキル
					if (mCardData.isSkillEnable)
					{
						// The icon is chosen from the type of the first entry in the card's skill
						// list.
						SetActiveObj(ImgSkill, true);
						if(ImgSkill != null)
							ImgSkill.spriteName = MusicalGameUtill.SkillType2SprName(mCardData.skill[0].type);
					}
					break;
				case DeckParameterType.LOVE_LEVEL:
					// キャラクター好感度
					if (mCardData.isMainCharacter == true)
					{
						SetActiveObj(LevelNumLabel, true);
						// Shows "0" when no character data is found; cards that are not main
						// characters show nothing in this mode.
						LevelNumLabel.text = "0";

						CharacterData cd = Singleton<UserStatus>.GetInstance().GetCharaData(mCardData.characterId);
						if (cd != null)
						{
							LevelNumLabel.text = cd.lovelyLvNum.ToString();
						}
					}
					break;
				case DeckParameterType.POINT_BONUS:
					// 得点Bonus
					if (EventDataAccessor.Common.isEventEnable == true)
					{
						MasterData.EventSpecialEffectCard ctr = EventDataAccessor.Common.GetEventSpecialEffectCard(mCardData.mstId);
						if (ctr != null && ctr.point_magni > 0)
						{
							SetActiveObj(LevelNumLabel, true);
							// The bonus is shown as the multiplier minus one with two decimals: a
							// point_magni of 2 shows "+1.00".
							LevelNumLabel.text = "+" + (ctr.point_magni - 1).ToString("f2");
						}
					}
					break;
				case DeckParameterType.TICKET_BONUS:
					// チケットBonus
					if (EventDataAccessor.Common.isEventEnable == true)
					{
						MasterData.EventSpecialEffectCard ctr = EventDataAccessor.Common.GetEventSpecialEffectCard(mCardData.mstId);
						if (ctr != null && ctr.ticket_magni > 0)
						{
							SetActiveObj(LevelNumLabel, true);
							LevelNumLabel.text = "+" + (ctr.ticket_magni - 1).ToString("f2");
						}
					}
					break;
				default :
					break;
			}

		}
	}

	/// <summary>
	/// イベント中ボーナスを表示するか
	/// </summary>
	public DeckParameterType ChangeDeckParameter(bool isShowEventBonus)
	{
		// Steps to the next mode and wraps: TICKET_BONUS (6) + 1 = 7, and 7 % 7 = 0 gives LEVEL.
		int chnangeType = (int)(kDeckParameterType + 1) % (int)DeckParameterType.MAX;
		DeckParameterType dpt = (DeckParameterType)chnangeType;
		ShowDeckParameter(true, dpt);
		
		return dpt;
	}
}
