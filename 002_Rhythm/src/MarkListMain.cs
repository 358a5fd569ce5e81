/*
 * Runs a two-tab screen of present entries taken from TestTheaterData. Awake splits them into a
 * present list (isOpen false) and a history list (isOpen true). A LoadScrollView reuses a set of
 * cells: OnEnable registers OnInitCellInfo and OnRenewCellInfo as its callbacks and sizes it for
 * the present list, and OnClickTab resizes it with the other list's count. m_infoMode picks which
 * list both callbacks read, and the two TabSwitchAction objects are switched as a pair on each
 * mode change. The return button puts the present tab back and sets the theatre controller's mode.
 */
using System.Collections;
using UnityEngine;

/**
* @brief	マーク図鑑
*/
public class MarkListMain : MonoBehaviour
{
	#region 列挙型
	/** @brief	情報表示モード */
	private enum INFO_MODE
	{
		/// <summary>
		/// PRESENT is the starting mode, and OnEnable restores it each time the screen is enabled.
		/// </summary>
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
	private ArrayList	m_presentInfoList	= null;
	/** @brief	過去のマーク情報 */
	private ArrayList	m_historyInfoList	= null;
	#endregion

	#region プロパティ	
	#endregion

	#region Unityイベント
	/**
	* @brief	初期化
	*/
	private void Awake()
	{
		// InfoPanel carries the LoadScrollView that both cell callbacks read.
		m_infoPanel		= transform.SafeFind("InfoPanel");
		m_scrollView	= m_infoPanel.GetSafeComponent<LoadScrollView>();

		m_presentTab	= transform.SafeFind("PresentTab").GetSafeComponent<TabSwitchAction>();
		m_historyTab	= transform.SafeFind("HistoryTab").GetSafeComponent<TabSwitchAction>();

		// The list is loaded first, then read and split; each entry goes to exactly one of the two
		// lists.
		TestTheaterData.GetInstance().LoadPresentInfoList();
		m_presentInfoList	= new ArrayList();
		m_historyInfoList	= new ArrayList();
		ArrayList all_info_list = TestTheaterData.GetInstance().GetPresentInfoList();
		foreach(TestTheaterData.PresentInfo info in all_info_list)
		{
			// An opened entry counts as history. For example, entries with isOpen false, true,
			// false give two present entries and one history entry, each list keeping the original
			// order.
			if(info.isOpen)
			{
				m_historyInfoList.Add(info);
			}
			else
			{
				m_presentInfoList.Add(info);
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
		// Fills cells by position alone with no scroll offset, so cell i shows entry i of the
		// current mode's list.
		ArrayList cell_list = m_scrollView.GetCellList();
		bool isSp = false;

		for(int index = 0; index < cell_list.Count; index++)
		{
			LoadScrollView.CellInfo cell = (LoadScrollView.CellInfo)cell_list[index];
			if(m_infoMode == INFO_MODE.PRESENT)
			{
				TestTheaterData.PresentInfo info = (TestTheaterData.PresentInfo)m_presentInfoList[index];
				UITexture icon	= cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
				TextureAssetCallBack tex_data	= new TextureAssetCallBack(ref icon, info.asset, null);
				// Label 3 gets the index, name and count, e.g. "0:name x3"; label 0 gets the
				// acquisition type and grant time on two lines.
				cell.label[3].text = index + ":" + info.name + " x" + info.num.ToString();
				cell.label[0].text = "獲得：" + info.getType + "\n付與時間：" + info.time;
			}
			else if(m_infoMode == INFO_MODE.HISTORY)
			{
				TestTheaterData.PresentInfo info = (TestTheaterData.PresentInfo)m_historyInfoList[index];
				UITexture icon	= cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
				TextureAssetCallBack tex_data	= new TextureAssetCallBack(ref icon, info.asset, null);
				cell.label[3].text = index + ":" + info.name + " x" + info.num.ToString();
				cell.label[0].text = "獲得：" + info.getType + "\n付與時間：" + info.time;
			}
		}
	}

	/**
	* @brief	情報セルの更新
	*/
	public void OnRenewCellInfo()
	{
		// top_index is the data index shown in the first cell, so cell i shows entry top_index +
		// i. With top_index 5 and 4 cells over a 7-entry list, cells 0 and 1 show entries 5 and 6,
		// and cells 2 and 3 are hidden.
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
			
			cell.obj.SetActive(true);
			// The cell object is renamed to its data index, e.g. "6", so its name tracks the entry
			// it shows.
			cell.obj.name = (top_index + index).ToString();

			if(m_infoMode == INFO_MODE.PRESENT)
			{
				TestTheaterData.PresentInfo info = (TestTheaterData.PresentInfo)m_presentInfoList[top_index + index];
				UITexture icon	= cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
				TextureAssetCallBack tex_data	= new TextureAssetCallBack(ref icon, info.asset, null);
				cell.label[3].text = (top_index + index).ToString() + ":" + info.name + " x" + info.num.ToString();
				cell.label[0].text = "獲得：" + info.getType + "\n付與時間：" + info.time;
			}
			else if(m_infoMode == INFO_MODE.HISTORY)
			{
				TestTheaterData.PresentInfo info = (TestTheaterData.PresentInfo)m_historyInfoList[top_index + index];
				UITexture icon	= cell.obj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
				TextureAssetCallBack tex_data	= new TextureAssetCallBack(ref icon, info.asset, null);
				cell.label[3].text = (top_index + index).ToString() + ":" + info.name + " x" + info.num.ToString();
				cell.label[0].text = "獲得：" + info.getType + "\n付與時間：" + info.time;
			}
		}
	}
	#endregion
	
	#region オーバーライド
	/**
	* @brief	有効化時のイベント
	*/
	private void OnEnable()
	{
		// Each enable resets to the present mode and re-registers both callbacks before Setting
		// sizes the view from the present count.
		m_infoMode = INFO_MODE.PRESENT;
		m_scrollView.SetInitCallback(OnInitCellInfo);
		m_scrollView.SetRenewCallback(OnRenewCellInfo);
		m_scrollView.Setting(m_presentInfoList.Count);
	}

	/**
	* @brief		開始時の初期化
	*/
	private void Start()
	{
		// Start switches only the present tab, once; later mode changes switch both tabs as a
		// pair.
		m_presentTab.Switch();
	}
	#endregion

	#region プライベートメソッド
	/**
	* @brief		ボタン：もどる
	*/
	public void OnClickReturn()
	{
		// From history, both tabs are switched back and the mode is reset, so the tab visuals
		// match the present mode that OnEnable sets next time.
		if(m_infoMode == INFO_MODE.HISTORY)
		{
			// 過去のモードなら、一度現在のモードに戻してから終了
			m_presentTab.Switch();
			m_historyTab.Switch();
			m_infoMode = INFO_MODE.PRESENT;
		}
		
		// Sets the theatre controller's mode to RETURN_MARKLIST, the same value the mark-list
		// dialog sets when it closes.
		Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode = TheatreController.THEATER_MODE.RETURN_MARKLIST;
	}

	/**
	* @brief		ボタン：タブ切り替え
	*/
	public void OnClickTab()
	{
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP, false, false);
		// The clicked tab is identified by the name of UIButton.current, so the tab objects must
		// be named PresentTab and HistoryTab; any other name only plays the tap sound.
		string button_name = UIButton.current.name;
		
		if(button_name == "PresentTab")
		{
			// 現在表示モードならタブを切り替えず終了
			if(m_infoMode == INFO_MODE.PRESENT)
			{
				// A click on the tab already shown returns early, so the pair of tabs is not
				// flipped out of step with the mode.
				return;
			}

			// タブ切り替え
			m_presentTab.Switch();
			m_historyTab.Switch();
			
			// モード切り替え
			m_infoMode = INFO_MODE.PRESENT;
			
			// Setting with the present count rebuilds the view, whose callbacks now read the
			// present list because the mode has already changed.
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
			
			// The view is resized with the history count after the mode switch, so the callbacks
			// read the matching list.
			m_scrollView.Setting(m_historyInfoList.Count);
		}
	}
	#endregion
}
