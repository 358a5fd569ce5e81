/*
 * Runs the present box screen. Awake takes pending entries (status DEFAULT) from the user's
 * present box and used entries (status USED) from the present log into two lists, and two tabs
 * switch a LoadScrollView between them. m_infoMode picks the list that both OnInitCellInfo and
 * OnRenewCellInfo read. OnEnable resets to the pending list, re-registers the callbacks, sizes the
 * view and replays the header tweens. OnClickTab changes the mode and resizes the view, and
 * OnClickReturn restores the pending tab before setting the theatre controller's mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
* @brief	プレゼントボックス
*/
public class PresentMain : MonoBehaviour
{
	#region 列挙型
	/** @brief	情報表示モード */
	private enum INFO_MODE
	{
		PRESENT,
		HISTORY,
	}
	#endregion

	#region デリゲート
	#endregion

	#region メンバ変数
	/** @brief	情報パネル */
	private Transform		m_infoPanel		= null;
	/** @brief	表示モード */
	private INFO_MODE		m_infoMode		= INFO_MODE.PRESENT;
	/** @brief	現在のマークタブ */
	private TabSwitchAction	m_presentTab	= null;
	/** @brief	過去のマークタブ */
	private TabSwitchAction	m_historyTab	= null;
	/** @brief	スクロールビュー */
	private LoadScrollView	m_scrollView	= null;

	/** @brief	現在のマーク付与情報 */
	private List<PresentBoxData>	m_presentInfoList	= null;
	/** @brief	過去のマーク付与情報 */
	private List<PresentBoxData>	m_historyInfoList	= null;
	
	/** @brief	タイトルTween */
	private TweenPosition	m_titleTween = null;
	/** @brief	戻るボタンTween */
	private TweenPosition	m_returnTween = null;

	/** @brief	リクエスト */
	private RequestCtrl			m_requestCtrl;
	#endregion

	#region プロパティ	
	#endregion

	#region Unityイベント
	/**
	* @brief	初期化
	*/
	private void Awake()
	{
		// InfoPanel carries the LoadScrollView whose cells both callbacks fill.
		m_infoPanel		= transform.SafeFind("InfoPanel");
		m_scrollView	= m_infoPanel.GetSafeComponent<LoadScrollView>();

		m_presentTab	= transform.SafeFind("PresentTab").GetSafeComponent<TabSwitchAction>();
		m_historyTab	= transform.SafeFind("HistoryTab").GetSafeComponent<TabSwitchAction>();

		// The title and the return button each have a TweenPosition that OnEnable resets and
		// replays every time the screen is shown.
		m_titleTween		= transform.SafeFind("Header/Title").GetSafeComponent<TweenPosition>();
		m_returnTween		= transform.SafeFind("Header/ReturnBtn").GetSafeComponent<TweenPosition>();
		m_requestCtrl		= transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();

		m_presentInfoList	= new List<PresentBoxData>();
		m_historyInfoList	= new List<PresentBoxData>();
		// 表示データをに分割する
		foreach(PresentBoxData data in UserStatus.GetInstance().presentBoxList)
		{
			// Only DEFAULT entries from the box list are kept; entries with any other status
			// appear in neither tab.
			if(data.status == PresentBoxData.STATUS.DEFAULT)
			{
				m_presentInfoList.Add(data);
			}
		}
		foreach(PresentBoxData data in UserStatus.GetInstance().presentBoxLog)
		{
			// History comes from the separate log collection and keeps only USED entries. A log of
			// USED, DEFAULT, USED yields two history rows in that order.
			if(data.status == PresentBoxData.STATUS.USED)
			{
				m_historyInfoList.Add(data);
			}
		}
	}
	#endregion

