/*
 * Shows a song's leaderboard as a scrolling list of reusable plates, and can switch between two
 * ranking lists held by UserStatus. OpenWindow, or the sort panel through OnSwitchRanking, picks a
 * list and calls SetUpRanking. That method grows the plate pool, fills the text through
 * SetRankingPlate, sizes the padding sprites and starts the leader-picture coroutine. Update waits
 * for the first rows' leader pictures, then starts the deck and guest coroutine, and on every
 * frame ScrollContents keeps only the plates near the scroll bar position active. The two
 * coroutines resume from the shared loadLeaderNum and loadDeckNum counters, which OnEnable also
 * uses to restart them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhythm
{
	/// <summary>
	/// Needs m_scrollView, m_rankingPanel and m_menuDisp assigned in the scene, because Awake
	/// parents the padding objects to m_scrollView straight away.
	/// </summary>
	public class SelRhythmRankingController : MonoBehaviour
	{
		public MenuCommonDisp					m_menuDisp					= null;
		public EventDelegate 					m_finishCallback			= null;									//	終了時のコールバック関数
		public GameObject 						m_rankingPanel      		= null;
		public UIScrollView						m_scrollView		  		= null;
		private UIScrollBar						m_scrollBar					= null;
		private GameObject						m_infoLabel	  				= null;
		private SelectorMusicalData				m_selectorMusicalData;
		private int 							rankinglistNum;
		private int								panelNum					= 0;		//	外に出ているランキングの数
		/// <summary>
		/// Pool of plates that only grows; plates beyond the current list length are kept and
		/// hidden rather than destroyed.
		/// </summary>
		private List<RankingPlate> 				rankingPlateList        	= new List<RankingPlate>();
		
		/// <summary>
		/// Number of rows the leader-picture coroutine has passed; a restarted coroutine begins at
		/// this index.
		/// </summary>
		private int 							loadLeaderNum				= 0;
		/// <summary>
		/// Number of rows whose deck and guest pictures have been requested; LoadDeckTexture
		/// resumes from here.
		/// </summary>
		private int 							loadDeckNum					= 0;
		
		/// <summary>
		/// The list now on show; every row index used for the plates, the loaders and the profile
		/// click points into it.
		/// </summary>
		private List<MusicalRankingData>		musicalRankingList			= null;
		
		/// <summary>
		/// The order sets the sort indexes: index 0 selects musicalRankingDataList and index 1
		/// selects friendRankingDataList in OnSwitchRanking.
		/// </summary>
		private readonly List<string> 			SortTextList				= new List<string> { "整體","好友"};
		public SortPanelController 				m_sortPanel					= null;
		private int 							m_selectRanking				= 0;
		
		private GameObject						paddingTopPanel				= null;
		private GameObject						paddingBottomPanel			= null;
		
		/// <summary>
		/// Taken from the main frame sprite of the last plate created; it keeps its previous value
		/// when a setup creates no new plates.
		/// </summary>
		private Vector2							rankingPanelSize			= Vector2.zero;
		
		private EventScorePanelCtrl			m_eventScorePanelCtrl		= null;

		/// <summary>
		/// Stays false until Update has started the deck loader for the current list; SetUpRanking
		/// clears it again.
		/// </summary>
		private bool							isFinishMainTexture;

		/// <summary>
		/// Maps a part index 0 to 3 onto a segment, so PartNum is 4.
		/// </summary>
		private static readonly List<MusicalData.Segment> PartIndex2Segment = new List<MusicalData.Segment> {
			MusicalData.Segment.PART_A,
			MusicalData.Segment.PART_B,
			MusicalData.Segment.PART_C,
			MusicalData.Segment.FULL
		};
		private static int PartNum = PartIndex2Segment.Count;

		/// <summary>
		/// Creates two empty sprite objects under the scroll view to act as spacers above and below
		/// the plates, then hides the window until OpenWindow activates it.
		/// </summary>
		void Awake()
		{
			Transform tfPanel = transform.FindChild("Panel");
			m_scrollBar = tfPanel.FindChild("ScrollBar").GetComponentInChildren<UIScrollBar>();
			m_scrollBar.gameObject.SetActive(false);
			m_infoLabel = transform.FindChild("_SpriteReward/InfoLabel").gameObject;
			
			m_sortPanel = transform.FindChild("SortPanel").GetComponent<SortPanelController>();
			m_eventScorePanelCtrl = transform.SafeFind("EventScorePanel").GetSafeComponent<EventScorePanelCtrl>();

			paddingTopPanel = new GameObject();
			paddingTopPanel.transform.parent = m_scrollView.transform;
			paddingTopPanel.transform.localScale = new Vector3(1f, 1f, 1f);

			paddingTopPanel.AddComponent<UISprite>();
			
			paddingBottomPanel = new GameObject();
			paddingBottomPanel.transform.parent = m_scrollView.transform;
			paddingBottomPanel.transform.localScale = new Vector3(1f, 1f, 1f);
			paddingBottomPanel.AddComponent<UISprite>();
			
			gameObject.SetActive(false);
		}

		public bool isMovingScrollView()
		{
			bool delta = true;
			
			return delta;
		}

		/// <summary>
		/// When _rankingFlag is false, it only shows the info label and returns. The window's own
		/// GameObject is not activated, and the stored data and plates are left as they were.
		/// </summary>
		public void OpenWindow( SelectorMusicalData _smgd , int _parts , bool _rankingFlag = false )
		{
			m_eventScorePanelCtrl.SetDisp(false);
			
			//---留意ポイント：Viewが無効状態だと、一フレーム待たないとランキング作成ができない
			if (!_rankingFlag) {
				m_scrollView.gameObject.SetActive(false);
				m_scrollBar .gameObject.SetActive(false);
				m_infoLabel .gameObject.SetActive(true);
				m_sortPanel .gameObject.SetActive(false);
				m_infoLabel .GetComponent<UILabel>().text = "沒有本曲目的排行榜";
				return;
			}
			
			m_selectorMusicalData = _smgd;
			gameObject.SetActive(true);
			m_scrollView.gameObject.SetActive(true);
			m_sortPanel.gameObject.SetActive(true);
			m_infoLabel.GetComponent<UILabel>().text = "排行榜統計中";
			
			// Each opening starts on sort index 0 and loads the matching list before the first
			// setup.
			m_selectRanking = 0;
			m_sortPanel.Setting(SortTextList, new SortPanelController.SortCallBack(OnSwitchRanking), m_selectRanking);
			musicalRankingList = Singleton<UserStatus>.GetInstance().musicalRankingDataList;
			
			SetUpRanking ();
		}

		/// <summary>
		/// Rebuilds the list for musicalRankingList. With a null list it only sets the visibility
		/// of the scroll bar, info label and score panel and does nothing else. An empty list goes
		/// through the full path with zero rows.
		/// </summary>
		void SetUpRanking(){
			if( musicalRankingList == null || musicalRankingList.Count == 0 ){
				m_scrollBar.gameObject.SetActive(false);
				m_infoLabel.gameObject.SetActive(true);
			}else{
				m_scrollBar.gameObject.SetActive(true);
				m_infoLabel.gameObject.SetActive(false);
			}
			m_eventScorePanelCtrl.SetDisp(false);
			
			if(musicalRankingList != null)
			{
				// The event score panel is shown only when a list exists and UserStatus holds
				// rankingData.
				if(Singleton<UserStatus>.GetInstance().rankingData!=null){
					m_eventScorePanelCtrl.SetDisp(true);
				}

				rankinglistNum = musicalRankingList.Count;
				
				if(null == rankingPlateList || panelNum < rankinglistNum)
				{
					while(panelNum < rankinglistNum)
					{                       
						GameObject _ob = Instantiate(m_rankingPanel , new Vector3(0f , 0f , 0f) , Quaternion.identity) as GameObject;
						RankingPlate _plate = new RankingPlate(_ob);
						
						_plate.m_Base.transform.parent = m_scrollView.transform;
						_plate.m_Base.transform.localScale = new Vector3(1f , 1f , 1f);
						// Each plate sits 115 units below the previous one, starting one step
						// above zero: plate 0 at y=115, plate 1 at 0, plate 2 at -115.
						_plate.m_Base.transform.localPosition = new Vector3(0f , -115 * (panelNum - 1) , 0f);
						
						Transform parts = _plate.m_Base.transform.FindChild("ButtonRanking");
						UIButtonCustom button = parts.gameObject.GetComponent<UIButtonCustom>();
						button.enabled = true;    
						button.tweenTarget = parts.FindChild("SpriteBasePanel").gameObject;
						// The plate's root object becomes the click parameter; OnClickBtnProfile
						// later reads the plate index back from that object's name.
						EventDelegate ev = new EventDelegate(this , "OnClickBtnProfile");
						ev.parameters[0].obj = _plate.m_Base;
						button.onClick.Add(ev);
						
						//  余白パネルの大きさに使うプレートサイズ取得
						rankingPanelSize = new Vector2(_plate.m_MainFrameSprite.width,_plate.m_MainFrameSprite.height);
						
						rankingPlateList.Add(_plate);
						++panelNum;
					}
					
				}
				
				// Every pooled plate gets the clear placeholder texture first, so pictures from
				// the previous list do not show while the new ones load.
				foreach(RankingPlate _plate in rankingPlateList)
				{
					_plate.m_MainCharaTexture.mainTexture = Resources.Load<Texture>("DORVELIO/Common/Effect/dot_clear");
					_plate.m_FriendCharaTexture.mainTexture = Resources.Load<Texture>("DORVELIO/Common/Effect/dot_clear");

					foreach(UITexture deckCharaTex in _plate.m_DeckCharaTextures)
					{
						deckCharaTex.mainTexture = Resources.Load<Texture>("DORVELIO/Common/Effect/dot_clear");
					}
				}

				// Plates past the list length are hidden. ScrollContents then narrows the visible
				// set further on every frame.
				for(int i = 0 ; i < panelNum ; ++i)
				{
					if(i >= rankinglistNum)
					{
						rankingPlateList[i].m_Base.SetActive(false);
					}
					else
					{
						rankingPlateList[i].m_Base.SetActive(true);
					}
				}

				SetRankingPlate();
				
				// The counters are reset before the coroutine starts, so loading begins at row 0
				// of the new list.
				isFinishMainTexture = false;
				loadLeaderNum = 0;
				loadDeckNum = 0;
				
				SetInvisiblePanel();
				
				StartCoroutine( LoadMainCardTexture() );
				
				//  ScrollViewが初回が反映段差を失くすため
				m_scrollView.UpdatePosition();
				m_scrollView.ResetPosition();
			}
		}
		/// <summary>
		/// Places the spacer sprites, each the size of one plate. The top spacer sits at y=55. The
		/// bottom spacer sits 60 units below the last plate: with 5 rows the last plate is at -345
		/// and the spacer at -115*3-60 = -405.
		/// </summary>
		void SetInvisiblePanel(){
			//	表示し始めのタイミング変更
			paddingTopPanel.transform.localPosition = new Vector3(0f , 55 , 0f);
			UISprite _upPaddingPanel = paddingTopPanel.GetComponent<UISprite>();
			_upPaddingPanel.height = (int)rankingPanelSize.y;
			_upPaddingPanel.width = (int)rankingPanelSize.x;

			paddingBottomPanel.transform.localPosition = new Vector3(0f , -115 * (rankinglistNum - 2)  - 60, 0f);
			UISprite _downPaddingPanel = paddingBottomPanel.GetComponent<UISprite>();

			_downPaddingPanel.height = (int)rankingPanelSize.y;
			_downPaddingPanel.width = (int)rankingPanelSize.x;
		}
		
		public enum RANKINGTYPE
		{
			NO			= 0,
			RANKING_1ST,
			RANKING_2ND,		
			RANKING_3RD,
			RANKING_DEFAULT,
			MAX,
		}
		
		/// <summary>
		/// Holds the widgets of one instantiated plate, found by fixed child paths under
		/// ButtonRanking/SpriteBasePanel.
		/// </summary>
		public class RankingPlate
		{
			private const int DECKNUM = 7;						//	デッキに所持できるカード数

			public int 							m_ranking			= 0;

			//	生成したそのもの
			public GameObject					m_Base				= null;
			//	ユーザー名
			public List<UILabel>				m_LabelName			= null;
			//	スコア
			public UILabel						m_LabelScore		= null;
			//	取得レンク
			public UILabel						m_LabelRank			= null;
			//	メインキャラ
			public UITexture					m_MainCharaTexture	= null;
			public bool							m_MainLoadFlag		= false;
			//	デッキ
			public List<UITexture>				m_DeckCharaTextures				= null ;
			//	フレンド
			public UITexture					m_FriendCharaTexture			= null;
			public UISprite						m_RankingSprite					= null;
			public UISprite						m_MainFrameSprite				= null;		//	メインカードの背景画像
			public UILabel						m_RankingLabel					= null;
			public GameObject					m_OwnUserFrame					= null;
			
			public RankingPlate(GameObject _prefab)
			{
				Transform _tf = _prefab.transform;
				Transform parts = _prefab.transform.FindChild("ButtonRanking/SpriteBasePanel");

				m_Base = _tf.gameObject;
				m_LabelScore = parts.FindChild("LabelUserScore").GetComponent<UILabel>();
				m_LabelRank = parts.FindChild("LabelUserRank").GetComponent<UILabel>();
				m_LabelName = new List<UILabel>() ;
				// Four name labels, Label1 to Label4. Indexes 0 to 2 are used for ranks 1 to 3 and
				// index 3 for every other rank.
				for(int i = 1; i <= 4;i++){
					m_LabelName.Add(parts.FindChild("LabelUserName/Label" + i.ToString()).GetComponent<UILabel>() );
				}

				m_MainCharaTexture = parts.FindChild("SpriteMainCharaPanel/SpriteMainCharaIcon").GetComponent<UITexture>();
				
				m_DeckCharaTextures = new List<UITexture>();
				for(int i = 1; i <= DECKNUM; ++i)
				{
					UITexture _texture = parts.FindChild("SpriteDeckCharaPanel/SpriteCharaIcon" + i).GetComponent<UITexture>();
					m_DeckCharaTextures.Add(_texture);
				}
				
				m_FriendCharaTexture = parts.FindChild("SpriteFriendCharaPanel/SpriteFriendCharaIcon").GetComponent<UITexture>();
				m_RankingSprite = parts.FindChild("SpriteRankPanel/RankSprite").GetComponent<UISprite>();
				m_MainFrameSprite = parts.FindChild("SpriteMainCharaPanel").GetComponent<UISprite>();
				m_RankingLabel = parts.FindChild("SpriteRankPanel/RankLabel").GetComponent<UILabel>();
				m_OwnUserFrame = parts.transform.FindChild("OwnFrameSpr").gameObject;
			}
			
			/// <summary>
			/// Shows one name label and either the medal sprite with a ranked frame (ranks 1 to 3)
			/// or the plain frame with a numeric label. For example, rank 2 uses label index 1 and
			/// the 2nd entries of ranking_result, while rank 12 uses label index 3 and shows the
			/// text 12名.
			/// </summary>
			public void SetRanking( int _ranking )
			{
				m_RankingSprite.gameObject.SetActive(false);
				m_RankingLabel.gameObject.SetActive(false);
				m_ranking = _ranking;
				string[] ranking_result = new string[]{ "normal" , "1st", "2nd" , "3rd"};

				for(int i = 0 ; i < 4 ; ++i )
				{
					m_LabelName[i].gameObject.SetActive(false);
				}

				switch (_ranking)
				{
				case 1:
				case 2:
				case 3:
					m_RankingSprite.gameObject.SetActive(true);
					m_RankingLabel.gameObject.SetActive(false);
					m_LabelName[_ranking - 1].gameObject.SetActive(true);
					m_MainFrameSprite.spriteName = "event_ranking_base_" + ranking_result[_ranking];
					m_RankingSprite.spriteName = "event_ranking_" + ranking_result[_ranking];
					break;
				default :
					m_RankingSprite.gameObject.SetActive(false);
					m_RankingLabel.gameObject.SetActive(true);
					m_LabelName[3].gameObject.SetActive(true);
					m_MainFrameSprite.spriteName = "event_ranking_base_" + ranking_result[0];
					m_RankingLabel.text = _ranking.ToString()+ "名";
					break;
				}

				// Plates ranked above 30 are hidden here, but ScrollContents sets active every
				// in-range plate on each frame.
				if(_ranking > 30)
				{
					//ランキング表示上限は30人
					m_Base.SetActive(false);
				}
			}
			
			/// <summary>
			/// Passes the main texture, the image name and OnFinishedLoadMainTex to
			/// TextureAssetCallBack; the created object is not kept.
			/// </summary>
			public void SetMainCharactorIcon(string stringImageName){
				TextureAssetCallBack call = new TextureAssetCallBack( ref m_MainCharaTexture , stringImageName , OnFinishedLoadMainTex );
			}
			/// <summary>
			/// Expects at least seven names; a null entry is passed on unchanged. The element is
			/// copied to a local first because a list indexer cannot be passed by ref.
			/// </summary>
			public void SetDeckCharactorIcon(string[] stringImageNameList){
				for( int i = 0 ; i < DECKNUM ; ++i){
					UITexture _tex = m_DeckCharaTextures[i];
					TextureAssetCallBack call = new TextureAssetCallBack( ref _tex , stringImageNameList[i] , OnFinishedLoadTex );
				}
			}
			public void SetFriendCharactorIcon(string stringImageName){
				TextureAssetCallBack call = new TextureAssetCallBack( ref m_FriendCharaTexture , stringImageName , OnFinishedLoadTex );
			}
			
			/// <summary>
			/// Sets the flag that Update polls before it lets deck loading start.
			/// </summary>
			public void OnFinishedLoadMainTex(UITexture tex){
				if( tex != null ){
					m_MainLoadFlag = true;
				}
			}
			public void OnFinishedLoadTex(UITexture tex){
				if( tex != null ){
				}
			}
		}
		
		/// <summary>
		/// Stops every running loader before the list is replaced, so no coroutine keeps writing
		/// plates for the old list. Indexes other than 0 and 1 change nothing, and the method
		/// always returns true.
		/// </summary>
		private bool OnSwitchRanking( int index ){
			m_infoLabel.gameObject.SetActive(false);
			StopAllCoroutines();
			
			switch (index) {
			case 0:
				musicalRankingList = Singleton<UserStatus>.GetInstance().musicalRankingDataList;
				SetUpRanking ();
				break;
			case 1:
				musicalRankingList = Singleton<UserStatus>.GetInstance().friendRankingDataList;
				SetUpRanking ();
				break;
			}
			return true;
		}
		
		/// <summary>
		/// Unity stops coroutines when the object is deactivated, so this restarts both loaders
		/// from their saved counters when rows are still unloaded.
		/// </summary>
		void OnEnable()
		{
			if (rankinglistNum > loadLeaderNum) {
				StartCoroutine (LoadMainCardTexture ());
			}
			if (rankinglistNum > loadDeckNum) {
				StartCoroutine (LoadDeckTexture ());
			}
		}
		
		/// <summary>
		/// The name label index follows SetRanking's choice: rank 1 to 3 gives index 0 to 2, and
		/// rank 7 gives frameidx 4, which is label index 3. Plate names are 1-based for
		/// OnClickBtnProfile.
		/// </summary>
		void SetRankingPlate(){

			for( int i = 0 ; i < rankinglistNum ; ++i )
			{
				rankingPlateList[i].SetRanking(musicalRankingList[i].m_rank);
				rankingPlateList[i].m_Base.name = "RankingPlate" + (i+1).ToString();

				int frameidx = rankingPlateList[i].m_ranking < 4 ? rankingPlateList[i].m_ranking:4;
				rankingPlateList[i].m_LabelName[frameidx-1].text = musicalRankingList[i].Friend.name;
				rankingPlateList[i].m_LabelScore.text = musicalRankingList[i].m_score.ToString();
				rankingPlateList[i].m_LabelRank.text = musicalRankingList[i].Friend.level.ToString();
				// The own-user frame appears only on the row whose user id matches the local
				// player's id.
				if(musicalRankingList[i].m_user_id == Singleton<UserStatus>.GetInstance().playerBasic.id ){
					rankingPlateList[i].m_OwnUserFrame.SetActive(true);
				}else{
					rankingPlateList[i].m_OwnUserFrame.SetActive(false);
				}
			}
		}
		
		public void Update()
		{
			if( rankingPlateList != null && isFinishMainTexture == false && rankinglistNum != 0 ){
				// The deck and guest pictures start only after the leader pictures of the first 10
				// rows (or all rows, if fewer) report loaded or have been passed by the leader
				// loader. Until then this returns early, so
				// ScrollContents is skipped on those frames.
				for( int i = 0 ; i < (rankinglistNum > 10 ? 10 : rankinglistNum ) ; ++i )
				{
					if( !rankingPlateList[i].m_MainLoadFlag && loadLeaderNum <= i ) return;
				}
				isFinishMainTexture = true;
				
				StartCoroutine( LoadDeckTexture() );
			}
			ScrollContents();
		}

		/// <summary>
		/// Keeps active only rows strictly within 5 of scrollBar.value * rows. With 30 rows and
		/// value 0.5 the centre is 15, so rows 11 to 19 stay active.
		/// </summary>
		public void ScrollContents()
		{
			if(rankingPlateList != null)
			{
				for(int i = 0 ; i < rankinglistNum ; ++i)
				{
					if(i < m_scrollBar.value * rankinglistNum + 5 && i > m_scrollBar.value * rankinglistNum - 5)
					{
						rankingPlateList[i].m_Base.SetActive(true);
					}
					else
					{
						rankingPlateList[i].m_Base.SetActive(false);
					}
				}
			}
		}
		
		/// <summary>
		/// Works on a copy of the list. If rankinglistNum no longer matches the copy's length, it
		/// ends without moving loadLeaderNum. Rows with leader id 0 keep the clear placeholder but
		/// still count as passed. Each row is followed by a 0.1 second wait.
		/// </summary>
		public IEnumerator LoadMainCardTexture() {
			List<MusicalRankingData> _musicalRankingList = new List<MusicalRankingData> (musicalRankingList);
			Hashtable _cardtable = Singleton<MasterStatus>.GetInstance().GetCardMstList;
			string[] _mstList = new string[_cardtable.Keys.Count];
			_cardtable.Keys.CopyTo (_mstList, 0);
			for (int i = loadLeaderNum; i < rankinglistNum; ++i) {

				if (rankinglistNum == _musicalRankingList.Count && _musicalRankingList [i].Friend.leaderCardData.mstId != 0) {
					rankingPlateList [i].SetMainCharactorIcon (CardData.GetCardImageFileName (CardData.CARD_IMAGE_TYPE.S , _musicalRankingList [i].Friend.leaderCardData.mstId));
				}
				
				if (rankinglistNum != _musicalRankingList.Count) {
					yield break;
				}
				
				++loadLeaderNum;
				yield return new WaitForSeconds (0.1f);
				
			}
			
			yield return null;
		}
		
		/// <summary>
		/// For each row it builds seven picture names, leaving entries null where the deck id is 0,
		/// and requests them. After a 0.1 second wait it sets the guest picture, then waits 0.1
		/// seconds again. loadDeckNum advances only after both steps.
		/// </summary>
		public IEnumerator LoadDeckTexture() {
			List<MusicalRankingData> _musicalRankingList = new List<MusicalRankingData> (musicalRankingList);
			
			for (int i = loadDeckNum; i < rankinglistNum; ++i) {
				string[] imageList = new string[7];
				for (int j = 0; j < 7; ++j) {
					if (rankinglistNum == _musicalRankingList.Count && _musicalRankingList [i].deckCardMstId (j) != 0) {
						imageList[j] = CardData.GetCardImageFileName (CardData.CARD_IMAGE_TYPE.S , musicalRankingList[i].deckCardMstId (j));
					}
				}
				
				if (rankinglistNum != _musicalRankingList.Count) {
					yield break;
				}

				rankingPlateList [i].SetDeckCharactorIcon (imageList);
				
				yield return new WaitForSeconds (0.1f);
				
				if (rankinglistNum == _musicalRankingList.Count && _musicalRankingList [i].m_friend_card != 0) {
					rankingPlateList [i].SetFriendCharactorIcon (CardData.GetCardImageFileName (CardData.CARD_IMAGE_TYPE.S , _musicalRankingList [i].m_friend_card));
				} else if (rankinglistNum == _musicalRankingList.Count && _musicalRankingList [i].m_friend_card == 0) {
					rankingPlateList [i].SetFriendCharactorIcon (imageList [0]);
				}
				
				yield return new WaitForSeconds (0.1f);
						
				++loadDeckNum;
				
			}
			yield return null;
		}

		/// <summary>
		/// Works only while UICamera has a hovered object with a parent. The row index comes from
		/// the plate name, so RankingPlate3 opens the profile at index 2 of the current list.
		/// </summary>
		public void OnClickBtnProfile( Object _object )
		{
			if ( (UICamera.hoveredObject != null) && ( UICamera.hoveredObject.transform.parent ))
			{
				int _idx = int.Parse( _object.name.Replace("RankingPlate" , string.Empty) ) - 1;
				PlayerData.Friend vFriend = musicalRankingList[_idx].Friend;
				m_menuDisp.OpenProfileFriend(vFriend);
			}
		}
	}
}
