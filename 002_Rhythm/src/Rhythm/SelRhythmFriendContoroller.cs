/*
 * Runs the friend-pick step of song selection as a frame-by-frame state machine in Update. It
 * requests the friend list, waits for the request to finish, trims the shared list in
 * MakeDictionary, waits on TextureLoderWrapper, then shows the list panel. UpdateParameter is the
 * entry point: it stores the song, fills the title widgets and rewinds the machine to step 0 so
 * the whole sequence runs again. In tutorial mode 2 the list is cut to one friend and a tutorial
 * message and highlight follow. ButtonDecideFriend records the chosen id and calls
 * m_selectFinishDelegate, after which callers read currentFriendId.
 */
using System.Collections.Generic;
using UnityEngine;
using static MasterData;

namespace Rhythm
{
	/// <summary>
	/// 楽曲選択時のフレンド選択制御.
	/// </summary>
	public class SelRhythmFriendContoroller : MonoBehaviour
	{
		public delegate void FinishDelegate();

		private const int TutorialModeEventSelectOwn = 2;

		/// <summary>
		/// Called once a friend is chosen; it must be assigned before a decide button is pressed,
		/// because ButtonDecideFriend calls it directly.
		/// </summary>
		public FinishDelegate m_selectFinishDelegate;
		public int m_tutorialMode;

		// Variables that will receive references from the game object.

		private MenuCommonDisp m_menuDisp;
		private MusicalTitle m_MusicalTitle;
		private SelFriendListController m_SelFriendListController;
		private SelRhythmTutorialContoroller m_selRhythmTutorial;
		private MusicalGameData m_musicalGameData;
		private ulong m_currentFriendId;
		/// <summary>
		/// Update state: 0 sends the request, 1 waits for it, 2 waits for textures, 100 waits for
		/// the tutorial message, and 3 and 101 do nothing.
		/// </summary>
		private int m_step;
		private TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();

		public ulong currentFriendId
		{
			get { return m_currentFriendId;}
		}

		private void Awake()
		{
			// These lookups go by scene object name and child path, so renaming those objects
			// breaks this wiring.
			m_menuDisp = GameObject.Find("MenuCommonDisp").GetComponent<MenuCommonDisp>();
			m_MusicalTitle = new MusicalTitle(transform.FindChild("SpriteMusicalTitle"));
			m_SelFriendListController = transform.FindChild("SelFriendList").GetComponent<SelFriendListController>();
			m_selRhythmTutorial = GameObject.Find("TutorialGui").GetComponent<SelRhythmTutorialContoroller>();
			m_step = 0;
		}

		private void Start()
		{
		}

		private void Update()
		{
			switch (m_step)
			{
			case 0:
				MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList(true, true, true);
				++m_step;
				break;

			case 1:
				var rm = MonoSingleton<RequestManager>.GetInstance();
				// Stays in step 1 until RequestManager reports no request in progress; only then
				// is musicalFriendActorList ready to trim.
				if (!rm.GetIsRequesting(false))
				{
					MakeDictionary();
					++m_step;
				}
				break;

			case 2:
				// IsLoading is polled every frame because its getter also starts the next batch of
				// queued texture loads.
				if (!m_textureLoderWrapper.IsLoading)
				{
					m_SelFriendListController.gameObject.SetActive(true);
					m_SelFriendListController.UpdateParameter(m_musicalGameData, m_textureLoderWrapper);
					++m_step;

					// In this tutorial mode the list is still shown, but the machine jumps to 100
					// to wait until tutorial message 1 is dismissed.
					if (m_tutorialMode == TutorialModeEventSelectOwn)
					{
						m_selRhythmTutorial.RequestMeaage(1);
						m_step = 100;
					}
				}
				break;

			case 100:
				if (!m_selRhythmTutorial.isMsgWindowActive)
				{
					// Highlight 1 stays on until ButtonDecideFriend turns it off.
					m_selRhythmTutorial.m_emphasisSprite[1].SetActive(true);
					++m_step;
				}
				break;
			}

		}

