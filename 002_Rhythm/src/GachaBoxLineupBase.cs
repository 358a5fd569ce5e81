/*
 * Builds the box-gacha lineup screen. Init clears earlier cards, shows a remaining-count panel for
 * each rarity in the box data, centers that row, and creates one thumbnail card per lineup entry.
 * The card table is repositioned once on the following Update. Pressing or holding a thumbnail
 * opens a card detail view built from master data.
 */
using System;
using System.Collections.Generic;

public class GachaBoxLineupBase : GachaBase, CardThumbnailInterface
{
	public GachaMainController controller;

	/// <summary>
	/// カード詳細のプレハブ
	/// </summary>
	public UnityEngine.GameObject cardDetailDispPrefab;

	public UnityEngine.GameObject gachaBoxLineupCardPrefab;

	public UnityEngine.Transform posTable;
	public UITable listTable;

	public UnityEngine.Transform posRareTable;
	public UITable listRareTable;

	public UILabel labelRemainUR;
	public UILabel labelRemainSR;
	public UILabel labelRemainR;
	public UILabel labelRemainN;

	public UnityEngine.GameObject rareUR;
	public UnityEngine.GameObject rareSR;
	public UnityEngine.GameObject rareR;
	public UnityEngine.GameObject rareN;


	/// <summary>
	/// Holds every card created by the latest Init, so that the next Init or OnDestroy can destroy
	/// them.
	/// </summary>
	private List<UnityEngine.GameObject> cardList;

	/// <summary>
	/// Set at the end of Init and consumed by the next Update, so the table layout runs once after
	/// the cards are added.
	/// </summary>
	private bool bFirstLoadComplete;


	void Awake()
	{
	}
	void Start()
	{
	}

	void OnEnable()
	{
	}

	public void Init(GachaData _gachaData)
	{
		// Null before the first Init; each earlier card is destroyed and removed from the front
		// until the list is empty.
		if(cardList != null)
		{
			while(cardList.Count > 0)
			{
				UnityEngine.Object.Destroy(cardList[0].gameObject);
				cardList.RemoveAt(0);
			}
		}

		bFirstLoadComplete = false;

		mGachaData = _gachaData;


		rareUR.SetActive(false);
		rareSR.SetActive(false);
		rareR.SetActive(false);
		rareN.SetActive(false);

		int rareCount = 0;
		// Each entry counts once, so a rarity listed twice rewrites its label but adds 2 to
		// rareCount.
		foreach(GachaData.BoxRemainInfo rinfo in _gachaData.boxInfoData.remainList)
		{
			switch(rinfo.rarity)
			{
			case CardData.RARITY.UR:
				labelRemainUR.text = _gachaData.GetRemainText(CardData.RARITY.UR);
				rareUR.SetActive(true);
				rareCount++;
				break;
			case CardData.RARITY.SR:
				labelRemainSR.text = _gachaData.GetRemainText(CardData.RARITY.SR);
				rareSR.SetActive(true);
				rareCount++;
				break;
			case CardData.RARITY.R:
				labelRemainR.text = _gachaData.GetRemainText(CardData.RARITY.R);
				rareR.SetActive(true);
				rareCount++;
				break;
			case CardData.RARITY.N:
				labelRemainN.text = _gachaData.GetRemainText(CardData.RARITY.N);
				rareN.SetActive(true);
				rareCount++;
				break;

			}
		}

		UnityEngine.Vector3 tableRarepos = posRareTable.localPosition;
		// Integer math, for example three rarities give -(546/2)-30 = -303 and one gives -(91)-30
		// = -121.
		tableRarepos.x = -(rareCount * 182 / 2) - 30;		// 各カードの横幅 - 計算全体の横幅の1/2をとって、左にずらすことでセンターできる
		posRareTable.localPosition = tableRarepos;
		listRareTable.repositionNow = true;

 

		MakeBoxLineupCardAll(_gachaData);
		

		bFirstLoadComplete = true;
	}

	void Update()
	{
		if(bFirstLoadComplete)
		{
			listTable.repositionNow = true;
			bFirstLoadComplete = false;
		}
	}

	private void MakeBoxLineupCardAll(GachaData _gachaData)
	{
		cardList = new List<UnityEngine.GameObject>();

		// A null lineup creates no cards and leaves the table at x = 0.
		int cardCount = (_gachaData.boxLineupList==null) ? 0 : _gachaData.boxLineupList.Count;

		for(int i = 0 ; i < cardCount; i++)
		{
			UnityEngine.GameObject addCardObj = NGUITools.AddChild(this.listTable.gameObject,gachaBoxLineupCardPrefab);
			// Cards are named by their position in the lineup list.
			addCardObj.name = i.ToString();
			GachaBoxLineupCard card = addCardObj.GetComponent<GachaBoxLineupCard>();

			GachaData.BoxLineupData boxInfo = _gachaData.boxLineupList[i];
			card.Init(i,boxInfo,this);

			cardList.Add(addCardObj);
		}
		
		UnityEngine.Vector3 cardTablepos = posTable.localPosition;
		// For example, five cards give -(700/2) = -350.
		cardTablepos.x = -(cardCount * 140 / 2);		// 各カードの横幅 - 計算全体の横幅の1/2をとって、左にずらすことでセンターできる
		posTable.localPosition = cardTablepos;
	}

	/// <summary>
	/// 			OnDestroy
	/// </summary>
	private void OnDestroy()
	{
		if(cardList != null)
		{
			while(cardList.Count > 0)
			{
				UnityEngine.Object.Destroy(cardList[0].gameObject);
				cardList.RemoveAt(0);
			}
		}
	}

	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		// A press behaves exactly like a hold.
		return onHoldCardThumbnail(_idx, _data);
	}

	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		UnityEngine.GameObject createObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(cardDetailDispPrefab);
		CardDetailDisp obj = createObj.GetComponent<CardDetailDisp>();

		// The detail view is built from a fresh CardData made from the master record for mstId,
		// not from the passed card; when no record exists, the method returns false.
		MasterData.CardMst charaMst = Singleton<MasterStatus>.GetInstance().GetCardMst(_data.mstId);
		if(charaMst != null)
		{
			CardData data = new CardData(charaMst);

			obj.Init(CardDetailDisp.DetailType.DEFAULT);
			obj.Setting(data,null);

			UIButtonCustom button = obj.GetCardFrameButton();
			// longPressを登録されてしまうので一旦解除
			if(button != null)
			{
				button.onClick.Clear();
				button.onLongPress.Clear();
			}


			return true;
		}

		return false;
	}
}
