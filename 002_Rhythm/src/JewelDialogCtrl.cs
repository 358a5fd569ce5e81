/*
 * Runs a jewel shop dialog. Setting caches child references once, clones a hidden template frame
 * for each shop item, fills in its labels and plays an opening scale tween. The buy, cancel and
 * resume handlers accept only the first press while result is NONE: each disables every buy
 * button, attaches close callbacks to the tween and plays it in reverse. When the reverse
 * finishes, OnFinishedScale destroys the frames and hides the dialog, and then the shop dialog's
 * OnFinishedJewel runs, where result and listIdx can be read. Setting must run before any handler,
 * because they use the tween and button list it builds.
 */
using System.Collections.Generic;
using UnityEngine;

public class JewelDialogCtrl : MonoBehaviour
{
	//------------------------- Private変数 -------------------------
	private ShopDialogCtrl m_shopDialogCtrl = null;		//ショップダイアログ
	private MenuCommonDisp m_menuCommonDisp = null;		//メニューコモンコンポーネント.

	private TweenScale      m_scale			= null;			//スケールTween
	private AgeCheckDialog2Ctrl m_ageCheckDialog = null;

	//リストの親
	private Transform		m_listParent	= null;

	//枠のベース(複製用)
	private GameObject		m_baseFrame		= null;

	//枠のリスト
	private List<GameObject> m_frameList	= null;

	//ジュエルラベル
	private UILabel m_haveJewelLabel		= null;

	//圧した結果
	public RESULT			result			= RESULT.NONE;
	/// <summary>
	/// Index of the bought item in the list given to Setting. It is only assigned by OnClickBuy.
	/// </summary>
	public int				listIdx			= 0;
	
	//ジュエルを買ったよフラグ
	private bool m_isBuy					= false;

	private List<UIButtonCustom>	m_buyButtonList	= null;

	//------------------------- Publicメソッド -------------------------

