/*
 * Builds and sorts the scrolling list of friend and guest panels used when choosing a helper for a
 * music game. UpdateParameter destroys the existing panels, reloads friend data from UserStatus
 * and raises m_updateFlag. The next Update then instantiates one panel per entry, wires the shared
 * click and long-press delegates into each button, lays out the grid and calls SortList. SortList
 * reorders the data and rewrites each panel in place. The sort button handler stores the chosen
 * index in the RhythmRamData singleton, which Awake also reads to preset the sort panel.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Rhythm
{
	public class SelFriendListController : MonoBehaviour
	{
		// フレンドパネル
		public GameObject m_FriendPanel = null;

		// フレンドパネルリスト
		List<GameObject> m_FriendPanelList = new List<GameObject>();

		// フレンドリスト
		List<SelFriendPanelController.FriendData> m_FriendDataList = new List<SelFriendPanelController.FriendData>();

		// 選択時コールバック
		public System.Collections.Generic.List<EventDelegate> m_onClick = new System.Collections.Generic.List<EventDelegate>();

		// 選択長押しコールバック
		public System.Collections.Generic.List<EventDelegate> m_onLongPress = new System.Collections.Generic.List<EventDelegate>();

		//音楽ゲームパラメータ
		private MusicalGameData m_musicalGameData;

		// スクロールバー
		UIScrollBar m_scrollBar;

		//現在の属性
		private CardData.ATTRIBUTE m_currentAttribute;

		//現在のシリーズ
		private int m_currentSeriesID;
		//現在のグループ
		private int m_currentMusicalGroupID;

		// ソートパネル
		SortPanelController m_sortPanel;

		// ソートテキストリスト
		private readonly List<string> SortTextList = new List<string>(){"演技", "韌性", "稀有度", "屬性"};

		// 各フレンドの情報更新フラグ
		private bool m_updateFlag = false;

		/// <summary>
		/// The sort panel's initial selection comes from the stored index, so the list opens with
		/// the last chosen order.
		/// </summary>
		void Awake()
		{
			m_scrollBar = this.transform.FindChild("Scroll Bar").GetComponentInChildren<UIScrollBar>();
			m_sortPanel = this.transform.FindChild("SortPanel").GetComponentInChildren<SortPanelController>();
			m_sortPanel.Setting(SortTextList, OnClickSortButton, Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex);
		}

		void Start()
		{
		}

		void Update()
		{
			// Runs once per UpdateParameter call: the flag is cleared at the end, so panels are
			// built a single time per refresh.
			if(m_updateFlag == true)
			{
				string CurrentParam = SortTextList[Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex];
				Transform scrollView = this.transform.FindChild("Scroll View");
				for(int i=0; i<m_FriendDataList.Count; i++)
				{
					GameObject obj = (GameObject)Instantiate(m_FriendPanel);
					SelFriendPanelController script = obj.GetComponent<SelFriendPanelController>();
					
					// Panels receive the attribute, series and group from the previous refresh
					// here. SortList below calls SetParameter again after those fields are updated
					// from m_musicalGameData, so the values displayed end up current.
					script.SetParameter(m_FriendDataList[i], m_currentAttribute, m_currentSeriesID, CurrentParam, m_currentMusicalGroupID);

					script.m_button.onClick.AddRange(m_onClick);
					script.m_button.onLongPress.AddRange(m_onLongPress);

					obj.transform.parent = scrollView;
					obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					m_FriendPanelList.Add(obj);
				}

				// Reposition lays the new children out in the grid before the scroll view returns
				// to its start.
				scrollView.GetComponent<UIGrid>().Reposition();
				scrollView.GetComponent<UIScrollView>().ResetPosition();

				m_currentAttribute = m_musicalGameData.mm_attribute;
				m_currentSeriesID = m_musicalGameData.mm_seriesMstId;
				m_currentMusicalGroupID = m_musicalGameData.mm_groupID;
				SortList();

				m_updateFlag = false;
			}
		}

		// ソートボタンが押された場合の処理
		private bool OnClickSortButton(int selectIndex)
		{
			Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex = selectIndex;
			SortList();
			
			return true;
		}
		
		// パラメータのアップデート
		public void UpdateParameter(MusicalGameData mdata, TextureLoderWrapper textureList)
		{
			// Unity defers Destroy to the end of the frame. Clearing the list here means SortList
			// never indexes the old panels.
			for(int i=0; i<m_FriendPanelList.Count; i++)
			{
				Destroy(m_FriendPanelList[i]);
			}
			m_FriendPanelList.Clear();
			m_FriendDataList.Clear();
			
			// A null list from UserStatus leaves the data list empty, so the next Update builds no
			// panels.
			List<PlayerData.Friend> list = Singleton<UserStatus>.GetInstance().musicalFriendActorList;
			if(list != null)
			{
				foreach(PlayerData.Friend data in list)
				{
					m_FriendDataList.Add(new SelFriendPanelController.FriendData(data, textureList));
				}
			}
			
			Transform scrollView = this.transform.FindChild("Scroll View");
			scrollView.GetComponent<UIScrollView>().ResetPosition();
			m_scrollBar.value = 0.0f;
			m_musicalGameData = mdata;
			m_updateFlag = true;
		}

		void OnDisable ()
		{
		}
		
		// フレンドリストをソート
		void SortList()
		{
			// Each OrderBy or OrderByDescending applied to an ordered sequence re-sorts the whole
			// sequence. Because LINQ's sort is stable, it keeps the previous order among ties. The
			// last key applied is therefore the primary one: friends first, then the chosen stat,
			// then ascending id.
			IOrderedEnumerable<SelFriendPanelController.FriendData> orderResult = m_FriendDataList.OrderBy(data => data.m_id);
			switch(Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex)
			{
			case 0:
				orderResult = orderResult.OrderByDescending(data => {
					// The series bonus counts only when a series is selected and the card belongs
					// to it. Performance 5000 with bonus 800 sorts as 5800; otherwise it sorts as
					// 5000.
					return (m_currentSeriesID != 0 && data.m_mainCard.seriesMstId == m_currentSeriesID) ? (data.m_mainCard.performance + data.m_mainCard.seriesBonus) : data.m_mainCard.performance;
				});
				break;
			case 1:
				orderResult = orderResult.OrderByDescending(data => data.m_mainCard.toughness);
				break;
			case 2:
				// Rarity, applied second, is the main key; awake only breaks ties between cards of
				// equal rarity.
				orderResult = orderResult.OrderByDescending(data => data.m_mainCard.awake);
				orderResult = orderResult.OrderByDescending(data => data.m_mainCard.rarity);
				break;
			case 3:
				// A card of the current attribute gets key 0; all others sort by their attribute's
				// numeric value in ascending order.
				orderResult = orderResult.OrderBy(data => (data.m_mainCard.attribute == m_currentAttribute) ? 0 : (int)data.m_mainCard.attribute);
				break;
			}
			
			orderResult = orderResult.OrderByDescending(data => data.m_isFriend);
			
			m_FriendDataList = orderResult.ToList();
			
			// Panels are refilled in sorted order rather than moved, so m_FriendPanelList needs at
			// least as many entries as m_FriendDataList.
			for( int i = 0; i < m_FriendDataList.Count; i++ )
			{
				SelFriendPanelController script = m_FriendPanelList[i].GetComponent<SelFriendPanelController>();
				script.SetParameter(m_FriendDataList[i], m_currentAttribute, m_currentSeriesID, SortTextList[Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex], m_currentMusicalGroupID);
				script.UpdateParameter();
			}
			
			m_scrollBar.value = 0.0f;
		}
	}
}
