/*
 * Shows the detail panel for the selected gacha inside a scroll view. Init destroys any earlier
 * panel and, unless the gacha is a Friend type, instantiates one at (0, 295) under TransPanelList.
 * The scroll view position is reset each time this component is enabled.
 */
using System;
using System.Collections.Generic;

public class GachaDetailListBase : GachaBase
{
	private const float PANEL_START_X = 0f;
	private const float PANEL_START_Y = 295f;
	private const float PANEL_BETWEEN_X = 0f;
	private const float PANEL_BETWEEN_Y = 30f;

	public GachaMainController controller;

	public UnityEngine.GameObject GachaDetailListPrefab;

	public UIScrollView ScrollView;
	public UnityEngine.Transform TransPanelList;

	/// <summary>
	/// The one panel currently shown; it is null when none exists or after a Friend-type gacha was
	/// selected.
	/// </summary>
	private GachaDetailList gachaDetailList;

	void Awake()
	{
	}
	void Start()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// 			OnDestroy
	/// </summary>
	void OnDestroy()
	{
		if(gachaDetailList != null)
		{
			UnityEngine.Object.Destroy(gachaDetailList.gameObject);
			gachaDetailList = null;
		}

	}

	/// <summary>
	/// Only _selectGachaData is used; a Friend-type gacha leaves the list empty after the old panel
	/// is removed.
	/// </summary>
	public void Init(List<GachaData>	_gachaDataList, GachaData _selectGachaData)
	{
		float startY = PANEL_START_Y;

		if(gachaDetailList != null)
		{
			// The old panel is deactivated first, because Destroy only takes effect at the end of
			// the frame.
			gachaDetailList.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(gachaDetailList.gameObject);
			gachaDetailList = null;
		}

		if(_selectGachaData.GachaV2Type != GachaData.V2Type.Friend)
		{
			UnityEngine.GameObject newGachaD = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(GachaDetailListPrefab);
			gachaDetailList = newGachaD.GetComponent<GachaDetailList>();
			gachaDetailList.Init(_selectGachaData,null);

			// ドラッグしている時にドラッグビューを有効にするのに必要
			gachaDetailList.SetDragScrollView(ScrollView);

			// Parenting happens after Init and the scroll hookup; scale is then reset to 1 and the
			// panel is placed at (0, 295).
			newGachaD.transform.parent = TransPanelList;
			newGachaD.transform.localScale = new UnityEngine.Vector3(1.0f,1.0f,1.0f);
			newGachaD.transform.localPosition = new UnityEngine.Vector3(PANEL_START_X,startY);
			gachaDetailList.gameObject.SetActive(true);

		}
	}


	void OnEnable()
	{
		// Returns the list to its starting scroll position every time the screen is shown again.
		ScrollView.ResetPosition();
	}
}
