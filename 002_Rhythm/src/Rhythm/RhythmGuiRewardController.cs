/*
 * Drives the reward part of the rhythm game result screen as a frame-by-frame state machine in
 * Update, keyed on effectStep. MakeDictionary must run before SetParameter, because SetParameter
 * and the later reveals read textures through the loader it stores. SetParameter fills the rank,
 * combo and solo panels and records which combo slots were earned. StartEffect then starts the
 * intro animation and the tutorial hook. Taps advance the steps, launch one OpenReward coroutine
 * per newly earned reward, and set a skip flag that shortens waits and speeds up animations;
 * isPlayEffect reports the end once effectStep reaches 9999.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Rhythm
{

	public class RhythmGuiRewardController : MonoBehaviour
	{

		RhythmController m_tutorialController;

		/// <summary>
		/// Current step of the Update state machine: 2500 after StartEffect and 9999 when finished.
		/// Steps 501 and 701 wait for ClickOkButton, and step 600 waits for ClickDialogButton, each
		/// of which adds one.
		/// </summary>
		public int effectStep = 0;

		private Animation m_animation;
		private Animation m_obsAnimation;
		private ParticleWrapper m_obsParticleSystem;

		/// <summary>
		/// Running point totals shown on the result labels; SetParameter seeds them and each
		/// OpenReward adds its reward's amount before showing it.
		/// </summary>
		private int m_dispFriendPoint;
		private int m_dispLovePoint;
		private int m_dispGachaPoint;





		private RhythmGameData m_rhythmGameData;
		public SimpleDialogCtrl m_dialog;
		/// <summary>
		/// Set only while a step waits for a button, and cleared on the first click so a double
		/// click advances effectStep just once.
		/// </summary>
		private bool m_buttonEnable;
		private TextureLoderWrapper m_textureLoderWrapper;

		/// <summary>
		/// Rarity of each earned combo reward, with the solo reward in the slot just after the
		/// combo ones; Update opens a reward for every slot not equal to NONE. The solo slot index,
		/// the length of m_getCombRewardList, must stay below 5.
		/// </summary>
		MusicalData.RewardData.RARITY[] comboReward = new MusicalData.RewardData.RARITY[5];
		/// <summary>
		/// Number of OpenReward coroutines started but not yet finished. Step 2 waits for it to
		/// reach zero, and each new coroutine is delayed 0.6 seconds times this count, so the third
		/// reward waits 1.2 seconds.
		/// </summary>
		int actionParticleCnt = 0;
		/// <summary>
		/// Set by any tap in Update; it cuts OpenReward's delays short and makes several animations
		/// run at 100x speed.
		/// </summary>
		bool m_skipFlag = false;
		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			m_animation = gameObject.GetComponent<Animation>();
			// Stays hidden until StartEffect activates it.
			gameObject.SetActive(false);
		}


		/// <summary>
		/// RT_NOT and RT_NEW both show the lock sprite; only RT_ALREADY switches to the obtained
		/// sprite and resizes it to 124 by 122. Any other state leaves the sprite untouched.
		/// </summary>
		public static void SetSpriteByRankState(ref UISprite sprite, RewardGetType sta){
			switch (sta) {
			case RewardGetType.RT_NOT:
				sprite.spriteName = "rankpresent_lock";
				break;
			case RewardGetType.RT_NEW:
				sprite.spriteName = "rankpresent_lock";
				break;
			case RewardGetType.RT_ALREADY:
				sprite.spriteName = "rankpresent_got";
				sprite.width = 124;
				sprite.height = 122;
				break;
			}
		}
		/// <summary>
		/// Clicks the ok button.
		/// </summary>
		public void ClickOkButton()
		{
			if (m_buttonEnable)
			{
				m_buttonEnable = false;
				effectStep++;
			}
		}




		/// <summary>
		/// Clicks the dialog button.
		/// </summary>
		/// <param name="idx">Index.</param>
		public void ClickDialogButton(int idx)
		{
			// idx is ignored; any dialog button moves step 600 to 601, once per enabled wait.
			if (m_buttonEnable)
			{
				m_buttonEnable = false;
				effectStep++;
			}
		}


		/// <summary>
		/// Makes the dictionary.
		/// </summary>
		/// <param name="rgd">Rgd.</param>
		/// <param name="tlw">Tlw.</param>
		public void MakeDictionary(RhythmGameData rgd, TextureLoderWrapper tlw)
		{

			m_textureLoderWrapper = tlw;
			// Requests every texture the reward panels may show, so SetParameter and OpenReward
			// can later fetch them with GetTexture. The solo and play-count sources are skipped
			// when null; the rank and combo lists are read without a null check.
			m_textureLoderWrapper.RequestLoad(MusicalData.RewardData.GetDummyCardTextureName());

			for (int idx = 0; idx < rgd.m_personal.mm_rankRewardList.Length; idx++)
			{
				string textureName = rgd.m_personal.mm_rankRewardList[idx].GetTextureName(true);
				m_textureLoderWrapper.RequestLoad(textureName);
			}

			for (int idx = 0; idx < rgd.m_personal.mm_comboRewardList.Length; idx++)			
			{
				string textureName = rgd.m_personal.mm_comboRewardList[idx].GetTextureName(true);
				m_textureLoderWrapper.RequestLoad(textureName);
			}

			if( rgd.m_personal.mm_mcReward != null )
			{
				string textureName = rgd.m_personal.mm_mcReward.GetTextureName(true);
				m_textureLoderWrapper.RequestLoad(textureName);
			}

			if( rgd.m_personal.mm_playNumRewardList != null )
			{
				for (int idx = 0; idx < rgd.m_personal.mm_playNumRewardList.Length; idx++)			
				{
					string textureName = rgd.m_personal.mm_playNumRewardList[idx].GetTextureName(true);
					m_textureLoderWrapper.RequestLoad(textureName);
				}
			}
		}

		public void SetParameter(RhythmGameData rgd, RhythmController tutorialController)
		{
			m_rhythmGameData = rgd;
			m_tutorialController = tutorialController;
		
			//RANK報酬
			Transform SpriteRankRewardsTr = this.transform.FindChild("SpriteRankRewards");
			// Stays true only if every rank reward is already owned (including an empty list); in
			// that case the per-reward markers give way to a single complete sprite.
			bool completeFlag = true;
			RewardGetType[] rewStates = rgd.rewardGetTypeList;
			for (int idx = 0; idx < rewStates.Length; idx++)
			{
				Transform SpriteRankRewardTr = SpriteRankRewardsTr.FindChild("SpriteRankReward"+idx.ToString());
				// Only newly earned rewards keep their shake and rotation tweens to draw
				// attention.
				if( rewStates[idx] != RewardGetType.RT_NEW ){
					SpriteRankRewardTr.FindChild("SpriteOption").GetComponent<TweenShake>().enabled = false;
					SpriteRankRewardTr.FindChild("SpriteOption").GetComponent<TweenRotation>().enabled = false;
				}
					
				// GetTextureName gets true only for rewards already owned.
				SpriteRankRewardTr.FindChild("SpriteReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(m_rhythmGameData.m_personal.mm_rankRewardList[idx].GetTextureName(rewStates[idx] == RewardGetType.RT_ALREADY));

				UISprite SpriteOption = SpriteRankRewardTr.FindChild("SpriteOption").GetComponent<UISprite>();
				SetSpriteByRankState(ref SpriteOption, rewStates[idx]);

				SpriteRankRewardTr.FindChild("LabelInfo").GetComponent<UILabel>().text = rgd.m_personal.mm_rankRewardList[idx].GetRewardText();
				
				if( rewStates[idx] != RewardGetType.RT_ALREADY ){
					completeFlag = false;
				}
			}

			if (completeFlag){
				for (int idx = 0; idx < rewStates.Length; idx++)
				{
					Transform SpriteRankRewardTr = SpriteRankRewardsTr.FindChild("SpriteRankReward"+idx.ToString());
					SpriteRankRewardTr.FindChild("SpriteOption").gameObject.SetActive(false);
				}
				SpriteRankRewardsTr.FindChild("SpriteComplete").gameObject.SetActive(true);
			}
			//COMボーナス
			Transform SpriteComboRewardsTr = this.transform.FindChild("SpriteComboRewards");
			for (int idx = 0; idx < rgd.m_getCombRewardList.Length; idx++)
			{
				// Slots past the configured combo borders are hidden.
				if( idx < rgd.m_personal.mm_comboBorderList.Length )
				{
					Transform SpriteComboRewardTr = SpriteComboRewardsTr.FindChild("SpriteComboReward"+idx.ToString());
					// Earned combos record their rarity for the reveal in Update; unearned ones
					// keep the slot's existing value and stop animating.
					if( rgd.m_getCombRewardList[idx] ){
						comboReward[idx] = rgd.m_personal.mm_comboRewardList[idx].rarity;
					}else{
						SpriteComboRewardTr.FindChild("SpriteOption").GetComponent<TweenShake>().enabled = false;
						SpriteComboRewardTr.FindChild("SpriteOption").GetComponent<TweenRotation>().enabled = false;
					}
					
					SpriteComboRewardTr.FindChild("SpriteOption").GetComponent<UISprite>().spriteName = MusicalData.RewardData.Rarity2SpriteName( comboReward[idx] );
					SpriteComboRewardTr.FindChild("LabelInfo").GetComponent<UILabel>().text = rgd.m_personal.mm_comboBorderList[idx].ToString() + " COMBO";
				}else{
					Transform SpriteComboRewardTr = SpriteComboRewardsTr.FindChild("SpriteComboReward"+idx.ToString());
					SpriteComboRewardTr.gameObject.SetActive(false);				
				}
			}


			// MCソロ報酬
			int mcIndex = rgd.m_getCombRewardList.Length;
			// The solo reward uses the panel and comboReward slot right after the last combo flag;
			// with four combo flags it is SpriteComboReward4 and comboReward[4].
			if( rgd.m_personal.mm_mcReward != null ){
				Transform SpriteComboRewardTr = SpriteComboRewardsTr.FindChild("SpriteComboReward"+mcIndex.ToString());

				if (rgd.m_isMcModeClear)
				{
					comboReward[mcIndex] = rgd.m_personal.mm_mcReward.rarity;
				}else{
					SpriteComboRewardTr.FindChild("SpriteOption").GetComponent<TweenShake>().enabled = false;
					SpriteComboRewardTr.FindChild("SpriteOption").GetComponent<TweenRotation>().enabled = false;
				}

				SpriteComboRewardTr.FindChild("SpriteOption").GetComponent<UISprite>().spriteName = MusicalData.RewardData.Rarity2SpriteName( comboReward[mcIndex] );
				SpriteComboRewardTr.FindChild("LabelInfo").GetComponent<UILabel>().text = "Ｓｏｌｏ";

			}else{
				Transform SpriteComboRewardTr = SpriteComboRewardsTr.FindChild("SpriteComboReward"+mcIndex.ToString());
				SpriteComboRewardTr.gameObject.SetActive(false);				
			}

			// Starting totals for the point labels; OpenReward adds each revealed reward on top of
			// these.
			m_dispFriendPoint = rgd.GetRewardPoint(AssetData.TYPE.FRIENDLY,true);
			m_dispLovePoint = rgd.GetRewardPoint(AssetData.TYPE.LOVELY,true);
			m_dispGachaPoint = rgd.GetRewardPoint(AssetData.TYPE.GACHA,true);
		}

		/// <summary>
		/// Starts the effect.
		/// </summary>
		/// <param name="firstSkip">If set to <c>true</c> first skip.</param>
		public void StartEffect(bool firstSkip)
		{
			gameObject.SetActive(true);

			m_animation.Play("guiRewardAnime0");

			// Step 2500 waits for guiRewardAnime0 to end before starting the tutorial step.
			effectStep = 2500;

			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);

			// A skipped start plays the intro at 100x speed so it ends almost at once.
			if(firstSkip)
				m_animation["guiRewardAnime0"].speed = 100;
			else
				m_animation["guiRewardAnime0"].speed = 1;
		}

		/// <summary>
		/// Determines whether this instance is play effect.
		/// </summary>
		/// <returns><c>true</c> if this instance is play effect; otherwise, <c>false</c>.</returns>
		public bool isPlayEffect()
		{
			// 9999 is the final step, set once the closing character animation starts.
			if( effectStep == 9999)
				return false;
			return true;
		}

		public bool isNextSkip(){
			return m_skipFlag;
		}

		private void Start()
		{
		}

		private void UpdatePointByRewrd(GameObject target, int num){
			// num is the running total, not the increment, so a base of 10 plus a reward of 5
			// shows +15.
			target.GetComponent<UILabel>().text = "+" + num.ToString();
			target.GetComponent<ParticleWrapper>().Play(false);
			TweenScale tween = target.GetComponent<TweenScale>();
			tween.enabled = true;
			tween.ResetToBeginning();
			tween.PlayForward();
		}


		/// <summary>
		/// Reveals one reward on its panel after waitTime seconds and, for point rewards, flies an
		/// icon to the matching result label. At the end it decrements actionParticleCnt, which the
		/// caller raised when starting it, so step 2 knows when all reveals are done.
		/// </summary>
		private IEnumerator OpenReward(Transform panel, MusicalData.RewardData reward, float waitTime){
			TweenPosition tp = panel.FindChild("ContainerEffect/Sprite").GetComponent<TweenPosition>();
			UISprite spr = panel.FindChild("ContainerEffect/Sprite").GetComponent<UISprite>();
			GameObject flyTargetObj = null;
			int dispPoint = 0;
			// Point types pick an icon and target label and add to the displayed total; any other
			// type leaves flyTargetObj null, so the flight and label update are skipped.
			switch( reward.type){
			case AssetData.TYPE.FRIENDLY:
				spr.spriteName = "icon_partnerpt";
				flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteFriendPointBase/LabelFriendPointNum");
				m_dispFriendPoint += reward.num;
				dispPoint = m_dispFriendPoint;
				break;
			case AssetData.TYPE.LOVELY:
				spr.spriteName = "icon_lovept";
				flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteLovePointBase/LabelLovePointNum");
				m_dispLovePoint += reward.num;
				dispPoint = m_dispLovePoint;

				// Love points are shown as +0 unless the leader card is the main character, yet
				// the running total still grows.
				if(!m_rhythmGameData.GetCardDataByLeader().isMainCharacter)
					dispPoint = 0;
					
				break;
			case AssetData.TYPE.GACHA:
				spr.spriteName = "icon_gachapt";
				flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteGachaPointBase/LabelGachaPointNum");
				m_dispGachaPoint += reward.num;
				dispPoint = m_dispGachaPoint;
				break;
			}

			float startTime = Time.realtimeSinceStartup + waitTime;
			// Counts real time, polled every 0.01 seconds, and stops waiting as soon as a tap sets
			// m_skipFlag.
			while (startTime > Time.realtimeSinceStartup && m_skipFlag == false )
			{
				yield return new WaitForSeconds(0.01f);
			}

			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_36", false);

			m_obsParticleSystem = panel.FindChild("presentget_01").GetComponent<ParticleWrapper>();
			m_obsParticleSystem.Play(false);

			if (flyTargetObj != null) 			{
				// Places the sprite on the target label in world space and reads that spot back as
				// a local position for the tween's end. It then resets the sprite to the panel
				// origin, so the tween flies from the panel to the label.
				tp.transform.position = flyTargetObj.transform.position;
				tp.to = tp.transform.localPosition;
				tp.transform.localPosition = Vector3.zero;
				tp.gameObject.SetActive(true);
			}


			yield return new WaitForSeconds(0.2f);

			UISprite SpriteOption = panel.FindChild("SpriteOption").GetComponent<UISprite>();
			SpriteOption.GetComponent<UISprite>().spriteName = "rankpresent_get";
			SpriteOption.width = 124;
			SpriteOption.height = 122;
			SpriteOption.transform.localPosition = new Vector3(13,10,0);
			panel.FindChild("SpriteOption").GetComponent<TweenShake>().enabled = false;
			panel.FindChild("SpriteOption").GetComponent<TweenRotation>().enabled = false;
			panel.FindChild("SpriteReward").gameObject.SetActive(true);
			panel.FindChild("SpriteReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(reward.GetTextureName(true));
			panel.FindChild("LabelInfo").GetComponent<UILabel>().text = reward.GetRewardText();

			if (flyTargetObj != null){
				// The position tween disables itself when it finishes, so this waits out the
				// flight before updating the label.
				while (tp.enabled){
					yield return null;
				}
				tp.gameObject.SetActive(false);
				UpdatePointByRewrd(flyTargetObj, dispPoint);
			}

			yield return new WaitForSeconds(0.5f);
			actionParticleCnt--;
		}

		

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			// ボタンタップでスキップ
			if (TapFallThrough.IsMouseButtonDown)
			{
				// Any tap this frame counts as a skip request; the start-of-reveal branch below
				// clears it again, so the tap that starts the reveal is not treated as a skip.
				m_skipFlag = true;
			}

		
			// 報酬表示開始
			if (effectStep == 1 && m_animation.isPlaying == false && TapFallThrough.IsMouseButtonDown )
			{
				// Step 1 needs the intro animation finished and a tap. It then queues reveals for
				// each RT_NEW rank reward, followed by each earned combo or solo slot, each
				// delayed 0.6 seconds more than the previous one.
				effectStep++;
				m_skipFlag = false;

				RewardGetType[] rewStates = m_rhythmGameData.rewardGetTypeList;
				for (int idx = 0; idx < rewStates.Length; idx++)
				{
					if( rewStates[idx] == RewardGetType.RT_NEW ){
						Transform SpriteRankRewardTr = transform.FindChild("SpriteRankRewards");
						Transform panel = SpriteRankRewardTr.FindChild("SpriteRankReward"+idx.ToString());

						MusicalData.RewardData reward = m_rhythmGameData.m_personal.mm_rankRewardList[idx];
						StartCoroutine(OpenReward(panel, reward, 0.6f*actionParticleCnt));
						actionParticleCnt++;
					}
				}

				for (int idx = 0; idx<comboReward.Length; idx++){
					if( comboReward[idx] != MusicalData.RewardData.RARITY.NONE ){
						Transform SpriteComboRewardTr = transform.FindChild("SpriteComboRewards");
						Transform panel = SpriteComboRewardTr.FindChild("SpriteComboReward"+idx.ToString());

						MusicalData.RewardData reward = null;
						// Slots below MAX_COMBO_REWARD_NUM are combo rewards; the slot past them
						// holds the solo reward.
						if( idx < MusicalData.MAX_COMBO_REWARD_NUM ){
							reward = m_rhythmGameData.m_personal.mm_comboRewardList[idx];
						}else
						{
							reward = m_rhythmGameData.m_personal.mm_mcReward;
						}

						StartCoroutine(OpenReward(panel, reward, 0.6f*actionParticleCnt));
						actionParticleCnt++;
					}
				}
				return;
			}

			// Waits for every OpenReward to finish; step 5 then moves on to 6 in the next frame.
			if (effectStep == 2){
				if(actionParticleCnt == 0){
					effectStep = 5;
				}
			}

			else if (effectStep == 5)
			{
				effectStep++;
			}

			else if (effectStep == 500)
			{
				// Steps 500 to 503 wait for m_obsAnimation, wait for ClickOkButton at 501, play
				// guiRewardAnime2, and go to step 6 when it ends.
				if (m_obsAnimation.isPlaying == false)
				{
					effectStep++;
					m_buttonEnable = true;
				}
			}

			else if (effectStep == 502)
			{
				effectStep++;
				m_obsAnimation.Play("guiRewardAnime2");
			}

			else if (effectStep == 503)
			{
				if (m_obsAnimation.isPlaying == false)
				{
					effectStep = 6;
					return;
				}
			}

			else if (effectStep == 6)
			{
				// When surplus went to the present box, show a notice and wait at 600 until
				// ClickDialogButton moves to 601, which then goes to 7.
				if( Singleton<UserStatus>.GetInstance().musicalFinishResult.isGotoPresentBox ){
					
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> dialogTable = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					dialogTable.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					m_dialog.Open("注意", "演員持有數已達上限。\n超出持有數的演員已送至禮物箱。", dialogTable, false, this.ClickDialogButton );
		
					effectStep = 600;
					m_buttonEnable = true;
					return;
				}

				effectStep ++;
			}

			else if (effectStep == 601)
			{
				effectStep = 7;
			}

			else if (effectStep == 7)
			{
				// A negative index means no play-count reward this time. Otherwise the special
				// window shows its texture, the border reached and, if a later border exists, the
				// next one.
				int idx = m_rhythmGameData.GetPlayNumRewardIndexByNow();
				if( m_rhythmGameData.GetPlayNumRewardIndexByNow() >= 0 ){
					Transform SpriteSpRewardTr = transform.FindChild("WindowSpRewardLR/SpriteBase");
					SpriteSpRewardTr.FindChild("SpriteReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(m_rhythmGameData.m_personal.mm_playNumRewardList[idx].GetTextureName(true));
					SpriteSpRewardTr.FindChild("LabelMassage0").GetComponent<UILabel>().text = "公演"+m_rhythmGameData.m_personal.mm_playNumBorderList[idx] + "次紀念的獎勵";
					if( idx+1 < m_rhythmGameData.m_personal.mm_playNumRewardList.Length ){
						SpriteSpRewardTr.FindChild("LabelMassage1").GetComponent<UILabel>().text = "...NEXT " + m_rhythmGameData.m_personal.mm_playNumBorderList[idx+1] + "次公演";
					}else{
						SpriteSpRewardTr.FindChild("LabelMassage1").gameObject.SetActive(false);
					}
					SpriteSpRewardTr.FindChild("LabelMassage2").GetComponent<UILabel>().text = m_rhythmGameData.m_personal.mm_playNumRewardList[idx].GetRewardText();

					m_obsAnimation = SpriteSpRewardTr.parent.GetComponent<Animation>();
					m_obsAnimation.Play("guiRewardAnime1");
					// 700 waits for guiRewardAnime1, then 701 waits for ClickOkButton, and 702
					// plays guiRewardAnime2 while moving to 8.
					effectStep = 700;
				}
				else
				{
					// Shows the tap prompt; step 8 waits for a tap once any tracked animation has
					// stopped.
					transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
					effectStep = 8;
				}
			}

			else if (effectStep == 700)
			{
				if (m_obsAnimation.isPlaying == false)
				{
					effectStep++;
					m_buttonEnable = true;
				}
			}

			else if (effectStep == 702)
			{
				effectStep = 8;
				transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
				m_obsAnimation.Play("guiRewardAnime2");
			}

			else if (effectStep == 2500)
			{
				if (m_animation.isPlaying == false)
				{
					// Runs tutorial 3 after the intro; step 101 polls UpdateTutorial until it
					// returns true, then step 1 waits for a tap to reveal rewards.
					m_tutorialController.SetupTutorial(3);
					effectStep = 100+1;
				}
			}

			else if (effectStep == 101)
			{
				bool isTutorialEnd = false;
				if (m_tutorialController.UpdateTutorial(ref isTutorialEnd))
				{
					effectStep = 1;
				}
			}

			else if (effectStep == 8)
			{
				// m_obsAnimation is still null here when neither the play-count window nor the
				// 500-series steps ran.
				if (m_obsAnimation == null || m_obsAnimation.isPlaying == false){
					if (TapFallThrough.IsMouseButtonDown)
					{
						transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
						effectStep++;
						m_animation.Play("guiRewardAnime3");
						// From here m_obsAnimation tracks the result screen animation, which step
						// 9 speeds up on skip.
						m_obsAnimation = GameObject.Find("ResultGui").GetComponent<Animation>();
						m_obsAnimation.Play("guiGameResultAnime6");
						m_skipFlag = false;
						return;
					}
				}
			}

			else if (effectStep == 9)
			{
				if (m_animation.isPlaying == false)
				{
					// Once the closing animation ends, hand off to the character animation and
					// finish; a skip made during step 9 makes it run at 100x.
					m_obsAnimation = GameObject.Find("UI Root").GetComponent<Animation>();
					m_obsAnimation.Play("guiGameResultCharaAnime2");

					if(m_skipFlag)
						m_obsAnimation["guiGameResultCharaAnime2"].speed = 100;

					effectStep = 9999;
					return;
				}
				
				if(m_skipFlag)
					m_obsAnimation["guiGameResultAnime6"].speed = 100;
			}
		}

		/// <summary>
		/// Waits the time.
		/// </summary>
		/// <returns>The time.</returns>
		/// <param name="time">Time.</param>
		private IEnumerator WaitTime(float time)
		{
			// Advances effectStep by one after time seconds.
			yield return new WaitForSeconds(time);
			effectStep++;
		}
	}
}
