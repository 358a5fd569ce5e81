/*
 * Builds the tab strip for the gacha rate lineup screen from a GachaRateData. Initialize sorts
 * each entry of tabInfoDataList into one of three tab types, counting entries per type, numbering
 * them within their type and choosing each type's current entry; it can then lay out and
 * initialize the tab buttons, and finally calls ChangeTab. ChangeIndex later swaps a type's
 * current entry by its per-type number, and ChangeTab restyles every button from the counts, so
 * Initialize must run before either. Button presses arrive by SendMessage as OnPressTabButton and
 * are forwarded to the parent as OnChangeTab.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ガチャ ラインナップ排出率タブ ルートクラス
/// </summary>
public class GachaLineupRateTabRoot : MonoBehaviour
{
	/// <summary>
	/// タブのタイプごとのカウントなどのクラス
	/// </summary>
	public class LineupRateTabCount
	{
		/// <summary>
		/// Tab type this counter covers; Initialize passes the array slot cast to TabType, so slot
		/// i always holds type i.
		/// </summary>
		public GachaRateData.TabType type;

		/// <summary>
		/// タイプごとに何個あるか
		/// </summary>
		public int num;

		/// <summary>
		/// 現在のデータのポインタ
		/// </summary>
		public GachaRateData.TabInfoData currentData;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="_type"> tabタイプ</param>
		public LineupRateTabCount(GachaRateData.TabType _type) 
		{
			// A type starts with no entries and no current entry; if num stays 0, that type's tab
			// is hidden and disabled later.
			this.type = _type;
			this.num = 0;
			this.currentData = null;
		}
	}

	/// <summary>
	/// 一つのデータのタイプとインデックスを保持しているクラス
	/// </summary>
	public class LineupRateTabIndex
	{
		/// <summary>
		/// Tab type of the entry, as read from its TabInfoData.
		/// </summary>
		public GachaRateData.TabType tabType;
		/// <summary>
		/// Ordinal of the entry among entries of the same type, e.g. the third entry of a type gets
		/// 2; left at 0 for types of 3 or more, which are not counted.
		/// </summary>
		public int index;
		/// <summary>
		/// Position of the entry in gachaRateData.tabInfoDataList, used by ChangeIndex to fetch it
		/// again.
		/// </summary>
		public int dataIndex;
	}

	/// <summary>
	/// 親オブジェクト
	/// </summary>
	private GameObject parentObject;

	/// <summary>
	/// ガチャ排出率データクラス
	/// </summary>
	private GachaRateData gachaRateData;

	/// <summary>
	/// タブのタイプごとのカウントなどのクラス
	/// </summary>
	private LineupRateTabCount[] lineupRaleTabCountArray;

	/// <summary>
	/// 一つのデータのタイプとインデックスを保持しているクラス
	/// </summary>
	private List<LineupRateTabIndex> lineupRateTabIndexList;

	/// <summary>
	/// タブ背景
	/// </summary>
	public UISprite tabBg;

	/// <summary>
	/// タブテーブル
	/// </summary>
	public UITable tabTable;

	/// <summary>
	/// タブボタンのトランスフォームの配列
	/// 3個のタブボタン分
	/// </summary>
	public Transform[] tabButtonTransArray = new Transform[3];

	/// <summary>
	/// タブボタンの配列
	/// </summary>
	public GachaLineupRateTabButton[] tabButtonArray = new GachaLineupRateTabButton[3];
	/// <summary>
	/// 現在のタブタイプ
	/// </summary>
	private GachaRateData.TabType currentTabType = GachaRateData.TabType.Max;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_gachaRateData">ガチャ排出率データクラス</param>
	/// <param name="_parent">親オブジェクト</param>
	/// <param name="_tabType">タブの種類</param>
	/// <param name="_resetTabButton">タブボタンを初期から再設定するかどうか</param>
	public void Initialize(GachaRateData _gachaRateData, GameObject _parent, GachaRateData.TabType _tabType, bool _resetTabButton)
	{
		// 各パラメータの初期化
		this.parentObject = _parent;
		this.gachaRateData = _gachaRateData;

		// カウントクラス配列の初期化
		this.lineupRaleTabCountArray = new LineupRateTabCount[3];
		// One counter per tab type 0 to 2; entries whose type is 3 or more have no counter and are
		// skipped below, though they are still added to the index list.
		for(int i = 0; i < 3; i++) {
			this.lineupRaleTabCountArray[i] = new LineupRateTabCount((GachaRateData.TabType)i);
		}

		// データを見て設定を行う
		this.lineupRateTabIndexList = new List<LineupRateTabIndex>();
		int tabDataNum = _gachaRateData.tabInfoDataList.Count;
		for(int dataIndex = 0; dataIndex < tabDataNum; dataIndex++) {
			GachaRateData.TabInfoData tabInfoData = _gachaRateData.tabInfoDataList[dataIndex];

			GachaRateData.TabType tabType = tabInfoData.GetTabType;

			// 一つのデータのタイプとインデックスを保持しているクラスのパラメータ設定
			LineupRateTabIndex tabIndex = new LineupRateTabIndex();
			tabIndex.tabType = tabType;
			tabIndex.dataIndex = dataIndex;

			// タイプごとに設定を行う
			if((int)tabType < 3) {
				LineupRateTabCount tabCount = lineupRaleTabCountArray[(int)tabType];

				// 指定されたものだと判明
				if(tabType == _tabType) {
					// For the requested type every entry overwrites currentData, so its last entry
					// ends up current; every other type keeps its first entry.
					tabCount.currentData = tabInfoData;
				} else {
					// 有効が見つかった。初期項目設定
					if(tabCount.currentData == null) {
						tabCount.currentData = tabInfoData;
					}
				}

				// タイプごとに何個目か設定
				tabIndex.index = tabCount.num;
				
                // カウントを足す
				tabCount.num++;

				// 設定しなおし
				lineupRaleTabCountArray[(int)tabType] = tabCount;
			}

			// リストに追加
			lineupRateTabIndexList.Add(tabIndex);
		}

		// タブボタンの再設定
		if(_resetTabButton)
		{
			// Visible tabs are packed from x = 2 in steps of 214, so if type 1 has no entries,
			// type 0 sits at 2 and type 2 at 216.
			float posX = 2f;
			float posY = -32f;
			for(int i = 0; i < 3; i++) 
			{
				var tabButton = tabButtonArray[i];
				if(tabButton != null) {
					// A tab starts selected only when it is the requested type and has at least
					// one entry.
					bool isSelected = (lineupRaleTabCountArray[i].num > 0) && (i == (int)_tabType);

					// 選択ボタンの初期化
					tabButton.Initialize((GachaRateData.TabType)i, _gachaRateData, this.gameObject, isSelected);

					if(lineupRaleTabCountArray[i].num > 0) {
						tabButton.gameObject.SetActive(true);
						// 少しづつ移動していく
						Vector3 tabButtonPos = tabButtonTransArray[i].localPosition;
						tabButtonPos.x = posX;
						tabButtonPos.y = posY;
	                    tabButtonTransArray[i].localPosition = tabButtonPos;
						posX = posX + 214f;
					} else {
						tabButton.gameObject.SetActive(false);
					}
				}
			}
		}

		// 一度タブを選択する
		this.ChangeTab(_tabType, _resetTabButton);
	}
	
	/// <summary>
	/// インデックスクラスの変更
	/// </summary>
	/// <param name="_tabType">タブタイプ</param>
	/// <param name="_gachaDataIndex">The gacha data index.</param>
	public void ChangeIndex(GachaRateData.TabType _tabType, int _gachaDataIndex)
	{
		// 各tabタイプごとに
		if((int)_tabType < 3)
		{
			LineupRateTabCount tabCount = lineupRaleTabCountArray[(int)_tabType];
			
			// インデックス情報を捜査
			foreach(LineupRateTabIndex tabIndex in lineupRateTabIndexList) {
				// Matches by per-type ordinal, not by list position; if no entry matches,
				// currentData is left as it was.
				if(tabIndex.tabType == _tabType && tabIndex.index == _gachaDataIndex) {
					// 見つかったインデックスに合わせて、現在選択のデータを変更する
					tabCount.currentData = this.gachaRateData.tabInfoDataList[tabIndex.dataIndex];
					break;
				}
			}
			
			// クラスの設定
			lineupRaleTabCountArray[(int)_tabType] = tabCount;
		}
	}

    /// <summary>
	/// タブボタン 各状態 変更
    /// </summary>
    /// <param name="_tabType">タブタイプ</param>
    /// <param name="_force">強制更新かどうか</param>
	public void ChangeTab(GachaRateData.TabType _tabType, bool _force = false)
	{
		// currentTabType starts at Max, so the first call always restyles; _force restyles even
		// when the type is unchanged, as Initialize does after resetting the buttons.
		if(this.currentTabType != _tabType || _force) {
			foreach(var button in this.tabButtonArray) {
				bool isSelect = button.tabType == _tabType;
				// Indexes the counters by each button's own tabType, so every array slot must hold
				// a button whose type is below 3, and Initialize must have built the counters.
				bool isDisable = this.lineupRaleTabCountArray[(int)button.tabType].num == 0;
				button.ChangeButtonSelected(isSelect, isDisable);
			}
			this.currentTabType = _tabType;
		}
	}

	/// <summary>
	/// タブをプッシュしたとき
	/// </summary>
	/// <param name="_tabType">タブタイプ</param>
	private void OnPressTabButton(GachaRateData.TabType _tabType)
	{
		//親オブジェクトが存在していなければ何もしない
		if(parentObject != null) {
			// Only forwards the pressed type; button styling changes when ChangeTab is called.
			parentObject.SendMessage("OnChangeTab", _tabType);
		}
	}
}