	#region パブリックメソッド	
	/**
	* @brief	情報セルの初期化
	*/
	public void OnInitCellInfo()
	{
		// Fills cells from index 0 with no scroll offset: cell i shows entry i, and cells past the
		// count are hidden. With 2 entries and 5 cells, cells 2 to 4 are hidden. Unlike
		// OnRenewCellInfo, this does not re-activate or rename the remaining cells.
		ArrayList cell_list = m_scrollView.GetCellList();
		bool isSp = false;
		int	info_num = 0;

		// 現在のモードのリスト情報を取得しておく
		if(m_infoMode == INFO_MODE.PRESENT)
		{
			info_num = m_presentInfoList.Count;
		}
		else if(m_infoMode == INFO_MODE.HISTORY)
		{
			info_num = m_historyInfoList.Count;
		}

		for(int index = 0; index < cell_list.Count; index++)
		{
			LoadScrollView.CellInfo cell = (LoadScrollView.CellInfo)cell_list[index];

			// 限界を超えたセルは非表示にする
			if(index >= info_num)
			{
				cell.obj.SetActive(false);
				continue;
			}
			
			PresentBoxData	pd;
			AssetData.Asset	asset;
			if(m_infoMode == INFO_MODE.PRESENT)
			{
				pd					= m_presentInfoList[index];
				asset				= pd.asset;

				UITexture icon		= cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
				// The icon uses the asset's small icon file. Label 3 holds the name from the local
				// master lookup by asset type and id, then " x" and the count, e.g. "name x3".
				TextureAssetCallBack tex_data	= new TextureAssetCallBack(ref icon, asset.fileIconS, null);
				cell.label[3].text = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(asset.AssetType, asset.assetId) + " x" + asset.assetNum.ToString();
				cell.label[0].text = "獲得：" + pd.message + "\n付與時間：" + pd.createDate;
				// Label 2 is cleared so a reused cell keeps no text from an earlier fill.
				cell.label[2].text = string.Empty;
			}
			else if(m_infoMode == INFO_MODE.HISTORY)
			{
				pd					= m_historyInfoList[index];
				asset				= pd.asset;

				UITexture icon		= cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
				TextureAssetCallBack tex_data	= new TextureAssetCallBack(ref icon, asset.fileIconS, null);
				cell.label[3].text = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(asset.AssetType, asset.assetId) + " x" + asset.assetNum.ToString();
				cell.label[0].text = "獲得：" + pd.message + "\n付與時間：" + pd.createDate;
				cell.label[2].text = string.Empty;
			}
		}
	}

	/**
	* @brief	情報セルの更新
	*/
	public void OnRenewCellInfo()
	{
		// Cell i shows entry top_index + i. With top_index 8, 4 cells and 10 entries, cells 0 and
		// 1 show entries 8 and 9, and cells 2 and 3 are hidden.
		int top_index 				= m_scrollView.GetTopIdx();
		ArrayList cell_list 		= m_scrollView.GetCellList();
		bool isSp 					= false;
		int	info_num				= 0;
	
		// 現在のモードのリスト情報を取得しておく
		if(m_infoMode == INFO_MODE.PRESENT)
		{
			info_num = m_presentInfoList.Count;
		}
		else if(m_infoMode == INFO_MODE.HISTORY)
		{
			info_num = m_historyInfoList.Count;
		}

		for(int index = 0; index < cell_list.Count; index++)
		{
			LoadScrollView.CellInfo cell = (LoadScrollView.CellInfo)cell_list[index];

			// 限界を超えたセルは非表示にする
			if(top_index + index >= info_num)
			{
				cell.obj.SetActive(false);
				continue;
			}
			
			// Cells are re-activated here because an earlier fill may have hidden them, then
			// renamed to their data index.
			cell.obj.SetActive(true);
			cell.obj.name = (top_index + index).ToString();

			PresentBoxData	pd;
			AssetData.Asset	asset;
			if(m_infoMode == INFO_MODE.PRESENT)
			{
				pd					= m_presentInfoList[top_index + index];
				asset				= pd.asset;

				UITexture icon		= cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
				TextureAssetCallBack tex_data	= new TextureAssetCallBack(ref icon, asset.fileIconS, null);
				cell.label[3].text = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(asset.AssetType, asset.assetId) + " x" + asset.assetNum.ToString();
				cell.label[0].text = "獲得：" + pd.message + "\n付與時間：" + pd.createDate;
				cell.label[2].text = string.Empty;
			}
			else if(m_infoMode == INFO_MODE.HISTORY)
			{
				pd					= m_historyInfoList[top_index + index];
				asset				= pd.asset;

				UITexture icon		= cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
				TextureAssetCallBack tex_data	= new TextureAssetCallBack(ref icon, asset.fileIconS, null);
				cell.label[3].text = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(asset.AssetType, asset.assetId) + " x" + asset.assetNum.ToString();
				cell.label[0].text = "獲得：" + pd.message + "\n付與時間：" + pd.createDate;
				cell.label[2].text = string.Empty;
			}
		}
	}
	#endregion
	
