/*
 * Plays the affection (lovely) result effect for the leader character: panel and line animations,
 * a gauge filling from the pre-song snapshot to the post-song one through any level-ups, then
 * story dialogs or a level-up notice, and a tutorial step. SetParameter takes the pre-song
 * snapshot from the game data and the post-song one from the current UserStatus. If the leader
 * does not qualify, it hides the panels and sets effectStep to 9999, so StartEffect returns at
 * once. Update drives effectStep as a state machine whose waits end on finished animations,
 * WaitTime, GageEffect setting step 9, the story dialog's FinishCallBack, or ClickDialogButton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Rhythm
{
	public class RhythmGuiCloseToYouController : MonoBehaviour
	{
		public SimpleDialogCtrl		m_dialog;

		RhythmController			m_tutorialController;

		public int					effectStep = 0;

		RhythmSnapGameData			m_rhythmPreGameData  = new RhythmSnapGameData();
		RhythmSnapGameData			m_rhythmPostGameData = new RhythmSnapGameData();

		int[]						m_nextOpenStoryLevel = new int[2];

		#region 擬似マスターの計算

		/// <summary>
		/// Scans levels from nowLevel up to Count inclusive and returns level+1 for the first entry
		/// with a nonzero story_mst_id. For example, nowLevel 2 with a story at level 3 returns 4.
		/// A null list or no match gives 0, which hides the level label.
		/// </summary>
		int calcNextOpenStoryLevel(List<MasterData.CharacterLovely> mstList, int nowLevel)
		{
			if(mstList	!= null)
			{
				for(int i = nowLevel; i < mstList.Count+1; ++i)
				{
					var data = mstList.Find(item => item.level == i);
					if(data != null && data.story_mst_id != 0)
					{
						return data.level+1;
					}
				}
			}

			return 0;
		}

		#endregion

		Animation					m_animation;
		Animation					m_obsAnimation;
		OpenStoryDialogController	m_openStoryDialog;
		int							m_storyOffsetCount = 0;
		Transform 					baseLineTrns;
		Transform					m_panelGage;
		int							param_addExp;
		bool						m_skipFlag = false;
		bool						m_buttonEnable = false;

		public void SetParameter(RhythmGameData mgd, RhythmController tutorialController)
		{
			//演奏前の愛情度
			m_rhythmPreGameData = mgd.m_preGameData;
			
			//プレハブにアクセス
			m_tutorialController = tutorialController;

			//演奏が終わった時点でのUserStatusを保存する
			m_rhythmPostGameData.SnapParameter(Singleton<UserStatus>.GetInstance(), mgd.m_preGameData.m_leaderCharaId);


			//追加経験値の取得
			param_addExp = mgd.GetRewardPoint(AssetData.TYPE.LOVELY, false);
			Debug.Log("lv:" + m_rhythmPreGameData.m_lovelyLevel.ToString() + " exp:" + m_rhythmPreGameData.m_lovelyExp.ToString() + " expmax:" + m_rhythmPreGameData.m_lovelyExpMax);
			Debug.Log("lv:" + m_rhythmPostGameData.m_lovelyLevel.ToString() + " exp:" + m_rhythmPostGameData.m_lovelyExp.ToString() + " expmax:" + m_rhythmPostGameData.m_lovelyExpMax);

			//表示項目を決める
			CardData leaderData = mgd.GetCardDataByLeader();

			// With isNoHost set, fixed snapshots stand in: level 2 at 10/30 rising to level 4,
			// with 3 as the next story level.
			if( RequestManager.GetInstance().isNoHost )
			{
				m_rhythmPreGameData.m_lovelyLevel = 2;
				m_rhythmPreGameData.m_lovelyLevelMax = 2;
				m_rhythmPreGameData.m_lovelyExp = 10;
				m_rhythmPreGameData.m_lovelyExpMax = 30;

				m_rhythmPostGameData.m_lovelyLevel = 4;
				m_rhythmPostGameData.m_lovelyLevelMax = 4;
				m_rhythmPostGameData.m_lovelyExp = 0;
				m_rhythmPostGameData.m_lovelyExpMax = 0;

				m_nextOpenStoryLevel[0] = 3;
				m_nextOpenStoryLevel[1] = 0;
			}
			else if(leaderData != null && leaderData.isMainCharacter && m_rhythmPreGameData.m_lovelyExpMax > 0 && param_addExp > 0)
			{
				List<MasterData.CharacterLovely> mst = Singleton<MasterStatus>.GetInstance().GetCharacterLovely(leaderData.characterId);

				m_nextOpenStoryLevel[0] = calcNextOpenStoryLevel(mst, m_rhythmPreGameData.m_lovelyLevel);
				m_nextOpenStoryLevel[1] = calcNextOpenStoryLevel(mst, m_rhythmPostGameData.m_lovelyLevel);
			}
			else
			{
				//本体の会間では反映するストーリーは無い
				GameObject.Find("Panels").gameObject.SetActive(false);
				// 9999 makes isPlayEffect false, so StartEffect leaves the object hidden.
				effectStep = 9999;
			}

			//ラベル入力
			m_panelGage.FindChild("LabelExp").GetComponent<UILabel>().text = param_addExp.ToString();
			SetLoveLevelLabel(m_rhythmPreGameData.m_lovelyLevel);
			m_panelGage.FindChild("SpriteGage").GetComponent<UISprite>().fillAmount = (float)m_rhythmPreGameData.m_lovelyExp/(float)m_rhythmPreGameData.m_lovelyExpMax;
			// Shows the next story level reachable from the pre-song level. Step 8 replaces it
			// with the post-song value.
			transform.FindChild("EffLines/LineH/CharaName/LabelLv").GetComponent<UILabel>().text = "" + m_nextOpenStoryLevel[0];
			if(m_nextOpenStoryLevel[0] == 0)
			{
				transform.FindChild("EffLines/LineH/CharaName/LabelLv").gameObject.SetActive(false);
			}
		}

		public void StartEffect(bool firstSkip)
		{
			// The flag is set before the early return, so a skip request is kept even when nothing
			// plays.
			m_skipFlag = firstSkip;

			//プレイ不可能
			if(!isPlayEffect()){return;}

			gameObject.SetActive(true);
			effectStep = 1; 
			m_animation["guiCloseToYouAnime0"].speed = firstSkip ? 100 : 1;
		}

		public bool isPlayEffect()
		{
			return (effectStep != 9999);
		}

		/// <summary>
		/// Used as the story dialog's finish callback. It raises the 800 wait state to 801.
		/// </summary>
		public void FinishCallBack()
		{
			effectStep ++;
		}

		/// <summary>
		/// The caller parks effectStep one below the target. For example, 256 is raised to 257
		/// here, and step 258 is reached only when the coroutine ends.
		/// </summary>
		IEnumerator WaitTime(float time)
		{
			yield return new WaitForSeconds(time);
			effectStep ++;
		}

		void Awake()
		{
			m_animation = gameObject.GetComponent<Animation>();
			baseLineTrns = GameObject.Find("Lines").transform;
			m_panelGage = transform.FindChild("PanelGage");
			gameObject.SetActive(false);

			Transform	dialogs  = GameObject.Find("Dialogs").transform;
			m_openStoryDialog = dialogs.FindChild("OpenStoryDialog").GetComponent<OpenStoryDialogController>();
		}
		
		void Start()
		{
		}

		bool isSkipAction()
		{
			return m_skipFlag;
		}
		
		void PlayLoveVoice()
		{
			int voiceId = 801;

			//保険で読む
			if(m_rhythmPostGameData.m_lovelyLevel <= 14)
			{
				voiceId = 801;
			}
			else if(m_rhythmPostGameData.m_lovelyLevel <= 29)
			{
				voiceId = 802;
			}
			else if(m_rhythmPostGameData.m_lovelyLevel <= 44)
			{
				voiceId = 803;
			}
			else if(m_rhythmPostGameData.m_lovelyLevel <= 59)
			{
				voiceId = 804;
			}
			else if(m_rhythmPostGameData.m_lovelyLevel <= 74)
			{
				voiceId = 805;
			}
			else if(m_rhythmPostGameData.m_lovelyLevel <= 89)
			{
				voiceId = 806;
			}
			else if(m_rhythmPostGameData.m_lovelyLevel <= 104)
			{
				voiceId = 807;
			}
			else if(m_rhythmPostGameData.m_lovelyLevel <= 119)
			{
				voiceId = 808;
			}
			else 
			{
				voiceId = 809;
			}
			
			AdxSoundManager.GetInstance().PlayVoice(m_rhythmPostGameData.m_leaderCharaId, voiceId, "sv_");
		}

		void Update()
		{
			if (TapFallThrough.IsMouseButtonDown)
			{
				m_skipFlag = true;
			}

			if(effectStep == 1)
			{
				effectStep ++;
				//エフェクト実行
				Transform	panelsTr = GameObject.Find("Panels").transform;
				// Clip suffix per panel index. Panels 2 and 6 are skipped, so m_obsAnimation ends
				// up as panel 7's animation, and step 2 waits on that one.
				int[] midAry = new int[]{3, 3, 4, 4, 3, 3, 4, 4};
				for(int i = 0; i < 8; ++i)
				{
					GameObject	pexObs = panelsTr.FindChild("PEx"+i).gameObject;
					if(pexObs && i != 2 && i != 6)
					{
						pexObs.SetActive(true);
						m_obsAnimation = pexObs.transform.FindChild("BackLayer").FindChild("Chara").GetComponent<Animation>();
						m_obsAnimation.Play("charaAnime"+midAry[i]);
						m_obsAnimation["charaAnime"+midAry[i]].speed = m_skipFlag ? 100 : 1;
					}
				}

				m_animation.Play("guiCloseToYouAnime0");
			}
			else if(effectStep == 2)
			{
				if(!m_obsAnimation.isPlaying)
				{
					if(!m_obsAnimation.isPlaying)
					{
						effectStep ++;

						// Plays the line clip backwards from its end. Time is set to the clip
						// length and speed is negative, -100 when skipping.
						m_obsAnimation = baseLineTrns.GetComponent<Animation>();
						m_obsAnimation["lineAnimeAll"].time = m_obsAnimation.clip.length;
						m_obsAnimation["lineAnimeAll"].speed = m_skipFlag ? -100 : -2;
						m_obsAnimation.Play("lineAnimeAll");
					}
				}
			}
			else if(effectStep == 3)
			{
				if(!m_obsAnimation.isPlaying)
				{
					m_obsAnimation = GameObject.Find("UI Root").GetComponent<Animation>();
					m_obsAnimation.Play("guiGameResultCharaAnime3");
					m_obsAnimation["guiGameResultCharaAnime3"].speed = m_skipFlag ? 100 : 1;
					
					m_animation.Play("guiCloseToYouAnime1");
					m_animation["guiCloseToYouAnime1"].speed = m_skipFlag ? 100 : 1;
					
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08");
					
					// Jumps to 256, which waits for guiCloseToYouAnime1. The WaitTime there makes
					// it 257 and then 258.
					effectStep = 256;
				}
			}
			else if(effectStep == 256)
			{
				if(!m_animation.isPlaying)
				{
					m_skipFlag = false;
					//少々待つ
					StartCoroutine(WaitTime(0.5f));
					effectStep ++;
				}
			}
			else if(effectStep == 258)
			{
				if(!m_animation.isPlaying)
				{
					// Step 5 is a parked state with no handler. GageEffect sets effectStep to 9
					// when the gauge animation ends.
					effectStep = 5;
					
					//ゲージを処理させる
					StartCoroutine(GageEffect());
				}
			}
			else if(effectStep == 8)
			{
				//ボイス再生
				PlayLoveVoice();
				
				m_openStoryDialog.m_finishCallback.Clear();
				m_openStoryDialog.m_finishCallback = new EventDelegate(FinishCallBack);
				m_openStoryDialog.OpenDialog(DramaData.STORY_TYPE.LOVELY, Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList[m_storyOffsetCount], false);
				// The label now shows the next story level after the post-song level, and it is
				// hidden when that is 0.
				transform.FindChild("EffLines/LineH/CharaName/LabelLv").GetComponent<UILabel>().text = "" + m_nextOpenStoryLevel[1];
				if(m_nextOpenStoryLevel[1] == 0)
				{
					transform.FindChild("EffLines/LineH/CharaName/LabelLv").gameObject.SetActive(false);
				}

				++ m_storyOffsetCount;

				// 800 waits for the dialog; FinishCallBack makes it 801. The next if-chain starts
				// separately, so 801 is handled on the following frame.
				effectStep *= 100;
			}

			if(effectStep == 801)
			{
				effectStep = 9;
			}
			else if(effectStep == 9)
			{	
				if(	Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList != null && Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList.Count > m_storyOffsetCount)
				{
					effectStep = 8;
				}
				else if(m_storyOffsetCount == 0 && m_rhythmPreGameData.m_lovelyLevel != m_rhythmPostGameData.m_lovelyLevel)
				{
					//演者が解放されるので、演者の紹介をする
					effectStep = 15;
				}
				else
				{
					// Step 10 has no handler. After 0.3 seconds WaitTime raises it to 11.
					StartCoroutine(WaitTime(0.3f));
					effectStep ++;
				}
			}
			else if(effectStep == 15)
			{
				//ボイス再生
				PlayLoveVoice();

				string buttonText = transform.FindChild("EffLines/LineH/CharaName/Label").GetComponent<UILabel>().text;

				List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE,"ＯＫ"));
				m_dialog.Open("LOVE Ｌv ＵＰ！", "因加深了與演員的牽絆，\n在音樂劇點擊「" + buttonText + "」時的效果增強了！", list, false, ClickDialogButton);

				// 1500 waits for ClickDialogButton, which makes it 1501 and then 11.
				effectStep *= 100;
				m_buttonEnable = true;
			}
			else if(effectStep == 1501)
			{
				effectStep = 11;
			}
			else if(effectStep == 11)
			{
				//チュートリアルへ
				m_tutorialController.SetupTutorial(5);
				effectStep = 101;
			}
			else if(effectStep == 101)
			{
				bool bTutorialToNext = false;
				if (m_tutorialController.UpdateTutorial(ref bTutorialToNext))
				{
					transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
					effectStep = 12;		
				}
			}
			else if(effectStep == 12)
			{
				if(TapFallThrough.IsMouseButtonDown)
				{
					transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
					effectStep = 9999;
				}
			}
		}

		public void ClickDialogButton(int idx)
		{
			// m_buttonEnable lets only the first click after step 15 advance the state, so
			// repeated callbacks cannot push effectStep past 1501.
			if(m_buttonEnable)
			{
				m_buttonEnable = false;
				effectStep++;
			}
		}


		void SetLoveLevelLabel(int targetLevel)
		{
			// When the shown level equals the post-song maximum, the number is swapped for
			// SpriteLevelMax.
			if(m_rhythmPostGameData.m_lovelyLevelMax == targetLevel)
			{
				//最大値表示
				m_panelGage.FindChild("LabelLv").gameObject.SetActive(false);
				m_panelGage.FindChild("SpriteLevelMax").gameObject.SetActive(true);
			}
			else
			{
				m_panelGage.FindChild("LabelLv").gameObject.SetActive(true);
				m_panelGage.FindChild("LabelLv").GetComponent<UILabel>().text = "" + targetLevel;
				m_panelGage.FindChild("SpriteLevelMax").gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Fills the gauge in 20 ticks of 0.01 seconds per segment. Example: level 2 at 10/30
		/// rising to level 4 at 5/40 fills 0.33 to 1 and shows level 3, then 0 to 1 and shows level
		/// 4, then 0 to 0.125. It ends by setting effectStep to 9.
		/// </summary>
		IEnumerator GageEffect()
		{
			Transform spe = transform.FindChild("PanelGage");
			UISprite spriteExpGage = spe.FindChild("SpriteGage").GetComponent<UISprite>();
			ParticleWrapper rankupParticle = spe.FindChild("effect").GetComponent<ParticleWrapper>();

			//演奏前の愛情度
			int preLv = m_rhythmPreGameData.m_lovelyLevel;
			int preExp = m_rhythmPreGameData.m_lovelyExp;
			int preExpMax = m_rhythmPreGameData.m_lovelyExpMax;

			//演奏後の愛情度
			int postLv = m_rhythmPostGameData.m_lovelyLevel;
			int postExp = m_rhythmPostGameData.m_lovelyExp;
			int postExpMax = m_rhythmPostGameData.m_lovelyExpMax;

			//	------ここから本文
			
			float nowFill = (float)preExp/(float)preExpMax;
			float targetFill = (float)postExp/(float)postExpMax;
			//	レベルが昇段していれば最大値まで一度進める
			if(preLv < postLv)
			{
				targetFill = 1f;
			}
			
			if(!isSkipAction())
			{
				yield return new WaitForSeconds(0.5f);
			}

			
			System.Nullable<CriAtomExPlayback> cep = AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_81");
			
			spriteExpGage.fillAmount = nowFill;
			for(int i = 0; i < 20; ++i)
			{
				yield return new WaitForSeconds(0.01f);
				spriteExpGage.fillAmount += (targetFill - nowFill)/20f;
				// While skipping, the first segment stops early only once the fill sound's
				// playback is removed. The later segments break on the skip flag alone.
				if(isSkipAction() && cep.Value.status == CriAtomExPlayback.Status.Removed)
				{
					break;
				}
			}
			// Snaps to the exact target, whether the loop ran all 20 ticks or broke early.
			spriteExpGage.fillAmount = targetFill;
			
			//レベルアップする場合の流れ
			if(preLv < postLv)
			{
				cep.Value.Stop();
				
				//levelupパーティクルを明示
				rankupParticle.gameObject.SetActive(true);
				
				//演奏前のレベルを反映させる
				SetLoveLevelLabel(preLv+1);
				
				// Each level-up waits for its particle to finish before the gauge resets for the
				// next level.
				while(rankupParticle.isPlaying){yield return null;}
				rankupParticle.gameObject.SetActive(false);
				//level Label属性updateを行うので大丈夫
				
				if(preLv+1 < postLv)
				{
					// Runs once per level gained beyond the first. For example, level 2 to level 5
					// runs twice and shows labels 4 and 5.
					for(int i = 0; i < (postLv - preLv - 1); ++ i)
					{		
						cep = AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_81");
						spriteExpGage.fillAmount = 0;
						for(int j = 0; j < 20; ++j)
						{
							spriteExpGage.fillAmount += 0.05f;
							if(isSkipAction())
							{
								break;
							}
							yield return new WaitForSeconds(0.01f);
						}
						spriteExpGage.fillAmount = 1; 
						cep.Value.Stop();
						//levelupパーティクルを明示
						rankupParticle.gameObject.SetActive(true);
						//演奏前のレベルを反映させる
						SetLoveLevelLabel(preLv+2+i);
						
						cep.Value.Stop();
						while(rankupParticle.isPlaying){yield return null;}
						rankupParticle.gameObject.SetActive(false);
					}
				}
				
				//現在レベルの最大値から引いて、伸ばしていく
				spriteExpGage.fillAmount = 0;
				// The final segment starts from an empty gauge and fills to the post-song
				// fraction.
				targetFill = (float)postExp/(float)postExpMax;
				
				cep = AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_81");
				for(int i = 0; i < 20; ++i)
				{
					spriteExpGage.fillAmount += targetFill/20f;
					if(isSkipAction())
					{
						break;
					}
					yield return new WaitForSeconds(0.01f);
				}
				spriteExpGage.fillAmount = targetFill;
				
				yield return new WaitForSeconds(0.2f);
			}
			effectStep = 9;
		}
	}
}
