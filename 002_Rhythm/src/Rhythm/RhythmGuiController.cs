/*
 * Drives the in-game rhythm HUD and then the post-song result sequence. Awake caches every widget,
 * and SetGameData must run before Update does anything, because it fills the bonus panels, rank
 * lines and life segments from the song data and then sets isSetOk. During play, UpdateDataByTap
 * and UpdateDataByTime push new score, combo, life, rank colour and part state. Update catches the
 * shown score up to its target and steps each combo-bonus panel through its reveal. At the end,
 * StartResultEffect runs a coroutine that chains the result, event, reward, relationship and
 * friend-request screens; callers poll isPlayResultEffect until it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Rhythm
{
	public class RhythmGuiController : MonoBehaviour
	{
		/// <summary>
		/// Hides the title sprite, the leader cut-in texture, the five result-stage controllers and
		/// the SNS button. The event result and event order screens are left as they are.
		/// </summary>
		public void AllClear()
		{
			transform.FindChild("SpriteResultTitle").gameObject.SetActive(false);
			transform.FindChild("TextureMainChara").gameObject.SetActive(false);
			m_rggrc.gameObject.SetActive(false);
			m_rgrc.gameObject.SetActive(false);
			m_rgbuc.gameObject.SetActive(false);
			m_rgctyc.gameObject.SetActive(false);
			m_rgrfc.gameObject.SetActive(false);
			m_snsButton.SetActive(false);
		}
		
		// ----------------------------------------
		// 毎クオーターのボーナス関連
		private class PanelBonus
		{
			/// <summary>
			/// Looks up the panel's number label, back sprites, icon sprite and two particle
			/// wrappers by child name, so each PanelBonus child must contain all six. m_effStep
			/// starts at 0, meaning no reward yet.
			/// </summary>
			public PanelBonus(Transform tr)
			{
				m_effStep = 0;
				m_labelNum = tr.FindChild("LabelNum").gameObject.GetComponent<UILabel>();
				m_SpriteBack = tr.FindChild("SpriteBack").gameObject.GetComponent<UISprite>();
				m_SpriteBack2 = tr.FindChild("SpriteBack2").gameObject.GetComponent<UISprite>();
				m_SpriteMain = tr.FindChild("SpriteBonus").gameObject.GetComponent<UISprite>();
				m_ParticleOpen = tr.FindChild("particle0").gameObject.GetComponent<ParticleWrapper>();
				m_ParticleAppeal = tr.FindChild("particle1").gameObject.GetComponent<ParticleWrapper>();
			}
			
			/// <summary>
			/// 0 means no reward yet, 1 means earned and waiting for the tap particle to end, 3
			/// means the icon is shown. Update sets 2 only briefly.
			/// </summary>
			public int m_effStep;
			public UILabel m_labelNum;
			public UISprite m_SpriteMain;
			public UISprite m_SpriteBack;
			public UISprite m_SpriteBack2;
			public ParticleWrapper m_ParticleOpen;
			public ParticleWrapper m_ParticleAppeal;
			/// <summary>
			/// The particle whose isPlaying Update watches: first the tap effect passed to
			/// UpdateDataByTap, then m_ParticleOpen once the reveal starts.
			/// </summary>
			public EffectWrapper m_obsParticle;
		}
		/// <summary>
		/// Five entries in Awake order. Indexes 0 to 3 are combo-border rewards and index 4 is the
		/// MC present.
		/// </summary>
		private List<PanelBonus> m_panelBonus = new List<PanelBonus>();
		// ----------------------------------------
		
		private int m_dispScore;
		// 表示するスコア
		private int m_tagetScore;
		// 目標のスコア
		private UILabel m_labelScore;
		// スコアラベル
		private List<UISprite> m_spriteRankLine = new List<UISprite>();
		// ランクのボーダー線
		private float m_scoreBorderDenominator;
		// スコアゲージの総スコア(ゲージ表示100%で表示される数値)
		private ParticleWrapper m_scoreParticle;
		// パーティクル
		private ParticleWrapper m_lifeParticle;
		// パーティクル
		private GameObject m_toughnessEffect;
		// 体力エフェクト
		
		private int m_dispCombo;
		// コンボ
		private UILabel m_labelCombo;
		/// <summary>
		/// Played with guiComboAnime0 when the combo rises and guiComboAnime1 when it falls.
		/// </summary>
		private Animation m_comboAnime;
		// コンボアニメ
		
		private UILabel m_labelResumeCount;
		private Animation m_resumeCountAnime;
		
		private UISprite m_gageLife;
		// 体力ゲージ
		private float oldLifePow = 1.0f;
		// 体力ゲージ:前回
		private GameObject m_gageLifeSub;
		// 体力ゲージ
		private readonly static Color32[] rankSprColor = new Color32[] 
		{
			new Color32(255, 98, 67, 255),
			new Color32(255, 191, 67, 255),
			new Color32(160, 255, 67, 255),
			new Color32(67, 200, 255, 255),
		};
		/// <summary>
		/// Ordered from full life to critical. LifeEffect picks index 0 at 90% or more, 1 below
		/// 90%, 2 below 50% and 3 below 20%.
		/// </summary>
		private readonly static Color32[] lifeSprColor = new Color32[] 
		{
			new Color32(0, 252, 255, 255),
			new Color32(0, 255, 30, 255),
			new Color32(255, 246, 0, 255),
			new Color32(255, 54, 0, 255),
		};
		
		private UISprite m_spriteLifeSkill;
		// 体力消費スキル
		private UISprite m_spriteComboSkill;
		// コンボ継続性スキル
		private UISprite m_spriteScoreGage;
		// スコアゲージ
		private GameObject m_spriteBorderList;
		// 体力ボーダー
		private UISprite m_spriteHighScore;
		// ハイスコア
		private Animation m_scoreLoveAnime;
		
		/// <summary>
		/// True only for FULL-segment songs outside the normal tutorial; UpdateDataByTime shows the
		/// part label only while this holds.
		/// </summary>
		private bool m_partEnable;
		// パート表示がONOFF
		private GameObject m_panelPart;
		// パートのパネル
		private UISprite m_labelPart;
		// パートのラベル
		
		private Animation m_animation;
		// リザルトアニメ
		private RhythmGuiGameResultController m_rggrc;
		// リザルトリボンコントローラ
		private RhythmGuiRewardController m_rgrc;
		// 報酬画面
		private RhythmGuiBeliveUpController m_rgbuc;
		// BeliveUp
		private RhythmGuiCloseToYouController m_rgctyc;
		// CloseToYouコントローラ
		private RhythmGuiRequestFriendController m_rgrfc;
		// RequestFriendコントローラ
		private RhythmGuiEventResultController m_rgerc;
		/// <summary>
		/// Holds whether the continue or pause window is showing its warning, as read each frame in
		/// Update; a change in this value toggles the appeal particles on revealed bonus panels.
		/// </summary>
		private RhythmGuiEventOrderController m_rgeoc;
		public GuiContinueWindow m_continueWindow;
		// コンティニューウィンドウ
		public RhythmPauseMenuContoller m_pauseMenuWindow;
		// ポーズメニューウィンドウ
		private SimpleDialogCtrl m_dialog;
		private BoxCollider m_pauseButtonCollision;
		// 一時停止ボタンのHitCollision
		private UISprite m_pauseButtonSprite;
		// 一時停止ボタンのスプライト
		public GameObject m_buttomPanel;
		// 下パネル
		private GameObject m_snsButton;
		// SNSボタン
		private bool m_isDispEffectByComboBonus;
		// コンボボーナスが取れた際のエフェクトを監視する必要があるかどうか
		
		private RhythmGameData m_rhythmGameData;
		// リズムゲームデータ
		public UnityEngine.Camera m_uiCamera;
		// カメラ
		private float m_borderPunctuation;
		// 表示するバーガーゲージの１単位が幅幾つか
		private int m_borderCount;
		// 表示するバーガーゲージの個数
		private bool m_isPlayResultEffect;
		// 演出再生中かどうか
		
		private void Awake()
		{
			// All lookups here are by fixed hierarchy paths, so renaming a child in the prefab
			// breaks this method with a null reference.
			m_uiCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
			
			m_buttomPanel = transform.FindChild("GameGui").FindChild("SpriteBaseBottom").gameObject;
			Transform centerTransform = transform.FindChild("GameGui").FindChild("SpriteBaseTop").FindChild("CenterTop");
			Transform leftTransform = transform.FindChild("GameGui").FindChild("SpriteBaseTop").FindChild("LeftTop");
			m_labelScore = leftTransform.FindChild("SpriteBaseGage/ContainerScore/LabelScore").gameObject.GetComponent<UILabel>();
			m_labelScore.text  = "0";
			m_scoreParticle = leftTransform.FindChild("SpriteBaseGage/ContainerScore/effect").gameObject.GetComponent<ParticleWrapper>();
			m_lifeParticle = leftTransform.FindChild("SpriteBaseGage/LifeEffect").gameObject.GetComponent<ParticleWrapper>();
			m_labelCombo = centerTransform.FindChild("PanelCombo").FindChild("LabelCombo").gameObject.GetComponent<UILabel>();
			m_labelCombo.text = "0";
			m_comboAnime = m_labelCombo.transform.parent.GetComponent<Animation>();
			
			m_labelResumeCount = transform.FindChild("GameGui/ResumeCount/LabelCount").GetComponent<UILabel>();
			m_labelResumeCount.text = "3";
			m_resumeCountAnime = m_labelResumeCount.transform.parent.GetComponent<Animation>();
			// The resume countdown starts hidden; ResumeCountEffect shows it and hides it again.
			m_labelResumeCount.transform.parent.gameObject.SetActive( false );
			
			m_gageLife = leftTransform.FindChild("SpriteBaseGage/SpriteLifeGage").gameObject.GetComponent<UISprite>();
			m_gageLifeSub = leftTransform.FindChild("SpriteBaseGage/SpriteLifeGageSub").gameObject;
			// Life gauge starts in the full-life colour and the score gauge in the lowest rank
			// colour, empty.
			m_gageLife.color = lifeSprColor[0];
			m_spriteBorderList = leftTransform.FindChild("SpriteBaseGage/SpriteLifeBorder").gameObject;
			m_spriteScoreGage = leftTransform.FindChild("SpriteBaseGage/SpriteScoreGage").gameObject.GetComponent<UISprite>();
			m_spriteScoreGage.fillAmount = 0.0f;
			m_spriteScoreGage.color = rankSprColor[0];
			m_spriteComboSkill = centerTransform.FindChild("PanelCombo/SpriteComboSkill").gameObject.GetComponent<UISprite>();
			m_spriteComboSkill.gameObject.SetActive(false);
			m_spriteHighScore = leftTransform.FindChild("SpriteBaseGage/ContainerScore/SpriteHighScore").gameObject.GetComponent<UISprite>();
			m_spriteHighScore.gameObject.SetActive(false);
			m_scoreLoveAnime = leftTransform.FindChild("SpriteBaseGage/ContainerScore/SpriteLoveEffect").GetComponent<Animation>();
			m_toughnessEffect = leftTransform.FindChild("SpriteBaseGage/ToughnessEffect").gameObject;
			
			// Expects children PanelBonus0 to PanelBonus4 under CenterTop; the count of five is
			// what fixes the last index, 4, as the MC panel.
			for(int i = 0; i < 5; ++i){
				m_panelBonus.Add(new PanelBonus(centerTransform.FindChild("PanelBonus"+i)));
			}
			
			// Three rank border lines, positioned later in SetGameData from mm_rankBorderList.
			for(int i = 0; i < 3; ++i){
				m_spriteRankLine.Add(leftTransform.FindChild("SpriteBaseGage/SpriteScoreGage/SpriteRankLine"+i).gameObject.GetComponent<UISprite>());
			}
			
			
			m_animation = transform.FindChild("GameGui").GetComponent<Animation>();
			m_rggrc = transform.FindChild("ResultGui").GetComponent<RhythmGuiGameResultController>();
			m_rgrc = transform.FindChild("RewardGui").GetComponent<RhythmGuiRewardController>();
			m_rgbuc = transform.FindChild("BeliveUpGui").GetComponent<RhythmGuiBeliveUpController>();
			m_rgctyc = transform.FindChild("CloseToYouGui").GetComponent<RhythmGuiCloseToYouController>();
			m_rgrfc = transform.FindChild("RequestFriendGui").GetComponent<RhythmGuiRequestFriendController>();
			m_rgerc = transform.FindChild("EventResultGui").GetComponent<RhythmGuiEventResultController>();
			// The event result screen is given the result ribbon controller directly, so both
			// refer to the same instance.
			m_rgerc.rggrc = m_rggrc;
			m_rgeoc = transform.FindChild("EventOrderGui").GetComponent<RhythmGuiEventOrderController>();
			m_snsButton = transform.FindChild("SNSButton").gameObject;
			// Both HUD bars start hidden.
			transform.FindChild("GameGui").FindChild("SpriteBaseTop").gameObject.SetActive(false);
			transform.FindChild("GameGui").FindChild("SpriteBaseBottom").gameObject.SetActive(false);
			
			m_pauseButtonCollision = centerTransform.parent.FindChild("RightTop/ButtonStop").GetComponent<BoxCollider>();
			m_pauseButtonSprite = m_pauseButtonCollision.transform.FindChild("ButtonImage").GetComponent<UISprite>();
			
			m_panelPart = transform.FindChild("GameGui/SpriteBaseBottom/ContainerPart").gameObject;
			m_labelPart = m_panelPart.transform.FindChild("Label/LabelPart").GetComponent<UISprite>();
			m_panelPart.SetActive(false);
		}
		
		private void Start()
		{
		}
		
		private bool isSetOk;
		
		private void Update()
		{
			// Nothing runs before SetGameData has stored the game data, or while calibration mode
			// is active.
			if (isSetOk == false || m_rhythmGameData.m_calibrationMode != 0)
			{
				return;
			}

			if(m_dispScore < m_tagetScore)
			{
				// The step is large enough that the shown score reaches the target in one frame
				// for typical values. For example, from 1200 toward 3400 the sum is clamped by
				// Mathf.Min to 3400.
				m_dispScore += 999999;
				m_dispScore = Mathf.Min(m_dispScore, m_tagetScore);
				m_labelScore.text = m_dispScore.ToString();
				if(m_dispScore > m_rhythmGameData.m_highScore){
					// The high-score mark appears once the shown score passes the stored high
					// score, except in the normal tutorial. Nothing in this class hides it again.
					m_spriteHighScore.gameObject.SetActive(m_rhythmGameData.m_tutorialMode != (int)RhythmRamData.TutorialType.NORMAL_TUTO && true);
				}
			}
			
			// 完了後に押せるようになるボタンが出現するかどうか
			bool oldPopu = m_isDispEffectByComboBonus;
			m_isDispEffectByComboBonus = m_continueWindow.IsOpenWarning()||m_pauseMenuWindow.IsOpenWarning();
			// 出現してから一定時間で進む
			for(int i = 0; i < m_panelBonus.Count; ++i){
				// effStep = 1　まだエフェクト出てない
				// effStep = 2　括弧エフェクト出てる
				// effStep = 3　完了
				if(m_panelBonus[i].m_effStep == 1 && !m_panelBonus[i].m_obsParticle.isPlaying){	// 展開前ならエフェクト再生開始
					// Reached only after the tap particle stored by UpdateDataByTap has stopped.
					// The panel then plays its own opening particle and swaps the number for the
					// reward icon.
					m_panelBonus[i].m_obsParticle = m_panelBonus[i].m_ParticleOpen;					// ロックオン
					m_panelBonus[i].m_obsParticle.Play();							// 再生
					m_panelBonus[i].m_effStep = 2;									// 演出中へ
					m_panelBonus[i].m_labelNum.gameObject.SetActive(false);
					m_panelBonus[i].m_SpriteBack.gameObject.SetActive(true);
					// When the next panel still shows a border number, a second back sprite is
					// turned on to join the two. Panels whose border was missing had their label
					// hidden in SetGameData, so they get no joining sprite.
					if(i < 3 && m_panelBonus[i+1].m_labelNum.gameObject.activeSelf){	// この後数値を表示させるなら結合させてみる
						m_panelBonus[i].m_SpriteBack2.gameObject.SetActive(true);
					}
					m_panelBonus[i].m_SpriteMain.gameObject.SetActive(true);
					// Indexes below MAX_COMBO_REWARD_NUM take their icon from the combo reward
					// list; any other index, such as the MC panel, uses the MC reward's rarity
					// icon.
					if(i < MusicalData.MAX_COMBO_REWARD_NUM){
						m_panelBonus[i].m_SpriteMain.spriteName = m_rhythmGameData.m_personal.mm_comboRewardList[i].GetGameRarityIcon();
					} else {
						m_panelBonus[i].m_SpriteMain.spriteName = m_rhythmGameData.m_personal.mm_mcReward.GetGameRarityIcon();
					}
					// The panel ends this frame at step 3, so only the warning-toggle branch below
					// acts on it afterwards.
					m_panelBonus[i].m_effStep = 3;
				}else if(m_panelBonus[i].m_effStep == 2 && !m_panelBonus[i].m_obsParticle.isPlaying){
					continue;
				}else if(m_panelBonus[i].m_effStep == 3 && m_isDispEffectByComboBonus != oldPopu){
					if(m_isDispEffectByComboBonus){
						// パーティクルのSortingOrder設定ができないので、ボタンのUIパネルをコピーして設定する
						m_panelBonus[i].m_ParticleAppeal.transform.parent.gameObject.AddComponent<UIPanel>();
						// Turning the parent off and on forces the newly added panel and its depth
						// to take effect before the particle is shown.
						m_panelBonus[i].m_ParticleAppeal.transform.parent.GetComponent<UIPanel>().depth = 7000;
						m_panelBonus[i].m_ParticleAppeal.transform.parent.gameObject.SetActive(false);
						m_panelBonus[i].m_ParticleAppeal.transform.parent.gameObject.SetActive(true);
						m_panelBonus[i].m_ParticleAppeal.gameObject.SetActive(true);
					}else{
						UIPanel panel = m_panelBonus[i].m_ParticleAppeal.transform.parent.gameObject.GetComponent<UIPanel>();
						if(panel != null){
							// Removing the added panel returns the particle to its normal draw
							// order before it is hidden.
							GameObject.Destroy(panel);
						}
						m_panelBonus[i].m_ParticleAppeal.transform.parent.gameObject.SetActive(false);
						m_panelBonus[i].m_ParticleAppeal.transform.parent.gameObject.SetActive(true);
						m_panelBonus[i].m_ParticleAppeal.gameObject.SetActive(false);
					}
				}
			}

		}
		
		public void ForceUpdateScore()
		{
			// Setting the shown score one below the target makes the next Update see a gap,
			// rewrite the label and clamp back to the target. With target 0 it becomes -1 and
			// returns to "0".
			m_dispScore = m_tagetScore - 1;
		}
		
		public void StartBeginEffect()
		{
			m_animation.Play("guiGameGuiAnime1");
		}
		
		/// <summary>
		/// The flag is set before the coroutine starts, so a poll of isPlayResultEffect on the same
		/// frame already reads true.
		/// </summary>
		public void StartResultEffect(RhythmGameData rgd, RhythmController tutorialController)
		{
			m_isPlayResultEffect = true;
			StartCoroutine(ResultEffect(rgd, tutorialController));
		}
		
		public bool isPlayResultEffect()
		{
			return m_isPlayResultEffect;
		}
		
		/// <summary>
		/// Each stage starts only after the previous one reports that it has stopped playing. The
		/// skip choice is passed along from the result ribbon to the event screen, then to the
		/// reward screen and then to the relationship screen.
		/// </summary>
		public IEnumerator ResultEffect(RhythmGameData rgd, RhythmController tutorialController)
		{
			bool isNextSkip = false;
			// After a mission clear, the SD info layer and its parent are activated and given
			// bingo info before the sequence starts.
			if (Singleton<UserStatus>.GetInstance().musicalFinishResult.isMissionClear) 
			{
				// 課題クリアSD演出
				m_rggrc.m_sdInfoLayer.parent.gameObject.SetActive(true);
				m_rggrc.m_sdInfoLayer.gameObject.SetActive(true);
				Singleton<UserStatus>.GetInstance().SetMenuSdInfo(
					MenuSdInfoCtrl.MenuSdInfo.CreateBingoInfo(CharacterData.ID.MAX)
					);
			}

			// ゲーム終了
			m_animation.Play("guiGameGuiAnime0");
			
			while(m_animation.isPlaying){
				yield return null;
			}
			
			// SNSの操作を出現できるようにする
			if(rgd.m_tutorialMode == (int)RhythmRamData.TutorialType.NOT_TUTORIAL || rgd.m_tutorialMode == (int)RhythmRamData.TutorialType.FIRST_TIME){
				m_snsButton.SetActive(true);
			}
			
			// The score battle order effect runs only for score battle plays that are not flagged
			// as disabled, and its object is deactivated once it ends.
			if (rgd.IsScoreBattlePlay && (rgd.m_spFlag_isDisableScoreBattle == false)) {
				// スコアバトル
				m_rgeoc.SetParameter(rgd);
				m_rgeoc.StartEffect(false);
				while(m_rgeoc.isPlayEffect()){
					yield return null;
				}
				m_rgeoc.gameObject.SetActive(false);
			}

			// リザルトへ
			m_rggrc.StartEffect(rgd);
			
			while(m_rggrc.isPlayEffect()){
				yield return null;
			}
			
			isNextSkip = m_rggrc.isNextSkip();

			// イベントの演出
			if (MonoSingleton<RequestManager>.GetInstance().isNoHost ||
				EventDataAccessor.Common.isEventEnable && 
				(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA || rgd.m_personal.mm_type == MusicalData.Type.EVENT)
			) {
				m_rgerc.SetParameter(rgd);
				m_rgerc.StartEffect(isNextSkip);
				
				while(m_rgerc.isPlayEffect()){
					yield return null;
				}
				
				isNextSkip = m_rgerc.isNextSkip();
			}
			
			// 報酬
			m_rgrc.SetParameter(rgd,tutorialController);
			m_rgrc.StartEffect(isNextSkip);
			
			while(m_rgrc.isPlayEffect()){
				yield return null;
			}
			
			// 恋仲になった演出
			m_rgctyc.SetParameter(rgd,tutorialController);
			m_rgctyc.StartEffect(m_rgrc.isNextSkip());
			
			while(m_rgctyc.isPlayEffect()){
				yield return null;
			}
			
			m_snsButton.SetActive(false);
			
			m_rgrfc.SetParameter(rgd,tutorialController);
			m_rgrfc.StartEffect();
			
			while(m_rgrfc.isPlayEffect()){
				yield return null;
			}
			
			Debug.Log("end");
			m_isPlayResultEffect = false;
		}
		
		/// <summary>
		/// ゲームデータを受け取りて諸々初期化
		/// </summary>
		public void SetGameData(RhythmGameData rgd, OptionMenuData.RhythmQuality rq)
		{
			m_rhythmGameData = rgd;
			
			// パフォームマスター
			int useJewel = 5;
			int performId = m_rhythmGameData.m_personal.mm_mstID;
			MasterData.PerformMst useJewelMst = Singleton<MasterStatus>.GetInstance().GetPerformMst(performId);
			if (useJewelMst != null)
				useJewel = useJewelMst.retry_used_jewel_num;
			
			// コンティニューウィンドウ
			m_continueWindow = new GuiContinueWindow(useJewel);
			
			// The S-rank border is the 100% point of the score gauge, so a score above it gives a
			// fill amount over 1.
			m_scoreBorderDenominator = m_rhythmGameData.m_personal.GetRankRewardPackData(MusicalData.ClearType.S).border;
			
			m_dialog = 
				UnityEngine.GameObject.Find("DialogPanelSimple").transform.FindChild("Dialog").GetComponent<SimpleDialogCtrl>();
				
			// ポーズメニューウィンドウ
			m_pauseMenuWindow = 
				new RhythmPauseMenuContoller(
					m_dialog.transform.FindChild("ContainerPause"),
					m_dialog,
					rgd.m_personal);
			
			// bonusボーダー値
			for(int i = 0; i < m_panelBonus.Count-1; ++i){
				if(i < m_rhythmGameData.m_personal.mm_comboBorderList.Length && m_rhythmGameData.m_personal.mm_comboBorderList[i] > 0){
					m_panelBonus[i].m_SpriteMain.spriteName = "present_base_combo";
					m_panelBonus[i].m_labelNum.text = m_rhythmGameData.m_personal.mm_comboBorderList[i].ToString();
				}else{
					m_panelBonus[i].m_labelNum.gameObject.SetActive(false);
				}
			}
			
			// mcの条件が入っていたら表示
			if(m_rhythmGameData.m_mcStartTime != 0){
				m_panelBonus[m_panelBonus.Count-1].m_SpriteMain.spriteName = "present_base_mc";
			}
			
			// ランクのボーダー線
			for(int i = 0; i < m_spriteRankLine.Count; ++i){
				// Each line sits at the fraction of gauge width its border makes of the S border.
				// For example, a width of 400, a border of 30000 and an S border of 60000 give x =
				// 200.
				float rankPow = (float)m_rhythmGameData.m_personal.mm_rankBorderList[i] / m_scoreBorderDenominator;
				m_spriteRankLine[i].transform.localPosition = new Vector3(m_spriteScoreGage.localSize.x * rankPow, -4.0f, 0.0f);
			}
			
			// リーダーキャラ
			CardData leadercardData = m_rhythmGameData.GetCardDataByLeader();
			if (leadercardData != null) 
			{
				// BeliveUp演出用カットバック
				UITexture texture = transform.FindChild("TextureMainChara").GetComponent<UITexture>();
				// The cut-in texture is loaded through a callback object, and the CloseToYou name
				// labels take the leader's name, romanised name and colour.
				new TextureAssetCallBack(ref texture, leadercardData.fileCutinByShowType);
				
				CharacterData heroineData = Singleton<UserStatus>.GetInstance().characterList.Find (item => {
					return (item.characterId == leadercardData.characterId);
				});
				if (heroineData != null) 
				{
					CharacterDataProfileTable.CharacterDataMainProfile profile = Singleton<CharacterDataProfileTable>.GetInstance ().GetMainProfile ((CharacterData.ID)heroineData.characterId);
					UILabel jpNameLabel = transform.FindChild ("CloseToYouGui/EffLines/LineH/CharaName/Label").GetComponent<UILabel> ();
					jpNameLabel.text = profile.name;
					UILabel engNameLabel = transform.FindChild ("CloseToYouGui/EffLines/LineH/CharaName/Label/Label").GetComponent<UILabel> ();
					engNameLabel.text = profile.rome_name;
					engNameLabel.color = profile.main_color;
				}
			}
			
			// パート表示
			if(rgd.m_personal.mm_segment == MusicalData.Segment.FULL){
				m_partEnable = true;
			}else{
				m_partEnable = false;
			}
			
			// The normal tutorial hides the whole centre top area, with the combo and bonus
			// panels, turns off the part label, and removes pause when its sub mode is 0. The
			// first-musical mode always removes pause.
			if(rgd.m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO){
				Transform centerTransform = transform.FindChild("GameGui").FindChild("SpriteBaseTop").FindChild("CenterTop");
				centerTransform.gameObject.SetActive(false);
				m_partEnable = false;
				if (rgd.m_tutorialModeSub == 0) {
					m_pauseButtonCollision.gameObject.SetActive(false);
				}
			}else if(rgd.m_tutorialMode == (int)RhythmRamData.TutorialType.FIRST_MUSICAL){
				m_pauseButtonCollision.gameObject.SetActive(false);
			}
			
			// 画質設定によって拠り所を消す(super)
			if (rq != OptionMenuData.RhythmQuality.HIGH)
			{
				transform.FindChild("GameGui/SpriteBaseBottom/rhythm_base_info_bottom/rhythm_base").gameObject.SetActive(false);
				transform.FindChild("GameGui/SpriteBaseTop/rhythm_base_info_top/rhythm_base").gameObject.SetActive(false);
			}
			
			// 体力ゲージの申し訳程度のwidth管理
			if(m_rhythmGameData.m_personal.mm_damageList != null){			// mmで判断
				// The life gauge is split into segments of one damage unit, using
				// mm_damageList[1]. For example, life 1000 with damage 300 gives 3 full segments
				// and a remainder of 100, so 4 segments.
				int damage = m_rhythmGameData.m_personal.mm_damageList[1];
				m_borderCount = m_rhythmGameData.m_life / damage;
				int mod = m_rhythmGameData.m_life - m_borderCount * damage;
				if(mod > 0){
					m_borderCount++;
				}
				m_borderPunctuation = (float)m_gageLife.width / (float)m_borderCount;
				GameObject ObjBase = m_spriteBorderList.transform.FindChild("BorderSprite").gameObject;
				ObjBase.transform.localPosition = new Vector3(0f,0f,0f );
				// Clones of the border template go at one segment width times 1 up to borderCount,
				// so the last marker lands at the gauge's full width. The template itself stays at
				// 0.
				for ( float fw = 1; fw <= m_borderCount; fw++ ) {					// 配置
					GameObject cloneObject = UnityEngine.Object.Instantiate(ObjBase) as GameObject;
					cloneObject.transform.parent = m_spriteBorderList.transform;
					cloneObject.transform.localPosition = new Vector3(m_borderPunctuation * fw ,0f,0f );
					cloneObject.transform.localScale = new Vector3(1f,1f,1f );
				}
			}
			// Only now does Update begin working.
			isSetOk = true;
		}
		
		public void SetGameDataTensionBonus(RhythmGameData rgd)
		{
			Transform containerTensionTransform = transform.FindChild("GameGui/SpriteBaseBottom/ContainerTesion");
			// In tension-point mode the icon and text show the current bonus effect; otherwise the
			// whole tension container is hidden.
			bool isTensionMode = Singleton<RhythmRamData>.GetInstance().useTensionPoint;
			
			// ダンスポイントモードHide
			if(isTensionMode){
				containerTensionTransform.FindChild("SpriteIcon").GetComponent<UISprite>().spriteName = 
					MusicalGameUtill.TensionBonusType2SprName(
						rgd.m_personal.md_tensionBonusResult.currentEffect );
				containerTensionTransform.FindChild("SpriteIcon/LabelInfo").GetComponent<UILabel>().text = 
					rgd.m_personal.md_tensionBonusResult.currentEffectText;
			}else{
				containerTensionTransform.gameObject.SetActive(false);
			}
			
		}
		
		public void MakeDictionary(RhythmGameData rgd, TextureLoderWrapper tlw)
		{
			m_rgrc.MakeDictionary(rgd, tlw);
		}
		
		public void SetPauseButtonEnable(bool e)
		{
			if(m_pauseButtonCollision == null){
				return;
			}
			// The early return skips recolouring when the state is unchanged. A disabled button is
			// greyed as well as made unclickable.
			if(m_pauseButtonCollision.enabled == e){
				return;
			}
			m_pauseButtonCollision.enabled = e;
			m_pauseButtonSprite.color = e ? Color.white : Color.gray;
		}
		
		public void SetPauseDisp(bool e)
		{
			// Hiding moves the button group 1000 units to the right instead of deactivating it, so
			// the collider's enabled state is left alone.
			m_pauseButtonCollision.transform.parent.localPosition = e?Vector3.zero:new Vector3(1000.0f,0.0f,0.0f);
		}
		
		public void UpdateDataByTap(RhythmGameData.PutHitTriggerResult putHitTriggerResult, EffectWrapper obsParticle)
		{
			bool isLifeEffect = false;
			bool isScoreEffect = false;
			bool isComboEffect = false;
			
			// コンボボーナスが出ていたら準備して演出とかは動かさない
			for(int i = 0; i < m_rhythmGameData.m_getCombRewardList.Length; ++i){
				// Panel indexes follow the reward list indexes, so the list must not be longer
				// than the five panels. Each panel is armed once, moving from step 0 to step 1,
				// and watches this tap's particle.
				if(m_panelBonus[i].m_effStep == 0 && m_rhythmGameData.m_getCombRewardList[i] ){
					m_panelBonus[i].m_effStep = 1;
					m_panelBonus[i].m_obsParticle = obsParticle;
				}
			}
			if(putHitTriggerResult != null){
				// Panel 4 is armed from the MC present flag rather than from the reward list.
				if(m_panelBonus[4].m_effStep == 0 && putHitTriggerResult.getMcPresent){
					m_panelBonus[4].m_effStep = 1;
					m_panelBonus[4].m_obsParticle = obsParticle;
				}else if(putHitTriggerResult.isScoreEffect){
					
				}
				if(putHitTriggerResult.isComboEffect){
					
				}
				if(putHitTriggerResult.isLifeEffect){
					
				}
			}
			// スコア演出予約
			StartCoroutine(ScoreEffect(m_rhythmGameData.m_score, isScoreEffect, putHitTriggerResult != null && putHitTriggerResult.isLoveEffect));
			
			// コンボ演出予約
			StartCoroutine(ComboEffect(m_rhythmGameData.m_combo, isComboEffect));
			
			// ライフ演出予約
			StartCoroutine(LifeEffect(m_rhythmGameData.m_life, isLifeEffect));
		}
		
		// スコア演出
		private IEnumerator ScoreEffect(int score, bool isEffect, bool isLoveEffect)
		{
			if(isEffect)
			{
				yield return new WaitForSeconds(0.3f);
				m_scoreParticle.Play();
			}
			
			// The target only ever rises, and the love animation plays only on a rise. Update then
			// moves the shown score toward the target.
			if(m_tagetScore < score)
			{
				m_tagetScore = score;
				if(isLoveEffect){
					m_scoreLoveAnime.Play();
				}
			}
		}
		
		// ライフ演出
		private bool isPlayAssertSE = false;
		private IEnumerator LifeEffect(int life, bool isEffect)
		{
			// lifePow is a ratio of total toughness; oldLifePow starts at 1.0, so the recovery
			// tween plays only when life goes up from one call to the next.
			float lifePow = (float)life / (float)m_rhythmGameData.m_totalToughness;
			int lifeCount = 0;
			
			if(lifePow > oldLifePow){
				m_toughnessEffect.SetActive(true);
				m_toughnessEffect.GetComponent<UIPlayTween>().Play(true);
			}
			if(isEffect){
				yield return new WaitForSeconds(0.3f);
				m_lifeParticle.Play();
			}
			int unitDamage = m_rhythmGameData.m_personal.mm_damageList[1];
			int m_borderRest = life % unitDamage;
			// The gauge length is counted in whole segments, rounded up. With life 500, damage 300
			// and 4 segments, lifeCount is 2 and the scale is segment width times 2 over the
			// width, which is 0.5. This depends on m_borderPunctuation from SetGameData.
			lifeCount = life / unitDamage;
			if ( m_borderRest != 0 ) {
				lifeCount++;
			}
			m_gageLife.transform.localScale =  new Vector3((lifePow > 0 ? m_borderPunctuation * lifeCount / m_gageLife.width : 0), 1,1);
			if(lifePow < 0.2f){
				m_gageLife.color = lifeSprColor[3];
			}else if(lifePow < 0.5f){
				m_gageLife.color = lifeSprColor[2];
			}else if(lifePow < 0.9f){
				m_gageLife.color = lifeSprColor[1];
			}else{
				m_gageLife.color = lifeSprColor[0];
			}
			// The sub gauge shows in the critical band, but not once life is zero.
			m_gageLifeSub.SetActive(lifePow < 0.2f && life > 0);
			
			// The warning sound plays once when life drops below 20%, and is re-armed only after
			// life is back to full.
			if(oldLifePow >= 0.2f && lifePow < 0.2f && !isPlayAssertSE) {
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_41");
				isPlayAssertSE = true;
			}else if(lifePow >= 1.0f){
				isPlayAssertSE = false;
			}

			oldLifePow = lifePow;
		}
		
		// コンボ演出
		private IEnumerator ComboEffect(int combo, bool isEffect)
		{
			if(isEffect)
			{
				yield return new WaitForSeconds(0.3f);
			}
			PlayComboEffect(combo);
		}
		
		public void PlayComboEffect(int toCombo)
		{
			// The label changes only on a step of exactly one or a drop from any combo to zero.
			// For example, 5 to 6 plays the rise animation and 7 to 0 plays the fall animation,
			// but a jump from 5 to 8 is ignored.
			if(Mathf.Abs(m_dispCombo - toCombo) == 1 || (toCombo == 0 && m_dispCombo != 0) )
			{
				m_comboAnime.Play(m_dispCombo < toCombo ? "guiComboAnime0" : "guiComboAnime1");
				m_dispCombo = toCombo;
				m_labelCombo.text = toCombo.ToString();
				
			}
		}
		
		public IEnumerator ResumeCountEffect()
		{
			int count = 3;
			// The UI camera is raised to depth 8 for the countdown and set back to 3 afterwards.
			m_uiCamera.depth = 8.0f;
			m_labelResumeCount.transform.parent.gameObject.SetActive( true );
			while ( count > 0 ) {
				// Every 0.75 s, the next number (3, then 2, then 1) is shown only if the previous
				// animation has ended, so a slow animation delays the count rather than skipping
				// it.
				if ( m_resumeCountAnime.IsPlaying( "guiResumeCountAnime0" ) == false ) {
					m_resumeCountAnime.Play( "guiResumeCountAnime0" );
					m_labelResumeCount.text = count.ToString();
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_77");
					count--;
				}
				yield return new WaitForSeconds(0.75f);
				
			}
			
			// The countdown stays visible until the last "1" animation has finished.
			while ( m_resumeCountAnime.IsPlaying( "guiResumeCountAnime0" ) == true ) {
				yield return null;
			}
			
			m_labelResumeCount.transform.parent.gameObject.SetActive( false );
			m_uiCamera.depth = 3.0f;
			
		}
		
		public void UpdateDataByTime(long nowTime, MusicalData.Segment segment, bool isMcMode)
		{
			// The fill uses the shown score, not the target, so the gauge follows the label.
			float rankPow = (float)m_dispScore / m_scoreBorderDenominator;
			
			m_spriteScoreGage.fillAmount = rankPow;
			
			// The loop scans borders from highest to lowest and stops at the first one reached.
			// Border i gives colour index i + 1, and reaching the fourth border switches to white
			// and the max sprite. A score below every border leaves the colour unchanged.
			for(int i = m_rhythmGameData.m_personal.mm_rankBorderList.Length-1; i >= 0; --i){
				if(m_dispScore >= m_rhythmGameData.m_personal.mm_rankBorderList[i]){
					if(i+1 != 4){
						m_spriteScoreGage.color = rankSprColor[i+1];
					}else{
						m_spriteScoreGage.color = Color.white;
						m_spriteScoreGage.spriteName = "score_gauge_max";
					}
					break;
				}
			}
			
			if ( nowTime > 0 && m_partEnable ) {
				m_panelPart.SetActive( true );
				
				// The segment value indexes this array, so its first three values map to part A
				// and the next two to parts B and C.
				string[] partSprList = {
					"musical_select_Parta",
					"musical_select_Parta",
					"musical_select_Parta",
					"musical_select_Partb",
					"musical_select_Partc",
				};
				
				m_labelPart.spriteName = partSprList[(int)segment];
				
			} else {
				m_panelPart.SetActive( false );
			}
		}
		
		/// <summary>
		/// Activates the object and scales x and y from 0 to 1 over 0.2 s, keeping z at 1. The
		/// close helper below runs the reverse and leaves the object active.
		/// </summary>
		public static void SetupTweenByOpenWindow(TweenScale ts)
		{
			ts.gameObject.SetActive(true);
			ts.duration = 0.2f;
			ts.from = new Vector3(0.0f, 0.0f, 1.0f);
			ts.to   = new Vector3(1.0f, 1.0f, 1.0f);
			ts.ResetToBeginning();
			ts.PlayForward();
		}
		
		public static void SetupTweenByCloseWindow(TweenScale ts)
		{
			ts.gameObject.SetActive(true);
			ts.duration = 0.2f;
			ts.from = new Vector3(1.0f, 1.0f, 1.0f);
			ts.to   = new Vector3(0.0f, 0.0f, 1.0f);
			ts.ResetToBeginning();
			ts.PlayForward();
		}
		
		public void OnFinishShopDialog()
		{
			// Passes the shop dialog's finish on to the continue window created in SetGameData.
			m_continueWindow.OnFinishShopDialog();
		}
	}
}