		public void UpdateParameter(MusicalGameData mdata)
		{
			m_musicalGameData = mdata;
			// Rewinding to 0 makes Update fetch the friends again and rebuild the list for the new
			// song; the panel stays hidden until step 2 finishes.
			m_step = 0;
			m_SelFriendListController.gameObject.SetActive(false);

			if (m_MusicalTitle != null)
			{
				m_MusicalTitle.m_LabelMusicTitle.text = mdata.mm_title;
				MusicalGameUtill.SetupUILabelByRank(m_MusicalTitle.m_LabelMusicDiffculty, mdata.mm_rank);
				m_MusicalTitle.m_SpriteElementType.spriteName = SelRhythmMusicalController.AttributeType2SprName(mdata.mm_attribute);
				m_MusicalTitle.m_LabelPart.text = MusicalGameUtill.Segment2Name(mdata.mm_segment);
			}
		}

		/// <summary>
		/// フレンドパネル長押し時にプロフィール画面を開く.
		/// </summary>
		public void OnLongPressFrientPanel() 
		{
			// The long-pressed widget sits under a SelFriendPanelController on its parent. The
			// friend is looked up by that panel's id in the list MakeDictionary left, and nothing
			// opens if no entry matches.
			if (UICamera.hoveredObject != null)
			{
				if (UICamera.hoveredObject.transform.parent) 
				{
					SelFriendPanelController sfpc = UICamera.hoveredObject.transform.parent.GetComponent<SelFriendPanelController>();
					if (sfpc != null) 
					{
						// プロフィール画面の呼び出し
						PlayerData.Friend selectfriend = Singleton<UserStatus>.GetInstance().musicalFriendActorList.Find( item => item.id == sfpc.friendId);
						if(selectfriend != null)
						{
							m_menuDisp.OpenProfileFriend(selectfriend);
						}
					}	
				}
			}
		}

		public void ButtonDecideFriend()
		{
			if (UIButtonCustom.current != null)
			{
				SelFriendPanelController sfpc = UIButtonCustom.current.transform.parent.GetComponent<SelFriendPanelController>();
				if (sfpc != null)
				{
					m_selRhythmTutorial.m_emphasisSprite[1].SetActive(false);
					// The id is stored before the callback so the handler can read
					// currentFriendId.
					m_currentFriendId = sfpc.friendId;
					m_selectFinishDelegate();
				}
			}
		}

		/// <summary>
		/// フレンドリストの作成.
		/// </summary>

		public void MakeDictionary()
		{
			m_textureLoderWrapper.Clear();
	
			List<PlayerData.Friend> friendlist = Singleton<UserStatus>.GetInstance().musicalFriendActorList;
			// RemoveAll edits the list held by UserStatus in place, so entries with id 0 or no
			// leader card disappear for every reader of musicalFriendActorList.
			friendlist.RemoveAll( item => item.id == 0);
			friendlist.RemoveAll( item => item.leaderCardData == null);

			// An emptied list is replaced by a single dummy friend from RequestManager, so the
			// tutorial trim below only ever runs on a non-empty list.
			if(friendlist == null || friendlist.Count == 0)
			{
				friendlist = new List<PlayerData.Friend>();
				friendlist.Add(RequestManager.GetOutSideDummyFriend(Singleton<UserStatus>.GetInstance()));
				Singleton<UserStatus>.GetInstance().musicalFriendActorList = friendlist;
			}
			else if(m_tutorialMode == TutorialModeEventSelectOwn )
			{
				//　チュートリアルの場合は、エージェント一人の設定
				var friend01 = friendlist[0];
				friendlist.Clear();
				friendlist.Add(friend01);
				Singleton<UserStatus>.GetInstance().musicalFriendActorList = friendlist;
			}
			
		}
	}
	/// <summary>
	/// フィールドをまとめたクラス.
	/// </summary>
	internal class MusicalTitle
	{
		public UILabel m_LabelMusicDiffculty;
		public UILabel m_LabelMusicTitle;
		public UILabel m_LabelPart;
		public UISprite m_SpriteElementType;

		/// <summary>
		/// All four widgets are found under the SpriteMusicalTitle transform that Awake passes in,
		/// at fixed child paths.
		/// </summary>
		public MusicalTitle(Transform tr)
		{
			m_LabelMusicTitle = tr.FindChild("LabelMusicTitle").GetComponent<UILabel>();
			m_LabelMusicDiffculty = tr.FindChild("_SpriteBase/LabelMusicDiffculty").GetComponent<UILabel>();
			m_LabelPart = tr.FindChild("_SpriteBase/LabelPart").GetComponent<UILabel>();
			m_SpriteElementType = tr.FindChild("_SpriteBase/SpriteElementType").GetComponent<UISprite>();
		}
	}
}
