/*
 * Runs the deck reordering screen for one player deck. Init points the cardDeckFrame component at
 * that deck in EXCHANGE mode and registers this object as both its thumbnail handler and its move
 * handler. Tapping one slot and then another swaps their thumbnails. Dragging shows a faded copy
 * of the card under CastFrame. When the leader slot (index 1) changes, the leader skill panel is
 * refreshed. Decide and Cancel only switch the controller's Mode, and GetCardDataIdList gives the
 * current order to whoever reads it.
 */
using System.Collections.Generic;
using UnityEngine;
using Rhythm;

/// <summary>
/// デッキエクスチェンジ画面
/// </summary>
public class DeckExchangeBase : MonoBehaviour, CardThumbnailInterface, CardThumbnailMoveInterface
{
	private enum LABEL_LIST_ID
	{
		SKILL_NAME = 0,
		SKILL_DETAIL
	}

	//参照
	public CardMainController	mController;
	public GameObject			cardDeckFrame;								// カードデッキフレーム
	public GameObject			DeckFramePrefab;
	public GameObject[]			CardThumbnailPrefab;
	public GameObject			LabelTitle;
	public GameObject			CastFrame;									// キャストフレーム

	public UISprite				LeaderSkillSpr;								//リーダースキル
	public UILabel[]			LeaderSkillLabel;

	/// <summary>
	/// Faded copy of the card that follows the pointer. It is created in onEdgeCardThumbnailMove,
	/// moved in onDragCardThumbnailMove, and destroyed on release, on the next edge event, or in
	/// OnDisable.
	/// </summary>
	private GameObject			mMoveDragObj;
	private GameObject			mMoveClickObj;
	/// <summary>
	/// Slot picked by the first tap. 0 means nothing is picked, so tap-to-swap only works for
	/// nonzero slot indices.
	/// </summary>
	private int					kMoveClickIndex;

	void Awake()
	{
	}

	void Start()
	{
	}

	// Use this for initialization
	public void Init(int _idx)
	{
		kMoveClickIndex = 0;

		CardDeckFrame	kCardDeckFrame = cardDeckFrame.GetComponent<CardDeckFrame>();
		// _idx indexes playerDecks directly, so it must be a valid deck position.
		DeckData		kDeck = Singleton<UserStatus>.GetInstance().playerDecks[_idx];
		kCardDeckFrame.SetCardMainController( mController );
		kCardDeckFrame.SetCardThumbnailInterface(this, this);
		kCardDeckFrame.SetDialogCtrl(mController.dialogCtrl);
		kCardDeckFrame.Init(kDeck, CardDeckFrame.TYPE.EXCHANGE);
		// The leader is cardList[0] but is passed as slot 1, so the leader skill panel is filled
		// before the player moves anything.
		CardData kDataLeader = Singleton<UserStatus>.GetInstance().GetCardData(kDeck.cardList[0].cardDataId);
		this.onFinishCardThumnailMove(1, kDataLeader);
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void Reset()
	{
		CardDeckFrame	kCardDeckFrame = cardDeckFrame.GetComponent<CardDeckFrame>();
		kCardDeckFrame.Reset();
	}

	/// <summary>
	/// 入れ替え順をゲット
	/// </summary>
	public List<ulong> GetCardDataIdList()
	{
		CardDeckFrame	kCardDeckFrame = cardDeckFrame.GetComponent<CardDeckFrame>();
		return kCardDeckFrame.GetCardDataIdList();
	}

	/// <summary>
	/// 自分のサムネイルプレスイベント (入れ替え)
	/// </summary>
	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		return false;
	}

