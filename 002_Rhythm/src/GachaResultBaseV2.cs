/*
 * Shows the cards from one gacha draw and sets up the "play again" state on the shared main
 * controller. Init lays out a 10-slot grid for multi-draws or one large card for a single draw. It
 * then picks the next gacha id and button, and updates the free-count, draw-count and next-info
 * panel. Buttons route to merge, sell, deck, gacha-top or home screens through the controller's
 * menu. Card taps open a detail view built from master data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaResultBaseV2 : GachaBase, CardThumbnailInterface {
	
	public	GachaMainController		controller;
	public	GameObject				CardDetailDispPrefab;
	public	CardThumbnail			PrefabCardThumbnailL;
	public	CardThumbnail			PrefabCardThumbnailM;
	public	Transform				TransResultSingle;
	public	Transform				TransResultList;
	public	UILabel					labelInfomation;
	public	GachaNextInfo			gachaNextInfo;
	public	UISprite				gachaNextInfoBG;
	public	Transform				nextInfoTransform;
	
	private const float RESULT_SINGLE_SCALE = 0.65f;
	private const float RESULT_SINGLE_START_X = 380f;
	private const float RESULT_SINGLE_START_Y = -240f;
	private const float RESULT_LIST_START_X = 90f;
	private const float RESULT_LIST_START_Y = -120f;
	private const float RESULT_LIST_BETWEEN_W = 140f;
	private const float RESULT_LIST_BETWEEN_H = -220f;
	private const int RESULT_LIST_LENGTH = 5;
	private OrderData.GachaResultData		mResultData;
	private List<GameObject>				mResultCardList;
	
	// message
	static string[] DialogMasssageTemplate = new string[]
	{
		"因獲得的演員已全部送入禮物箱\n",
	};
	
	// Use this for initialization
	void Awake()
	{
		// Moves the next-info panel to a fixed place each time the component wakes.
		nextInfoTransform.localPosition = new Vector3(330.0f, 235.0f, 0.0f);
	}
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void Init(OrderData.GachaResultData _resultData , GachaData _gachaData, int _buttonID)
	{
		mGachaData = _gachaData;
		mResultData = _resultData;
		kDrawCount = _resultData.getBox.Count;

		// result card
		TransResultSingle.gameObject.SetActive(false);
		TransResultList.gameObject.SetActive(false);
		// Cards from a previous result are destroyed before the new list is built, so repeated
		// Init calls do not stack thumbnails.
		if (mResultCardList != null)
		{
			foreach (GameObject _obj in mResultCardList)
			{
				Destroy(_obj);
			}
		}
		mResultCardList = new List<GameObject>();
		bool bPresentBox = false;
		if (_resultData.getBox.Count > 1)
		{
			TransResultList.gameObject.SetActive(true);
			List<int> cardList = new List<int>();
			// Always makes 10 slots. Slots past the result count get null data, and results beyond
			// 10 are not shown.
			for (int idx=0; idx<10; ++idx)
			{
				int _num = idx + 1;
				CardData _data = _resultData.getBox.Count > idx ? _resultData.getBox[idx].card : null;
				GameObject _obj = (GameObject)Instantiate(PrefabCardThumbnailM.gameObject);
				_obj.transform.parent = TransResultList;
				_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				// Five per row. Example: idx 7 → column 2, row 1 → x = 90 + 2×140 = 370, y = -120
				// + 1×(-220) = -340.
				int nowX = idx % RESULT_LIST_LENGTH;
				int nowY = idx / RESULT_LIST_LENGTH;
				float _x = RESULT_LIST_START_X + (nowX * RESULT_LIST_BETWEEN_W);
				float _y = RESULT_LIST_START_Y + (nowY * RESULT_LIST_BETWEEN_H);
				_obj.transform.localPosition = new Vector3(_x, _y);
				_obj.name = _num.ToString();
				CardThumbnail _card = _obj.GetComponent<CardThumbnail>();
				_card.Init(_num, _data, false, true, CardThumbnail.DeckParameterType.LEVEL);
				if (_data != null)
				{
					// The NEW badge shows only on the first copy of a card id in this draw.
					// Example: two new copies of the same card give the badge to the first one
					// only.
					bool _new = _resultData.getBox[idx].isNew && cardList.IndexOf(_data.mstId) < 0;//id持ちでなければ
					_card.SetInterface(this, null);
					_card.SettingIcon(false, _num, _new);
					cardList.Add(_data.mstId);
				}
				mResultCardList.Add(_obj);
				if (_data != null && _resultData.getBox[idx].isGotoPresentBox)
					bPresentBox = true;
			}
		}
		else
		{
			int _num = 1;
			TransResultSingle.gameObject.SetActive(true);
			// The single-card branch reads getBox[0], so a result is expected to hold at least one
			// card.
			CardData _data = _resultData.getBox[0].card;
			GameObject _obj = (GameObject)Instantiate(PrefabCardThumbnailL.gameObject);
			_obj.transform.parent = TransResultSingle;
			_obj.transform.localScale = new Vector3(RESULT_SINGLE_SCALE, RESULT_SINGLE_SCALE, 1.0f);
			_obj.transform.localPosition = new Vector3(RESULT_SINGLE_START_X, RESULT_SINGLE_START_Y);
			_obj.name = _num.ToString();
			CardThumbnail _card = _obj.GetComponent<CardThumbnail>();
			_card.Init(_num, _data, false, true, CardThumbnail.DeckParameterType.LEVEL);
			_card.SetInterface(this, null);
			_card.SettingIcon(false, _num, _resultData.getBox[0].isNew);
			mResultCardList.Add(_obj);
			if (_resultData.getBox[0].isGotoPresentBox)
				bPresentBox = true;
		}
		
		// The count is shown in the highlight colour between default-colour text. A note is added
		// when any shown card went to the present box.
		labelInfomation.text = Utility.ColorDefaultTextStr + "獲得 [FF9600]" + _resultData.getBox.Count +Utility.ColorDefaultTextStr + "張演員";
		if (bPresentBox)
			labelInfomation.text = labelInfomation.text + "：超過持有上限的演員已送入禮物箱";

		controller.gachaMainClass.playGachaButtonID = _buttonID;
		switch(mGachaData.GachaKind)
		{
		// Normal gachas replay the same id. Step-up and box gachas take the id the server returned
		// as afterData, or 0 when there is none.
		case GachaData.Kind.Normal:
		default:
			controller.gachaMainClass.playGachaId = _gachaData.gachaID;
			break;
		case GachaData.Kind.StepUp:
		case GachaData.Kind.Box:
			// 次回轉蛋にて更新する
			if (_resultData.afterData != null)
				controller.gachaMainClass.playGachaId = _resultData.afterData.gachaID;
			else
				controller.gachaMainClass.playGachaId = 0;
			break;
		}
		
		GachaData.GachaButtonData _buttonData = _gachaData.GetButtonData(_buttonID);
		// If the server reports no plays left, the locally cached free count on the played button
		// is zeroed.
		if(_buttonData != null && _buttonData.canPlayCounts > 0 && _resultData.canPlayCount == 0) _buttonData.canPlayCounts = 0;	//　免費轉蛋檢查
		
		string _backgroundName = "gacha_top_frame_rticket";
		switch(_gachaData.GachaTabType)
		{
		default:
		case GachaData.TabType.Default:
		case GachaData.TabType.Selection:
		case GachaData.TabType.Ticket:
			break;
			
		case GachaData.TabType.Friend:
			// On the friend tab, the next play uses button 1 when plays ran out or button 3 was
			// used. Multi-draws recompute the draw count from the free play count, with a floor of
			// 1.
			if(_resultData.canPlayCount == 0 || _buttonID == 3)	// ドリームガチャの1回の下を消費するなら、次は無料の下から引く
				controller.gachaMainClass.playGachaButtonID = 1;
			
			if(_resultData.getBox.Count > 1)
			{
				kDrawCount = Singleton<UserStatus>.GetInstance().CalcGachaPlayNumByFree(mGachaData);
				if(kDrawCount <= 0) kDrawCount = 1;	// 少なくとも1回は引く
			}
			
			// From here, _buttonData refers to the next button rather than the played one, and the
			// item-bonus check below reads it.
			_buttonData = _gachaData.GetButtonData(controller.gachaMainClass.playGachaButtonID);
			if(_buttonData != null)
			{
				_buttonData.drawCounts = kDrawCount;
			}
			
			_backgroundName = "gacha_top_frame_blue1";
			
			break;
		}
		
		gachaNextInfoBG.spriteName = _backgroundName;

		if(gachaNextInfo)
		{
			switch(mGachaData.GachaKind)
			{
			case GachaData.Kind.Normal:
			case GachaData.Kind.Box:
				gachaNextInfo.Initialize(_gachaData, controller.gachaMainClass.playGachaButtonID, gameObject);
				gachaNextInfo.ChangeDisp(true);
				break;
			case GachaData.Kind.StepUp:
				// A step-up gacha shows next-info only for an endless step type whose gacha id did
				// not change from before to after.
				if (_gachaData.GachaStepType == GachaData.StepType.Endless && _resultData.afterData != null && _resultData.beforeData.gachaID == _resultData.afterData.gachaID)
				{
					gachaNextInfo.Initialize(_gachaData, controller.gachaMainClass.playGachaButtonID, gameObject);
					gachaNextInfo.ChangeDisp(true);
				}
				else
				{
					gachaNextInfo.ChangeDisp(false);
				}
				break;
				
			default:
				gachaNextInfo.ChangeDisp(false);
				break;
			}
		}
		
		if (controller.m_checkPresentBox)
		{
			controller.m_checkPresentBox = false;
		}
		else
		{
			return;
		}
		
		// Opens the bonus dialog only when the selected button data grants extra items.
		if(_buttonData != null && _buttonData.addItemCounts > 0)
		{
			string _title = "附贈道具";
			string _message = "\n轉蛋的附贈禮物 \n已經送入禮物箱。";
			
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> _buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

			mDialogCtrl.Open(_title, _message, _buttonList, false, null, null, new Vector2(680.0f, 300.0f));
		}
	}

	System.Collections.IEnumerator UpdateStoryBadge()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);
		while(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))	yield return null;	// wait
		
		if(controller != null) controller.UpdateBadge();
	}
	
	void OnEnable()
	{
		//エリアマップのバッジの更新
		StartCoroutine(UpdateStoryBadge());
	}
	
	void OnDisable()
	{
		StopAllCoroutines();
	}

	private void SetNextFreeGacha(OrderData.GachaResultData _resutlData)
	{
	}
	
	public void OnFinishedShopDialog()
	{
		gachaNextInfo.ResetItemInfo();
	}
	
	public void PressToMergScene()
	{
		Debug.Log("PressToMergScene");
		List<ulong> _dataIDList = new List<ulong>();
		// Only cards not sent to the present box are passed on. When none remain, a dialog
		// explains that instead of changing screen.
		foreach(OrderData.GachaResultData.GetBox _data in mResultData.getBox)
		{
			if(!_data.isGotoPresentBox)
				_dataIDList.Add(_data.card.dataId);
		}
		if(_dataIDList.Count > 0)
		{
			// The id list is left on UserStatus for the deck menu to read after the screen change.
			Singleton<UserStatus>.GetInstance().gachaResultMergList = _dataIDList;
			controller.GetMenuCommonDisp().SetChangeDeckMenu(true);
		}
		else
		{
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> _buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "演員"));
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			this.mDialogCtrl.Open("注意", DialogMasssageTemplate[0] + "無法全數合成", _buttonList, true, this.OnClickGotoCastingScene);
		}
	}
	
	// 演員管理画面に返す
	public void OnClickGotoCastingScene(int idx)
	{
		// Only button index 0 leads to the deck menu; other indexes close the dialog with no
		// action here.
		switch (idx)
		{
		case 0:
			controller.GetMenuCommonDisp().SetChangeDeckMenu(true);
			break;
		}
	}
	
	public void PressToBuyScene()
	{
		Debug.Log("PressToBuyScene");
		List<ulong> _dataIDList = new List<ulong>();
		foreach(OrderData.GachaResultData.GetBox _data in mResultData.getBox)
		{
			if(!_data.isGotoPresentBox)
				_dataIDList.Add(_data.card.dataId);
		}
		if(_dataIDList.Count > 0)
		{
			Singleton<UserStatus>.GetInstance().gachaResultBuyList = _dataIDList;
			controller.GetMenuCommonDisp().SetChangeDeckMenu(true);
		}
		else
		{
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> _buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "演員"));
			_buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			this.mDialogCtrl.Open("注意", DialogMasssageTemplate[0] + "無法全數賣出", _buttonList, true, this.OnClickGotoCastingScene);
		}
	}
	
	public void PressToGachaTop()
	{
		Debug.Log("PressJewelOnceGacha");
		controller.GetMenuCommonDisp().SetChangeGacha(true);
	}
	
	public void PressToCastingScene()
	{
		Debug.Log("PressToCastingScene");
		controller.GetMenuCommonDisp().SetChangeDeckMenu(true);
	}
	
	public void PressToHomeScene()
	{
		Debug.Log("PressToHomeScene");
		controller.GetMenuCommonDisp().SetChangeHome(true);
	}
	
	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		return onHoldCardThumbnail(_idx, _data);
	}
	
	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		GameObject _ojb = (GameObject)Instantiate(CardDetailDispPrefab.gameObject);
		CardDetailDisp _detail = _ojb.GetComponent<CardDetailDisp>();
		
		// The detail is built from the master record for the card id, not from the drawn card
		// instance. It returns false when no master record exists.
		MasterData.CardMst _card = Singleton<MasterStatus>.GetInstance().GetCardMst(_data.mstId);
		if (_card != null)
		{
			CardData _myCardData = new CardData(_card);
			_detail.Init(CardDetailDisp.DetailType.DEFAULT);
			_detail.Setting(_myCardData);
			return true;
		}
		return false;
	}
	
	public void OnPressGachaRate(GachaData _gachaData)
	{
		controller.gachaMainClass.OnPressGachaRateButton(_gachaData);
	}
	
	private void OnPressGachaButton(GachaData.GachaButtonData _gachaButtonData)
	{
		// Looks the button's gacha up in the user's gacha list by id. A miss is shown as the
		// play-limit warning.
		GachaData _gachaData = Singleton<UserStatus>.GetInstance().gachaDataList.Find(item => item.gachaID == _gachaButtonData.gachaID);
		if(_gachaData != null)
		{
			controller.gachaMainClass.OnPressGachaSelect(_gachaData, _gachaButtonData);
		}
		else
		{
			controller.gachaMainClass.DispWarningDialog("轉蛋次數上限", "\n因為轉蛋次數已達上限\n所以無法再繼續執行轉蛋。");
		}
	}
}
