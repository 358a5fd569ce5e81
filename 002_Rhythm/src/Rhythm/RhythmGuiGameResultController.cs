/*
 * Drives the rhythm game's result screen as a frame-by-frame state machine held in effectStep.
 * StartEffect fills the labels through SetParameter and then opens in one of two ways: it shows an
 * event boost panel first (step 4000), or it starts the intro animation (step 1). Update then
 * moves through the steps. It starts NumEffectCtr count-up coroutines whose FinishCallBack adds
 * one to effectStep, and it waits on animations, a 0.5 s timer, the ExpGageEffect coroutine,
 * ClickOkButton and the unlock dialogs. A tap sets m_skipFlag, which speeds up animations and lets
 * the counters and gauge jump to their ends. The sequence ends at step 9999, which isPlayEffect
 * reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Rhythm
{
	/// <summary>
	/// Stays inactive from Awake until a caller runs StartEffect; callers then poll isPlayEffect to
	/// learn when the sequence has reached its last step.
	/// </summary>
	public class RhythmGuiGameResultController : MonoBehaviour 
	{
		/// <summary>
		/// Current step of the result sequence, which Update compares against exact values. Steps
		/// with no branch (0, 2, 4, 6 to 10, 13, 15, 50, 1601, 3000, 3100) are waits that end only
		/// when a coroutine, FinishCallBack or ClickOkButton changes the value; 9999 means done.
		/// </summary>
		public int effectStep = 0;
		/// <summary>
		/// Cached in Awake; plays the result clips that Update selects by name at each step.
		/// </summary>
		private Animation					m_animation					= null;
		/// <summary>
		/// Set only when a boost panel is shown; step 4000 waits for it to stop playing.
		/// </summary>
		private Animation					m_boostAnimation			= null;
		public Transform 					m_sdInfoLayer				= null;
		/// <summary>
		/// Shown at step 11 when the finish result carries a positive rank break bonus point.
		/// </summary>
		private GameObject m_rankLimitBreak = null;

		private RhythmGameData m_rhythmGameData = null;
		
		private OpenInteriorDialogController m_openInteriorDialog = null;
		private MainQuestClearDialogController m_mainQuestClearDialog = null;
		
		/// <summary>
		/// Set by any tap in Update and read by the counters through isSkipAction. It is cleared at
		/// step 51 and at the tap that leaves step 18, so a tap from an earlier phase does not also
		/// skip the next one.
		/// </summary>
		private bool m_skipFlag = false;
		/// <summary>
		/// Lets ClickOkButton advance only once, from step 1601; it is set when the rank-up clip
		/// ends.
		/// </summary>
		private bool m_buttonEnable = false;

		/// <summary>
		/// Plain holder of a rank, a musicalMstId and a story string, all set by its constructor.
		/// </summary>
		private class UnlockTest
		{
			public int rank;
			public int musicalMstId;
			public string storyStr;
			
			public UnlockTest(int r, int mid, string str)
			{
				this.rank = r;
				this.musicalMstId = mid;
				this.storyStr = str;
			}
		}
		
		/// <summary>
		/// Caches the animation and the interior dialog controller, then deactivates the object so
		/// the screen stays hidden until StartEffect. The lookups expect a scene object named
		/// Dialogs and the listed child paths.
		/// </summary>
		private void Awake()
		{
			m_animation = gameObject.GetComponent<Animation>();
			gameObject.SetActive(false);

			Transform panel = GameObject.Find("Dialogs").transform;
			m_openInteriorDialog = panel.FindChild("OpenInteriorDialog").GetComponent<OpenInteriorDialogController>();
			m_mainQuestClearDialog = panel.FindChild("MainQuestClearDialog").GetComponent<MainQuestClearDialogController>();

			m_rankLimitBreak = transform.FindChild("SpritePanelScore/RankLimitBreak").gameObject;
		}

		/// <summary>
		/// Stores rgd in m_rhythmGameData, which Update and the coroutines read afterwards. It
		/// resets every counter label to its zero start value so the later count-ups begin from
		/// nothing. It also fills the info text, rank sprite, rank-up window, tension bonus panel
		/// and event ticket panel from rgd and UserStatus.
		/// </summary>
		private void SetParameter(RhythmGameData rgd)
		{
			m_rhythmGameData = rgd;

			Transform panelScore = transform.FindChild("SpritePanelScore");
			Transform panelExp = transform.FindChild("SpritePanelExp");
			Transform panelEvent = transform.FindChild("SpritePanelEvent");
			Transform panelInfo = transform.FindChild("SpritePanelInfo");

			panelInfo.FindChild("LabelTitle").GetComponent<UILabel>().text = rgd.m_personal.mm_title;
			panelInfo.FindChild("LabelPart").GetComponent<UILabel>().text = ": " + MusicalGameUtill.Segment2Name(rgd.m_personal.mm_segment);
			MusicalGameUtill.SetupUILabelByRank(panelInfo.FindChild("LabelDifficulty").GetComponent<UILabel>(), rgd.m_personal.mm_rank);
			
			// Combo starts as 0 of the chart's chip count; step 1 counts up to m_maxCombo with the
			// same "/max" suffix.
			panelScore.FindChild("LabelCombo").GetComponent<UILabel>().text = "0/" + rgd.m_maxChipNum.ToString();
			panelScore.FindChild("LabelScore").GetComponent<UILabel>().text = "0";
			panelScore.FindChild("LabelHighScore").GetComponent<UILabel>().text = m_rhythmGameData.m_preHighScore.ToString();
			
			// Five rank counters, SpriteRank0 to SpriteRank4, which step 5 counts up.
			for( int i = 0; i < 5; i++ )
			{
				transform.FindChild("ContainerRankCounter/SpriteRank" + i.ToString()).FindChild("LabelRank").GetComponent<UILabel>().text = "0";	
			}
			panelScore.FindChild("LabelScore").GetComponent<UILabel>().text = "0";
			//ゲット経験値
			panelExp.FindChild("LabelGetExp").GetComponent<UILabel>().text = "+0";
			//経験値ゲージ
			if(m_rhythmGameData.m_preGameData.m_userExpMax == 0) {
				panelExp.FindChild("SpriteExpMax").gameObject.SetActive(true);
				panelExp.FindChild("SpriteExpGage").GetComponent<UISprite>().fillAmount = 0;
			} else {
				panelExp.FindChild("SpriteExpGage").GetComponent<UISprite>().fillAmount =
					(float)m_rhythmGameData.m_preGameData.m_userExp / (float)m_rhythmGameData.m_preGameData.m_userExpMax;
			}
			
			// Indexed by scoreClearType cast to int, so the clear types map in order from D at 0
			// to S at 4; any value outside 0 to 4 throws.
			string[] rankStr = new string[] 
			{
				"rank_d",
				"rank_c",
				"rank_b",
				"rank_a",
				"rank_s"
			};
			
			transform.FindChild("SpritePanelScore/SpriteRank/SpriteRank").GetComponent<UISprite>().spriteName = rankStr[(int)rgd.scoreClearType];
			//ここからランクアップチェックUI
			
			if (RequestManager.GetInstance().isNoHost) {
				Singleton<UserStatus>.GetInstance().playerState.level++;
				Singleton<UserStatus>.GetInstance().playerState.expMax = 0;
				Singleton<UserStatus>.GetInstance().playerState.exp = 0;
			}
			
			// The first reward line is always present; lines for limits that rose are appended
			// below it.
			string rewardStr = Utility.ColorDefaultTextStr + "・ＡＰ" + "[-]" + Utility.ColorParameterUpStr + "全恢復" + "[-]" + Utility.ColorDefaultTextStr + "了喔！" + "[-]";
			
			// Snapshot of the status after the game, compared field by field with the pre-game
			// snapshot in m_preGameData.
			RhythmSnapGameData newRsgd = new RhythmSnapGameData();
			newRsgd.SnapParameter(UserStatus.GetInstance(), m_rhythmGameData.m_preGameData.m_leaderCharaId);
			
			// Matches the level bump above, so every limit line below shows a rise of one.
			if (RequestManager.GetInstance().isNoHost) {
				newRsgd.m_staminaMax++;
				newRsgd.m_friendMax++;
				newRsgd.m_spectatorMax++;
				newRsgd.m_cardMax++;
				newRsgd.m_emotionalMax++;
			}
			
			// Fills the rank-up window only when the rank rose. Each limit line reads "old → new",
			// with the new value in the parameter-up color; a staminaMax of 50 before and 52 after
			// gives "50 → 52".
			if (newRsgd.m_userRank > m_rhythmGameData.m_preGameData.m_userRank) {
				//獲得報酬テキスト
				
				if( newRsgd.m_staminaMax > m_rhythmGameData.m_preGameData.m_staminaMax )
				{
					rewardStr += "\n" +
						Utility.ColorDefaultTextStr + "・" + "最大ＡＰ " + m_rhythmGameData.m_preGameData.m_staminaMax + " → " + "[-]" +
						Utility.ColorParameterUpStr + string.Empty + newRsgd.m_staminaMax + "[-]";
				}
				
				if( newRsgd.m_friendMax > m_rhythmGameData.m_preGameData.m_friendMax )
				{
					rewardStr += "\n" +
						Utility.ColorDefaultTextStr + "・" + "最大好友數 " + m_rhythmGameData.m_preGameData.m_friendMax + " → " + "[-]" +
						Utility.ColorParameterUpStr + string.Empty + newRsgd.m_friendMax + "[-]";
				}
				
				if( newRsgd.m_spectatorMax > m_rhythmGameData.m_preGameData.m_spectatorMax )
				{
					rewardStr += "\n" +
						Utility.ColorDefaultTextStr + "・" + "最大觀眾動員數 " + m_rhythmGameData.m_preGameData.m_spectatorMax + " → " + "[-]" +
						Utility.ColorParameterUpStr + string.Empty + newRsgd.m_spectatorMax + "[-]";
				}
				
				if( newRsgd.m_cardMax > m_rhythmGameData.m_preGameData.m_cardMax )
				{
					rewardStr += "\n" +
						Utility.ColorDefaultTextStr + "・" + "最大演員持有數 " + m_rhythmGameData.m_preGameData.m_cardMax + " → " + "[-]" +
						Utility.ColorParameterUpStr + string.Empty + newRsgd.m_cardMax + "[-]";
				}
				
				if( newRsgd.m_emotionalMax > m_rhythmGameData.m_preGameData.m_emotionalMax )
				{
					rewardStr += "\n" +
						Utility.ColorDefaultTextStr + "・" + "★收集值" + m_rhythmGameData.m_preGameData.m_emotionalMax + " → " + "[-]" +
						Utility.ColorParameterUpStr + string.Empty + newRsgd.m_emotionalMax + "[-]";
				}
				
				Transform panelWRUp = transform.FindChild("WindowRankUp");
				panelWRUp.FindChild("LabelReward").GetComponent<UILabel>().text = rewardStr;

				//レベルアップリザルト演出
				panelWRUp.FindChild("LabelTheaterRankAft").GetComponent<UILabel>().text = Singleton<UserStatus>.GetInstance().playerState.level.ToString();
				panelWRUp.FindChild("LabelTheaterRankBef").GetComponent<UILabel>().text = m_rhythmGameData.m_preGameData.m_userRank.ToString();

				// Sends an AppsFlyer rich event with the new level and server id on every rank up.
				// A second event is sent when the rank before the game was 1.
				string eventName = "ican_level";
				Dictionary<string, string> eventValues = new Dictionary<string, string>();
				
				eventValues.Add("level", Singleton<UserStatus>.GetInstance().playerState.level.ToString());
				eventValues.Add("server", TellarelPluginManager.GetInstance().GetServerId);
				
				AppsFlyer.trackRichEvent(eventName, eventValues);
				if(m_rhythmGameData.m_preGameData.m_userRank == 1)
				{
					eventName = "ican_valid_user";
					
					eventValues = new Dictionary<string, string>();
					eventValues.Add("value", TellarelPluginManager.GetInstance().GetServerId);
					
					AppsFlyer.trackRichEvent(eventName, eventValues);
				}

			}
			
			Transform spriteTension = transform.FindChild("ContainerPoint/SpriteTensionBase");
			// Shown only when tension points were used and the result holds a bonus reward; the
			// effect type picks the asset name, and "？？？" covers any other type. Step 12 tests the
			// same condition before starting OpenTesionReward.
			if (Singleton<RhythmRamData>.GetInstance().useTensionPoint == true && this.m_rhythmGameData.m_personal.isGetTensionBonusReward())
			{
				switch (this.m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.type)
				{
				case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:
					spriteTension.FindChild("LabelAssetName").GetComponent<UILabel>().text = "EXP";
					break;
				case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:
					spriteTension.FindChild("LabelAssetName").GetComponent<UILabel>().text = "轉蛋pt";
					break;
				case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:
					spriteTension.FindChild("LabelAssetName").GetComponent<UILabel>().text = "LOVE pt";
					break;
				case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:
					spriteTension.FindChild("LabelAssetName").GetComponent<UILabel>().text = "活動 pt";
					break;
				default:
					spriteTension.FindChild("LabelAssetName").GetComponent<UILabel>().text = "？？？";
					break;
				}
				spriteTension.FindChild("LabelAssetNum").GetComponent<UILabel>().text = "+" + this.m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.value.ToString();
				spriteTension.FindChild("SpriteImage").GetComponent<UISprite>().spriteName = MusicalGameUtill.TensionBonusType2SprName(this.m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect);
				spriteTension.gameObject.SetActive(true);
			}
			else
			{
				spriteTension.gameObject.SetActive(false);
			}
			// Needs events enabled and a nonzero ticket count; the bonus label is hidden when the
			// bonus is 0 or less. Step 4000 repeats this test when it shows the panels again.
			if (EventDataAccessor.Common.isEventEnable && (Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicket != 0) )
			{
				panelEvent.transform.FindChild("LabelReward").GetComponent<UILabel>().text = "活動票券" + " ×" + Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicket.ToString();
				if (Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicketBonus > 0)
				{
					panelEvent.transform.FindChild("LabelBonus").GetComponent<UILabel>().text = "(+" + Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicketBonus.ToString() + ")";
				}
				else
				{
					panelEvent.transform.FindChild("LabelBonus").gameObject.SetActive(false);
				}
				UITexture icon = panelEvent.transform.FindChild("TextureImage").GetComponent<UITexture>();
				new TextureAssetCallBack(ref icon, EventDataAccessor.Score.EventTicketAsset.fileIconS, null);
			}
			else
			{
				panelEvent.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Flies the bonus icon from the tension panel to the label of the reward it adds, then
		/// plays that label's particle and scale pulse. reward.type picks the icon and the target;
		/// with no target found or set, nothing is shown. For EVENT_BONUS the target is set only
		/// when effectStep is not 12, and Update raises the step to 13 before starting this
		/// coroutine.
		/// </summary>
		public IEnumerator OpenTesionReward(MusicalData.TensionBonusResult.Effect reward)
		{
			var panel = transform.FindChild("ContainerPoint/SpriteTensionBase/SpriteImage");
			TweenPosition tp = panel.FindChild("ContainerEffect/Sprite").GetComponent<TweenPosition>();
			UISprite spr = panel.FindChild("ContainerEffect/Sprite").GetComponent<UISprite>();
			GameObject flyTargetObj = null;
			switch (reward.type)
			{
			case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:	spr.spriteName = "icon_exp";
				flyTargetObj = GameObject.Find("ResultGui/SpritePanelExp/LabelGetExp");
				break;
			case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:spr.spriteName = "icon_lovept";
				flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteLovePointBase/LabelLovePointNum");
				break;
			case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:	spr.spriteName = "icon_gachapt";
				flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteGachaPointBase/LabelGachaPointNum");
				break;
			case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:
				if (effectStep != 12)
				{
					spr.spriteName = "icon_eventpt";
					flyTargetObj = GameObject.Find("EventResultGui/SpriteFrame00/LabelEventPoint/FlyTarget");
				}
				break;
			}
			if (flyTargetObj != null)
			{
				// Places the icon at the target's world position to read that spot as a local
				// position, then puts it back at local zero. The tween therefore runs from the
				// panel origin to the target in the icon's own parent space.
				tp.transform.position = flyTargetObj.transform.position;
				tp.to = tp.transform.localPosition;
				tp.transform.localPosition = Vector3.zero;
				tp.gameObject.SetActive(true);
			}
			if (flyTargetObj != null)
			{
				// Polls each frame until the tween component reports disabled before treating the
				// icon as arrived.
				while (tp.enabled)
				{
					yield return null;
				}
				tp.gameObject.SetActive(false);
				ParticleWrapper flyTargetParticle = flyTargetObj.GetComponent<ParticleWrapper>();
				flyTargetParticle.Play(false);
				TweenScale ts = flyTargetObj.GetComponent<TweenScale>();
				ts.enabled = true;
				// ResetToBeginning before PlayForward restarts the pulse from its start even if it
				// ran before.
				ts.ResetToBeginning();
				ts.PlayForward();
			}
			yield break;
		}
		
		/// <summary>
		/// Entry point: activates the screen and fills it, then chooses the opening. If the finish
		/// result has an event boost start time, the main panels are hidden and a boost panel plays
		/// at step 4000. Otherwise the intro clip, a sound and the parent's guiGameResultAnime5
		/// start at step 1.
		/// </summary>
		public void StartEffect(RhythmGameData rgd)
		{
			gameObject.SetActive(true);
			
			SetParameter(rgd);

			if ((Singleton<UserStatus>.GetInstance().musicalFinishResult != null) &&
			    (Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTime != 0))
			{
				//ブーストタイム
				Transform panel = transform.FindChild("IncEpBoostTime");
				panel.FindChild("Information/LabelBonusNum").GetComponent<UILabel>().text = Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartPoint.ToString();
				// A nonzero ticket boost switches to the ticket boost panel, whose animation then
				// becomes m_boostAnimation; the EP panel's point label is filled either way.
				if (Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTicket != 0f)
				{
					panel = transform.FindChild("IncTicketBoostTime");
					panel.FindChild("Information/LabelBonusNum").GetComponent<UILabel>().text = Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTicket.ToString();
				}
				m_boostAnimation = panel.GetComponent<Animation>();
				
				transform.FindChild("SpritePanelScore").gameObject.SetActive(false);
				transform.FindChild("SpritePanelExp").gameObject.SetActive(false);
				transform.FindChild("SpritePanelInfo").gameObject.SetActive(false);
				transform.FindChild("ContainerRankCounter").gameObject.SetActive(false);
				transform.FindChild("SpritePanelEvent").gameObject.SetActive(false);
				
				panel.gameObject.SetActive(true);
				effectStep = 4000;
			}
			else
			{
				m_animation.Play();
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
				transform.parent.GetComponent<Animation>().Play("guiGameResultAnime5");
				effectStep = 1;
			}
		}		
		
		/// <summary>
		/// True until step 9999, including before StartEffect while effectStep is still 0.
		/// </summary>
		public bool isPlayEffect()
		{
			return effectStep != 9999;
		}
		
		/// <summary>
		/// Reports whether a tap has marked skip in the current phase.
		/// </summary>
		public bool isNextSkip()
		{
			return m_skipFlag;
		}
		
		// Use this for initialization
		void Start () 
		{

		}
		
		/// <summary>
		/// Given to NumEffectCtr as its finish delegate; each call moves one step on. At step 6
		/// five counters share it, so the step reaches 11 only after all five finish.
		/// </summary>
		public void FinishCallBack()
		{
			effectStep++;
		}
		
		/// <summary>
		/// Skip check handed to each NumEffectCtr and polled by ExpGageEffect.
		/// </summary>
		private bool isSkipAction()
		{
			return m_skipFlag;
		}
		
		// Update is called once per frame
		void Update () 
		{
			
			// Any tap in any step marks skip; each step decides what skip does.
			if(TapFallThrough.IsMouseButtonDown)
			{
				m_skipFlag = true;
			}
			
			// Boost phase: every frame shows the boost time left. Once the boost clip stops, the
			// main panels return and the normal intro starts at step 1; the timer code below still
			// runs in that same frame.
			if(effectStep == 4000)
			{
				if(!m_boostAnimation.isPlaying)
				{
					transform.FindChild("SpritePanelScore").gameObject.SetActive(true);
					transform.FindChild("SpritePanelExp").gameObject.SetActive(true);
					transform.FindChild("SpritePanelInfo").gameObject.SetActive(true);
					transform.FindChild("ContainerRankCounter").gameObject.SetActive(true);
					if (EventDataAccessor.Common.isEventEnable && Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicket != 0)
					{
						transform.FindChild("SpritePanelEvent").gameObject.SetActive(true);
					}

					m_animation.Play();
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
					transform.parent.GetComponent<Animation>().Play("guiGameResultAnime5");
					effectStep = 1;
				}

				ulong EPBoostSec = Singleton<UserStatus>.GetInstance().playerState.eventPointBoostSec;
				int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
				ulong remTime = EPBoostSec - (ulong)now;
				Transform panel = transform.FindChild("IncEpBoostTime");
				if (Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTicket != 0f)
				{
					panel = transform.FindChild("IncTicketBoostTime");
				}
				// remTime is an unsigned difference that would wrap once now passes EPBoostSec, so
				// it is shown only while EPBoostSec >= now and 00:00 is shown otherwise. For
				// example, 125 seconds left shows "02:05".
				if (EPBoostSec >= (ulong)now)
				{
					panel.FindChild("Information/LabelTimeNum").GetComponent<UILabel>().text = string.Format("{0:D2}", remTime / 60ul) + ":" + string.Format("{0:D2}", remTime % 60ul);
				}
				else
				{
					panel.FindChild("Information/LabelTimeNum").GetComponent<UILabel>().text = "00:00";
				}
			}
			
			else if(effectStep == 1)
			{
				// When the intro clip ends, moves to 2 and counts the combo up to m_maxCombo; the
				// counter's finish brings the step to 3. A tap while the intro plays runs both
				// clips at 100 times speed.
				if(!m_animation.isPlaying)
				{
					effectStep++;
					NumEffectCtr nec = new NumEffectCtr(transform.FindChild("SpritePanelScore").FindChild("LabelCombo").GetComponent<UILabel>(), m_rhythmGameData.m_maxCombo, new NumEffectCtr.FinishDelegate(this.FinishCallBack), "/" + m_rhythmGameData.m_maxChipNum.ToString() );
					nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(this.isSkipAction);
					StartCoroutine(nec.CoroutineAct());
				}
				else if(m_skipFlag)
				{
					m_animation["guiGameResultAnime0"].speed = 100.0f;
					m_animation["guiGameResultAnime5"].speed = 100.0f;
				}
			}
			else if(effectStep == 3)
			{
				// Counts the score up, also handing the counter the high-score label; its finish
				// brings the step to 5.
				effectStep++;
				NumEffectCtr nec = new NumEffectCtr(transform.FindChild("SpritePanelScore").FindChild("LabelScore").GetComponent<UILabel>(),
					transform.FindChild("SpritePanelScore").FindChild("LabelHighScore").GetComponent<UILabel>(),
					m_rhythmGameData.m_score, string.Empty, new NumEffectCtr.FinishDelegate(this.FinishCallBack) );
				nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(this.isSkipAction);
				StartCoroutine(nec.CoroutineAct());
			}
			else if(effectStep == 5)
			{
				effectStep++;
				// Starts all five rank counters at once; SpriteRank n shows m_chipRankNum[5 - n].
				// SpriteRank0 gets index 5 and SpriteRank4 gets index 1, and index 0 is not shown.
				for(int n = 0; n < 5; n++)
				{
					NumEffectCtr nec = new NumEffectCtr(transform.FindChild("ContainerRankCounter/SpriteRank" + n.ToString()).FindChild("LabelRank").GetComponent<UILabel>(),
						m_rhythmGameData.m_chipRankNum[5-n], new NumEffectCtr.FinishDelegate(this.FinishCallBack), string.Empty );
					nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(this.isSkipAction);
					StartCoroutine(nec.CoroutineAct());
				}
			}
			else if(effectStep == 11)
			{
				effectStep++;
				// After the score counter finishes, matching score and high-score text turns on
				// the new record sprite.
				if( transform.FindChild("SpritePanelScore").FindChild("LabelScore").GetComponent<UILabel>().text == 
				    transform.FindChild("SpritePanelScore").FindChild("LabelHighScore").GetComponent<UILabel>().text )
				{
					transform.FindChild("SpritePanelScore/SpriteNewRecord").gameObject.SetActive(true);
				}

				if(Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBreakBonusPoint > 0) {
					m_rankLimitBreak.SetActive(true);
				}
				
				// The rank clip and the rank sound coroutine start together; step 12 waits only
				// for the clip.
				m_animation.Play("guiGameResultAnime1");

				StartCoroutine(this.PlayRankSound());

			}
			else if(effectStep == 12)
			{
				// 経験値獲得アニメ
				if(!m_animation.isPlaying || m_skipFlag)
				{
					// A tap lets this start before the rank clip ends. Only the EXP counter gets
					// FinishCallBack, so the step goes from 13 to 14 when EXP finishes. The love,
					// friend and gacha counters run on without moving the step.
					effectStep++;
					NumEffectCtr nec = new NumEffectCtr(transform.FindChild("SpritePanelExp/LabelGetExp").GetComponent<UILabel>(),
					                                    null,
					                                    m_rhythmGameData.GetRewardPoint(AssetData.TYPE.EXP, true),
					                                    "+",
					                                    new NumEffectCtr.FinishDelegate(this.FinishCallBack));
					nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(this.isSkipAction);
					StartCoroutine(nec.CoroutineAct());
					
					nec = new NumEffectCtr(transform.FindChild("ContainerPoint/SpriteLovePointBase/LabelLovePointNum").GetComponent<UILabel>(),
					                       null,
					                       m_rhythmGameData.GetRewardPoint(AssetData.TYPE.LOVELY, true),
					                       "+",
					                       null);
					nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(this.isSkipAction);
					StartCoroutine(nec.CoroutineAct());
					
					nec = new NumEffectCtr(transform.FindChild("ContainerPoint/SpriteFriendPointBase/LabelFriendPointNum").GetComponent<UILabel>(),
					                       null,
					                       m_rhythmGameData.GetRewardPoint(AssetData.TYPE.FRIENDLY, true),
					                       "+",
					                       null);
					nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(this.isSkipAction);
					StartCoroutine(nec.CoroutineAct());
					
					nec = new NumEffectCtr(transform.FindChild("ContainerPoint/SpriteGachaPointBase/LabelGachaPointNum").GetComponent<UILabel>(),
					                       null,
					                       m_rhythmGameData.GetRewardPoint(AssetData.TYPE.GACHA, true),
					                       "+",
					                       null);
					nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(this.isSkipAction);
					StartCoroutine(nec.CoroutineAct());
					if (Singleton<RhythmRamData>.GetInstance().useTensionPoint == true && this.m_rhythmGameData.m_personal.isGetTensionBonusReward())
					{
						StartCoroutine(this.OpenTesionReward(this.m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect));
					}
				}
			}
			else if(effectStep == 14)
			{
				// Step 14 waits 0.5 s: WaitTime raises 50 to 51.
				effectStep = 50;
				StartCoroutine(this.WaitTime(0.5f));
			}
			else if(effectStep == 51)
			{
				// Clears skip so a tap during the counters does not also skip the gauge;
				// ExpGageEffect later sets 16 after a rank up or 17 otherwise.
				m_skipFlag = false;
				effectStep = 15;
				StartCoroutine("ExpGageEffect");
			}
			else if(effectStep == 16)
			{
				//レアレップ
				m_animation.Play("guiGameResultAnime2");
				// Rank-up clip; at 1601 the OK button is enabled, and ClickOkButton moves the step
				// to 1602.
				effectStep = 1600;
			}
			else if(effectStep == 1600)
			{//レアレップ
				if(!m_animation.isPlaying)
				{
					effectStep++;
					m_buttonEnable = true;
				}
			}
			else if(effectStep == 1602)
			{
				if(!m_animation.isPlaying)
				{
					// Plays the closing clip and waits in 17 for it to end. Without a rank up,
					// ExpGageEffect jumps straight to 17, so neither the rank-up clip nor this one
					// plays.
					effectStep = 17;
					m_animation.Play("guiGameResultAnime3");
				}
			}
			else if(effectStep == 17)
			{
				if(!m_animation.isPlaying)
				{
					// 25 and 2501 both pass on to 30 in the next frame.
					effectStep = 25;
				}
			}
			else if(effectStep == 18)
			{
				// Waits for a tap after the prompt shown at step 33. The tap hides the prompt,
				// plays the exit clip and clears skip so that same tap does not skip the exit
				// clip.
				if(TapFallThrough.IsMouseButtonDown)
				{
					effectStep++;
					m_animation.Play("guiGameResultAnime4");
					transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
					m_skipFlag = false;
				}
			}
			else if(effectStep == 19)
			{
				if(!m_animation.isPlaying)
				{
					AdxSoundManager.GetInstance(true).SwitchPlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_30", false, true);
					// Final sound, and step 9999 ends the sequence for isPlayEffect.
					effectStep = 9999;
				}
				else if(m_skipFlag)
				{
					// Another tap sets the exit clip to 100 times speed and plays it, so it
					// finishes almost at once.
					m_animation["guiGameResultAnime4"].speed = 100.0f;
					m_animation.Play("guiGameResultAnime4");
				}
			}
			
			else if(effectStep == 25)
			{
				effectStep = 30;
			}
			else if(effectStep == 2501)
			{
				effectStep = 30;
			}
			else if(effectStep == 30)
			{
				// S-rank unlock happens only when the stored clear rank was below S, this run
				// scored S, and the unlock list has S-rank items. Opening the dialog multiplies
				// the step to 3000, which has no branch; the sequence waits until the step is
				// raised to 3001 and then moves on to 31.
				bool newFlg = false;
				if(m_rhythmGameData.m_personal.md_clearRank != MusicalData.ClearType.S
				&& m_rhythmGameData.scoreClearType == MusicalData.ClearType.S)
				{
					newFlg = true;
				}
				
				List<MusicalData.TheaterAvatarInfo> unlockList = 
					m_rhythmGameData.m_personal.GetUnlockAvatarList().FindAll(
	                    delegate(MusicalData.TheaterAvatarInfo item)
				{
					return (item.unlockType == MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.S_RANK_CLEAR);});
				
				if(newFlg && unlockList.Count > 0)
				{
					m_openInteriorDialog.OpenDialog( "S Rank達成！\n已解鎖新裝飾！", unlockList );
					effectStep *= 100;
				}
				else
				{
					effectStep = 31;
				}				
			}
			else if(effectStep == 3001)
			{
				effectStep = 31;
			}
			
			else if(effectStep == 31)
			{
				// Same pattern for full combo: the stored status was not achieved and this run
				// achieved one. The dialog waits at 3100 and resumes through 3101 to 32.
				bool newFlg = false;
				if(m_rhythmGameData.m_personal.md_comboStatus == MusicalData.ComboStatus.NO_ACHIEVED 
				&& m_rhythmGameData.comboStatus != MusicalData.ComboStatus.NO_ACHIEVED)
				{
					newFlg = true;
				}
				
				List<MusicalData.TheaterAvatarInfo> unlockList = 
					m_rhythmGameData.m_personal.GetUnlockAvatarList().FindAll(
					delegate(MusicalData.TheaterAvatarInfo item)
				{
					return (item.unlockType == MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO);});
				
				if(newFlg && unlockList.Count > 0)
				{
					m_openInteriorDialog.OpenDialog( "Full combo達成！\n已解鎖新裝飾！", unlockList );
					effectStep *= 100;
				}
				else
				{
					effectStep = 32;
				}
			}
			else if(effectStep == 3101)
			{
				effectStep = 32;
			}
			
			else if(effectStep == 32)
			{
				effectStep++;
			}
			else if(effectStep == 3201)
			{
				effectStep = 33;
			}

			else if(effectStep == 33)
			{	//完全終了
				// Shows the tap prompt and waits at step 18.
				effectStep = 18;	//タップ待ちへ
				transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
			}
			
		}
		
		//待てるようになります
		private IEnumerator WaitTime(float time)
		{
			// Raises the step by one after time seconds; this turns 50 into 51.
			yield return new WaitForSeconds(time);
			effectStep++;
		}
		
		public void ClickOkButton()
		{
			// Advances only while m_buttonEnable is set and clears it first, so repeated clicks
			// move the step only once.
			if(m_buttonEnable)
			{
				m_buttonEnable = false;
				effectStep++;
			}
		}
		
		/// <summary>
		/// Plays the rank sound chosen by scoreClearType and waits until it stops. Then, if the
		/// leader card is a main or collab character, it plays that leader's rank voice. Both
		/// tables use the same 0 to 4 index as the rank sprites, and the voice table repeats its
		/// first value for the two lowest ranks.
		/// </summary>
		private IEnumerator PlayRankSound()
		{
			string[] rankSeName = new string[]
			{
				"yt_35",
				"yt_34",
				"yt_33",
				"yt_32",
				"yt_31",
			};

			int[] rankVoiceId = new int[]
			{
				313,
				313,
				312,
				311,
				310,
			};

			// 音再生
			var playback = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, rankSeName[(int)m_rhythmGameData.scoreClearType], false);

			while(AdxSoundManager.IsPlay(playback))
			{
				yield return null;
			}

			int voiceId = rankVoiceId[(int)m_rhythmGameData.scoreClearType];

			// 声再生
			if(m_rhythmGameData.m_leaderCard.isMainCharacter || m_rhythmGameData.m_leaderCard.isCollaboCharacter)
			{
				AdxSoundManager.GetInstance(true).PlayVoice(m_rhythmGameData.m_leaderCard.characterId
				                                            ,voiceId
				                                            ,"sv_");
			}
		}

		/// <summary>
		/// Animates the EXP gauge from the pre-game fraction to the post-game one, with one full
		/// fill and a particle for each rank gained. It then sets the next step and shows the EXP
		/// needed for the next rank.
		/// </summary>
		private IEnumerator ExpGageEffect()
		{
			
			Transform panelExp = transform.FindChild("SpritePanelExp");
			UISprite spriteExpGage = panelExp.FindChild("SpriteExpGage").GetComponent<UISprite>();
			ParticleWrapper rankupParticle = transform.FindChild("SpriteRankUp").GetComponent<ParticleWrapper>();
			
			int preRank				= m_rhythmGameData.m_preGameData.m_userRank;
			int preExp				= m_rhythmGameData.m_preGameData.m_userExp;
			int preExpMax			= m_rhythmGameData.m_preGameData.m_userExpMax;
			
			bool isPreRankMax		= (m_rhythmGameData.m_preGameData.m_userExpMax == 0);
			
			int postRank			= UserStatus.GetInstance().playerState.level;
			int postExp				= UserStatus.GetInstance().playerState.exp;
			int postExpMax			= UserStatus.GetInstance().playerState.expMax;
			
			bool isPostRankMax		= (UserStatus.GetInstance().playerState.expMax == 0);
			
			// nowFill divides by preExpMax even when that is 0, but the gauge uses it only when
			// the previous rank was not max.
			float nowFill			= (float) preExp / (float) preExpMax;
			float targetFill		= (postExpMax != 0) ? ((float) postExp / (float) postExpMax) : 0.0f;
			
			CriAtomExPlayback? adxPlayback = null;
			
			// After a rank up the first fill runs to full; the real post-game fraction is computed
			// again after the rank-up particles.
			if(preRank < postRank)
			{
				// ランクアップしてたら最後まで
				targetFill			= 1.0f;
			}
			
			if(!isSkipAction())
			{
				yield return new WaitForSeconds(0.5f);
			}

			if(!isPreRankMax)
			{
				adxPlayback = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_05", false);
				
				spriteExpGage.fillAmount = nowFill;
				// Twenty steps of 0.01 s, each adding a twentieth of the gap: going from 0.25 to
				// 1.0 adds 0.0375 per step. Skip breaks out, and the line after the loop snaps to
				// targetFill.
				for(int loopCount = 0 ; loopCount < 20 ; loopCount++)
				{
					spriteExpGage.fillAmount += ((targetFill - nowFill) / 20.0f);
					
					if( isSkipAction() )
					{
						break;
					}
					
					yield return new WaitForSeconds(0.01f);
				}
				spriteExpGage.fillAmount = targetFill;

				adxPlayback.Value.Stop();
			}
			
			if( preRank < postRank)
			{
				rankupParticle.gameObject.SetActive(true);
				while( rankupParticle.isPlaying )
				{
					yield return null;
				}
				
				rankupParticle.gameObject.SetActive(false);
				
				// Every rank beyond the first gets one more full fill and particle; from rank 3 to
				// 6 the loop runs 6 - 3 - 1 = 2 times.
				if( preRank + 1 < postRank)
				{
					for(int innerLoopCount = 0 ; innerLoopCount < postRank - preRank - 1 ; ++innerLoopCount)
					{
						adxPlayback = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_05", false);
						spriteExpGage.fillAmount = 0.0f;
						for(int loopCount = 0 ; loopCount < 20 ; loopCount++)
						{
							spriteExpGage.fillAmount += (1.0f / 20.0f);
							
							if( isSkipAction() )
							{
								break;
							}
							
							yield return new WaitForSeconds(0.01f);
						}
						spriteExpGage.fillAmount = 1.0f;
						adxPlayback.Value.Stop();
						
						rankupParticle.gameObject.SetActive(true);
						while( rankupParticle.isPlaying )
						{
							yield return null;
						}
						rankupParticle.gameObject.SetActive(false);
					}
				}
				spriteExpGage.fillAmount = 0.0f;
				
				targetFill			= (postExpMax != 0) ? ((float) postExp / (float) postExpMax) : 0.0f;
				// A target of 0 (post exp of 0, or max rank with expMax 0) leaves the gauge empty
				// and plays no sound.
				if(targetFill != 0.0f)
				{
					adxPlayback = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_05", false);
					for(int loopCount = 0 ; loopCount < 20 ; loopCount++)
					{
						spriteExpGage.fillAmount += (targetFill / 20.0f);
						
						if( isSkipAction() )
						{
							break;
						}
						
						yield return new WaitForSeconds(0.01f);
					}
					spriteExpGage.fillAmount = targetFill;
					adxPlayback.Value.Stop();
				}
				
				if(isPostRankMax)
				{
					panelExp.FindChild("SpriteExpMax").gameObject.SetActive(true);
				}
				
				// Step 16 starts the rank-up clip in the next frame while this coroutine still
				// waits 0.2 s before filling the next-EXP labels.
				effectStep = 16;
				
				yield return new WaitForSeconds(0.2f);
				//レアレップ
			}
			else
			{
				effectStep = 17;
			}
			
			// Remaining EXP is expMax minus exp, so 1500 - 1200 shows 300; at max rank these
			// labels stay hidden.
			if(!isPostRankMax)
			{
				panelExp.FindChild("LabelNextString").gameObject.SetActive(true);
				panelExp.FindChild("LabelNextExp").GetComponent<UILabel>().text = (postExpMax - postExp).ToString();
			}
		}
	}
	
}
