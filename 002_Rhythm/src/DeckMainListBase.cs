/*
 * Shows all seven player decks side by side in a horizontally scrolling panel, one CardDeckFrame
 * each, built in Start. Every frame, Update works out the selected deck (kIndex) from the scroll
 * or spring position and refreshes the page dots, arrows, leader skill and main-deck button when
 * it changes. The arrow buttons only move the spring target; the new kIndex is then picked up from
 * that target. The button and thumbnail handlers do not change decks themselves. They store
 * requestIndex, kSelectCardIndex, kSelectDeckAutoType or mDeckName, then set mController.Mode, so
 * the controller reads those values back through the public properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rhythm;

/// <summary>
/// デッキリスト　枠
/// </summary>
public class DeckMainListBase : MonoBehaviour, DeckMainListBaseInterface, CardThumbnailInterface
{
	private enum LABEL_LIST_ID
	{
		SKILL_NAME = 0,
		SKILL_DETAIL
	}

	/// <summary>
	/// Deck count. It fixes how many frames are built, and the arrows and clamping treat 6 as the
	/// last position.
	/// </summary>
	private const int			DECK_HAVING_LENGTH = 7;
	/// <summary>
	/// Horizontal spacing between deck frames. Frame i sits at x = 1156 * i, and the scroll
	/// position for deck i is -1156 * i.
	/// </summary>
	private const int			DECK_FRAME_SIZE_WIDTH = 1156;
	private const float			DECK_FLICK_MOVE_TERMS_VALUE = 0.004f;
	private const float			DECK_DONOT_MOVE_TERMS_VALUE = 0.002f;

	//************ 拡張用
	public CardMainController	mController;
	public GameObject			CardDetailDispPrefab;

	public GameObject			DeckMainList;									// カードリストのフレーム
	public GameObject			DeckFramePrefab;								// デッキフレームプレハブ
	public GameObject			BtnArrowLeft;									// ボタン左
	public GameObject			BtnArrowRight;									// ボタン右
	public GameObject			HeaderFrame;									// ヘッダー
	public GameObject			FooterFrame;									// フッター
	public Transform			PagePositionParent;
	public CardDialogCtrl		DialogCtrl;
	public UISprite				LeaderSkillSpr;									//リーダースキル
	public UILabel[]			LeaderSkillLabel;
	public GameObject			ButtonListFrame;
	
	private UISprite[]			mPagePositionList;
	private List<GameObject>	mCardDeckFrameList;								// カードデッキリスト
	public GameObject			mCardDetailDisp;

	/// <summary>
	/// bFlickMove, preValueX and the two flick threshold constants are not read in this class.
	/// </summary>
	private bool				bFlickMove;
	private float				preValueX;

	/// <summary>
	/// Deck shown first. It must be set before Start runs, because Start shifts the scroll view by
	/// this many frames.
	/// </summary>
	private int					mstartKIndex = 0;
	/// <summary>
	/// Kept up to date from the scroll position in UpdateScrollView, not by the arrow handlers.
	/// </summary>
	private int					kIndex = 0;										// 今選択しているデッキ位置
	private int					nextIndex = 0;									// これから移動する位置
	/// <summary>
	/// Deck (or, for a rename, frame position) that the next Mode change acts on. It is set just
	/// before Mode is changed.
	/// </summary>
	private int					requestIndex = 0;								// リクエストもとのindex
	private int					kSelectCardIndex = 0;							// scrollviewで選択したカードのindex
	private DeckData.AUTO		kSelectDeckAutoType;							// デッキ自動設定選択
	private string				mDeckName;										// デッキ名変更後の名前
	private UIScrollView		m_scrollView;
	private SpringPanel			m_springPanel;
	
	/// <summary>
	/// この画面で操作しているデッキリストを取得
	/// </summary>
	public List<GameObject> cardDeckFrameList {
		get { return mCardDeckFrameList; }
	}

	public int startKIndex {
		get { return mstartKIndex; }
		set { mstartKIndex = value; }
	}

	/// <summary>
	/// 今操作しているデッキindexゲット
	/// </summary>
	public int DeckSelectIndex {
		get { return kIndex; }
	}

	/// <summary>
	/// 変更リクエストのデッキindexゲット
	/// </summary>
	public int RequestIndex {
		get { return requestIndex; }
	}

	/// <summary>
	/// カード枠で変更しているindexゲット
	/// </summary>
	public int CardSelectIndex {
		get { return kSelectCardIndex; }
	}

	/// <summary>
	/// デッキ情報の自動変更タイプ
	/// </summary>
	public DeckData.AUTO SelectDeckAutoType {
		get { return kSelectDeckAutoType; }
	}

	/// <summary>
	/// デッキ名変更後の名前
	/// </summary>
	public string ChangeDeckName {
		get { return mDeckName; }
	}

	/// <summary>
	/// スクロール中かどうか
	/// </summary>
	public bool isMovingScrollView {
		// Counts as moving while the user drags, or while the spring target is more than 20 units
		// from the panel's current x, so a nearly settled spring counts as still.
		get {
			if(m_scrollView != null && m_scrollView.isDragging) {
				return true;
			}
			if(m_springPanel != null) {
				return Mathf.Abs(m_springPanel.target.x - m_springPanel.transform.localPosition.x) > 20f; 
			}

			return false;
		}
	}

	void Awake()
	{
		// Placeholder leader skill text until a deck's leader is known.
		LeaderSkillLabel[0].text = "無";
		LeaderSkillLabel[1].text = "---";

	}

	void Start()
	{
		if (DeckMainList != null) {
			mCardDeckFrameList = new List<GameObject>();
			m_scrollView = DeckMainList.GetComponent<UIScrollView>();
			m_springPanel = DeckMainList.GetComponent<SpringPanel>();
			// Each frame shares the panel's UIScrollView, so dragging over a frame scrolls the
			// list. Each frame is initialised with playerDecks[i], so playerDecks needs at least
			// seven entries.
			for (int i = 0; i < DECK_HAVING_LENGTH; i++) {
				GameObject	kObj = (GameObject)Instantiate(DeckFramePrefab);
				kObj.name = i.ToString();

				UIDragScrollView kDragScroll = kObj.GetComponent<UIDragScrollView>();
				if( kDragScroll != null ) {
					kDragScroll.scrollView = m_scrollView;
				}

				CardDeckFrame kCardDeckFrame = kObj.GetComponent<CardDeckFrame>();
				if( kCardDeckFrame != null ) {
					kCardDeckFrame.SetCardMainController(mController);
					kCardDeckFrame.SetDeckMainListBase(this);
					kCardDeckFrame.SetCardThumbnailInterface(this, null);
					kCardDeckFrame.SetDialogCtrl(mController.dialogCtrl);
					kCardDeckFrame.Init(Singleton<UserStatus>.GetInstance().playerDecks[i], CardDeckFrame.TYPE.SELECT);
					kCardDeckFrame.BtnDeckDispType.onClick.Add(new EventDelegate(onClickChangeParamButton));
					kCardDeckFrame.m_tabButtonManager.switchEvent = new TabButtonManager.SwitchDelegate(OnSwitchTab);
				}
				
				kObj.transform.parent		= DeckMainList.transform;
				kObj.transform.localPosition= new Vector3(DECK_FRAME_SIZE_WIDTH * i, 0f, 0f);
				kObj.transform.localScale	= new Vector3(1f, 1f, 1f);
				
				mCardDeckFrameList.Add(kObj);
			}
			// Starts the view on startKIndex. For example, startKIndex 3 gives width 3468: the
			// panel moves left 3468, its clip offset moves right 3468 so the clipped area follows
			// the content, and the spring target is set to -3468 so the spring does not pull it
			// back to deck 0.
			int	width = DECK_FRAME_SIZE_WIDTH * startKIndex;
			m_scrollView.transform.localPosition -= new Vector3(width, 0f);
			m_scrollView.transform.GetComponent<UIPanel>().clipOffset += new Vector2(width, 0f);
			m_springPanel.target.x = -width;
		}

		// The page dots are gathered once from PagePositionParent's children. Their order is taken
		// to match deck order.
		if( mPagePositionList == null ) {
			this.mPagePositionList = PagePositionParent.GetComponentsInChildren<UISprite>();
		}
		kIndex = startKIndex;
		nextIndex = startKIndex;
		for (int i=0;i<mPagePositionList.Length;i++){
			ChangeSprite(mPagePositionList[i], (i==kIndex)?"musical_active":"musical_passive");
		}

		SetLeaderSkill( mCardDeckFrameList[kIndex].GetComponent<CardDeckFrame>().GetLeaderCardData() );

		UpdateCursor(nextIndex);
		UpdateMainEnableButton(nextIndex);
	}

	/// <summary>
	/// Passes a tab switch from any one frame to every frame, so all decks show the same tab.
	/// </summary>
	void OnSwitchTab (int index) {
		for( int i=0; i<this.mCardDeckFrameList.Count; ++i ) {
			GameObject		kObj = this.mCardDeckFrameList[i];
			CardDeckFrame	kCardDeckFrame = kObj.GetComponent<CardDeckFrame>();
			kCardDeckFrame.m_tabButtonManager.SelectTab(index, false);
			kCardDeckFrame.OnSwitchTab(index);
		}
	}

	// Update is called once per frame
	void Update()
	{
		UpdateScrollView();
	}

	/// <summary>
	/// すべてのデッキフレームを作り直す
	/// </summary>
	public void UpdateDeckFrameAll()
	{
		for( int i=0; i<this.mCardDeckFrameList.Count; ++i ) {
			this.UpdateDeckFrame(i);
		}
	}

	/// <summary>
	/// あるデッキフレームを作り直す
	/// </summary>
	public void UpdateDeckFrame(int _idx)
	{
		GameObject		kObj = mCardDeckFrameList[_idx];
		CardDeckFrame	kCardDeckFrame = kObj.GetComponent<CardDeckFrame>();
		kCardDeckFrame.Reset();
		kCardDeckFrame.Init(Singleton<UserStatus>.GetInstance().playerDecks[_idx], CardDeckFrame.TYPE.SELECT);
	}

	/// <summary>
	/// あるデッキのステータスを更新
	/// </summary>
	public void UpdateDeckStatus(int _idx)
	{
		GameObject		kObj = mCardDeckFrameList[_idx];
		CardDeckFrame	kCardDeckFrame = kObj.GetComponent<CardDeckFrame>();
		kCardDeckFrame.UpdateDeckStatus(Singleton<UserStatus>.GetInstance().playerDecks[_idx]);
		UpdateMainEnableButton(this.kIndex);
		// Re-aligns the panel clip offset with the selected deck after the status refresh.
		DeckMainList.GetSafeComponent<UIPanel>().clipOffset = new Vector2(DECK_FRAME_SIZE_WIDTH * kIndex, 0f);
	}

	/// <summary>
	/// デッキ表記方法の変更ボタン
	/// </summary>
	public void UpdateDeckDispType(int _idx)
	{
		GameObject		kObj = mCardDeckFrameList[_idx];
		CardDeckFrame	kCardDeckFrame = kObj.GetComponent<CardDeckFrame>();
		kCardDeckFrame.ChangeDeckDispType();
	}

	/// <summary>
	/// デッキ切り替え 確定ボタン押せる用に
	/// </summary>
	public void PressOpenDeckChange()
	{
		Debug.Log("PressOpenDeckChange;" + kIndex);
		// Which arrow was pressed is told apart only by the pressed button's GameObject name. Left
		// gives dir_next 1, which lowers the index.
		int		dir_next = ( UIButtonCustom.current.name == "BtnArrowLeft" )?1:-1;	// デッキ位置を左右移動
		// For example, with kIndex 2, Right gives nextIndex 3 and a spring target of -3468, and
		// Left gives 1. At 0 or 6 the clamp keeps nextIndex equal to kIndex, so nothing moves.
		nextIndex = Mathf.Clamp(kIndex - (1 * dir_next), 0, (DECK_HAVING_LENGTH - 1));

		if (kIndex != nextIndex) {
			// デッキ切り替えタブ押せる用に
			SpringPanel	kPanel = DeckMainList.GetComponent<SpringPanel>();
			float		kWidth = nextIndex * -(DECK_FRAME_SIZE_WIDTH);
			kPanel.target.x = kWidth;
			kPanel.enabled = true;

			UpdateCursor(nextIndex);
			UpdateMainEnableButton(nextIndex);
		}
	}

	/// <summary>
	/// デッキ切り替えタブ用のメインだった場合のボタン変更
	/// </summary>
	private void UpdateMainEnableButton(int _nowIndex)
	{
		if( ButtonListFrame != null ) {
			DeckData		kDeck          = Singleton<UserStatus>.GetInstance().playerDecks[_nowIndex];
			// SafeFind walks a fixed child path, so these object names must exist under
			// ButtonListFrame.
			GameObject		SelectMainLabelFrame = ButtonListFrame.transform.SafeFind("SelectMainLabelFrame").gameObject;
			GameObject		ButtonImage   = SelectMainLabelFrame.transform.SafeFind("ButtonImage").gameObject;
			GameObject		ButtonLabel   = ButtonImage.transform.SafeFind("ButtonLabel").gameObject;
			// The main deck gets a black button with grey text; any other deck gets the blue
			// button.
			if( kDeck.mainFlg == DeckData.TYPE.MAIN ){
				ButtonImage.GetComponent<UISprite>().spriteName = "layout_button_black";
				ButtonLabel.GetComponent<UILabel>().color = new Color(0.77f, 0.77f, 0.77f);
			}else{
				ButtonImage.GetComponent<UISprite>().spriteName = "cmn_win_button_blue";
				ButtonLabel.GetComponent<UILabel>().color = Color.white;
			}
		}
	}

	/// <summary>
	/// カーソル表示変更
	/// </summary>
	private void UpdateCursor(int _nowIndex)
	{
		BtnArrowLeft.transform.localPosition = Vector3.zero;
		BtnArrowRight.transform.localPosition = Vector3.zero;
		// An arrow at an end is hidden by moving it to x = 2000 rather than deactivating it. Both
		// arrows are first reset to zero so the one moved away earlier comes back.
		if (_nowIndex == 0) {
			BtnArrowLeft.transform.localPosition = new Vector3(2000f, 0f, 0f);
		} else if( _nowIndex == (DECK_HAVING_LENGTH - 1) ) {
			BtnArrowRight.transform.localPosition = new Vector3(2000f, 0f, 0f);
		}
	}

	/// <summary>
	/// デッキ名変更実行確認
	/// </summary>
	public void onPressOpenDeckRename(CardDeckFrame cdf, string _name)
	{
		Debug.Log("onPressOpenDeckRename");
		var spaceChar = new string[]{ " ", "　" };
		// Strips half-width and full-width spaces only for the emptiness and word checks. A name
		// that is all spaces is dropped without a message.
		string name = _name.Replace(spaceChar[0], string.Empty).Replace(spaceChar[1], string.Empty);
		if( name == string.Empty ) {
			return;
		}

		string ngWord;
		// A true result leads to a dialog showing the reported word as not allowed, and the name
		// is not stored.
		bool isNgOk = Singleton<MasterStatus>.GetInstance().CheckNgWord(MasterData.NgWord.TYPE.NAME, name, out ngWord, null, null);
		if(isNgOk) {
			if(this.DialogCtrl != null) {
				string message = "\n" + "『" + ngWord + "』" + "\n" + "包含不可使用的字詞。";
				this.DialogCtrl.OpenMessagePositive("變更隊伍名稱", message);
				this.DialogCtrl.SetPositiveCallback(() => {});
			}
			return;
		}

		// Stores the name as typed, spaces included, not the stripped copy.
		this.mDeckName = _name;

		// The position of the calling frame in the list, or -1 if that frame is not in the list.
		this.requestIndex = this.cardDeckFrameList.FindIndex(item => (item == cdf.gameObject));
		mController.Mode = CardMainController.MODE.DECK_NAME_CHENGE;
	}

	/// <summary>
	/// 今編集しているデッキの入れ替え
	/// </summary>
	public void onPressPositionChange()
	{
		GameObject		kObj = mCardDeckFrameList[kIndex];
		CardDeckFrame	kCardDeckFrame = kObj.GetComponent<CardDeckFrame>();
		List<ulong>		kList = kCardDeckFrame.GetCardDataIdList();
		// GetCardDataIdList must give seven entries. Otherwise the player is asked to set cast
		// members and Mode is not changed.
		if( kList.Count < 7 ) {
			if(this.DialogCtrl != null) {
				this.DialogCtrl.OpenMessagePositive("設定演員", "\n" + "請設定演員。" + "\n");
				this.DialogCtrl.SetPositiveCallback(() => {});
			}
			return;
		}

		requestIndex = DeckSelectIndex;
		mController.Mode = CardMainController.MODE.DECK_POSITION_CHENGE;
	}

	/// <summary>
	/// 自動リストを表示
	/// </summary>
	public void onPressAutoCasting()
	{
		Debug.Log("DeckMainListBase - PressAutoCasting");
		if(this.DialogCtrl != null) {
			this.requestIndex = DeckSelectIndex;
			this.DialogCtrl.OpenDeckAutoButton("推薦組成", "依照各項目的推薦組成隊伍");
			// Each dialog button sets its own auto type before switching Mode, so the controller
			// reads a type that matches the button that was pressed.
			this.DialogCtrl.SetPositiveCallback(() => {
				this.kSelectDeckAutoType = DeckData.AUTO.MAXIMAM;
				mController.Mode = CardMainController.MODE.DECK_AUTO_SELECT;
			});
			this.DialogCtrl.SetMusicCallback(() => {
				this.kSelectDeckAutoType = DeckData.AUTO.MUSIC;
				mController.Mode = CardMainController.MODE.DECK_AUTO_SELECT;
			});
			this.DialogCtrl.SetDanceCallback(() => {
				this.kSelectDeckAutoType = DeckData.AUTO.DANCE;
				mController.Mode = CardMainController.MODE.DECK_AUTO_SELECT;
			});
			this.DialogCtrl.SetStoryCallback(() => {
				this.kSelectDeckAutoType = DeckData.AUTO.STORY;
				mController.Mode = CardMainController.MODE.DECK_AUTO_SELECT;
			});
			this.DialogCtrl.SetNegativeCallback(() => {
				mController.Mode = CardMainController.MODE.DECK_MAIN;
			});
			this.DialogCtrl.SetCloseCallback(() => {});
        }
	}

	public void onPressSelectMainCasting() {
		Debug.Log("onPressSelectMainCasting");
		if(this.DialogCtrl != null)
		{
			DeckData	kDeck = Singleton<UserStatus>.GetInstance().playerDecks[DeckSelectIndex];
			GameObject			obj = mCardDeckFrameList[kIndex];
			CardDeckFrame		kCardDeckFrame2 = obj.GetComponent<CardDeckFrame>();
			List<ulong>			kList = kCardDeckFrame2.GetCardDataIdList();
			if( kList.Count < 7 ){
				if(this.DialogCtrl != null) {
					this.DialogCtrl.OpenMessagePositive("演員設定", "\n" + "請設定演員。" + "\n");
					this.DialogCtrl.SetPositiveCallback(() => {});
				}
				return;
			}
			// The current main deck cannot be made main again. The check comes after the
			// seven-card check, so an incomplete deck gets the cast message first.
			if( kDeck.mainFlg == DeckData.TYPE.MAIN ){
				this.DialogCtrl.OpenMessagePositive("不可設定主要隊伍", "\n目前的隊伍為主要隊伍。");
				return;
			}
			
			requestIndex = DeckSelectIndex;
			this.DialogCtrl.OpenMessage2Button("設定主要隊伍", kDeck.name + "\n確定要設定為主要隊伍嗎？" + "\n");
			this.DialogCtrl.SetPositiveCallback(() => {
				// The flag is raised only on confirm, before DECK_MASTER is entered.
				Singleton<RhythmRamData>.GetInstance().isMainDeckSetting = true;
				mController.Mode = CardMainController.MODE.DECK_MASTER;
			});
			this.DialogCtrl.SetNegativeCallback(() => {
				mController.Mode = CardMainController.MODE.DECK_MAIN;
			});
			this.DialogCtrl.SetCloseCallback(() => {});
		}
	}

	public void onPressResetCasting()
	{
		Debug.Log("onPressResetCasting");
		if(this.DialogCtrl != null)
		{
			DeckData kDeck = Singleton<UserStatus>.GetInstance().playerDecks[DeckSelectIndex];
			// Reset is refused for the main deck, and for a deck isEnableDeckByRhythm reports as
			// not usable. Either way Mode is left alone.
			if( kDeck.mainFlg == DeckData.TYPE.MAIN ){
				this.DialogCtrl.OpenMessagePositive("不可重置", "\n"+"因已設為主要隊伍，故不可重置。");
				return;
			}else if( kDeck.isEnableDeckByRhythm == false ) {
				this.DialogCtrl.OpenMessagePositive("不可重置", "\n"+"沒有設定演員，故不可重置。");
				return;
			}

			requestIndex = DeckSelectIndex;
			this.DialogCtrl.OpenMessage2Button("重置", "確定要重置這個隊伍嗎？" + "\n");
			this.DialogCtrl.SetPositiveCallback(() => {
				mController.Mode = CardMainController.MODE.DECK_RESET;
			});
			this.DialogCtrl.SetNegativeCallback(() => {
				mController.Mode = CardMainController.MODE.DECK_MAIN;
			});
			this.DialogCtrl.SetCloseCallback(() => {});
		}
	}

	/// <summary>
	/// カードの変更画面呼び出し
	/// </summary>
	public void onPressAllChange()
	{
		Debug.Log("onPressAllChange");
		if(this.DialogCtrl != null)
		{
			this.requestIndex = DeckSelectIndex;
			DeckData kDeck = Singleton<UserStatus>.GetInstance().playerDecks[DeckSelectIndex];
			mController.Mode = CardMainController.MODE.DECK_CASTING_MULTIPLE;
		}
	}

	/// <summary>
	/// Also resizes the sprite to the atlas entry's own width and height, so active and passive
	/// dots may differ in size.
	/// </summary>
	private void ChangeSprite(UISprite spr_, string name_)
	{
		spr_.spriteName = name_;
		var data_ = spr_.GetAtlasSprite();
		spr_.width = data_.width;
		spr_.height = data_.height;
	}

	/// <summary>
	/// Toggles the display type on every frame, so all decks stay in the same mode whichever
	/// frame's button was pressed.
	/// </summary>
	public void onClickChangeParamButton()
	{
		for( int i=0; i<this.mCardDeckFrameList.Count; ++i ) {
			this.UpdateDeckDispType(i);
		}
	}
	
	/// <summary>
	/// スクロール位置から選択中のデッキを更新
	/// </summary>
	public void UpdateScrollView()
	{
		int	tmpKIndex = this.kIndex;
		if( m_springPanel != null && m_springPanel.enabled ) {
			// The cast happens before the integer division, and the 578 offset is half a frame
			// width, so the selection flips halfway between decks. For example, x = -2312 gives
			// -2890 / -1156 = 2, and x = -578 gives 1. While the spring runs, its target is used,
			// so the new deck is chosen as soon as an arrow is pressed.
			kIndex = (int)(m_springPanel.target.x - 578f) / -DECK_FRAME_SIZE_WIDTH;
		}else {
			kIndex = (int)(m_scrollView.transform.localPosition.x - 578f) / -DECK_FRAME_SIZE_WIDTH;
		}

		// Work is done only on the frame where the index changes. The dot for the old index is
		// cleared first.
		if( tmpKIndex != this.kIndex ) {
			// ページスプライト変更
			ChangeSprite(mPagePositionList[tmpKIndex], "musical_passive");
			ChangeSprite(mPagePositionList[this.kIndex], "musical_active");


			GameObject		kObj = mCardDeckFrameList[kIndex];
			CardDeckFrame	kCardDeckFrame = kObj.GetComponent<CardDeckFrame>();
			SetLeaderSkill( kCardDeckFrame.GetLeaderCardData() );

			UpdateCursor(kIndex);
			UpdateMainEnableButton(kIndex);
			// Lets the newly selected frame refresh itself as the current one.
			kCardDeckFrame.OnCurrentMine();
		}
	}

	// リーダースキルの表示
	private void SetLeaderSkill( CardData kCardData )
	{
		LeaderSkillSpr.gameObject.SetActive( false );
		string			kLeaderSkillLabel0 = "無";
		string			kLeaderSkillLabel1 = "---";
		// If the card is null or has no leader skill, the icon stays hidden and the placeholder
		// text stays.
		if( kCardData != null && kCardData.leaderSkill != null && kCardData.leaderSkill.Count > 0 ) {
			kLeaderSkillLabel0 = kCardData.leaderSkill[0].name;
			kLeaderSkillLabel1 = kCardData.leaderSkill[0].text;
			LeaderSkillSpr.gameObject.SetActive( true );
			LeaderSkillSpr.spriteName = MusicalGameUtill.LeaderSkillType2SprName( kCardData.leaderSkill[0].type );
		}
		LeaderSkillLabel[0].text = kLeaderSkillLabel0;
		LeaderSkillLabel[1].text = kLeaderSkillLabel1;
	}
	
	
	public void PressAutoCasting()
	{
	}

	/// <summary>
	/// ひとまず、リスト選んだから、カードのデッキキャストの調整にいきまっせ
	/// </summary>
	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		// In the rhythm controller, taps are ignored in any tutorial mode, and also while the list
		// is still scrolling, so a swipe does not open casting.
		if ( this.mController is CardMainPanelByRhythm ) {
			var controller = mController as CardMainPanelByRhythm;
			if( controller.m_cardMainSelRhythm.m_SelRhythmCastingController.m_tutorialMode != (int)RhythmRamData.TutorialType.NOT_TUTORIAL ) {
				return false;
			}
		}

		if (isMovingScrollView) {
			return false;
		}

		requestIndex = DeckSelectIndex;
		Debug.Log("onPressCardThumbnail: " + _idx);
		kSelectCardIndex = _idx;

		// デッキは空かどうか調べる
		bool			kIsClear = true;
		DeckData		kDeck = Singleton<UserStatus>.GetInstance().playerDecks[DeckSelectIndex];
		// A deck counts as empty only if every cardDataId is 0. An empty deck goes to
		// multi-casting, and any other deck goes to single-card casting.
		for( int i=0; kIsClear && i<kDeck.cardList.Count; i++ ) {
			if( kDeck.cardList[i].cardDataId != 0 ) {
				kIsClear = false;
			}
		}

		if( kIsClear ) {
			// 空だったらマルチに飛ばす
			mController.Mode = CardMainController.MODE.DECK_CASTING_MULTIPLE;
		}else {
			mController.Mode = CardMainController.MODE.DECK_CASTING_OTHER;
		}
		return true;
	}

	/// <summary>
	/// カード詳細View表示
	/// </summary>
	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		Debug.Log("onHoldCardThumbnail: " + _idx);
		// The detail view is built once, with the first card held. Every hold reactivates it
		// and passes in the held card.
		if (mCardDetailDisp == null) {
			mCardDetailDisp = (GameObject)Instantiate(CardDetailDispPrefab);
			CardDetailDisp	kCardDetailDisp = mCardDetailDisp.GetComponent<CardDetailDisp>();
			kCardDetailDisp.Init( CardDetailDisp.DetailType.DEFAULT );
		}
		mCardDetailDisp.SetActive(true);
		mCardDetailDisp.GetComponent<CardDetailDisp>().Setting(_data, null);
		return true;
	}

	/// <summary>
	/// アルファアニメーション後の挙動
	/// </summary>
	public void OnFinishedAlphaTween()
	{
	}

	/// <summary>
	/// cardDeckFrameList is filled only in Start, so this relies on Start having run. It hides the
	/// footer button list and lowers the footer 50 units.
	/// </summary>
	public void SetupByRhythm()
	{
		// リズムゲームで使うように
		this.FooterFrame.transform.FindChild("BtnListFrame").gameObject.SetActive(false);
		var pos_ = this.FooterFrame.transform.localPosition;
		pos_.y -= 50;
		this.FooterFrame.transform.localPosition = pos_;
		foreach( var deckObj in this.cardDeckFrameList ) {
			var cardDeckFrame = deckObj.GetComponent<CardDeckFrame>();
			cardDeckFrame.NameLabelFrame.SetActive(false);
			cardDeckFrame.NameSubLabelFrame.SetActive(true);
			// For each frame it swaps in the sub-name label and the rhythm leader skill label,
			// hides each thumbnail's tap image, and moves the info buttons.
			cardDeckFrame.InfoButtonContainer.transform.localPosition = new Vector2( 157, 126 );
			cardDeckFrame.transform.FindChild("MainFrame/CastFrame/LeaderSkillLabelFrame").gameObject.SetActive(false);
			cardDeckFrame.transform.FindChild("MainFrame/CastFrame/LeaderRhythmSkillLabelFrame").gameObject.SetActive(true);
			foreach( var castDeckObj in cardDeckFrame.thumbnailList ) {
				castDeckObj.transform.FindChild("ImgTap").gameObject.SetActive(false);
			}
			// Matches the frame to its deck by index rather than by list position. LabelInfo is
			// shown only for decks isEnableDeckByRhythm reports as not usable.
			var deck = Singleton<UserStatus>.GetInstance().playerDecks.Find( item => item.index == cardDeckFrame.dackData.index );
			cardDeckFrame.transform.FindChild("MainFrame/LabelInfo").gameObject.SetActive( !deck.isEnableDeckByRhythm );
		}
	}
}
