/*
 * Holds references to the widgets of the musical select screen, all looked up once in the
 * constructor by fixed child paths under the given root. Several arrays are sized before lookup
 * and filled by index from numbered child names, so the hierarchy needs a child for every index. A
 * missing path makes FindChild return null, and the GetComponent or gameObject access after it
 * then throws. The bar base positions are copied at construction, so they record where the bars
 * sat at that moment.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rhythm
{
	/// <summary>
	/// The GUI parts of the musical select screen, found once under its root.
	/// </summary>
	public class SelRhythmMusical
	{
		// 曲のドラム（ジャケット）
		public UIPanel			m_ContainerBgGroup;
		/// <summary>
		/// The scroll view that holds the active jacket containers; ActiveBgContainer is found
		/// through its transform.
		/// </summary>
		public UIScrollView		m_ContainerScrollView;
		public SpringPanel		m_SpringPanel;
		public UICenterOnChild	m_UICenterOnChild;
		/// <summary>
		/// Parent of the numbered ContainerBg children, and also the object that carries the
		/// UICenterOnChild.
		/// </summary>
		public Transform		m_ActiveBgContainer;
		/// <summary>
		/// Found directly under ContainerBgGroup, outside the scroll view, so moving the scroll
		/// view does not move its children.
		/// </summary>
		public Transform		m_InactiveBgContainer;
		/// <summary>
		/// Index i is the child ContainerBg{i}; the TextureJacket and LoadingIcon at the same index
		/// are children of that container.
		/// </summary>
		public GameObject[]		m_ContainerBg = new GameObject[SelRhythmMusicalController.MAX_DISP_DATA];
		public UITexture[]		m_TextureJacket = new UITexture[SelRhythmMusicalController.MAX_DISP_DATA];
		public GameObject[]		m_LoadingIcon = new GameObject[SelRhythmMusicalController.MAX_DISP_DATA];
		/// <summary>
		/// Sits under its own PanelJacketDummy, apart from the scrolled jackets.
		/// </summary>
		public UITexture		m_TextureJacketDummy;
		public GameObject		m_ContainerEffect;
		public GameObject		m_IconSwipe;
		public GameObject		m_ButtonCursorU;
		public GameObject		m_ButtonCursorD;

		// 前後の曲のバー（5本のリング）
		public GameObject[]		m_ContainerB = new GameObject[5];
		/// <summary>
		/// Index i is ContainerBar/ContainerT{i}, paired with ContainerB{i} at the same index.
		/// </summary>
		public GameObject[]		m_ContainerT = new GameObject[5];
		/// <summary>
		/// Uses the same indices as m_ContainerB and m_ContainerT.
		/// </summary>
		public Vector3[]		m_ContainerBPos = new Vector3[5];
		public Vector3[]		m_ContainerTPos = new Vector3[5];
		public int				m_ContainerBTopIndex;
		public int				m_ContainerTBottomIndex;
		/// <summary>
		/// Element i is the LabelSubBarTitle child of bar i in the matching set; the sprite arrays
		/// below follow the same rule with SpriteSubBarOption.
		/// </summary>
		public UILabel[]		m_LabelSubBarTitleB = new UILabel[5];
		public UILabel[]		m_LabelSubBarTitleT = new UILabel[5];
		public UISprite[]		m_SpriteSubBarOptionB = new UISprite[5];
		public UISprite[]		m_SpriteSubBarOptionT = new UISprite[5];

		// 選択中の曲の情報
		public UILabel			m_LabelCurrentTitle;
		public UILabel			m_LabelCurrentSubTitle;
		public UISprite			m_SpriteAttribute;
		public UILabel			m_LabelPlayNum;
		/// <summary>
		/// Lies under ContainerInfo/ContainerTimeLimit, so deactivating that container also hides
		/// this label.
		/// </summary>
		public UILabel			m_LabelTimeLimit;
		/// <summary>
		/// Looked up under ContainerPart, not under ContainerInfo like the fields next to it.
		/// </summary>
		public UISprite			m_SpriteComingSoon;
		public GameObject		m_EventPtUp;

		// 難易度
		public GameObject		m_ButtonDifficulty;
		/// <summary>
		/// The Background child of m_ButtonDifficulty, not a separate button.
		/// </summary>
		public GameObject		m_ButtonDifficultyColor;
		public UISprite			m_SpriteDirricultyPanel;
		/// <summary>
		/// Taken from the object of the difficulty panel itself; GetComponent gives null rather
		/// than throwing if that object has no TweenColor.
		/// </summary>
		public TweenColor		m_LevelTweenColor;
		public UILabel			m_LabelDifficultyRank;
		/// <summary>
		/// Sized in the constructor, because its length comes from
		/// MusicalData.MAX_MUSICAL_LEVEL_NUM.
		/// </summary>
		public UISprite[]		m_SpriteLevelIcon;

		// パート（A, B, C, FULL）
		public UISprite[]		m_SpritePartPanel = new UISprite[4];
		/// <summary>
		/// [i, j] is SpritePartOption{j} under SpritePartPanel{i}, which gives four parts with
		/// three options each.
		/// </summary>
		public UISprite[,]		m_SpritePartOption = new UISprite[4, 3];
		/// <summary>
		/// Index i matches m_SpritePartPanel[i], and each entry is a child of that panel; the same
		/// holds for m_LabelAP.
		/// </summary>
		public UISprite[]		m_SpriteRank = new UISprite[4];
		public UILabel[]		m_LabelAP = new UILabel[4];

		// ボタン
		public UISprite			m_ButtonRewardSprite;
		public GameObject		m_ButtonDownLoad;
		public GameObject		m_ButtonEventPlay;

		// イベント
		public GameObject		m_EventBanner;
		public GameObject		m_panelTicket;
		public UILabel			m_LabelEventHaveTicket;
		/// <summary>
		/// A child of m_ButtonEventPlay, not of the ticket panel.
		/// </summary>
		public UILabel			m_LabelEventPlayTicket;
		/// <summary>
		/// [0] sits in the ticket panel and [1] on the event play button.
		/// </summary>
		public UITexture[]		m_TextureEventTicketIcon = new UITexture[2];
		/// <summary>
		/// m_PtBoostTime and m_TicketBoostTime each own a child named LabelTime, which is held in
		/// the label field after it.
		/// </summary>
		public GameObject		m_PtBoostTime;
		public UILabel			m_PtBoostTimeLabel;
		public GameObject		m_TicketBoostTime;
		public UILabel			m_TicketBoostTimeLabel;

		// 操作ロック
		public GameObject		m_GuardMask;
		public GameObject		m_GuardMaskSub;

		public SelRhythmMusical(Transform tr)
		{
			m_ContainerBgGroup = tr.FindChild("ContainerBgGroup").GetComponent<UIPanel>();
			// The path goes through ContainerBgGroup, the same object that was looked up just
			// above.
			m_ContainerScrollView = tr.FindChild("ContainerBgGroup/ContainerScrollView").GetComponent<UIScrollView>();
			// NGUI adds the spring only once the view is first moved, so it may still be missing.
			m_SpringPanel = m_ContainerScrollView.GetComponent<SpringPanel>();
			m_ActiveBgContainer = m_ContainerScrollView.transform.FindChild("ActiveBgContainer");
			m_InactiveBgContainer = tr.FindChild("ContainerBgGroup/InactiveBgContainer");
			// The centring component is read from the active container, not from the scroll view.
			m_UICenterOnChild = m_ActiveBgContainer.GetComponent<UICenterOnChild>();
			// The loop bound is the array length, so the number of jacket containers looked up
			// follows MAX_DISP_DATA.
			for (int i = 0; i < m_ContainerBg.Length; ++i) {
				m_ContainerBg[i] = m_ActiveBgContainer.FindChild("ContainerBg" + i).gameObject;
				m_TextureJacket[i] = m_ContainerBg[i].transform.FindChild("TextureJacket").GetComponent<UITexture>();
				m_LoadingIcon[i] = m_ContainerBg[i].transform.FindChild("LoadingIcon").gameObject;
			}
			m_TextureJacketDummy = tr.FindChild("PanelJacketDummy/TextureJacketDummy").GetComponent<UITexture>();
			m_ContainerEffect = tr.FindChild("ContainerEffect").gameObject;
			m_IconSwipe = tr.FindChild("IconSwipe").gameObject;
			m_ButtonCursorU = tr.FindChild("ButtonCursorU").gameObject;
			m_ButtonCursorD = tr.FindChild("ButtonCursorD").gameObject;

			for (int i = 0; i < m_ContainerB.Length; ++i) {
				// Both sets share the ContainerBar parent and the same numbering from 0 to 4.
				m_ContainerB[i] = tr.FindChild("ContainerBar/ContainerB" + i).gameObject;
				m_ContainerT[i] = tr.FindChild("ContainerBar/ContainerT" + i).gameObject;
				// The base positions the ring moves the bars from.
				m_ContainerBPos[i] = m_ContainerB[i].transform.localPosition;
				m_ContainerTPos[i] = m_ContainerT[i].transform.localPosition;
				m_LabelSubBarTitleB[i] = m_ContainerB[i].transform.FindChild("LabelSubBarTitle").GetComponent<UILabel>();
				m_LabelSubBarTitleT[i] = m_ContainerT[i].transform.FindChild("LabelSubBarTitle").GetComponent<UILabel>();
				m_SpriteSubBarOptionB[i] = m_ContainerB[i].transform.FindChild("SpriteSubBarOption").GetComponent<UISprite>();
				m_SpriteSubBarOptionT[i] = m_ContainerT[i].transform.FindChild("SpriteSubBarOption").GetComponent<UISprite>();
			}
			m_ContainerBTopIndex = 0;
			m_ContainerTBottomIndex = 0;

			m_LabelCurrentTitle = tr.FindChild("ContainerInfo/LabelCurrentTitle").GetComponent<UILabel>();
			m_LabelCurrentSubTitle = tr.FindChild("ContainerInfo/LabelCurrentSubTitle").GetComponent<UILabel>();
			m_SpriteAttribute = tr.FindChild("ContainerInfo/SpriteAttribute").GetComponent<UISprite>();
			m_LabelPlayNum = tr.FindChild("ContainerInfo/LabelPlayNum").GetComponent<UILabel>();
			m_LabelTimeLimit = tr.FindChild("ContainerInfo/ContainerTimeLimit/LabelTimeLimit").GetComponent<UILabel>();
			m_SpriteComingSoon = tr.FindChild("ContainerPart/SpriteComingSoon").GetComponent<UISprite>();
			m_EventPtUp = tr.FindChild("ContainerInfo/EventPtUp").gameObject;

			m_ButtonDifficulty = tr.FindChild("ButtonDifficulty").gameObject;
			m_ButtonDifficultyColor = tr.FindChild("ButtonDifficulty/Background").gameObject;
			m_SpriteDirricultyPanel = tr.FindChild("SpriteDirricultyPanel").GetComponent<UISprite>();
			// The TweenColor is read from the same object as the difficulty panel sprite.
			m_LevelTweenColor = m_SpriteDirricultyPanel.GetComponent<TweenColor>();
			m_LabelDifficultyRank = m_SpriteDirricultyPanel.transform.FindChild("LabelDifficultyRank").GetComponent<UILabel>();
			// One icon per two levels: the second half of the levels shows the same icons big.
			m_SpriteLevelIcon = new UISprite[MusicalData.MAX_MUSICAL_LEVEL_NUM / 2];
			// The icons are named SpriteLevelIcon0 upward. Because of integer division, 10 levels
			// look up icons 0 to 4, and an odd count such as 11 also gives 5.
			for (int i = 0; i < m_SpriteLevelIcon.Length; ++i) {
				m_SpriteLevelIcon[i] = m_SpriteDirricultyPanel.transform.FindChild("SpriteLevelIcon" + i).GetComponent<UISprite>();
			}

			for (int i = 0; i < m_SpritePartPanel.Length; ++i) {
				Transform part = tr.FindChild("ContainerPart/SpritePartPanel" + i);
				m_SpritePartPanel[i] = part.GetComponent<UISprite>();
				// j runs to 3, matching the second dimension of m_SpritePartOption.
				for (int j = 0; j < 3; ++j) {
					m_SpritePartOption[i, j] = part.FindChild("SpritePartOption" + j).GetComponent<UISprite>();
				}
				m_SpriteRank[i] = part.FindChild("SpriteRank").GetComponent<UISprite>();
				m_LabelAP[i] = part.FindChild("LabelAP").GetComponent<UILabel>();
			}

			// The sprite's parent carries the reward button.
			m_ButtonRewardSprite = tr.FindChild("ButtonReward/SpriteReward").GetComponent<UISprite>();
			m_ButtonDownLoad = tr.FindChild("ButtonDownLoad").gameObject;
			m_ButtonEventPlay = tr.FindChild("ButtonEventPlay").gameObject;

			m_EventBanner = tr.FindChild("EventBanner").gameObject;
			m_panelTicket = tr.FindChild("PanelTicket").gameObject;
			m_LabelEventHaveTicket = m_panelTicket.transform.FindChild("LabelEventHaveTicket").GetComponent<UILabel>();
			// The play-ticket label and the second ticket icon come from the event play button,
			// while the held-ticket label and the first icon come from the ticket panel.
			m_LabelEventPlayTicket = m_ButtonEventPlay.transform.FindChild("LabelEventPlayTicket").GetComponent<UILabel>();
			m_TextureEventTicketIcon[0] = m_panelTicket.transform.FindChild("TextureEventTicketIcon").GetComponent<UITexture>();
			m_TextureEventTicketIcon[1] = m_ButtonEventPlay.transform.FindChild("TextureEventTicketIcon").GetComponent<UITexture>();
			m_PtBoostTime = tr.FindChild("ContainerInfo/PtBoostTime").gameObject;
			m_PtBoostTimeLabel = m_PtBoostTime.transform.FindChild("LabelTime").GetComponent<UILabel>();
			m_TicketBoostTime = tr.FindChild("ContainerInfo/TicketBoostTime").gameObject;
			m_TicketBoostTimeLabel = m_TicketBoostTime.transform.FindChild("LabelTime").GetComponent<UILabel>();

			m_GuardMask = tr.FindChild("GuardMask").gameObject;
			m_GuardMaskSub = tr.FindChild("GuardMaskSub").gameObject;
		}
	}
}
