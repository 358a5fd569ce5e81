/*
 * Shows the panel that follows a draw: the player's holdings of the currency the tab uses, a rate
 * button, a guidance message and a GachaButton for the same gacha. Initialize stores the gacha
 * data, button ID and parent, runs the one-time label setup, and hands this object to the button
 * as its parent. ChangeText and ResetItemInfo later refresh the counts from new or stored data. A
 * press travels by SendMessage from GachaButton to this object's OnPressButton, which forwards the
 * button data for the stored ID to the parent as OnPressGachaButton.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaNextInfo : MonoBehaviour 
{
	public GameObject rootObject = null;

	public UITable listTable = null;

	//次へボタンはなくなるかと思うので、継ぎ足し用途だけのラベルを持たせてみる
	public UILabel nextMessage = null;

	//排出率
	public GachaData.TabType tabType;

	//背景
	public UISprite gachaItemBG;

	//タブのタイプで2つのタブとも 色付け文字列を変えてます
	//背景(魔石)
	public UILabel gachaItemStoneTitle;
	//持ち石
	public UILabel gachaItemBuyTitle;
	//持ち石
	public UILabel gachaItemFreeTitle;
	//所持数
	public UILabel gachaItemBuyNum;
	//所持数
	public UILabel gachaItemFreeNum;

	//背景(チケット)
	public UILabel gachaItemTicketTitle;
	//所持数
	public UILabel gachaItemTicketNum;
	
	//背景(フレンド)
	public UILabel gachaItemPointTitle;
	//所持数
	public UILabel gachaItemPointNum;

	//確率表示ボタンオブジェクト
	public GameObject rateButtonObject = null;

	//両方の方が地味に多そうなので単純なものは抜き出す
	//魔石のラベル
	public List<UILabel> gachaStoneLabelList = new List<UILabel>();
	//チケットのラベル
	public List<UILabel> gachaTicketLabelList = new List<UILabel>();

	//トルテガチャのラベル
	public List<UILabel> gachaPointLabelList = new List<UILabel>();

	
	//ガチャボタン
	public GachaButton gachaButton;
	
	/// <summary>
	/// Receives the OnPressGachaButton and OnPressGachaRate messages; set only by Initialize.
	/// </summary>
	private GameObject parentObject;
	GachaData gachaData;
	int buttonID;
	

	//初期化
	public void Initialize( GachaData _gachaData, int _buttonID, GameObject _parent )
	{
		gachaData = _gachaData;
		buttonID = _buttonID;

		parentObject = _parent;

		//ガチャタブの種類 及び条件表示
		tabType = _gachaData.GachaTabType;

		//アイテム情報
		SetItemInfo( _gachaData, _buttonID, true );

		//確率表示　実際はバナー情報と連動する予定
		if( rateButtonObject != null )
		{
			//カラクリ（期間限定、あつめてトルテ以外のガチャに対してのみ有効）
			switch( _gachaData.GachaV2Type )
			{
				//今のところ確率表記ある人達
				case GachaData.V2Type.Recommended:
				// Only these three V2 types show the rate button; every other type hides it.
				case GachaData.V2Type.Selection:
				case GachaData.V2Type.Ticket:
					rateButtonObject.SetActive( true );
					break;

				default:
					rateButtonObject.SetActive( false );
					break;
			}
		}


		//ガチャボタンの初期化
		if (gachaButton != null)
		{
			GachaData.GachaButtonData gachaButtonData = gachaData.GetButtonData( _buttonID );
			// GachaButton.Initialize is given this.gameObject as its parent, so its OnPressButton
			// message arrives at this class's OnPressButton.
			GachaButton.ButtonType type = gachaData.GetButtonType(_buttonID);

			//ガチャボタンの初期化
			gachaButton.Initialize(type, gachaButtonData, this.gameObject);

			//まだ回せるか回せないか
			if(gachaButtonData.canPlayCounts != 0)
			{
				// Any nonzero canPlayCounts selects the replay message; zero selects the
				// choose-again message.
				nextMessage.text = "再PLAY一次";
			}
			else
			{
				//何もやることがないとき
				nextMessage.text = "請重新選擇轉蛋";
			}

			gachaButton.gameObject.SetActive(true);
		}

		// Asks the UITable to re-lay out its children on its next update, so the changed
		// visibility and text are reflected in the layout.
		this.listTable.repositionNow = true;

	}

	/// <summary>
	/// ボタンのテキストの変更
	/// </summary>
	/// <param name="_gachaData"></param>
	/// <param name="_buttonID"></param>
	public void ChangeText(GachaData _gachaData , int _buttonID)
	{
		gachaData = _gachaData;
		// Stored so that ResetItemInfo and OnPressButton use the latest data and button ID.
		buttonID = _buttonID;
		
		//アイテム情報
		SetItemInfo( _gachaData, _buttonID );
		
		//ガチャボタンの初期化
		if (gachaButton != null)
		{
			// Only the button's text and state are refreshed; the button type and parent set in
			// Initialize are kept.
			GachaData.GachaButtonData gachaButtonData = gachaData.GetButtonData( _buttonID );
			//ガチャボタンの初期化
			gachaButton.ChangeText(gachaButtonData);
		}
	}

	public void ChangeDisp( bool _active )
	{
		if( rootObject != null )
		{
			rootObject.SetActive( _active );
		}

		if( _active == true )
		{
			// The table is re-laid out only when shown, because hidden children would not be
			// measured correctly.
			this.listTable.repositionNow = true;
		}

	}

	//ガシャ回し直後にそのタブに留まるときのため
	public void ResetItemInfo()
	{
		// Does nothing until Initialize or ChangeText has stored gacha data.
		if( this.gachaData != null )
		{
			//アイテム情報
			SetItemInfo( this.gachaData, this.buttonID );
		}
	}

	//テクスチャならテクスチャ版を使おうかなー
	private void ChangeSprite(UISprite spr_ , string name_ )
	{
		spr_.spriteName = name_;
		
		UISpriteData sprsize = spr_.GetAtlasSprite();
		spr_.width = sprsize.width;
		spr_.height = sprsize.height;
	}


	private void SetItemInfo( GachaData _gachaData, int _buttonID, bool _isFirst=false )
	{
		// Tab types not listed below leave the background sprite name empty.
		string bgFileName = string.Empty;

		//内容によって背景を変える
		switch( _gachaData.GachaTabType )
		{
			case GachaData.TabType.Default:
			case GachaData.TabType.Selection:	
				bgFileName = "gacha_top_base_usejewel";
				//魔石を使っている
				if( this.gachaItemBuyNum != null )
				{
					this.gachaItemBuyNum.text = UserStatus.GetInstance().playerState.jewelBuy.ToString();
				}
				if( this.gachaItemFreeNum != null )
				{
					this.gachaItemFreeNum.text = UserStatus.GetInstance().playerState.jewelFree.ToString();
				}
				break;

			//ガチャチケットを使っている
			case GachaData.TabType.Ticket:
				bgFileName = "gacha_top_base_useticket";

				// The ticket name and count come from the button data for this ID; with no button
				// data the ticket labels are left as they are.
				GachaData.GachaButtonData gachaButtonData = _gachaData.GetButtonData( _buttonID );
				if( gachaButtonData != null )
				{

					//検索する
					string itemName = string.Empty;
					// Fills itemName with the ticket's name and returns the number held.
					int itemCount = gachaButtonData.GetGachaItemCount(ref itemName);

					//所持チケット名（ダガーチケットなど）
					if( this.gachaItemTicketTitle != null )
					{
						this.gachaItemTicketTitle.text = "持有" + itemName;
					}
					//所持チケット
					if( this.gachaItemTicketNum != null )
					{
						this.gachaItemTicketNum.text = itemCount.ToString();
					}

				}

				break;


			//フレンドポイント使ってるよ
			case GachaData.TabType.Friend:
				bgFileName = "gacha_top_base_usegachapt";

				//プレイヤーステートから所持数表記
				if( this.gachaItemPointNum != null )
				{
					this.gachaItemPointNum.text = UserStatus.GetInstance().playerState.gacha.ToString();
				}

				break;

			default:
				break;
		}

		//背景
		if( this.gachaItemBG != null )
		{
			this.gachaItemBG.spriteName = bgFileName;
		}


		//一度きり 色とか変える
		if( _isFirst == false )
		{
			// Later calls refresh only the counts and the background; titles and label-group
			// visibility are set once.
			return;
		}

		bool isVisibleStone = false;
		bool isVisibleTicket = false;
		bool isVisiblePoint = false;


		switch( _gachaData.GachaTabType )
		{
			
			case GachaData.TabType.Default:
			case GachaData.TabType.Selection:	
				isVisibleStone = true;

				if( this.gachaItemStoneTitle != null )
				{
					this.gachaItemStoneTitle.text = "夢石數";
				}

				if( this.gachaItemBuyTitle != null )
				{
					this.gachaItemBuyTitle.text = "付費";
				}

				if( this.gachaItemFreeTitle != null )
				{
					this.gachaItemFreeTitle.text = "免費";
				}

				break;


			case GachaData.TabType.Ticket:
				isVisibleTicket = true;
				break;
				
				
			case GachaData.TabType.Friend:
				isVisiblePoint = true;

				if( this.gachaItemPointTitle != null )
				{
					this.gachaItemPointTitle.text = "持有轉蛋pt";
				}
				break;
				
			default:
				break;
		}

		// At most one of the three label groups ends up enabled: one for each of the three known
		// currency kinds, and none for any other tab type.
		foreach( UILabel label in this.gachaStoneLabelList )
		{
			label.enabled = isVisibleStone;
		}

		foreach( UILabel label in this.gachaTicketLabelList )
		{
			label.enabled = isVisibleTicket;
		}

		foreach( UILabel label in this.gachaPointLabelList )
		{
			label.enabled = isVisiblePoint;
		}
	}



	//アイテムの総数を返す　アイテム名を代入するよ
    int GetGachaTicketCount(int _ticketId, ref string _ticketName)
	{
		int itemTotal = 0;

		// Gathers every held item of the gacha-ticket type, then keeps only entries whose mstId
		// matches.
		List<ItemData> itemList = UserStatus.GetInstance().GetItemType( ItemData.TYPE.GACHA_TICKET );

		MasterData.AssetMst asset = MasterStatus.GetInstance().GetAssetMst(_ticketId);
		if (asset != null)
		{
			// _ticketName is left unchanged when no asset master entry exists for the ID.
			_ticketName = asset.name;
		}

 		foreach( ItemData data in itemList )
		{
			//骨の名前があってたら足してくよ
			if(data.mstId == _ticketId)
			{
				// Separate stacks of the same ticket are summed. Example: stacks of 3 and 5 give
				// 8.
				itemTotal += data.num;
			}
		}

		return itemTotal;
	}

	
	
	//show button
	public void OnPressButton()
	{
		if ( parentObject != null )
		{
			// The button data is looked up at press time from the stored ID, so it reflects the
			// most recent ChangeText.
			GachaData.GachaButtonData gachaButtonData = gachaData.GetButtonData( buttonID );
			
			parentObject.SendMessage( "OnPressGachaButton", gachaButtonData );
		}
	}
	
	//show rate
	public void OnPressRateButton()
	{
		if ( parentObject != null )
		{
			// The whole gacha data is sent, not a single button's data.
			parentObject.SendMessage( "OnPressGachaRate", gachaData );
		}
	}
	
}