	// サムネイルホールドイベント (カードの詳細)
	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		return false;
	}

	// サムネイル移動のイベント
	public void onPressCardThumbnailMove(int _idx, GameObject _obj)
	{
		// For example, a tap on slot 3 stores it; a later tap on slot 5 swaps the slot 5 object
		// with the stored slot 3 object and clears the selection; tapping slot 3 again instead
		// cancels.
		if( kMoveClickIndex == _idx ) {
			kMoveClickIndex = 0;
		}
		else if( kMoveClickIndex == 0 ) {
			kMoveClickIndex = _idx;
			mMoveClickObj = _obj;
		}
		else {
			CardThumbnail	kCardThumbnail = _obj.GetComponent<CardThumbnail>();
			kCardThumbnail.Exchange( _obj, mMoveClickObj );
			kMoveClickIndex = 0;
		}
	}

	// サムネイル移動のイベント
	public void onEdgeCardThumbnailMove(int _idx, CardData _data, Vector3 _pos)
	{
		if (mMoveDragObj != null) {
			Destroy(mMoveDragObj);
			mMoveDragObj = null;
		}

		// The leader slot uses CardThumbnailPrefab[1]; every other slot uses element 0.
		int		idx = (_idx==1)?1:0;
		mMoveDragObj = (GameObject)Instantiate(CardThumbnailPrefab[idx]);
		UIButtonCustom	kUIButtonCustom = mMoveDragObj.GetComponent<UIButtonCustom>();
		// The copy's button and collider are turned off so it cannot catch presses meant for the
		// thumbnails beneath it.
		kUIButtonCustom.enabled = false;
		CardThumbnail	kCardThumbnail = mMoveDragObj.GetComponent<CardThumbnail>();
		kCardThumbnail.Init(_idx, _data, true, true, CardThumbnail.DeckParameterType.LEVEL);
		UISprite		kUISprite = mMoveDragObj.GetComponent<UISprite>();
		kUISprite.alpha = 0.4f;
		BoxCollider		kBoxCollider = mMoveDragObj.GetComponent<BoxCollider>();
		kBoxCollider.enabled = false;
		mMoveDragObj.transform.parent = CastFrame.transform;
		mMoveDragObj.transform.localPosition = new Vector3(_pos.x, _pos.y, 0f);
		mMoveDragObj.transform.localScale = new Vector3(1f, 1f, 1f);

		// 子供もデプス上げとく
		UIWidget[]		kUIWidget = mMoveDragObj.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget w in kUIWidget) {
			w.depth += 1000;
		}
	}

	// サムネイル移動のイベント
	public void onDragCardThumbnailMove(int _idx, CardData _data, Vector3 _pos)
	{
		if (mMoveDragObj != null) {
			mMoveDragObj.transform.localPosition = new Vector3(_pos.x, _pos.y, 0f);
		}
	}

	// サムネイル移動のイベント
	public void onReleaseCardThumbnailMove(int _idx, CardData _data, Vector3 _pos)
	{
		if (mMoveDragObj != null) {
			Destroy(mMoveDragObj);
			mMoveDragObj = null;
		}
	}

	// 上手く移動が終わったイベント
	public void onFinishCardThumnailMove(int _idx, CardData _data)
	{
		// Only the leader slot affects the panel. With null data the icon stays hidden and the
		// labels read empty and "---". A leader with no skills shows the empty-skill icon.
		if( _idx != 1 ) return;
		string	kLeaderSkillLabel0 = string.Empty;
		string	kLeaderSkillLabel1 = "---";
		LeaderSkillSpr.gameObject.SetActive( false );
		if( _data != null ) {
			if( _data.leaderSkill != null && _data.leaderSkill.Count > 0 ) {
				kLeaderSkillLabel0 = _data.leaderSkill[0].name;
				kLeaderSkillLabel1 = _data.leaderSkill[0].text;
				LeaderSkillSpr.gameObject.SetActive( true );
				LeaderSkillSpr.spriteName = MusicalGameUtill.LeaderSkillType2SprName(_data.leaderSkill[0].type);
			}else {
				LeaderSkillSpr.gameObject.SetActive( true );
				LeaderSkillSpr.spriteName = "musical_icon_skill_empty";
			}
		}
		LeaderSkillLabel[0].text = kLeaderSkillLabel0;
		LeaderSkillLabel[1].text = kLeaderSkillLabel1;

		CardDeckFrame kCardDeckFrame = cardDeckFrame.GetComponent<CardDeckFrame>();
		// Also refreshes the leader skill label inside the deck frame, so both displays match.
		CardDeckFrame.UpdateDeckLeaderSkill( kCardDeckFrame.LabelLeaderSkillFrame.transform, _data, false );
	}

	// 決定イベント
	public void OnPressDecide()
	{
		mController.Mode = CardMainController.MODE.DECK_POSITION_DECIDE;
	}

	// キャンセルイベント
	public void OnPressCancel()
	{
		mController.Mode = CardMainController.MODE.DECK_MAIN;
	}

	void OnDisable() {
		if (mMoveDragObj != null) {
			Destroy(mMoveDragObj);
			mMoveDragObj = null;
		}
	}
}
