/*
 * Drives one gacha draw button. Initialize picks the background frame and the currency icon from
 * the button type. ChangeText fills the name, cost, draw count and balloon text from a
 * GachaButtonData, and enables a Ticket button only when enough tickets are held. OnPressButton
 * forwards the stored data to the parent object through SendMessage. ChangeText hides the balloon,
 * and Update shows it again after a ten-frame countdown that Initialize arms.
 */
using UnityEngine;

/// <summary>
/// ガチャボタン制御クラス
/// </summary>
public class GachaButton : MonoBehaviour
{
	public enum ButtonType
	{
		None = 0, //ボタン非表示用となっているため 使用禁止
		Jewel, //jewelが消費値
		TollJewel,
		Ticket, //ガチャチケットが消費値
		Friend, //トルテガチャpt
		Max
	}

	//unityで設定します
	public ButtonType buttonType;
	public UIButtonCustom buttonCustom;

	private GameObject parentObject = null;
	private GachaData.GachaButtonData gachaButtonData = null;
	public VariableBalloon balloon = null;
	public UILabel drawCount = null;
	public UISprite bg = null;

	//鍵ボタンアイコン
	public UITexture itemIconTex = null;
	//魔石、トルテポイントアイコン
	public UISprite itemIconSpr = null;
	public UILabel itemName = null;
	public UILabel itemNum = null;

	private bool isInitialized = false;
	private int initializedCounter = 0;	//初期化後、初回描画後にボタン状態を反映させるためのカウンタ。10回くらいあればいいかな

	private bool isballoonDisp = false;

	//-------------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( ButtonType _buttonType, GachaData.GachaButtonData _gachaButtonData, GameObject _parent )
	{
		//押すボタンタイプを変える
		this.buttonType = _buttonType;
		// Re-enabled on every Initialize; ChangeText, called just below, can disable it again for
		// a Ticket button that is short of tickets.
		buttonCustom.isEnabled = true;

		this.isInitialized = false;
		// Arms the countdown in Update. Because isInitialized only becomes true at the end of this
		// method, the balloon's visibility is applied on the tenth Update after this call.
		this.initializedCounter = 10;

		isballoonDisp = false;

		// SetSpriteBG switches on this.buttonType, which was assigned above to the same value as
		// the argument.
		SetSpriteBG( _buttonType, _gachaButtonData.buttonID );

		// Must come before the switch below: LoadIconTexture reads the gachaButtonData field that
		// ChangeText stores.
		ChangeText( _gachaButtonData );

		parentObject = _parent;

		switch ( this.buttonType )
		{
		case ButtonType.Jewel:
		case ButtonType.TollJewel:
		case ButtonType.Friend:
			this.itemIconSpr.enabled = true;
			this.itemIconTex.enabled = false;
			SetSpriteItemIcon( this.buttonType );
			break;

		//他を使う予定はない
		case ButtonType.Ticket:
			//今回はテクスチャ
			this.itemIconSpr.enabled = false;
			this.itemIconTex.enabled = true;
			this.LoadIconTexture();
			break;

		default:
			break;
		}

		this.isInitialized = true;
	}

	/// <summary>
	/// ボタンカスタムのリセット
	/// </summary>
	public void ResetButtonCustom()
	{
		buttonCustom.isEnabled = true;
	}
	//-------------------------------------------------------------------------------