	/// <summary>
	/// セッティング
	/// </summary>
	public void Setting(ShopDialogCtrl shopDialogCtrl_, List<ShopItemData> list_)
	{
		// The null checks make the lookups run only on the first call, so reopening reuses the
		// cached references.
		if(m_shopDialogCtrl == null){
			m_shopDialogCtrl = shopDialogCtrl_;
		}

		if(m_menuCommonDisp == null){
			m_menuCommonDisp = gameObject.transform.parent.parent.GetSafeComponent<MenuCommonDisp>();
		}

		if(m_scale == null){
			m_scale = gameObject.transform.GetSafeComponent<TweenScale>();
		}

		if(m_listParent == null){
			// The template frame is cloned for each item, and each clone becomes a sibling of it
			// under the same panel.
			m_listParent = transform.SafeFind("ItemList/ScrollViewPanel");
			m_baseFrame = m_listParent.SafeFind("ItemFrameBase").gameObject;
		}

		if(m_haveJewelLabel == null){
			m_haveJewelLabel = transform.SafeFind("HaveJewelBase/NumLabel").GetSafeComponent<UILabel>();
		}

		//ジュエル購入フラグをfalseに
		m_isBuy = false;

		//所持ジュエルの値を更新.

		if(UserStatus.GetInstance().playerState != null){
			// If playerState is missing, the label shows "none" and a warning is logged instead of
			// throwing.
			m_haveJewelLabel.text = UserStatus.GetInstance().playerState.jewel.ToString();
		}
		else{
			m_haveJewelLabel.text = "none";
			Debug.LogWarning("UserStatus : playerState = null");
		}

		//枠の生成.
		m_frameList = new List<GameObject>();
		m_buyButtonList = new List<UIButtonCustom>();

		for(int i = 0; i < list_.Count; ++ i){
			// Items are laid out in list order. A new frame list is built on every call, and the
			// frames from the previous opening are destroyed when it closes.
			GameObject frame = (GameObject)GameObject.Instantiate(m_baseFrame);

			//親子関係を構築.
			frame.transform.parent = m_listParent;
			frame.transform.localScale = Vector3.one;

			//位置を設定
			frame.transform.localPosition = new Vector3(0,140 - (i * 120), 0);

			//オブジェクト名をインデックスに変更.
			frame.transform.name = i.ToString();

			//リストに登録.
			m_frameList.Add(frame);
			//---------------------
			ShopItemData itemData = list_[i];

			string assetInfoStr = string.Empty;

			//画像の読み込み.
			UITexture texture = frame.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
			
			// A non-empty assetName takes precedence as the icon source. Otherwise the asset's
			// fileIconS is used.
			if(itemData.assetName != null && itemData.assetName != string.Empty){
				TextureAssetCallBack tac = new TextureAssetCallBack(ref texture,itemData.assetName,OnFinishedLoadTex);
			}
			else{
				TextureAssetCallBack tac = new TextureAssetCallBack(ref texture,itemData.asset.fileIconS,OnFinishedLoadTex);
			}


			string assetInfoString = DORVELIOCmnLib.GetInstance().GetNameFromLocalMaster(itemData.asset.AssetType,
			                                                          itemData.asset.assetId,false);

			// The shown count adds the append amount to the base count, for example 100 + 20 shows
			// "120".
			frame.transform.SafeFind("NumBase/NumLabel").GetSafeComponent<UILabel>().text
					= (itemData.asset.assetNum + itemData.assetAppendNum).ToString();

			assetInfoStr = itemData.name;

			//アセットの個数+名前的なものをラベルに収める.
			frame.transform.SafeFind("TitleBase/Label").GetSafeComponent<UILabel>().text = assetInfoStr;

			//値段を設定
			frame.transform.SafeFind("PriceBase/PriceLabel").GetSafeComponent<UILabel>().text = string.Format("{0:#,0}", itemData.price);

			//セール時間が設定されていたら
			if(itemData.saleTime != null){
				Transform saleBase = frame.transform.SafeFind("SaleBase");

				saleBase.gameObject.SetActive(true);

				saleBase.SafeFind("TimeLabel").GetSafeComponent<UILabel>().text = itemData.saleTime + "為止";

				//値段の色を.
				frame.transform.SafeFind("PriceBase/PriceLabel").GetSafeComponent<UILabel>().color = YmCmnLib.GetInstance().Color(0xff, 0xec, 0x1a, 0xff);
			}

			Transform buyBase = frame.transform.SafeFind("BuyBtn");

			// A remaining-purchase count is shown only for positive num, so 0 hides it.
			if(itemData.num > 0){
				Transform buyNumBase = buyBase.SafeFind("NumBase");
				
				buyNumBase.SafeFind("NumLabel").GetSafeComponent<UILabel>().text = "還剩"+ itemData.num + "次";
				
				buyNumBase.gameObject.SetActive(true);

				//値段の色を.
				frame.transform.SafeFind("PriceBase/PriceLabel").GetSafeComponent<UILabel>().color = YmCmnLib.GetInstance().Color(0xff, 0xec, 0x1a, 0xff);
			}

			m_buyButtonList.Add(buyBase.GetSafeComponent<UIButtonCustom>());

			frame.SetActive(true);
		}

		//ダイアログ表示
		gameObject.transform.gameObject.SetActive(true);

		m_shopDialogCtrl.CreateBannerList();

		//圧された結果をNONEに
		result = RESULT.NONE;

		//---開き演出再生---
		m_scale.onFinished.Clear();

		m_scale.PlayForward();
	}

	void OnFinishedLoadTex(UITexture tex_)
	{
		// Called when an icon texture has loaded, and hides that texture's loading indicator.
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
	}

	/// <summary>
	/// 閉じるコールバックを収める
	/// </summary>
	void SetCloseCallback()
	{
		// Set replaces any earlier handlers and Add appends, so OnFinishedScale always runs before
		// OnFinishedJewel, and repeated closings do not stack duplicates.
		EventDelegate.Set(m_scale.onFinished, OnFinishedScale);

		EventDelegate.Add(m_scale.onFinished, m_shopDialogCtrl.OnFinishedJewel);
	}

	//-----------------------------------------------pivate methods-----------------------------------------------
	//ダイアログの破棄
	private void dlgTerm()
	{
		foreach(GameObject obj in m_frameList){
			// Destroy removes the cloned frames, and the list is then emptied so it holds no
			// destroyed objects.
			Destroy(obj);
		}
		m_frameList.Clear();
	}

