using UnityEngine;

/// <summary>
/// ガチャ ラインナップ排出率カード用クラス
/// </summary>
public class GachaLineupRateCard : MonoBehaviour
{
	/// <summary>
	/// カードサムネクラス
	/// </summary>
	public CardThumbnail	cardThumbnail;

	/// <summary>
	/// レート表記
	/// </summary>
	public UILabel rateText1;
	/// <summary>
	/// レート表記（ボックスガチャ専用）
	/// </summary>
	public UILabel rateText2;
	/// <summary>
	/// ピックアップマークアイコン
	/// </summary>
	public UISprite iconPickup;
	/// <summary>
	/// レートBG
	/// </summary>
	public UISprite rateBG;

	/// <summary>
	/// ガチャラインナップカードデータクラス
	/// </summary>
	private GachaRateData.CardLineupData cardLineupData;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_index">添え字</param>
	/// <param name="_cardLineupData">Card lineup data.</param>
	/// <param name="_interface">カードサムネのインターフェース</param>
	public void Init(int _index, GachaRateData.CardLineupData _cardLineupData, CardThumbnailInterface _interface) 
	{
		// A null card leaves labels, background and thumbnail as they were.
		this.cardLineupData = _cardLineupData;
		if(this.cardLineupData != null) {
			this.rateText1.text = _cardLineupData.RateString;
			if(_cardLineupData.IsNextRateExist) {
				this.rateText2.text = _cardLineupData.Rate2String;
				this.rateText2.gameObject.SetActive(true);
				// A second rate line for box gachas needs a taller background; SetDragScrollView
				// reads this height for the collider.
				this.rateBG.height = 48;
			}

			this.rateBG.enabled = true;
			this.iconPickup.enabled = _cardLineupData.IsPickupCard;

			//カードサムネの描画
			this.InitCardThumbnail(_index, _cardLineupData.id, _interface);
		}
	}

	/// <summary>
	/// スクロールできるカード部分の設定
	/// </summary>
	/// <param name="_scrollView">Scroll view.</param>
	public void SetDragScrollView(UIScrollView _scrollView)
	{
		//カードのドラッグイベントを割り当て
		if (cardThumbnail != null)
		{
			UIDragScrollView dragScroll = this.cardThumbnail.gameObject.AddComponent<UIDragScrollView>();
			dragScroll.scrollView = _scrollView;
			//特殊Colliderの場合は大きさを調整
			BoxCollider bcollider = cardThumbnail.gameObject.GetComponent<BoxCollider>();
			if(bcollider != null) {
				// The collider is 120 square plus the rate background, so call this after Init,
				// which may raise the height to 48.
				bcollider.size = new Vector3(120, 120 + this.rateBG.height, 1);
			}
		}
	}

	/// <summary>
	/// カードサムネの初期化
	/// </summary>
	/// <param name="_cardMstId">Card Master Id</param>
	private void InitCardThumbnail(int _index, int _cardMstId, CardThumbnailInterface _interface)
	{
		if(this.cardThumbnail != null) {
			CardData card = Singleton<UserStatus>.GetInstance().GetCardPictorial(_cardMstId);
			// Runs even when the pictorial lookup returns null; the name, interface and icon are
			// set only for a found card.
			this.cardThumbnail.Init(_index, card, false, false, CardThumbnail.DeckParameterType.LEVEL);
			if(card != null) {
				this.cardThumbnail.gameObject.name = _index.ToString();
				this.cardThumbnail.SetInterface(_interface, null);
				this.cardThumbnail.SettingIcon(false, _index, false);
			}
		}
	}
}