	/// <summary>
	/// 各種書き換え
	/// </summary>
	public void ChangeText( GachaData.GachaButtonData _gachaButtonData )
	{
		// Stored even when null, so a later OnPressButton sends whatever data the last call passed
		// in.
		this.gachaButtonData = _gachaButtonData;
		if (this.gachaButtonData == null) return;

		//所持数
		string itemName = string.Empty;
		// Fills itemName and returns the held count. The name is then passed to
		// GetGachaButtonItemName, which may replace it with the button's own item name.
		int itemCount = gachaButtonData.GetGachaItemCount(ref itemName);

		//アイテム名
		gachaButtonData.GetGachaButtonItemName(ref itemName);
		this.itemName.text = itemName;


		//チケットの場合は所持数でボタンの有効無効を切り替える
		switch (buttonType)
		{
			case ButtonType.Jewel:
			case ButtonType.TollJewel:
			case ButtonType.Friend:
				this.bg.color = Color.white;
				break;
			case ButtonType.Ticket:
				{
					// Example: holding 2 tickets against a cost of 3 disables the button and greys
					// its background; holding 3 or more enables it and keeps it white.
					bool isEnough = (itemCount >= gachaButtonData.cost);
					//ガチャチケット消費数以下の場合 ボタンを無効に
					buttonCustom.isEnabled = isEnough;
					this.bg.color = (isEnough == true) ? Color.white : Color.gray;
				}
				break;
			default:
				this.bg.color = Color.white;
				break;
		}

		//フレンド無料ガチャ
		if (gachaButtonData.IsFriendFreeGacha())
		{
			this.drawCount.text = "每日１次免費";
			this.itemNum.text = "免費";
			this.itemNum.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		}
		else
		{
			this.drawCount.text = gachaButtonData.drawCounts.ToString() + "次";
			this.itemNum.text = gachaButtonData.cost.ToString();

			// A cost below costDefault (say 250 against 300) is tinted yellow; an equal or higher
			// cost stays white.
			if( gachaButtonData.cost < gachaButtonData.costDefault )
			{
				this.itemNum.color = new Color( 1.0f, 0.925f, 0.1f, 1.0f );
			}
			else
			{
				this.itemNum.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
			}
		}

		if( this.balloon != null )
		{
			// Always hidden here. Only the isballoonDisp flag is recorded, and Update applies it
			// once the countdown reaches zero.
			this.balloon.gameObject.SetActive( false );
			if( string.IsNullOrEmpty( gachaButtonData.balloonMessage ) == false )
			{
				this.balloon.m_label.text = gachaButtonData.balloonMessage;
				this.isballoonDisp = true;
			}
			else
			{
				this.balloon.m_label.text = string.Empty;
				this.isballoonDisp = false;
			}
		}
	}

	//ガチャボタンの背景
	private void SetSpriteBG( ButtonType _buttonType, int _buttonID )
	{
		switch ( this.buttonType )
		{
		case ButtonType.Jewel:
		case ButtonType.TollJewel:
		case ButtonType.Ticket:
			bg.spriteName = "gacha_top_btn_rare_m";
			break;

		case ButtonType.Friend:
			// Button ID 3 gets the large friend frame; every other ID gets the medium one.
			if (_buttonID == 3)
			{
				bg.spriteName = "gacha_top_btn_frie_l";

			}
			else
			{
				bg.spriteName = "gacha_top_btn_frie_m";
			}
			break;

		default:
			break;
		}
	}

	//アイコン
	private void SetSpriteItemIcon( ButtonType _buttonType )
	{
		switch ( this.buttonType )
		{
			case ButtonType.Jewel:
			case ButtonType.TollJewel:
				this.itemIconSpr.spriteName = "gacha_top_txt_jewel";
				break;

			case ButtonType.Friend:
				this.itemIconSpr.spriteName = "gacha_top_txt_gachapt";
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// テクスチャの読み込み
	/// </summary>
	private void LoadIconTexture()
	{
		itemIconTex.mainTexture = null;

		// An AssetMstID of 0 or less leaves the icon texture cleared to null. Otherwise a texture
		// named from the ID is requested into itemIconTex.
		if( this.gachaButtonData.AssetMstID > 0 )
		{
			new TextureAssetCallBack( ref this.itemIconTex, "item_i_" + this.gachaButtonData.AssetMstID, null );
		}		
	}

	/// <summary>
	/// ボタン押したよ
	/// </summary>
	public void OnPressButton()
	{
		if ( parentObject != null )
		{
			// The parent receives the data captured by the most recent ChangeText, not data looked
			// up at press time.
			parentObject.SendMessage( "OnPressButton", this.gachaButtonData );
		}
	}

	public void Update()
	{
		//初期化後、規定回数の更新を待ってから吹き出しの表示を反映する
		if (isInitialized == true && initializedCounter > 0)
		{
			initializedCounter--;
			// Fires once per arm. Clearing isInitialized stops the block from running again until
			// the next Initialize.
			if (initializedCounter == 0 )
			{
				isInitialized = false;
				if( this.balloon != null )
				{
					this.balloon.gameObject.SetActive( this.isballoonDisp );
				}
			}
		}

	}

}
