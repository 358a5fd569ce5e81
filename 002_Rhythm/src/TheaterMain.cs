/*
 * Runs the theater floor view. Setting loads the user's visitors and wires effect pools into the
 * TheaterComponent singleton. It seats each visitor in a slot, registering it in the shared active
 * visitor list and its fruit in a local list. Each frame, Update picks its work from the menu
 * controller's theater mode: growing fruit when the clock value changes, copying TweenParam scales
 * onto fruit and visitors, handling visitor taps, firing random idle actions and switching to look
 * mode after idle time. Static helpers convert between screen positions and isometric cell
 * indices, and speech bubbles get their depth and a shown-count slot from here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class TheaterParam {
	public string m_name;
	public int m_lv;

}

public class TheaterMain : MonoBehaviourCtrl {
	public class LocalUserStatus{
		public List<VisitorData> m_visitorList;
		public List<GiftData.GiftItem> m_giftItemList;

		public LocalUserStatus(){
		}

		/// <summary>
		/// Shares the UserStatus lists by reference. When there is no visitor list, it falls back
		/// to a single default visitor with index 1, so VisitorDisp still seats one visitor in slot
		/// 0; a missing gift list becomes an empty one.
		/// </summary>
		public void Load(){
			// 表示用のユーザし忘れセットセットアップ
			m_visitorList = Singleton<UserStatus>.GetInstance().visitorList;
			if (m_visitorList == null){
				m_visitorList = new List<VisitorData>();
				VisitorData visiDataDef = new VisitorData();
				visiDataDef.index = 1;
				m_visitorList.Add(visiDataDef);
			}
			m_giftItemList = Singleton<UserStatus>.GetInstance().giftItemList;
			if (m_giftItemList == null){
				m_giftItemList = new List<GiftData.GiftItem>();
			}
		}
	}

	//! ビジター表示ライン.
	public class VisitarLine{
		//! 1ラインの表示ビジター数：ゾーン数.
		public const int LINE_VISITOR_NUM = 10;

		/// <summary>
		/// Visitors of the three lines in order; a slot here equals VisitorData.index - 1 in
		/// VisitorDisp.
		/// </summary>
		public VisitorMain[] all;
		
#region Main
		public VisitarLine (){
		}
		
		/// <summary>
		/// Only the first three line objects are read, and only active VisitorMain objects are
		/// found, so the array size depends on what is active. For example, lines of 10, 10 and 10
		/// give 30 slots, with line B starting at 10.
		/// </summary>
		public void Setting(GameObject[] lines_)
		{
			// アクティブ状態のオブジェクトのみ参照が取れる
			VisitorMain[] linesA= lines_[0].GetComponentsInChildren<VisitorMain>();
			VisitorMain[] linesB = lines_[1].GetComponentsInChildren<VisitorMain>();
			VisitorMain[] linesC = lines_[2].GetComponentsInChildren<VisitorMain>();
			
			all = new VisitorMain[linesA.Length + linesB.Length + linesC.Length];

			int num = 0;
			for (int i = 0; i < linesA.Length; ++i){
				all[num] = linesA[i];
				++num;
			}
			for (int i = 0; i < linesB.Length; ++i){
				all[num] = linesB[i];
				++num;
			}
			for (int i = 0; i < linesC.Length; ++i){
				all[num] = linesC[i];
				++num;
			}
		}
		
		public void SettingNoActive(GameObject[] lines_)
		{
			// エリアすべてビジター数1ラインは変更しない
			int size = lines_.Length * LINE_VISITOR_NUM;
			all = new VisitorMain[size];
			for (int i = 0; i < lines_.Length; ++i){
				for (int j = 0; j < LINE_VISITOR_NUM; ++j){
					int num = i * LINE_VISITOR_NUM + j;
					all[num] = lines_[i].transform.SafeFind("chair_" + num + "/Visitor_" + num).GetSafeComponent<VisitorMain>();
				}
			}
		}

		//! ビジターを非表示.
		public void AllVisitarDispOff()
		{
			// Only hides the visitors; the array stays as it is.
			for (int i = 0; i < all.Length; ++i){
				all[i].gameObject.SetActive(false);
			}
		}
#endregion
	}

	struct FloorAttr {
		//! 演出中はビジターリクエストさせるか.ビジターギミックでもセットする
		public bool isGuest;
	}

	private FloorAttr[,] m_FlrAttrMap = null;

	// ビジター演出用
	public GameObject[] visitorPool = null;
	//! ビジターライン.
	public GameObject[] visitorLines = null;
	//! フロアカーソル.
	public GameObject floorCursor = null;
	
	public const int TILE_W = 128;
	public const int TILE_H = 64;
	
	public const int FLOOR_W = TILE_W * 9;
	public const int FLOOR_H = TILE_H * 9;

	public const float FLOOR_OFS_X = 0.0f;
	public const float FLOOR_OFS_Y = TILE_H * 4.5f + 40.0f;
	
	public const int CELL_NUM_W = 9;
	public const int CELL_NUM_H = 9;
	public const int CELL_DEPTH = 5;
	
	/// <summary>
	/// Isometric steps: one cell in x moves 64 right and 32 down, and one cell in y moves 64 left
	/// and 32 down.
	/// </summary>
	public const float CELL_ADD_X = TILE_W / 2.0f;
	public const float CELL_ADD_Y = TILE_H / 2.0f * -1.0f;
	
	public const float CELL_ZERO_X = 0.0f;
	/// <summary>
	/// Cell (0,0) sits 256 above the floor centre: half the floor height (288) minus half a tile
	/// (32).
	/// </summary>
	public const float CELL_ZERO_Y = (FLOOR_H / 2.0f - TILE_H / 2.0f);
	
	//! UIのbaseDepth：階調表示はバグが出やすいのでphase分余裕を見る：フキダシは強調したいのでさらに.
	public const int SPEECH_BASE_DEPTH = 200;
	/// <summary>
	/// Speech depth starts at 200 and moves up 2 per bubble; GetSpeechDepth clamps it at 999.
	/// </summary>
	public const int SPEECH_DEPTH_SIZE = 2;
	
	//! 表示中の訪問者の数.
	private const int VISITOR_FREND_MAX_ST = 2;
	private const int VISITOR_OTHER_MAX_ST = 2;
	
	/// <summary>
	/// Seconds of Time.deltaTime without a tap before MAIN mode switches to look mode.
	/// </summary>
	private const float AUTO_THEATER_LOOK_TIME = 15.0f;

	private TheatreController m_menuController;
	private TutorialTheatreController m_tutorialTheatreController;

	private DragTransform m_dragTransrorm;
	private TweenPosition m_TweenMove = null;
	private GameObject m_effectLight = null;

	/// <summary>
	/// Static so the static helpers can use them; each Setting call overwrites them for all
	/// instances.
	/// </summary>
	private static float m_floorY;
	private static Vector3 m_ui_scale;
	private static NGUIParticle m_effectStar;

	private ArrayList m_fruitList = null;
	private TweenParam[] m_tweenParams = null;
	
	public NGUIParticle effectStar = null;
	
	private bool m_isDisp = false;
	private float m_count;

	//! 愛バター置き場配列
	private Transform[] m_aulaObjects = null;

	private Camera m_uiCam = null;

	//! ローカルユーザーステータス.
	private LocalUserStatus m_userStatus = null;

	// 設置した順にビジターに使わせる
	static private int[] friendSetIdx = new int[12]{
		8,	// 9.
		4,	// 5.
		0,	// 1.
		5,	// 6.
		16,	// 17.
		12,	// 13.
		13,	// 14.
		17,	// 18.
		28,	// 29.
		21,	// 22.
		25,	// 26.
		29,	// 30.
	};
	
	//! フキダシ禁止数.
	private int m_speechDepth;
	/// <summary>
	/// Bubbles granted by DispSpeechOrder and not yet given back by FinishSpeechDisp;
	/// rimitSpeechNum caps it.
	/// </summary>
	private int m_speechNum;

	//! 床移動テイーンから.
	private Vector3 m_tweenMoveFrom;
	//! 床移動テイーンまで.
	private Vector3 m_tweenMoveTo;

	/// <summary>
	/// Clock value of the last fruit check, so Update checks only once per change of now().
	/// </summary>
	private int m_prevFruitElapSec;
	//! シピーク数.
	public int rimitSpeechNum;

	//! チュートリアル用の表示.
	public bool m_isTutorial = false;

	//! 見学モードに変化させる時間.
	private float m_theaterLookTime = 0.0f;
	/// <summary>
	/// Countdown that holds back look-mode checks and effects after the controller has been outside
	/// MAIN and THEATER_LOOK.
	/// </summary>
	private float m_workDelay = 0.0f;

	private void Awake()
	{
	}

	//! 劇場ビューセットアップ.
	public void Setting()
	{
		// A non-null m_userStatus marks that setup is done, and OnEnable's reload depends on it.
		if (m_userStatus != null){
			// すでに起動している
			return;
		}
		// ユーザーステータス取得
		m_userStatus = new LocalUserStatus();
		m_userStatus.Load();

		m_menuController = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
		
		// With no menu controller the tutorial controller is used, which sets m_isTutorial and
		// changes both VisitorDisp and Update.
		if (m_menuController == null){
			m_tutorialTheatreController = Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl;
		}

		// The same ancestor three levels up supplies the UI scale used by GetFloorPosition.
		m_uiCam = transform.parent.parent.parent.gameObject.GetComponent<Camera>();
		
		Transform floorParent = null;
		
		if (m_menuController != null){
			floorParent = m_menuController.GetFloorObjectsParent();
		}else{
			floorParent = m_tutorialTheatreController.GetFloorObjectsParent();
			m_isTutorial = true;
		}
		
		Singleton<TheaterComponent>.GetInstance().addEpParticleCtrl = transform.SafeFind("EffectAddEp").GetSafeComponent<NGUIParticlePool>();
		Singleton<TheaterComponent>.GetInstance().effectFruitHitCtrl = floorParent.SafeFind("EffectFruitHit").GetSafeComponent<NGUIParticlePool>();
		Singleton<TheaterComponent>.GetInstance().effectFruitMoveCtrl = floorParent.SafeFind("EffectFruitMove").GetSafeComponent<NGUIParticlePool>();
		Singleton<TheaterComponent>.GetInstance().effectGetPresentBoxCtrl = floorParent.SafeFind("EffectGetPresentBox").GetSafeComponent<NGUIParticle>();
		

		m_aulaObjects = new Transform[2];
		m_aulaObjects[0] = transform.SafeFind("FloorObjects/EffectAula00");
		m_aulaObjects[1] = transform.SafeFind("FloorObjects/EffectAula01");

		m_dragTransrorm = transform.GetSafeComponent<DragTransform>();

		m_TweenMove = transform.GetSafeComponent<TweenPosition>();
		// Keeps the tween end points so OnFinishedTweenMove can put them back after other code
		// changes them.
		m_tweenMoveFrom = m_TweenMove.from;
		m_tweenMoveTo = m_TweenMove.to;

		m_fruitList = new ArrayList();

		// Floor height used by PositionToCellIdx.
		m_floorY = transform.localPosition.y;
		m_ui_scale = transform.parent.parent.parent.localScale;
		m_effectStar = effectStar;

		m_isDisp = false;
		m_count = 0;

		// UI階調のリセット
		m_speechDepth = SPEECH_BASE_DEPTH;
		m_speechNum = 0;

		// Index 0 drives fruit scale and index 1 drives visitor scale, following the component
		// order on this object.
		m_tweenParams = GetComponents<TweenParam>();

		// ビジターはNGUIの表示でルート表現やめたのでここで初期化する
		VisitorDisp(true);
		
		//表示プレゼント初期化
		if (!m_isTutorial){
			m_menuController.LoadTheaterLayoutToStart();
		}
		
		// Sets a starting point so Update first checks fruit when the clock value changes.
		m_prevFruitElapSec = Singleton<UserStatus>.GetInstance().playerBasic.now();
	}
	
	private void OnEnable()
	{
		// OnEnable may run before Setting; until then there is nothing to reload.
		if (m_userStatus != null){
			m_userStatus.Load();
		}
	}
	
	//! フルーツ生成チェック.
	public void OrderCheckVisitorBearFruit()
	{
		// Checks right away, whether or not the clock value has changed.
		CheckVisitorBearFruit(Singleton<UserStatus>.GetInstance().playerBasic.now());
	}
	
	//! 全ビジターの情報アップデート.
	public void UpdateAllVisitorData()
	{
		// ユーザーステータス再取得
		m_userStatus.Load();
		
		// Matches by index and stops at the first shown visitor that matches; data with no shown
		// visitor is skipped.
		foreach(VisitorData visitorData in m_userStatus.m_visitorList){
			// Finds the shown visitor whose data carries the same index.
			foreach (VisitorMain visitor in Singleton<TheaterComponent>.GetInstance().activeVisitorList){
				if (visitor.GetVisitorData().index == visitorData.index){
					visitor.SetVisitorData(visitorData);
					break;
				}
			}
		}
	}

	public LocalUserStatus GetLocalUserStatus()
	{
		return m_userStatus;
	}

	public void SetDragTransformEnable(bool flag_)
	{
		// Clears any drag input in progress before enabling or disabling dragging.
		m_dragTransrorm.InputClear();
		m_dragTransrorm.enabled = flag_;
	}

	public TweenPosition GetTweenMove()
	{
		return m_TweenMove;
	}

	public GameObject[] GetVisitorLines()
	{
		return visitorLines;
	}

	public ArrayList GetFruitList()
	{
		return m_fruitList;
	}

	//! 愛バター置けるか.
	public bool IsFreeAulaObject()
	{
		// Free when either slot is inactive.
		if (m_aulaObjects[0].gameObject.activeSelf && m_aulaObjects[1].gameObject.activeSelf
		){ 
			return false;
		}else{
			return true;
		}
	}

	//! 空いている愛バター置き場を返す：無ければNull.
	public Transform GetAulaObject()
	{
		// Slot 0 is preferred.
		if (!m_aulaObjects[0].gameObject.activeSelf){ 
			return m_aulaObjects[0];
		}
		if (!m_aulaObjects[1].gameObject.activeSelf){ 
			return m_aulaObjects[1];
		}
		return null;
	}

	//! テイーン終了.
	public void OnFinishedTweenMove()
	{
		// Puts back the end points captured in Setting.
		m_TweenMove.from = m_tweenMoveFrom;
		m_TweenMove.to = m_tweenMoveTo;
	}
	
	public void DispEffectLight(bool isDisp_)
	{
		if (m_effectLight != null){
			m_effectLight.SetActive(isDisp_);
		}
	}
	
	public void VisitorDisp(bool isDisp_)
	{
		// ビジターをOFF
		for (int i = 0; i < visitorLines.Length; ++i){
			visitorLines[i].SetActive(isDisp_);
		}
		
		// ビジターセット取得
		VisitarLine visitarLine = new VisitarLine();
		visitarLine.Setting(visitorLines);
		if (isDisp_ == true){
			// ビジター情報取得
			m_userStatus.Load();

			//! ビジター全ライン表示OFF
			visitarLine.AllVisitarDispOff();

			if (!m_isTutorial){
				foreach(VisitorData visitorData in m_userStatus.m_visitorList){
					if (visitorData.visitorType != VisitorData.VISITOR_TYPE.NONE){
						Debug.Log("set user visitor : index = " + (visitorData.index - 1));
					}
					// Index is 1-based, so index 1 uses all[0]; it must lie between 1 and
					// all.Length.
					VisitorMain visitor = visitarLine.all[visitorData.index - 1];
					visitor.gameObject.SetActive(true);
					visitor.Setting(visitorData);
					// 表示管理
					Singleton<TheaterComponent>.GetInstance().activeVisitorList.Add(visitor);
					// フルーツ管理：表示はされている
					m_fruitList.Add(visitor.transform.SafeFind("Fruit").GetSafeComponent<FruitMain>());
				}
			}else{
				// チュートリアルビジター描画はVisitorDataをいじって表示だけ
				for (int i = 0; i < 8; ++i){
					VisitorData visitorData = new VisitorData();
					visitorData.index = i+1;
					visitorData.rarity = VisitorData.DROP_RARITY.NORMAL;
					visitorData.visitorType = VisitorData.VISITOR_TYPE.NONE;
					visitorData.assetType = AssetData.TYPE.EMOTIONAL;
					visitorData.assetNum = 10;

					VisitorMain visitor = visitarLine.all[visitorData.index - 1];
					visitor.gameObject.SetActive(true);
					visitor.Setting(visitorData);
					// 表示管理
					Singleton<TheaterComponent>.GetInstance().activeVisitorList.Add(visitor);
					// フルーツ管理：表示はされている
					m_fruitList.Add(visitor.transform.SafeFind("Fruit").GetSafeComponent<FruitMain>());
				}
			}
		}
		
		m_isDisp = isDisp_;
	}
	
	//! 名前表示切替
	public void SetDispAllName(bool flag_)
	{
		foreach (VisitorMain visitor in Singleton<TheaterComponent>.GetInstance().activeVisitorList){
			visitor.SetNameDisp(flag_);
		}
	}
	
	public void DispFloorCursor(bool isActive_)
	{
		floorCursor.SetActive(isActive_);
	}
	
	public void SetFloorCursorCellPos(Vector2 idx_)
	{
		floorCursor.transform.localPosition = CellIdxToFloorPosition(idx_);
	}
	
	static public Vector3 GetUIScale()
	{
		return m_ui_scale;
	}

	static public Vector3 GetFloorPosition(Vector3 pos_)
	{
		Vector3 localPos = Vector3.zero;
		// 床のローカルポジションに置くには
		// ローカルポジションとワールドポジションのスケール比を掛けてやればいいのか
		localPos.x = pos_.x / m_ui_scale.x;	
		// Turns a world offset into floor-local units. For example, with scale 0.5, x 10 becomes
		// 20; z stays 0.
		localPos.y = pos_.y / m_ui_scale.y;
		return localPos;
	}
	
	static public bool IsActiveCellIdx(Vector2 idx_)
	{
		// Valid indices are 0 to 8 on each axis.
		if (idx_.x >= CELL_NUM_W || idx_.y >= CELL_NUM_H || idx_.x < 0 || idx_.y < 0){
			return false;
		}
		return true;
	}
	
	// 床フロアのスクリーン座標をセル位置に変換
	static public Vector2 PositionToCellIdx(Vector3 pos_)
	{
		// Moves y to floor-relative coordinates, then undoes the isometric mapping. For example, a
		// shifted point (0,-64) gives tmpY -1 and tmpX 1, so cell (1,1). The int cast truncates
		// toward zero.
		pos_.y -= (m_floorY + Screen.height / 2);
		int tmpY = (int)((pos_.x + pos_.y * 2.0f) / TILE_W);
		int tmpX = (int)((pos_.x - pos_.y * 2.0f) / TILE_W);
		return new Vector2(tmpX, tmpY * -1.0f);
	}
	
	static public Vector3 CellIdxToFloorPosition(Vector2 idx_)
	{
		// Floor理想の左上に該当するセルが(x, y) = (0, 0)
		Vector3 floorPos = Vector3.zero;
		// For example, cell (2,1): x is 64*2 - 64 = 64, and y is 256 - 64 - 32 = 160.
		floorPos.x = FLOOR_OFS_X + CELL_ADD_X * idx_.x;
		floorPos.y = CELL_ZERO_Y - TILE_H / 2.0f * idx_.x;
		floorPos.x -= CELL_ADD_X * idx_.y;
		floorPos.y -= TILE_H / 2.0f * idx_.y;
		return floorPos;
	}
	
	static public void ExecEffectStar()
	{
		if (m_effectStar == null){
			return;
		}
		
		// Does nothing when no effectStar was assigned.
		m_effectStar.EmissionUsePool();
	}

	//! ビジターが栽培かくにんかんにん.
	private void CheckVisitorBearFruit(int now_)
	{
		int now = now_;
		foreach (VisitorMain visitor in Singleton<TheaterComponent>.GetInstance().activeVisitorList){
			if (visitor.IsFruit()){
				// 収穫可能でも栽培できない
				continue;
			}
			
			int time = visitor.GetVisitorData().nextHarvestDate;
			// Fruit grows once nextHarvestDate is reached; with now 1000, a time of 1000 grows
			// fruit.
			if (time > now){
				continue;
			}
			
			Debug.Log("fruit! :now " + now + ":time " + time);
			visitor.BearFruit();
		}
	}

	//! ビジター不定期アニメーション
	private void ExecVisitorIdleAction()
	{
		// ランダムにビジターの不定期アニメーション
		if (Singleton<TheaterComponent>.GetInstance().activeVisitorList.Count == 0){
			return;
		}
		// The int upper bound is excluded, so 5 visitors give 1 to 4 actions. Picks can repeat the
		// same visitor.
		int execVisitorNum = Random.Range(1, Singleton<TheaterComponent>.GetInstance().activeVisitorList.Count);	// アクション人数を決める
		int safeBreak = 0;
		while(execVisitorNum > 0){
			++safeBreak;
			if (safeBreak >= 100){
				Debug.LogWarning("safeBreak: " + name + "->ExecShortAction");
				break;
			}
			
			//ビジター添え字抽選
			int targIdx = Random.Range(0, Singleton<TheaterComponent>.GetInstance().activeVisitorList.Count);
			VisitorMain visitorMain = (VisitorMain)Singleton<TheaterComponent>.GetInstance().activeVisitorList[targIdx];
			if (visitorMain != null){
				// 不定期アクション（ランダム幅）.
				VisitorIdleAction visitorIdleAction = visitorMain.transform.GetSafeComponent<VisitorIdleAction>();
				visitorIdleAction.Action();
			}
			
			--execVisitorNum;
		}
	}
	
	//! 劇場UIのデプス取得.
	public int GetSpeechDepth()
	{
		// Moves 2 per call within 200 to 999: the first call after a reset returns 202.
		m_speechDepth = Mathf.Clamp(m_speechDepth + SPEECH_DEPTH_SIZE, SPEECH_BASE_DEPTH, 999);
		return m_speechDepth;
	}
	
	//! フキダシ出していいか.
	public bool DispSpeechOrder()
	{
		// Every true result must be matched by a FinishSpeechDisp call, or the slot stays taken.
		if (m_speechNum >= rimitSpeechNum){
			return false;
		}
		++m_speechNum;
		return true;
	}
	
	//! フキダシ演出終わった.
	public void FinishSpeechDisp()
	{
		--m_speechNum;
	}
	
	//! 劇場UIのデプスリセット.
	public void ResetSpeechDepth()
	{
		m_speechDepth = SPEECH_BASE_DEPTH;
	}

	private void UpdateEffectFruit()
	{
		// フルーツ
		foreach (FruitMain fruit in m_fruitList){
			// All fruit share one scale value.
			fruit.transform.localScale = m_tweenParams[0].value;
		}
	}
	
	private void UpdateEffectVisitor()
	{
		// ビジター
		if (!m_tweenParams[1].gameObject.activeSelf){
			return;
		}
		foreach (VisitorMain visitor in Singleton<TheaterComponent>.GetInstance().activeVisitorList){
			visitor.transform.localScale = m_tweenParams[1].value;
		}
		
		// メニューコントロール.
		if (m_menuController.TheaterMode == TheatreController.THEATER_MODE.THEATER_LOOK ||
		    m_menuController.TheaterMode == TheatreController.THEATER_MODE.FRIEND_TEATER
		){
			// ビジタータップ受け付け.
			if (!Singleton<YmCmnLib>.GetInstance().IsTap()) {
				return;
			}
			// クリックチェック.
			Vector2 pos = m_uiCam.ScreenToWorldPoint(Singleton<YmCmnLib>.GetInstance().GetTapPoint());
			Collider2D col = Physics2D.OverlapPoint(pos);
			if (!col)
				return;
			RaycastHit2D hit = Physics2D.Raycast(pos, -Vector2.up);
			if (!hit){
				return;
			}
			// Tap targets are named "Visitor_N". The hit object itself carries the VisitorMain.
			string[] str = hit.transform.name.Split("_"[0]);
			if (str[0] == "Visitor"){
				VisitorMain visitor = hit.transform.GetSafeComponent<VisitorMain>();
				visitor.TouchActionBegin();
			}
		}
	}
	
	//! ビジター表示切替；フルーツに依存してます：フルーツの親要素操作.
	public void SetDispVisitarFruit(bool flag_)
	{
		foreach (FruitMain fruit in GetFruitList()) {
			// Hidden fruit and fruit in its get action keep their current look.
			if (!fruit.gameObject.activeSelf){
				continue;
			}
			if (fruit.IsExecGetAction()){
				continue;
			}
			
			fruit.DispSprite(flag_);
		}
	}

	//! 見学モードに移行するか.
	private void CheckTheaterLook()
	{
		// Only runs in MAIN mode with no mode order pending. A tap resets the timer, and 15
		// seconds without one switches to look mode.
		if (m_menuController.TheaterMode != TheatreController.THEATER_MODE.MAIN
			|| m_menuController.IsTheaterModeOrder()
		){
			return;
		}

		// リセット
		if (Singleton<YmCmnLib>.GetInstance().IsTap()){
			m_theaterLookTime = 0.0f;
		}

		m_theaterLookTime += Time.deltaTime;
		
		if (m_theaterLookTime < AUTO_THEATER_LOOK_TIME){
			return;
		}

		m_theaterLookTime = 0;

		// モード変更
		m_menuController.OnClickTheaterLook();
	}
	
	//! 更新.
	void Update()
	{
		if (MonoBehaviourCtrl.IsPause()){
			return;
		}
		
		if (!m_isDisp){
			return;
		}
		
		if (m_isTutorial){
			// The tutorial only animates fruit scale.
			UpdateEffectFruit();
			return;
		}

		if (m_menuController.TheaterMode == TheatreController.THEATER_MODE.FRIEND_TEATER){
			UpdateEffectVisitor();

			m_count += Singleton<YmCmnLib>.GetInstance().GetCountValue();
			// Idle actions fire when the count lands within 1 past a multiple of 600; for example,
			// 599.5 then 600.3 gives a remainder of 0.3, so they fire.
			if (m_count % 600 < 1){
				ExecVisitorIdleAction();
			}
			return;
		}
		
		// Modes below START_MAIN do nothing.
		if (m_menuController.TheaterMode < TheatreController.THEATER_MODE.START_MAIN){
			return;
		}
		
		if (Singleton<TheaterComponent>.GetInstance().theatreCtrl.IsEtcMenuDisp
			|| Singleton<TheaterComponent>.GetInstance().theatreCtrl.IsJewelShopDisp
		){
			return;
		}

		m_count += Singleton<YmCmnLib>.GetInstance().GetCountValue();
		if (m_menuController.TheaterMode != TheatreController.THEATER_MODE.MAIN
			&& m_menuController.TheaterMode != TheatreController.THEATER_MODE.THEATER_LOOK
		){
			//　見学で解除するように戻した
			m_workDelay = Singleton<YmCmnLib>.GetInstance().GetCountValue() * 30;
		}

		// 送られて来たコマンド反映があるか.
		if (m_menuController.IsReserveNextTheaterMode()){
			// A reserved mode is applied, and the rest of the frame is skipped.
			m_menuController.ReflectReserveNextTheaterMode();
			return;
		}

		if (m_workDelay > 0){
			m_workDelay -= Singleton<YmCmnLib>.GetInstance().GetCountValue();
			return;
		}
		
		// 見学モードに遷移するか.
		CheckTheaterLook();
		
		// 演出開始
		if (m_menuController.TheaterMode == TheatreController.THEATER_MODE.MAIN){
			int elapSec = Singleton<UserStatus>.GetInstance().playerBasic.now();
			// Fruit is checked once per change of the clock value.
			if (m_prevFruitElapSec != elapSec){
				CheckVisitorBearFruit(elapSec);
				m_prevFruitElapSec = elapSec;
			}
			UpdateEffectFruit();
		}

		UpdateEffectVisitor();

		// 不定期アニメーション.
		if (m_count % 600 < 1 && m_menuController.TheaterMode == TheatreController.THEATER_MODE.MAIN){
			ExecVisitorIdleAction();
		}
	}

}