	//-----------------------------------------------public コールバック-----------------------------------------------
	/// <summary>
	/// 閉じるボタン処理終了した時に呼ばれる.
	/// </summary>
	public void OnFinishedScale()
	{
		// Runs when the reverse (closing) tween finishes. It tears down the rows before the dialog
		// is deactivated.
		dlgTerm();

		//アニメーション無効に.
		m_scale.enabled = false;

		//自身のゲームオブジェクト無効化.
		gameObject.transform.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// ボタンを圧した時に呼ばれる.
	/// </summary>
	public void OnClickBuy()
	{
		//結果がnoneじゃなかったらリターン
		if(result != RESULT.NONE) return;

		//結果を更新
		result = RESULT.BUY;

		//圧されたボタンからインデックスを取得
		listIdx = int.Parse(UITweener.current.gameObject.transform.parent.parent.name);

		m_isBuy = true;

		// Disabling every buy button blocks further presses while the closing tween plays.
		foreach(UIButtonCustom button in m_buyButtonList){
			button.enabled = false;
		}
		
		//---閉じ演出再生---
		SetCloseCallback();

		m_scale.PlayReverse();
	}

	/// <summary>
	/// キャンセルボタンコールバック
	/// </summary>
	public void OnClickBtnCancel()
	{
		// Same single-press guard as OnClickBuy, but result becomes CANCEL and listIdx is left
		// unchanged.
		if(result != RESULT.NONE) return;

		result = RESULT.CANCEL;

		foreach(UIButtonCustom button in m_buyButtonList){
			button.enabled = false;
		}

		//---閉じ演出再生---
		SetCloseCallback();
		
		m_scale.PlayReverse();
	}

	/// <summary>
	/// 閉じる.
	/// </summary>
	public void ResumeClose(){
		
		//結果がnoneじゃなかったらリターン
		if(result != RESULT.NONE) return;
		
		//結果を更新
		result = RESULT.RESUME;

		// Closes the dialog from code with result RESUME and clears the purchase flag.
		m_isBuy = false;

		foreach(UIButtonCustom button in m_buyButtonList){
			button.enabled = false;
		}

		//---閉じ演出再生---
		SetCloseCallback();

		m_scale.PlayReverse();
	}

	public void OnClickWarning()
	{

	}

	public void OnClickAgreement()
	{
		string assetCurrentVersionURL = "http://xxx.xxx.xxx.xxx/sp/transaction/";
		m_menuCommonDisp.WebView.OpenURL(assetCurrentVersionURL,true,false);
	}

	//------------------------- Publicクラス -------------------------
	public class ShopItemData
	{
		public string name;
		public AssetData.Asset asset;
		public int assetAppendNum	= 0;
		public AssetData.Asset bonusAsset;
		public string assetName;
		/// <summary>
		/// Price in the shop's currency, formatted with separators by Setting.
		/// </summary>
		public int price			= 0;
		/// <summary>
		/// When non-null, Setting shows the sale block with this text.
		/// </summary>
		public string saleTime		= null;
		/// <summary>
		/// Purchase count shown by Setting when it is positive.
		/// </summary>
		public int num				= 0;

		//コンストラクタ
		public ShopItemData(){}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="name_">項目名</param>
		/// <param name="asset_">アセット</param>
		/// <param name="assetAppendNum_">アセットに加算するか</param>
		/// <param name="bonusAsset_">ボーナスアセット</param>
		/// <param name="price_">値段</param>
		/// <param name="saleTime_">セール終わり時間</param>
		/// <param name="num_">購入可能数</param>
		public ShopItemData(string name_,
							string assetName_,
		            		AssetData.Asset asset_, 
		            		int assetAppendNum_, 
		            		AssetData.Asset bonusAsset_,
		            		int price_,
		            		string saleTime_,
            				int num_){

			name			= name_;
			assetName		= assetName_;
			asset 			= asset_;
            assetAppendNum 	= assetAppendNum_;
            bonusAsset      = bonusAsset_;
            price 			= price_;
			saleTime		= saleTime_;
			num				= num_;
        }
    }

    //------------------------- Public列挙 -------------------------
	public enum RESULT
	{
		/// <summary>
		/// NONE marks an open dialog that is still awaiting a choice. Any other value makes the
		/// handlers ignore further presses until Setting resets it.
		/// </summary>
		NONE		= 0,
		BUY			= 1,
		CANCEL		= 2,
		RESUME		= 3,
	}
}