	#region オーバーライド
	/**
	 * @brief 有効化時のイベント
	 */
	private void OnEnable()
	{
		// The mode is reset on each enable, so the screen reopens on the pending list; both
		// callbacks are registered before Setting sizes the view.
		m_infoMode = INFO_MODE.PRESENT;
		m_scrollView.SetInitCallback(OnInitCellInfo);
		m_scrollView.SetRenewCallback(OnRenewCellInfo);
		m_scrollView.Setting(m_presentInfoList.Count);

		// Tween再生
		m_titleTween.ResetToBeginning();
		// ResetToBeginning before PlayForward restarts each header slide from its start on every
		// enable, not from where the last play stopped.
		m_titleTween.PlayForward();
		m_returnTween.ResetToBeginning();
		m_returnTween.PlayForward();
	}

	/**
	* @brief		開始時の初期化
	*/
	private void Start()
	{
		// Only the present tab is switched at start; later mode changes switch both tabs.
		m_presentTab.Switch();
	}
	#endregion

	#region プライベートメソッド
	/**
	* @brief		ボタン：もどる
	*/
	public void OnClickReturn()
	{
		// Leaving from history switches both tabs back and resets the mode, so the tab visuals
		// match the mode OnEnable sets next time.
		if(m_infoMode == INFO_MODE.HISTORY)
		{
			// 過去のモードなら、一度現在のモードに戻してから終了
			m_presentTab.Switch();
			m_historyTab.Switch();
			m_infoMode = INFO_MODE.PRESENT;
		}
		
		// RETURN_PRESENT is the theatre mode this screen sets when the return button is pressed.
		Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode = TheatreController.THEATER_MODE.RETURN_PRESENT;
	}

	/**
	* @brief		ボタン：タブ切り替え
	*/
	public void OnClickTab()
	{
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP, false, false);
		// UIButton.current names the clicked tab; only PresentTab and HistoryTab change anything
		// beyond the tap sound.
		string button_name = UIButton.current.name;
		
		if(button_name == "PresentTab")
		{
			// 現在表示モードならタブを切り替えず終了
			if(m_infoMode == INFO_MODE.PRESENT)
			{
				// A click on the tab already shown goes no further, so the two tab states are not
				// flipped.
				return;
			}

			// タブ切り替え
			m_presentTab.Switch();
			m_historyTab.Switch();
			
			// モード切り替え
			m_infoMode = INFO_MODE.PRESENT;
			
			// The view is resized to the present count after the mode change, so its callbacks
			// read the matching list.
			m_scrollView.Setting(m_presentInfoList.Count);
		}
		else if(button_name == "HistoryTab")
		{
			// 現在表示モードならタブを切り替えず終了
			if(m_infoMode == INFO_MODE.HISTORY)
			{
				return;
			}
			
			// タブ切り替え
			m_presentTab.Switch();
			m_historyTab.Switch();
			
			// モード切り替え
			m_infoMode = INFO_MODE.HISTORY;
			
			// The view is resized with the history count once the mode reads HISTORY.
			m_scrollView.Setting(m_historyInfoList.Count);
		}
	}
	#endregion
}
