/*
 * Runs the gacha top screen: gachas are grouped into tabs, and the current tab's gachas appear as
 * thumbnail banners scrolled by a UIScrollBar from 0 to 1. Each banner sits at kIndex *
 * fBetweenSize. Update turns small drags into a flick to the next banner, a tween back into place,
 * or a snap to the nearest banner, while the TweenParam drives the bar during a move.
 * OnValueChangeScrollBar turns the bar value into a page index and updates the pager and the
 * labels. Init and OnChangeTab delete the banners, regroup the user's gacha list by tab, rebuild
 * the banners, and start a two-frame countdown before scroll handling resumes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaMainTopBaseV2 : GachaBase, GachaThumbnailInterfaceV2
{
	/// <summary>
	/// Per-frame change in bar value that counts as a flick; a change between
	/// DECK_DONOT_MOVE_TERMS_VALUE and this value only tweens back to the current banner.
	/// </summary>
	private const float DECK_FLICK_MOVE_TERMS_VALUE = 0.004f;
	private const float DECK_DONOT_MOVE_TERMS_VALUE = 0.002f;

	private enum LABEL_LIST_ID
	{
		PAGE_INFO_LEFT_TEXT,
		PAGE_INFO_RIGHT_TEXT,
		MAX
	}

	public GachaMainController controller;
	public GameObject GachaThumbnailPrefab;
	public GameObject PagerFramePrefab;
	public UIScrollBar ScrollBar;
	public Transform PagePositionParent;
	public UITable listTable;
	public UIWidget SubContainer;
	public Transform BannerListFrame;

	public int debugId;
	
	private int kIndex;
	private int nextIndex;
	/// <summary>
	/// Bar distance between neighbouring banners, 1/(count-1); with 4 banners it is 0.333, so index
	/// 2 sits at 0.667.
	/// </summary>
	private float fBetweenSize = 0.33f;
	private bool bFlickMove;
	private float preValueX;
	private int kThumbnailLength;
	
	/// <summary>
	/// Position within the user's whole gacha list of the gacha carried over by playGachaId; it is
	/// written here and not read in this class.
	/// </summary>
	private int mSaveIndex = -1;
	
	private UISprite[] mPagePositionList;
	
	private TweenParam mScrollTween;
	private PagerFrame mPagerFrame = null;
	private List<GameObject> mThumbnailFrameList = null;
	public UILabel[] LabelList = new UILabel[(int)LABEL_LIST_ID.MAX];
	private bool bIsFirstTween;

	private bool bFirstLoadComplete;
	private bool bReset;
	private int nReset;

	public ScrollViewSkip scrollViewSkip;
	public GachaTabRoot gachaTabRoot;
	private GachaData.TabType currentGachaTabType;
	private GachaData.GachaTabInfoData[] gachaTabInfoDataArray;
	
	void Awake ()
	{
		mScrollTween = this.transform.GetSafeComponent<TweenParam>();
		ScrollBar.value = 0f;
		preValueX = ScrollBar.value;
		
		currentGachaTabType = GachaData.TabType.Default;
		gachaTabInfoDataArray = new GachaData.GachaTabInfoData[(int)GachaData.TabType.MAX];
		for(int i=0; i<(int)GachaData.TabType.MAX; ++i) {
			gachaTabInfoDataArray[i] = new GachaData.GachaTabInfoData();
		}
	}

	void Start ()
	{
	}
	
	void OnEnable()
	{
	}

	void OnDestroy ()
	{
		DeleteGachaBannerList();
	}

	public void OnFinishedShopDialog()
	{
		gachaTabRoot.ResetItemInfo();
	}

	/// <summary>
	/// MakeGachaDataList reads playGachaId to pick the tab and index, so the ids are cleared only
	/// after it has run.
	/// </summary>
	public void Init()
	{
		DeleteGachaBannerList();
		MakeGachaDataList(currentGachaTabType, true);
		controller.gachaMainClass.playGachaId = 0;
		controller.gachaMainClass.playGachaButtonID = 0;
		controller.gachaMainClass.playStepCharaSelectID = 0;

		// With no gacha in the chosen tab, the whole top view is hidden instead of building an
		// empty carousel.
		if(IsExistBanner()) {
			MakeGachaBannerList(currentGachaTabType);
		}
		else {
			gameObject.SetActive(false);
		}
	}

	void Update()
	{
		// During the countdown all scroll handling is skipped; after two frames the tab is
		// re-selected and the table repositioned.
		if(bReset && bFirstLoadComplete) {
			if(--nReset <= 0) {
				if(currentGachaTabType < GachaData.TabType.MAX) {
					gachaTabRoot.ChangeTab(currentGachaTabType, true);
				}
				listTable.repositionNow = true;
				bReset = false;
				nReset = 0;
			}
			return;
		}
		if(IsExistBanner() && bFirstLoadComplete) {
			// Positive when the bar moved toward 0 since the last frame, which is a drag toward
			// the left banner.
			float fBarDifference = preValueX - ScrollBar.value;
			// While a tween runs, it writes the bar value itself, so drag checks are suspended.
			if(mScrollTween.enabled) {
				ScrollBar.value = mScrollTween.value.x;
			} else {
				bIsFirstTween = false;
				// bFlickMove blocks further triggers until OnValueChangeScrollBar or
				// OnFinishedScrollTween clears it.
				if(!bFlickMove) {
					if (fBarDifference > DECK_FLICK_MOVE_TERMS_VALUE) {
						bFlickMove = true;
						PressArrowLeft();
					}
					else if(fBarDifference < -DECK_FLICK_MOVE_TERMS_VALUE) {
						bFlickMove = true;
						PressArrowRight();
					}
					else if(Mathf.Abs(fBarDifference) > DECK_DONOT_MOVE_TERMS_VALUE) {
						bFlickMove = true;
						mScrollTween.ResetToBeginning();
						mScrollTween.from = new Vector3 (ScrollBar.value, 0f, 0f);
						mScrollTween.to = new Vector3 (kIndex * fBetweenSize, 0f, 0f);
						mScrollTween.PlayForward();
					}
					else{
						//たまにこれをやらないと滑らずにカードがずれている。
						if(Mathf.Abs((kIndex * fBetweenSize) - ScrollBar.value) > (DECK_DONOT_MOVE_TERMS_VALUE/4))
						{
							ScrollBar.value = kIndex * fBetweenSize;
						}
					}
				}
			}
			// The next frame's difference is measured from this value.
			preValueX = ScrollBar.value;
		}
	}
	
	public void OnValueChangeScrollBar ()
	{
		// Ignored with one banner or none, before loading, or during the reset countdown.
		if(kThumbnailLength <= 1 || !bFirstLoadComplete || bReset) {
			return;
		}
		int kOldIndex = kIndex;
		float halfBetween = fBetweenSize / 2f;
		// Rounds to the nearest banner: with 4 banners (0.333 apart), a value of 0.45 gives
		// (0.45+0.167)/0.333 = 1.85, so index 1; 0.5 gives exactly 2.
		kIndex = (int)Mathf.Clamp((ScrollBar.value + halfBetween) / fBetweenSize, 0, kThumbnailLength - 1);
		bFlickMove = false;
		if (kOldIndex != kIndex) {
			mPagerFrame.change(kIndex);
			if(kIndex > 0) {
				// The left label shows the previous banner's 1-based number and the right one the
				// next: at index 1 of 4 they read "1/4" and "3/4", and each is blank at its end.
				LabelList[(int)LABEL_LIST_ID.PAGE_INFO_LEFT_TEXT].text = string.Format("{0}/{1}", kIndex, kThumbnailLength);
			}
			else {
				LabelList[(int)LABEL_LIST_ID.PAGE_INFO_LEFT_TEXT].text = string.Empty;
			}
			if(kIndex + 1 < kThumbnailLength) {
				LabelList[(int)LABEL_LIST_ID.PAGE_INFO_RIGHT_TEXT].text = string.Format("{0}/{1}", kIndex + 2, kThumbnailLength);
			}
			else {
				LabelList[(int)LABEL_LIST_ID.PAGE_INFO_RIGHT_TEXT].text = string.Empty;
			}
			listTable.repositionNow = true;
			// Tells the tab root only about indexes that exist in the current tab's list.
			if(currentGachaTabType < GachaData.TabType.MAX 
				&& kIndex < gachaTabInfoDataArray[(int)currentGachaTabType].gachaList.Count) {
				gachaTabRoot.ChangeIndex(currentGachaTabType, kIndex);
			}
		}
	}
	
	/// <summary>
	/// Places the bar exactly on nextIndex's slot and resynchronises preValueX, so the jump does
	/// not count as a drag in Update.
	/// </summary>
	public void OnFinishedScrollTween ()
	{
		ScrollBar.value = nextIndex * fBetweenSize;
		preValueX = ScrollBar.value;
		bFlickMove = false;
	}
	
	public void PressArrowLeft ()
	{
		Debug.Log("PressOpenDeckChangeLeft");
		// Clamped to the first banner; when the index does not change, no tween starts.
		nextIndex = Mathf.Clamp(kIndex - 1, 0, kThumbnailLength - 1);
		if (kIndex != nextIndex) {
			mScrollTween.ResetToBeginning();
			mScrollTween.from = new Vector3 (ScrollBar.value, 0f, 0f);
			mScrollTween.to = new Vector3 (nextIndex * fBetweenSize, 0f, 0f);
			mScrollTween.PlayForward();
		}
	}
	
	public void PressArrowRight ()
	{
		Debug.Log("PressOpenDeckChangeRight");
		nextIndex = Mathf.Clamp(kIndex + 1, 0, kThumbnailLength - 1);
		if (kIndex != nextIndex) {
			mScrollTween.ResetToBeginning();
			mScrollTween.from = new Vector3 (ScrollBar.value, 0f, 0f);
			mScrollTween.to = new Vector3 (nextIndex * fBetweenSize, 0f, 0f);
			mScrollTween.PlayForward();
		}
	}


	public void OnPressGachaThumbnailLinenap(int _index){
		Debug.Log ("OnPressGachaThumbnailLinenap: " + _index);

		// モード遷移
		controller.Mode = GachaMainController.MODE.DETAIL_LIST;
	}

	public void OnPressGachaThumbnailDetail(int _index){
		Debug.Log ("OnPressGachaThumbnailDetail: " + _index);

		mGachaData = gachaTabInfoDataArray[(int)currentGachaTabType].gachaList[_index];
		// A box gacha with nothing left shows a warning dialog and stays on this screen.
		if(mGachaData.GachaKind == GachaData.Kind.Box && mGachaData.boxInfoData.remainNow == 0) {
			mGachaData = null;
			// ガチャ無いと遷移できないので、ポップアップだけ出しておく
			controller.gachaMainClass.DispWarningDialog( "演員不足", "\n轉蛋内沒有演員了 \n請重置" );
			return;
		}

		controller.gachaMainClass.playGachaId = mGachaData.gachaID;

		List<MasterData.GachaCommercial> _commercialList = Singleton<MasterStatus>.GetInstance().GetGachaCommercial(mGachaData.gachaID);
		// The mode changes only when the gacha has commercial entries; otherwise the selection is
		// cleared.
		if (_commercialList != null && _commercialList.Count > 0) {
			// モード遷移
			controller.Mode = GachaMainController.MODE.LINENAP;
		}
		else {
			mGachaData = null;
			controller.gachaMainClass.playGachaId = 0;
		}
	}

	public void OnPressGachaThumbnailStepupInfoWeb(string _url){
		Debug.Log ("OnPressGachaThumbnailStepupInfoWeb: " + _url);
		controller.OpenEventNotification(_url, null);
	}

	public void OnPressGachaThumbnailBoxCheck(int _index){
		Debug.Log ("OnPressGachaThumbnailBoxCheck: " + _index);

		mGachaData = gachaTabInfoDataArray[(int)currentGachaTabType].gachaList[_index];
		controller.gachaMainClass.playGachaId = mGachaData.gachaID;

		// モード遷移
		controller.Mode = GachaMainController.MODE.BOX_LINENAP;
	}

	public void OnPressGachaThumbnailBoxReset(int _index){
		Debug.Log ("OnPressGachaThumbnailBoxReset: " + _index);

		mGachaData = gachaTabInfoDataArray[(int)currentGachaTabType].gachaList[_index];
		if(mGachaData != null) {
			controller.gachaMainClass.playGachaId = mGachaData.gachaID;
			controller.gachaMainClass.OnPressBoxGachaReset(mGachaData);
		}

	}

	/// <summary>
	/// True only for a valid current tab whose list exists and has at least one gacha.
	/// </summary>
	private bool IsExistBanner()
	{
		bool isExist = false;
		if(currentGachaTabType < GachaData.TabType.MAX) {
			if(gachaTabInfoDataArray == null) {
				return isExist;
			}
			if(gachaTabInfoDataArray[(int)currentGachaTabType].gachaList == null) {
				return isExist;
			}
			isExist = gachaTabInfoDataArray[(int)currentGachaTabType].gachaList.Count > 0;
		}
		return isExist;
	}

	// 排出率一覧を開く
	public void OnPressGachaRate(GachaData _gachaData) {
		controller.gachaMainClass.OnPressGachaRateButton(_gachaData);
	}

	void OnPressGachaButton(GachaData.GachaButtonData _gachaButtonData)
	{
		// Looks the gacha up by id in the user's list and does nothing if it is not found.
		GachaData gachaData = (GachaData)Singleton<UserStatus>.GetInstance().gachaDataList.Find( item => item.gachaID == _gachaButtonData.gachaID );
		if (gachaData != null)
		{
			controller.gachaMainClass.OnPressGachaSelect( gachaData, _gachaButtonData );
		}
	}

	void OnChangeTab(GachaData.TabType _tabType)
	{
		// The carousel position is kept when the same tab is chosen again, and resets to the first
		// banner on a real tab change.
		if(_tabType != currentGachaTabType) {
			kIndex = 0;
			nextIndex = 0;
		}

		DeleteGachaBannerList();
		MakeGachaDataList(_tabType, false);
		MakeGachaBannerList(currentGachaTabType);	
	}

	/// <summary>
	/// Acts only after a banner list has been built; it then puts the bar back at 0 and starts the
	/// two-frame reset countdown.
	/// </summary>
	private void DeleteGachaBannerList()
	{
		if(mThumbnailFrameList != null) {
			while(mThumbnailFrameList.Count > 0) {
				GameObject obj = mThumbnailFrameList[0];
				Destroy(obj.gameObject);
				mThumbnailFrameList.RemoveAt(0);
			}

			ScrollBar.value = 0f;
			preValueX = ScrollBar.value;
			bFlickMove = false;

			bFirstLoadComplete = false;

			bReset = true;
			nReset = 2;
		}
	}
	
	private void MakeGachaDataList(GachaData.TabType _tabType, bool _resetTabButton)
	{
		// Here the temp entries count the gachas added to each tab so far, kept in their index
		// fields.
		GachaData.GachaTabInfoData[] tempTabInfoDataArray = new GachaData.GachaTabInfoData[(int)GachaData.TabType.MAX];
		for(int i=0; i<(int)GachaData.TabType.MAX; ++i) {
			gachaTabInfoDataArray[i].Init((GachaData.TabType)i);
			tempTabInfoDataArray[i] = new GachaData.GachaTabInfoData();
			tempTabInfoDataArray[i].Init((GachaData.TabType)i);
		}
		
		mSaveIndex = 0;
		int _gachaMax = Singleton<UserStatus>.GetInstance().gachaDataList.Count;
		currentGachaTabType = _tabType;

		for(int i=0; i<_gachaMax; ++i) {
			GachaData gachaData = Singleton<UserStatus>.GetInstance().gachaDataList[i];
			if(gachaData.GachaTabType < GachaData.TabType.MAX) {
				int sortIndex = (int)gachaData.GachaTabType;
				gachaTabInfoDataArray[sortIndex].gachaList.Add(gachaData);
				// 引き継ぐガチャIDから遷移した場合
				if(controller.gachaMainClass.playGachaId > 0 && gachaData.gachaID == controller.gachaMainClass.playGachaId) {
					mSaveIndex = i;
					currentGachaTabType = gachaData.GachaTabType;
					gachaTabInfoDataArray[sortIndex].gachaID = gachaData.gachaID;
					// The count taken before this gacha is added is its 0-based position; if it is
					// the third in its tab, kIndex becomes 2.
					nextIndex = tempTabInfoDataArray[sortIndex].index;
					kIndex = nextIndex;
					gachaTabInfoDataArray[sortIndex].index = nextIndex;
				}
				else if(gachaTabInfoDataArray[sortIndex].gachaID == 0) {
					gachaTabInfoDataArray[sortIndex].gachaID = gachaData.gachaID;
					gachaTabInfoDataArray[sortIndex].index = 0;
				}
				tempTabInfoDataArray[sortIndex].index++;
			}
		}

		// ガチャ指定無しの場合、対象がいないタブを記憶していたらデフォルトタブに変更
		if(controller.gachaMainClass.playGachaId == 0 && tempTabInfoDataArray[(int)_tabType].index == 0) {
			for(int i=0; i<(int)GachaData.TabType.MAX; ++i) {
				if(tempTabInfoDataArray[i].index > 0) {
					currentGachaTabType = (GachaData.TabType)i;
					break;
				}
			}
		}
		gachaTabRoot.Initialize(Singleton<UserStatus>.GetInstance().gachaDataList, this.gameObject, currentGachaTabType, _resetTabButton,
		        gachaTabInfoDataArray[(int)currentGachaTabType].index);
	}

	private void MakeGachaBannerList(GachaData.TabType _tabType)
	{
		// The banner count drives fBetweenSize, the pager, the labels and the index clamps in the
		// arrow and scroll handlers.
		kThumbnailLength = gachaTabInfoDataArray[(int)_tabType].gachaList.Count;
		BannerListFrame.gameObject.SetActive(true);
		mThumbnailFrameList = new List<GameObject>();
		for(int i=0; i<kThumbnailLength; ++i) {
			GameObject thumbnailFrame = (GameObject)Instantiate(GachaThumbnailPrefab);
			// Names are zero-padded 1-based numbers ("01", "02"), so sorting by name keeps list
			// order.
			thumbnailFrame.name = string.Format("{0:D2}", i + 1);
			GachaThumbnailV2 gachaThumbnail = thumbnailFrame.GetComponent<GachaThumbnailV2>();
			gachaThumbnail.Init(gachaTabInfoDataArray[(int)_tabType].gachaList[i]);
			gachaThumbnail.Setting(this, i);
			gachaThumbnail.DispDetailButton(_tabType != GachaData.TabType.Friend);
			thumbnailFrame.transform.parent = BannerListFrame.transform;
			// Every banner starts at the same local position, and listTable then lays them out.
			thumbnailFrame.transform.localPosition = new Vector3(310f, -213f, 0f);
			thumbnailFrame.transform.localScale = new Vector3(1f, 1f, 1f);
			thumbnailFrame.SetActive(true);
			mThumbnailFrameList.Add(thumbnailFrame);
		}
		// A single banner gets a spacing of 1 so the divisor is never zero.
		fBetweenSize = ((kThumbnailLength - 1) > 0) ? (1f / (kThumbnailLength - 1)) : 1f;
		listTable.repositionNow = true;

		if(scrollViewSkip != null) {
			// Arrows are forced off when there are fewer than two banners.
			scrollViewSkip.ForceArrowDispOff = (kThumbnailLength < 2) ? true : false;
		}

		// PagerFrame設定
		if(mPagerFrame != null) {
			mPagerFrame.Delete();
		}
		// The pager is set up from the component on PagerFramePrefab itself.
		mPagerFrame = PagerFramePrefab.GetComponent<PagerFrame>();
		mPagerFrame.Init(PagePositionParent, kThumbnailLength);
		mPagerFrame.change(kIndex);
		if(kIndex > 0) {
			LabelList[(int)LABEL_LIST_ID.PAGE_INFO_LEFT_TEXT].text = string.Format("{0}/{1}", kIndex, kThumbnailLength);
		}
		else {
			LabelList[(int)LABEL_LIST_ID.PAGE_INFO_LEFT_TEXT].text = string.Empty;
		}
		if(kIndex + 1 < kThumbnailLength) {
			LabelList[(int)LABEL_LIST_ID.PAGE_INFO_RIGHT_TEXT].text = string.Format("{0}/{1}", kIndex + 2, kThumbnailLength);
		}
		else {
			LabelList[(int)LABEL_LIST_ID.PAGE_INFO_RIGHT_TEXT].text = string.Empty;
		}
		// Scroll input stays blocked until the two-frame countdown in Update finishes.
		bFirstLoadComplete = true;
		bReset = true;
		nReset = 2;
		// Puts the bar on the slot for nextIndex, which Init and OnChangeTab set to the same value
		// as kIndex.
		OnFinishedScrollTween();
	}
}
