/*
 * Shows the drop-rate lineup list for one gacha, with a tab per rate category and, for step-up
 * gachas, a step selector. Init and every tab or step change only flag a rebuild. Update waits two
 * frames after a flag is raised, then re-selects the tab and instantiates a fresh list. A tab or
 * step change first fades the current list out, and the fade's finish callback destroys the list
 * and raises the flag again. A guard mask blocks input from the start of a load or fade until the
 * new list is built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaLineupRateBase : GachaBase
{
	private const float PANEL_START_X = 0f;
	private const float PANEL_START_Y = 295f;

	public GachaMainController controller;
	public GameObject gachaLineupRateListPrefab;
	public UIScrollView scrollView;
	public Transform transPanelList;
	public GachaLineupRateTabRoot gachaLineupRateTabRoot;
	public GameObject frontGuardMask;
	public GachaStepSelector gachaStepSelector;

	/// <summary>
	/// Index into gachaRateData.tabInfoDataList; Init resets it to Default.
	/// </summary>
	private GachaRateData.TabType currentGachaRateTabType = GachaRateData.TabType.Default;

	/// <summary>
	/// Step whose rates are listed; 0 means "not chosen yet", so Init falls back to the data's
	/// current step.
	/// </summary>
	private int dispGachaStep = 0;
	private GachaLineupRateList gachaLineupRateList = null;
	private GachaRateData gachaRateData;
	/// <summary>
	/// Update rebuilds only while both bReset and bFirstLoadComplete are true and nReset has
	/// counted down to zero.
	/// </summary>
	private bool bFirstLoadComplete;
	private bool bMakeLineupRateList;
	private bool bReset;
	private int nReset;

	/// <summary>
	/// Set while a fade-out is pending and cleared by its finish callback.
	/// </summary>
	private bool isActiveByCoroutine = false;

	void Awake ()
	{
	}

	void Start ()
	{
	}

	void OnEnable()
	{
		scrollView.ResetPosition();
	}

	void OnDestroy ()
	{
		if(gachaLineupRateList != null) {
			Destroy (gachaLineupRateList.gameObject);
			gachaLineupRateList = null;
		}

	}

	/// <summary>
	/// Must be called before the first rebuild, because Update and MakeLineupRateList read
	/// gachaRateData.
	/// </summary>
	public void Init( GachaRateData _gachaRateData )
	{
		frontGuardMask.SetActive(true);

		currentGachaRateTabType = GachaRateData.TabType.Default;

		bReset = false;
		bFirstLoadComplete = false;

		// Keeps a step chosen earlier only when the same gacha at the same step is opened again
		// and the displayed step equals the data step; otherwise the step is cleared to 0.
		if(gachaRateData == null || gachaRateData.gachaID != _gachaRateData.gachaID || gachaRateData.step != _gachaRateData.step ||
		   dispGachaStep != _gachaRateData.step) {
			dispGachaStep = 0;
		}
		gachaRateData = _gachaRateData;

		GachaRateData.TabInfoData tabInfoData = _gachaRateData.tabInfoDataList[(int)currentGachaRateTabType];
		GachaRateData.TabType _tabType = tabInfoData.GetTabType;


		// ステップタブ初期化
		if(_gachaRateData.GachaKind == GachaData.Kind.StepUp) {
			gachaStepSelector.gameObject.SetActive(true);
			if(dispGachaStep < 1) {
				dispGachaStep = _gachaRateData.step;
			}
			gachaStepSelector.Init( tabInfoData, _gachaRateData.stepMax, dispGachaStep );
		}
		else {
			// Non-step-up gachas always list step 1.
			dispGachaStep = 1;
			gachaStepSelector.gameObject.SetActive(false);
		}

		// タブ初期化
		gachaLineupRateTabRoot.Initialize(_gachaRateData, this.gameObject, _tabType, true);

		// リスト削除して改めて作る
		if(gachaLineupRateList != null) {
			gachaLineupRateList.gameObject.SetActive(false);
			Destroy(gachaLineupRateList.gameObject);

			gachaLineupRateList = null;
			bMakeLineupRateList = false;
		}

		// Countdown of 2: Update decrements it to 1 on the first frame and to 0 on the second,
		// then rebuilds.
		bFirstLoadComplete = true;
		bReset = true;
		nReset = 2;
	}

	void Update()
	{
		if(bReset && bFirstLoadComplete) {
			if(--nReset <= 0) {
				// Runs before building the list, so the tab root shows the same tab whose data is
				// about to be listed.
				if(currentGachaRateTabType < GachaRateData.TabType.MAX) {
					gachaLineupRateTabRoot.ChangeTab(currentGachaRateTabType, true);
				}
				// Stops a second list from being instantiated while one already exists.
				if(!bMakeLineupRateList) {
					MakeLineupRateList();
					scrollView.ResetPosition();
					frontGuardMask.SetActive(false);
					bMakeLineupRateList = true;
				}
				bReset = false;
				nReset = 0;
			}
		}
	}

	/// <summary>
	/// Does nothing while there is no list yet; the rebuild it leads to runs only after the
	/// fade-out finishes.
	/// </summary>
	public void RequestLineupRateList()
	{
		if(gachaLineupRateList != null) {

			isActiveByCoroutine = false;
			StartCoroutine (LineupRateListFadeOutInternal ());
		}
	}

	private IEnumerator LineupRateListFadeOutInternal()
	{
		if (isActiveByCoroutine)
			yield break;

		isActiveByCoroutine = true;

		frontGuardMask.SetActive (true);

		TweenAlpha _anim = gachaLineupRateList.gameObject.GetComponent<TweenAlpha>();
		// The callback takes over the job of Init: it destroys the list and re-arms the two-frame
		// rebuild in Update.
		_anim.AddOnFinished (new EventDelegate(() => {

			gachaLineupRateList.gameObject.SetActive (false);
			Destroy (gachaLineupRateList.gameObject);		

			gachaLineupRateList = null;
			bMakeLineupRateList = false;

			bFirstLoadComplete = true;
			bReset = true;
			nReset = 2;	

			isActiveByCoroutine = false;
		}));
		_anim.PlayReverse ();
	}

	/// <summary>
	/// Reads currentGachaRateTabType and dispGachaStep, so tab and step changes must be stored
	/// before the rebuild runs.
	/// </summary>
	void MakeLineupRateList()
	{
		// リストの位置計算
		float listY = PANEL_START_Y;

		GachaRateData.TabInfoData tabInfoData = gachaRateData.tabInfoDataList[(int)currentGachaRateTabType];
		GameObject itemListObj = (GameObject)Instantiate( gachaLineupRateListPrefab );
		gachaLineupRateList = itemListObj.GetComponent<GachaLineupRateList>();
		gachaLineupRateList.Init(tabInfoData, dispGachaStep);
		gachaLineupRateList.SetDragScrollView(scrollView);
		itemListObj.transform.parent = transPanelList;
		itemListObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		// The list's top edge sits at PANEL_START_Y = 295 inside transPanelList.
		itemListObj.transform.localPosition = new Vector3( 0f, listY, 0 );
		gachaLineupRateList.gameObject.SetActive(true);
	}

	void OnChangeTab(GachaRateData.TabType _tabType)
	{
		// Cleared so Update cannot rebuild from stale state until the fade callback sets it again.
		bFirstLoadComplete = false;

		currentGachaRateTabType = _tabType;
		GachaRateData.TabInfoData tabInfoData = gachaRateData.tabInfoDataList[(int)_tabType];

		gachaLineupRateTabRoot.Initialize(gachaRateData, this.gameObject, _tabType, false);

		RequestLineupRateList();
	}

	void OnChangeStep(int _step)
	{
		// Stores the step first, so the list rebuilt after the fade shows the new step.
		dispGachaStep = _step;
		RequestLineupRateList();
	}
}
