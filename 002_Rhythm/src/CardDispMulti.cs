/*
 * Lays out every card of the shown card's combine group in two rows: a fit row scaled to fit the
 * width and a full-size scroll row inside a clipped panel. SetCardData rebuilds both rows when the
 * card changes. It uses a card template for owned cards and a blank template for the rest, and
 * requests each owned card's large image. The view changes fade panels through MenuBase helpers,
 * with m_isDecide set during each fade so the click handlers ignore input. The EventDelegate names
 * the Event* method that clears the flag when the fade ends. Touching a card fades this view out
 * and opens m_cardDetailDisp's single view.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardDispMulti : MenuBase {
	
	public GameObject FitCardListBase;
	public GameObject FitCardList;
	public GameObject FitCardBase;
	public GameObject FitCardBaseBlank;
	public GameObject ScrollCardListBase;
	public GameObject ScrollCardList;
	public GameObject ScrollCardBase;
	public GameObject ScrollCardBaseBlank;
	public GameObject ScrollCardBaseSpace;
	public GameObject ZoomBtn;
	public CardDetailDisp m_cardDetailDisp;
	private CardData m_CardData;
	private int card_num = 0;

	/// <summary>
	/// Clones and image callbacks are kept per row so the next SetCardData can destroy and clear
	/// them.
	/// </summary>
	private List<GameObject> FitCardListObj = new List<GameObject>();
	private List<TextureAssetCallBack> FitCardTexCbList = new List<TextureAssetCallBack>();
	private List<GameObject> ScrollCardListObj = new List<GameObject>();
	private List<TextureAssetCallBack> ScrollCardTexCbList = new List<TextureAssetCallBack>();

	public void SetCardData(CardData _cd)
	{
		// Passing the same card data again keeps the current rows and loads nothing.
		if (m_CardData != _cd) {
			m_CardData = _cd;

			// リスト初期化削除
			foreach (GameObject obj in FitCardListObj) {
				Destroy (obj);
			}
			FitCardListObj.Clear();
			foreach (TextureAssetCallBack cb in FitCardTexCbList) {
				cb.ClearSetTexture ();
			}
			FitCardTexCbList.Clear();
			foreach (GameObject obj in ScrollCardListObj) {
				Destroy (obj);
			}
			ScrollCardListObj.Clear();
			foreach (TextureAssetCallBack cb in ScrollCardTexCbList) {
				cb.ClearSetTexture ();
			}
			ScrollCardTexCbList.Clear();

			int comb_mst_id = m_CardData.GetCombineGroupMstId();
			// A card without a group (id 0 or less), or with no group record, leaves both rows
			// empty.
			if (comb_mst_id > 0) {
				MasterData.CardCombineGroup ccg = MasterStatus.GetInstance().GetCardCombineGroup(comb_mst_id);
				if(ccg != null)
				{
					// カードの枚数取得
                    card_num = ccg.num;
                    // Each slot is 526 wide, and 1136 is the widest row shown unscaled. Example: 3
                    // cards give 1578, so the row scales to 1136/1578 ≈ 0.72 and the zoom button
                    // appears; 2 cards give 1052, so scale is 1 and there is no zoom.
                    float base_size = 526f*card_num;
                    if( base_size > 1136f )
                    {
                        float scaleMag = 1136f/base_size;
                        FitCardList.transform.localScale = new Vector3 (scaleMag, scaleMag, 1.0f);
                        ZoomBtn.SetActive(true);
                    }
                    else
                    {
                        FitCardList.transform.localScale = Vector3.one;
                        ZoomBtn.SetActive(false);
                    }

					int slc_num = 0;
					for(int i=0;i<card_num;i++){
						// Group slots are numbered from 1, hence i+1.
						int card_id = MasterStatus.GetInstance().GetCardCombineGroupCardId(comb_mst_id,i+1);
						if(!UserStatus.GetInstance().IsAlreadyObtainedCard(card_id))
						{
							// Unowned slots become 0, so they get a blank template and no image.
							card_id = 0;
						}
						if(card_id == m_CardData.mstId)
						{
							// Remembers the opened card's slot so the scroll row can start on it.
							slc_num = i;
						}

						// 横フィットカードベース作成
						GameObject fitcard;
						if(card_id != 0){
							fitcard = GameObject.Instantiate(FitCardBase) as GameObject;
						} else {
							fitcard = GameObject.Instantiate(FitCardBaseBlank) as GameObject;
						}
						fitcard.transform.parent = FitCardList.transform;
                        // Centres the row on x = 0. For 3 cards the positions are -526, 0 and 526;
                        // for 2 they are -263 and 263. The product -526*(n-1) is always even, so
                        // the integer division is exact.
                        fitcard.transform.localPosition = new Vector3(-526*(card_num-1)/2+526*i,0,0);
						fitcard.transform.localScale = Vector3.one;
						fitcard.SetActive(true);
						FitCardListObj.Add(fitcard);

						// スクロールカードベース作成
						GameObject scrcard; 
						if(card_id != 0){
							scrcard = GameObject.Instantiate(ScrollCardBase) as GameObject;
						} else {
							scrcard = GameObject.Instantiate(ScrollCardBaseBlank) as GameObject;
						}
						scrcard.transform.parent = ScrollCardList.transform;
                        scrcard.transform.localPosition = new Vector3(-526*(card_num-1)/2+526*i,0,0);
						scrcard.transform.localScale = Vector3.one;
						scrcard.SetActive(true);
						ScrollCardListObj.Add(scrcard);


						if(card_id != 0){
							string fileName = CardData.GetCardImageFileName (CardData.CARD_IMAGE_TYPE.L, card_id);
							UITexture texture = fitcard.GetSafeComponent<UITexture>();
							texture.mainTexture = null;
							Transform ic = texture.transform.FindChild("LoadingIcon");
							if ( ic != null )
							{
								ic.gameObject.SetActive(true);
							}
							texture.enabled = false;
							UITexture texture2 = scrcard.GetSafeComponent<UITexture>();
							texture2.mainTexture = null;
							ic = texture2.transform.FindChild("LoadingIcon");
							if ( ic != null )
							{
								ic.gameObject.SetActive(true);
							}
							texture2.enabled = false;

							// Both rows load the same file, each texture staying disabled behind
							// its loading icon until OnFinishedLoadTex runs.
							TextureAssetCallBack cb = new TextureAssetCallBack(ref texture, fileName, OnFinishedLoadTex);
							FitCardTexCbList.Add(cb);
							cb = new TextureAssetCallBack(ref texture2, fileName, OnFinishedLoadTex);
							ScrollCardTexCbList.Add(cb);
						}
						
					}

					// カードスペース追加
					GameObject scrspace = GameObject.Instantiate(ScrollCardBaseSpace) as GameObject;
					scrspace.transform.parent = ScrollCardList.transform;
                    // Spacers sit half a card (263) plus 64 beyond each outer card, padding the
                    // ends of the scroll row; for 3 cards they sit at ±853.
                    scrspace.transform.localPosition = new Vector3(-526*(card_num-1)/2-263-64,0,0);
					scrspace.transform.localScale = Vector3.one;
					scrspace.SetActive(true);
					ScrollCardListObj.Add(scrspace);

					scrspace = GameObject.Instantiate(ScrollCardBaseSpace) as GameObject;
					scrspace.transform.parent = ScrollCardList.transform;
					scrspace.transform.localPosition = new Vector3(526*(card_num-1)/2+263+64,0,0);
					scrspace.transform.localScale = Vector3.one;
					scrspace.SetActive(true);
					ScrollCardListObj.Add(scrspace);

					// 最初に表示される位置を調整
                    float moveDist = -526*(card_num-1)/2+526*slc_num;
					ScrollCardList.transform.localPosition = new Vector3( -moveDist, 0, 0);
					UIPanel panel = ScrollCardList.GetSafeComponent<UIPanel>();
					panel.clipOffset = new Vector2 ( moveDist, 0);
				}
			}
		}
	}
    private void OnFinishedLoadTex( UITexture tex_ )
    {
        Transform ic = tex_.transform.FindChild("LoadingIcon");	
        if ( ic != null )
        {
            ic.gameObject.SetActive(false);
        }	
        tex_.enabled = true;
    }

	public void OpenView()
	{
		gameObject.SetActive (true);
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);
		OpenFitView ();
	}

	/// <summary>
	/// フィットサイズの横一列表示画面を開く
	/// </summary>
	void OpenFitView()
	{
		// Stays true until the fade-in calls EventOpenFitView.
		m_isDecide = true;
		FitCardListBase.SetActive (true);
		EventDelegate dlgSE = new EventDelegate();
		dlgSE.Set(this,"EventOpenFitView");
		SetFadeIn(gameObject, dlgSE, 0.3f);
		ScrollCardListBase.SetActive (false);
	}
	/// <summary>
	/// EventOpenFitView
	/// 外部から使われます
	/// </summary>
	public void EventOpenFitView()
	{
		m_isDecide = false;
	}
	/// <summary>
	/// ドラッグ可能な横一列のものを表示画面を開く
	/// </summary>
	void OpenScrollView()
	{
		m_isDecide = true;
		EventDelegate dlgSE = new EventDelegate();
		dlgSE.Set(this,"EventOpenScrollView");
		// The fit row fades out while the scroll row fades in; EventOpenScrollView deactivates the
		// fit row only after its fade ends.
		SetFadeOut(FitCardListBase, dlgSE, 0.3f);
		ScrollCardListBase.SetActive (true);
		SetFadeIn(ScrollCardListBase, null, 0.3f);
	}
	/// <summary>
	/// EventOpenScrollView
	/// 外部から使われます
	/// </summary>
	public void EventOpenScrollView()
	{
		m_isDecide = false;
		FitCardListBase.SetActive (false);
	}
	/// <summary>
	/// フィットサイズの横一列表示画面に切り替える
	/// </summary>
	void CloseScrollView()
	{
		m_isDecide = true;
		EventDelegate dlgSE = new EventDelegate();
		dlgSE.Set(this,"EventCloseScrollView");
		// The mirror of OpenScrollView; EventCloseScrollView hides the scroll row after it fades.
		SetFadeOut(ScrollCardListBase, dlgSE, 0.3f);
		FitCardListBase.SetActive (true);
		SetFadeIn(FitCardListBase, null, 0.3f);
	}
	/// <summary>
	/// EventCloseScrollView
	/// 外部から使われます
	/// </summary>
	public void EventCloseScrollView()
	{
		m_isDecide = false;
		ScrollCardListBase.SetActive (false);
	}

	/// <summary>
	/// ズームボタン押下
	/// CardDetailMultiBase.prefabから呼ばれます
	/// </summary>
	public void OnClickZoomBtn()
	{
		// Clicks during a fade are dropped.
		if (m_isDecide)
			return;
		OpenScrollView ();
	}
	/// <summary>
	/// 戻るボタン押下
	/// CardDetailScrollBase.prefabから呼ばれます
	/// </summary>
	public void OnClickReturnBtn()
	{
		if (m_isDecide)
			return;
		CloseScrollView ();
	}
	/// <summary>
	/// カードタッチ
	/// CardDetailMultiBase.prefabから呼ばれます
	/// </summary>
	public void OnClickOtherTouch()
	{
		if (m_isDecide)
			return;
		// The flag is set here directly because no Open* helper is called; EventOpenCardSingleView
		// clears it.
		m_isDecide = true;
		EventDelegate dlgSE = new EventDelegate();
		dlgSE.Set(this,"EventOpenCardSingleView");
		SetFadeOut(gameObject, dlgSE, 0.3f);
	}

	/// <summary>
	/// CardDetailSingleView開く
	/// </summary>
	public void EventOpenCardSingleView()
	{
		m_isDecide = false;
		FitCardListBase.SetActive (false);
		ScrollCardListBase.SetActive (false);
		gameObject.SetActive (false);
		// Both rows and this view are deactivated before the single view opens.
		m_cardDetailDisp.OpenCardSingleView ();
	}
}
