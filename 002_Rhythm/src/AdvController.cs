/*
 * Plays a scripted adventure scene as a state machine driven from Update. DATA_REQ waits for
 * AdvManager and fetches the entry list for the set dungeon id and type. SOUND_REQ waits until
 * every pending sound callback is ready, MAIN runs the entries in order, and END hides the scene.
 * Each state's entry action runs once, on the first frame that m_step differs from m_stepHis. In
 * MAIN each entry's command runs once when m_advStep changes, and the step then advances on a
 * timer or on a tap.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdvController : Base {
	private enum ASSET_LOC {
		RIGHT,		// 右
		CENTER,		// 中央
		LEFT,		// 左
		PIC,		// 絵
		BG,			// 背景
		MAX, 
	};

	private enum STEP {
		NO,
		DATA_REQ,
		SOUND_REQ,
		MAIN,
		END,
		MAX, 
	}
	private AdvController.STEP	m_step;
	private AdvController.STEP	m_stepHis;

	private AdvChara[]			m_charas;		// キャラ
	private AdvMesWindow		m_mesWindow;	// メッセージウィンドウ
	private GameObject			m_goBtnSkip;	// スキップボタン
	private int					m_advStep;		// 現在の進行度
	private float				m_advStepTime;	// 現在の進行度タイマ
	private float				m_advStepEndTime;// 現在の進行度終了タイマ
	private List<AdvData.Data>	m_datas = null;	// データ本体
	private List<AssetCallBackBase>	m_cbList = new List<AssetCallBackBase>();	// サウンド

	/// <summary>
	/// dungeonId and advType are read when the data becomes ready in DATA_REQ, so set them before
	/// enabling the object.
	/// </summary>
	private int					m_dungeonId = 1010101;	// ダンジョンID
	private AdvData.TYPE		m_advType = AdvData.TYPE.BEFORE_DUNGEON;
	private int					m_advStepHis = -1;	

	// プロパティ
	public int dungeonId{
		set { m_dungeonId = value; }
	}
	public AdvData.TYPE advType{
		set { m_advType = value; }
	}

	/// 終了したか
	public bool isEnd{
		get{ return (m_step == STEP.END); }
	}

//---------------------------
// ステート
//---------------------------
	// 初期化。一度だけコール
	void		Awake()
	{
		Boot.DebugInit(false);

		// キャラを設定
		m_charas = new AdvChara[5];
		// The index order must match ASSET_LOC: right 0, centre 1, left 2, picture 3, background
		// 4. The END loop walks all five slots by that enum.
		m_charas[0] = transform.SafeFind("CharaRight").GetSafeComponent<AdvChara>();
		m_charas[1] = transform.SafeFind("CharaCenter").GetSafeComponent<AdvChara>();
		m_charas[2] = transform.SafeFind("CharaLeft").GetSafeComponent<AdvChara>();
		m_charas[3] = transform.SafeFind("CharaPicture").GetSafeComponent<AdvChara>();
		m_charas[4] = transform.SafeFind("CharaBg").GetSafeComponent<AdvChara>();

		// メッセージウィンドウ
		m_mesWindow = transform.SafeFind("MesWindow").GetSafeComponent<AdvMesWindow>();

		// スキップボタン
		m_goBtnSkip = transform.SafeFind("BtnSkip").gameObject;
	}

	// 初期化
	void		OnEnable()
	{
		// Re-enabling restarts from the data request at the first entry; m_advStepHis of -1 makes
		// entry 0 run its command.
		m_step = STEP.DATA_REQ;
		m_stepHis = STEP.NO;
		m_advStep = 0;
		m_advStepHis = -1;
	}

	// Update is called once per frame
	void		Update()
	{
		if(m_step != m_stepHis) {
			m_stepHis = m_step;

			switch(m_step) {
			case STEP.NO: break;
			case STEP.DATA_REQ:
				Singleton<AdvManager>.GetInstance().Load();
				break;
			case STEP.SOUND_REQ:
				RequestSounds();
				break;
			case STEP.MAIN: break;
			case STEP.END:
				// Only the three character slots and the picture are hidden here, not the
				// background slot 4.
				m_charas[0].SetHide(0.5f);
				m_charas[1].SetHide(0.5f);
				m_charas[2].SetHide(0.5f);
				m_charas[3].SetHide(0.5f);
				m_mesWindow.SetHide();
				m_goBtnSkip.SetActive(false);
				break;
			}
		}

		switch(m_step){
		case STEP.NO: break;
		case STEP.DATA_REQ:
			if(Singleton<AdvManager>.GetInstance().isReady) {
				m_datas = Singleton<AdvManager>.GetInstance().GetData(m_dungeonId, m_advType);
				m_step = STEP.SOUND_REQ;
			}
			break;
		case STEP.SOUND_REQ:
			// An empty callback list counts as ready, so the controller moves straight to MAIN.
			bool isReady = true;
			for(int j = 0; j < m_cbList.Count; j++) {
				if(!m_cbList[j].IsReady) {
					isReady = false;
				}
			}
			if(isReady) {
				m_step = STEP.MAIN;
			}
			break;
		case STEP.MAIN:
			UpdateMain();
			break;
		case STEP.END:
			bool isAct = false;
			for(int i = 0; i < (int)ASSET_LOC.MAX; i++) {
				if(m_charas[i].isAct) {
					isAct = true;
				}
			}
			if(!isAct) {
				// ムービー終了
			}
			break;
		}
	}
	private void		UpdateMain()
	{
		AdvData.Data data = m_datas[m_advStep];

		// ステップが更新されたら
		if(m_advStep != m_advStepHis) {
			m_advStepTime	= Time.realtimeSinceStartup;
			// The end time starts equal to the start time, so only the shake commands, which add
			// 0.5 s, impose a minimum wait.
			m_advStepEndTime	= m_advStepTime;
			m_advStepHis	= m_advStep;

			// 描画処理
			switch(data.cmd){
			case AdvData.CMD.SHOW_RIGHT:
				// Showing a speaker at one position brings that slot to the front and greys the
				// other two character slots; SHOW_MES restores all three.
				m_charas[0].SetShow(data.texture, data.isTexRev, true, 0.5f);
				m_charas[1].SetEnable(false);
				m_charas[2].SetEnable(false);
				m_mesWindow.SetName(data.charaName);
				break;
			case AdvData.CMD.SHOW_CENTER:
				m_charas[1].SetShow(data.texture, data.isTexRev, true, 0.5f);
				m_charas[0].SetEnable(false);
				m_charas[2].SetEnable(false);
				m_mesWindow.SetName(data.charaName);
				break;
			case AdvData.CMD.SHOW_LEFT:
				m_charas[2].SetShow(data.texture, data.isTexRev, true, 0.5f);
				m_charas[0].SetEnable(false);
				m_charas[1].SetEnable(false);
				m_mesWindow.SetName(data.charaName);
				break;
			case AdvData.CMD.SHOW_PIC:
				// Pictures and backgrounds pass false, so their depth is not raised above the
				// characters.
				m_charas[3].SetShow(data.texture, data.isTexRev, false, 0.5f);
				m_mesWindow.SetName(data.charaName);
				break;
			case AdvData.CMD.SHOW_MES:
				m_charas[0].SetEnable(true);
				m_charas[1].SetEnable(true);
				m_charas[2].SetEnable(true);
				m_mesWindow.SetName(data.charaName);
				break;

			case AdvData.CMD.HIDE_RIGHT:
				m_charas[0].SetHide(0.5f);
				break;
			case AdvData.CMD.HIDE_CENTER:
				m_charas[1].SetHide(0.5f);
				break;
			case AdvData.CMD.HIDE_LEFT:
				m_charas[2].SetHide(0.5f);
				break;
			case AdvData.CMD.HIDE_PICTURE:
				m_charas[3].SetHide(0.5f);
				break;
			case AdvData.CMD.BG:
				m_charas[4].SetShow(data.texture, data.isTexRev, false, 0.5f);
				break;
			case AdvData.CMD.BGM:
				break;
			case AdvData.CMD.SHAKE_V_RIGHT:
				m_advStepEndTime += 0.5f;
				m_charas[0].SetShakeV();
				break;
			case AdvData.CMD.SHAKE_V_CENTER:
				m_advStepEndTime += 0.5f;
				m_charas[1].SetShakeV();
				break;
			case AdvData.CMD.SHAKE_V_LEFT:
				m_advStepEndTime += 0.5f;
				m_charas[2].SetShakeV();
				break;
			case AdvData.CMD.SHAKE_V_PIC:
				m_advStepEndTime += 0.5f;
				m_charas[3].SetShakeV();
				break;
			case AdvData.CMD.SHAKE_V_BG:
				m_advStepEndTime += 0.5f;
				m_charas[4].SetShakeV();
				break;
			case AdvData.CMD.SHAKE_H_RIGHT:
				m_advStepEndTime += 0.5f;
				m_charas[0].SetShakeH();
				break;
			case AdvData.CMD.SHAKE_H_CENTER:
				m_advStepEndTime += 0.5f;
				m_charas[1].SetShakeH();
				break;
			case AdvData.CMD.SHAKE_H_LEFT:
				m_advStepEndTime += 0.5f;
				m_charas[2].SetShakeH();
				break;
			case AdvData.CMD.SHAKE_H_PIC:
				m_advStepEndTime += 0.5f;
				m_charas[3].SetShakeH();
				break;
			case AdvData.CMD.SHAKE_H_BG:
				m_advStepEndTime += 0.5f;
				m_charas[4].SetShakeH();
				break;
			}
			// Hiding the window takes precedence over any message in the same entry. Otherwise a
			// non-empty message sets the font size, which clears the label, before typing starts.
			if(data.cmd == AdvData.CMD.HIDE_MES_WINDOW) {
				m_mesWindow.SetHide();
			}else
			if(data.message.Length > 0) {
				m_mesWindow.SetFontSize(data.fontSize);
				m_mesWindow.SetShow(data.message);
			}

			PlaySe();
		}

		// 演出終了チェック
		if(data.message.Length == 0 || (!m_mesWindow.isActMes && !data.isWaitTap)) {
			if(m_advStepEndTime <= Time.realtimeSinceStartup) {
				m_advStep++;		// 演出終わったら進行度を進める
			}
		}

		// 最後まで進行していたら終了へ
		if(m_advStep >= m_datas.Count) {
			m_step = STEP.END;
		}
	}
	private void		OnClick()
	{
		if(m_step != STEP.MAIN) { return; }
 		AdvData.Data data = m_datas[m_advStep];

		// タップ待ち以外なら処理しない
		if(!data.isWaitTap) { return; }

		if(m_advStep < m_datas.Count - 1 && string.IsNullOrEmpty(m_datas[m_advStep+1].sound)) {
		}
		// メッセージ表示中
		if(data.message.Length > 0 && m_mesWindow.isActMes) {
			m_mesWindow.SetDispAllMes();
			return;
		}
		// 演出終了していたら即進行
		m_advStep++;
		// 最後まで進行していたら終了へ
		if(m_advStep >= m_datas.Count) {
			m_step = STEP.END;
		}
	}

	/// アドベンチャーを強制終了
	public void SetSkip()
	{
		// Goes to END from any state, and END's entry action then hides the slots, the window and
		// the skip button.
		m_step = STEP.END;
	}

	// SE再生
	private void PlaySe()
	{
		AdvData.Data data = m_datas[m_advStep];
		// Only logs the sound name; no audio is played here.
		if(!string.IsNullOrEmpty(data.sound)) {
			Dorbetor.Log.i("Play SE: " + data.sound);
		}
	}
	private void RequestSounds() 
	{
	}
}
