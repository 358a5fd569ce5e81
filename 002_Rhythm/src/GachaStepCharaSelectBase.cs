/*
 * Lists a step-up gacha's selectable cards as GachaBoxLineupCard cells in a UITable. It keeps a
 * parallel CardData list built from master data for the detail view. Init clears old cells,
 * rebuilds them and sets a flag, and Update turns that flag into one table reposition. A choice
 * made in the detail view is forwarded to the main controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaStepCharaSelectBase : GachaBase, CardThumbnailInterface {
	
	public	GachaMainController		controller;
	public	GameObject				cardDetailDispPrefab;
	public	GameObject				gachaBoxLineupCardPrefab;
	public	Transform				posTable;
	public	UITable					listTable;
	
	private List<GameObject>		cardList;
	private List<CardData>			cardDataList;
	private bool					bFirstLoadComplete;
	
	// Use this for initialization
	void Awake () {
	}
	
	// Use this for initialization
	void Start () {
	}
	
	void OnEnable() {
	}
	
	public void Init(GachaData _gachaData)
	{
		if(cardList != null)
		{
			// Removes from the front until empty, destroying each old cell object.
			while(cardList.Count > 0)
			{
				Destroy(cardList[0].gameObject);
				cardList.RemoveAt(0);
			}
		}
		bFirstLoadComplete = false;
		mGachaData = _gachaData;
		MakeStepupCardAll(_gachaData);
		// Consumed by Update, which asks the table to reposition once on the next frame after the
		// cells exist.
		bFirstLoadComplete = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(bFirstLoadComplete)
		{
			listTable.repositionNow = true;
			bFirstLoadComplete = false;
		}
	}
	
	private void MakeStepupCardAll(GachaData _gachaData)
	{
		cardList = new List<GameObject>();
		cardDataList = new List<CardData>();
		int _indexMax = (_gachaData.stepupCardList != null ? _gachaData.stepupCardList.Count : 0);	// ステップアップガチャの対象演員数
		for(int i = 0; i < _indexMax; i++)
		{
			// Cells and cardDataList are filled in the same order, so a cell index also indexes
			// its CardData.
			GameObject _gameObject = NGUITools.AddChild(listTable.gameObject, gachaBoxLineupCardPrefab);
			_gameObject.name = i.ToString();
			GachaBoxLineupCard _sripCrip = _gameObject.GetComponent<GachaBoxLineupCard>();
			GachaData.StepupCardData _item = _gachaData.stepupCardList[i];
			_sripCrip.Init(i, _item, this);
			cardList.Add(_gameObject);
			
			MasterData.CardMst _cardData = Singleton<MasterStatus>.GetInstance().GetCardMst(_item.id);
			CardData _myCardData = new CardData(_cardData);
			cardDataList.Add(_myCardData);
		}
		
		// 中心に表示させるために方向転換
		Vector3 v = posTable.localPosition;
		// Shifts the table left by half its width at 140 per card. Example: 5 cards → -(700/2) =
		// -350; 3 cards → -(420/2) = -210.
		v.x = - (_indexMax * 140 / 2);
		posTable.localPosition = v;
	}
	
	void OnDestroy()
	{
		if(cardList != null)
		{
			while(cardList.Count > 0)
			{
				Destroy(cardList[0].gameObject);
				cardList.RemoveAt(0);
			}
		}
	}
	
	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		return onHoldCardThumbnail(_idx, _data);
	}
	
	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		GameObject _ojb = (GameObject)Instantiate(cardDetailDispPrefab.gameObject);
		CardDetailDisp _detail = _ojb.GetComponent<CardDetailDisp>();
		
		// Opens the selection view only for an index inside the card list; otherwise it returns
		// false.
		if((cardDataList != null) && (_idx < cardDataList.Count))
		{
			_detail.Init(CardDetailDisp.DetailType.GACHA_SELECT);
			
			_detail.SettingGachaCharaSelect(cardDataList, _idx, gameObject);
			
			UIButtonCustom _frameButton = _detail.GetCardFrameButton();
			if(_frameButton != null)
			{
				// Clears the frame button's tap and long-press handlers, so tapping the card in
				// the detail view does nothing more.
				_frameButton.onClick.Clear();
				_frameButton.onLongPress.Clear();
			}
			
			return true;
		}
		
		return false;
	}
	
	public void PressCharaSelectButton(CardData _data)
	{
		// Matches the chosen card by master id. Nothing happens when no step-up entry has that id.
		GachaData.StepupCardData _item = mGachaData.stepupCardList.Find(item => item.id == _data.mstId);
		if(_item != null)
		{
			controller.gachaMainClass.OnPressStepCharaDecision(_item);
		}
	}
}
