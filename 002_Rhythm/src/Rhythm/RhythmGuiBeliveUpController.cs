/*
 * Plays the post-song gauge effect that adds one shared friendly reward to seven character plates,
 * then plays member stories and a tutorial step. SetParameter fills the plates from the game data,
 * StartEffect shows the object and starts the opening clip, and Update moves effectStep through a
 * state machine. Each wait ends on a finished animation, on WaitTime, or on FinishCallBack calls
 * from the number-count coroutines and the story dialog. When a plate would reach its cap, every
 * plate advances only by that plate's gap, a particle marks it full, and counting repeats with the
 * remainder until effectStep reaches 9999.
 */
using UnityEngine;
using System.Collections;

namespace Rhythm
{
	public class RhythmGuiBeliveUpController : MonoBehaviour
	{
		RhythmController				m_tutorialController;

		public int						effectStep = 0;

		class CharaPlateData
		{
			public Transform			baseTr;
			public UISprite				gageSpr;
			public bool					isHapenEvent;
		}
		/// <summary>
		/// One entry per child SpriteBeliveGage0..6, built in Awake. isHapenEvent marks a plate
		/// that is already full, so later animations and cap selection skip it.
		/// </summary>
		CharaPlateData[]				charaPlate = new CharaPlateData[7];

		/// <summary>
		/// Rhythm slot shown by each plate. Slot 2 has no plate, so for example plate 2 reads the
		/// card in slot 3.
		/// </summary>
		int[]							charaPanel = new int[] {0, 1, 3, 4, 5, 6, 7 };

		Animation						m_animation;
		Animation						m_obsAnimation;

		ParticleWrapper					m_obsParticle;

		/// <summary>
		/// Per plate: current value, cap, and reward still waiting to be counted up, all indexed
		/// like charaPlate.
		/// </summary>
		int[]							charaExp = new int[7];
		int[]							charaExpMax = new int[7];
		int[]							charaGetExp = new int[7];
		OpenStoryDialogController		m_openStoryDialog;
		int								m_storyOffsetCount = 0;

		/// <summary>
		/// Plate picked to hit its cap in the current round, or -1 when none. addExpOffset holds
		/// its remaining gap, which every plate advances by in that round.
		/// </summary>
		int								effectCharaIndex = -1;
		bool							m_skipFlag = false;
		int								addExpOffset;
		
		public void SetParameter(RhythmGameData rgd, RhythmController tutorialController)
		{
			//プレハブにアクセス
			m_tutorialController = tutorialController;

			if( RequestManager.GetInstance().isNoHost )
			{
				// When isNoHost is set, each occupied slot 0..7 gets fixed values of 20 out of 100
				// so the gauges have data.
				for(int i = 0; i < 8; ++i)
				{
					CardData obsCardData = rgd.GetCardDataByRhythmIndex(i);
					if( obsCardData == null )
						continue;

					obsCardData.friendlyNum = 20;
					obsCardData.friendlyMax = 100;
				}
			}

			//親愛度データをパネルリスト順に差し込む
			for(int i = 0; i < charaPanel.Length; ++i)
			{
				CardData obsData = rgd.GetCardDataByRhythmIndex(charaPanel[i]);

				if( obsData != null )
				{
					charaExp[i] = obsData.friendlyNum;
					charaExpMax[i] = obsData.friendlyMax;
				}
			}

			//獲得経験値を取得してセットする
			int addExp = rgd.GetRewardPoint(AssetData.TYPE.FRIENDLY, false);
			for(int i = 0; i < charaPlate.Length; ++i)
			{
				charaGetExp[i] = addExp;

				//ラベルにつっこむ
				Transform labelNum = charaPlate[i].baseTr.FindChild("LabelNum");
				labelNum.GetComponent<UILabel>().text = "+" + charaGetExp[i];
				labelNum.gameObject.SetActive(false);
				
				// For example 20/100 fills the gauge to 0.2. A plate already at or above its cap
				// shows SpriteMax and is flagged, so it gets no animation and is never picked in
				// step 2.
				charaPlate[i].gageSpr.fillAmount = (float)charaExp[i] / charaExpMax[i];

				if (charaPlate [i].gageSpr.fillAmount >= 1.0f)
				{
					//最大値が割り込み済み
					charaPlate [i].baseTr.FindChild ("LabelNum").gameObject.SetActive (false);
					charaPlate [i].baseTr.FindChild ("SpriteMax").gameObject.SetActive (true);
					charaPlate [i].isHapenEvent = true;
				}
			}
		}
		
		public void StartEffect(bool firstSkip)
		{
			gameObject.SetActive(true);
			m_animation.Play("guiBeliveUpAnime0");
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08");
			effectStep = 1; 

			// With firstSkip the opening clip runs at speed 100 and ends almost at once. Step 1 in
			// Update waits for it either way.
			m_animation["guiBeliveUpAnime0"].speed = firstSkip ? 100 : 1;
		}
		
		public bool isPlayEffect()
		{
			return (effectStep != 9999);
		}
		
		public bool isNextSkip()
		{
			return m_skipFlag;
		}
		
		/// <summary>
		/// Each of the seven number coroutines calls this once when it finishes, so a round moves
		/// step 3 to 10. The story dialog's call moves 1200 to 1201.
		/// </summary>
		public void FinishCallBack()
		{
			effectStep ++;
		}

		/// <summary>
		/// The caller parks effectStep one below the target, so 13 becomes 14 after the delay.
		/// </summary>
		IEnumerator WaitTime(float time)
		{
			yield return new WaitForSeconds(time);
			effectStep ++;
		}

		void Awake()
		{
			m_animation = transform.FindChild("BaseWidget").GetComponent<Animation>();

			Transform	dialogs  = GameObject.Find("Dialogs").transform;
			m_openStoryDialog = dialogs.FindChild("OpenStoryDialog").GetComponent<OpenStoryDialogController>();

			for(int i = 0; i < charaPlate.Length; ++i)
			{
				charaPlate[i] = new CharaPlateData(); 
				charaPlate[i].baseTr = transform.FindChild("BaseWidget").FindChild("SpriteBeliveGage" + i);
				charaPlate[i].gageSpr = charaPlate[i].baseTr.FindChild("SpriteBar").GetComponent<UISprite>();
			}

			
			// The object stays hidden until StartEffect. SetParameter relies on the plates built
			// above.
			gameObject.SetActive(false);
		}
		
		void Start()
		{
			// Start runs on first activation, which happens when StartEffect shows the object.
			StartCoroutine(GameObject.Find("RhythmController").GetComponent<RhythmController>().EffectPanelFadeOut());
		}

		bool isSkipAction()
		{
			return m_skipFlag;
		}

		void Update()
		{
			// Any tap sets the skip flag. Number coroutines read it through isSkipAction, and step
			// 17 reads it directly. Steps 1 and 16 clear it so a tap carried from one phase does
			// not skip the next.
			if (TapFallThrough.IsMouseButtonDown)
			{
				m_skipFlag = true;
			}

			if(effectStep == 1)
			{
				if(!m_animation.isPlaying)
				{
					effectStep ++;

					//エフェクト再生
					for(int i = 0; i < charaPlate.Length; ++i)
					{
						charaPlate[i].baseTr.FindChild("LabelNum").gameObject.SetActive(false);

						if(!charaPlate[i].isHapenEvent)
						{
							m_obsAnimation = charaPlate[i].baseTr.GetComponent<Animation>();
							m_obsAnimation.Play("guiBeliveUpAnime1");
						}
					}
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08");

					m_skipFlag = false;
				}
			}
			else if(effectStep == 2)
			{
				// m_obsAnimation is the last plate animation started, and m_obsParticle is the
				// particle from step 10. Both must stop before a new counting round starts.
				if(m_obsAnimation == null || !m_obsAnimation.isPlaying)
				{
					if(m_obsParticle == null || !m_obsParticle.isPlaying)
					{
						effectStep ++;
						
						//現在残っている愛情度を見る
						for(int i = 0; i < charaPlate.Length; ++i)
						{
							// Among unflagged plates whose reward reaches the cap, the smallest
							// gap wins. For example, 90/100 and 85/100 with 20 each gives gaps 10
							// and 15, so plate 0 is picked with offset 10.
							if(!charaPlate[i].isHapenEvent && charaExpMax[i] > 0)
							{
								if (charaExpMax [i] <= charaExp [i] + charaGetExp [i])
								{
									//イベント起動予定
									if (effectCharaIndex == -1 || (charaExpMax[i] - charaExp[i]) < (charaExpMax[effectCharaIndex] - charaExp[effectCharaIndex]))
									{
										effectCharaIndex = i;
										addExpOffset = charaExpMax[effectCharaIndex] - charaExp[effectCharaIndex];
									}
								}
							}
						}

						//経験値を稼ぐ処理を行う
						for(int i = 0; i < charaPlate.Length; ++i)
						{
							// With no pick, a plate keeps only what overflows its cap. With a
							// pick, every plate counts only the offset. Example: 90/100 with 20
							// counts 10 now and keeps 10, and 50/100 also counts 10 and keeps 10.
							int calcAddExp = Mathf.Max(charaExp[i]+charaGetExp[i] - charaExpMax[i], 0);
							if(effectCharaIndex != -1)
							{ 
								int myAddExp = addExpOffset; 
								calcAddExp = Mathf.Max(charaGetExp[i] - myAddExp, 0);
							}
							//実際の数字を更新
							NumEffectCtr ctr = new NumEffectCtr(charaPlate[i].baseTr.FindChild("LabelNum").GetComponent<UILabel>(), calcAddExp, charaGetExp[i],-0.2f, FinishCallBack,  new NumEffectCtr.LinkageGage(charaPlate[i].gageSpr, charaExp[i], charaExpMax[i]));
							ctr.preStr = "+";
							ctr.checkSkipFunc = isSkipAction;
							StartCoroutine(ctr.CoroutineAct());

							// Moves the counted part into charaExp so the next round, after the
							// full plate is flagged, starts from here. For example, 60/100 with 10
							// left later ends at 70 with 0 left.
							charaExp[i] += (charaGetExp[i] - calcAddExp);
							charaGetExp[i] = calcAddExp;
						}
					}
				}
			}
			else if(effectStep == 10)
			{
				if(effectCharaIndex != -1)
				{
					// Places the particle on the full plate's gauge and swaps its number for
					// SpriteMax. The plate is then flagged and step 2 is re-entered for the
					// remaining reward.
					effectStep ++;


					m_obsParticle = transform.FindChild("lvupParticle").GetComponent<ParticleWrapper>();
					m_obsParticle.transform.position = charaPlate[effectCharaIndex].gageSpr.transform.position;
					m_obsParticle.Play(false);

					//パーティクルのラベル更新
					charaPlate[effectCharaIndex].baseTr.FindChild("LabelNum").gameObject.SetActive(false);
					charaPlate[effectCharaIndex].baseTr.FindChild("SpriteMax").gameObject.SetActive(true);

					effectStep = 2;
					charaPlate[effectCharaIndex].isHapenEvent = true;
					effectCharaIndex = -1;
				}
				else
				{
					//待つ
					StartCoroutine(WaitTime(0.5f));
					// WaitTime raises 13 to 14 after half a second.
					effectStep = 13;
				}
			}
			else if(effectStep == 12)
			{
				m_openStoryDialog.m_finishCallback.Clear();
				m_openStoryDialog.m_finishCallback = new EventDelegate(FinishCallBack);
				m_openStoryDialog.OpenDialog(DramaData.STORY_TYPE.MEMBER, Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList[m_storyOffsetCount], true);

				++ m_storyOffsetCount;

				// 1200 is a wait state. The dialog's FinishCallBack makes it 1201, which leads
				// back to 14 to check for another story.
				effectStep *= 100;
			}
			else if(effectStep == 1201)
			{
				effectStep = 14;
			}
			else if(effectStep == 14)
			{	
				// Each pass shows memberStoryList[m_storyOffsetCount]. The tutorial starts once
				// the list is null or used up.
				if(	Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList != null && Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList.Count > m_storyOffsetCount)
				{
					effectStep = 12;
					
				}
				else
				{
					//チュートリアルへ
					m_tutorialController.SetupTutorial(4);
					effectStep = 101;
				}
			}
			else if(effectStep == 101)
			{
				bool bTutorialToNext = false;
				// UpdateTutorial returning true ends the tutorial phase. The tap sprite then waits
				// for input in step 16.
				if (m_tutorialController.UpdateTutorial(ref bTutorialToNext))
				{
					transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);		
					effectStep = 16; 	
				}
			}
			else if(effectStep == 16)
			{
				if(TapFallThrough.IsMouseButtonDown)
				{
					transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
					effectStep ++;
					m_animation.Play("guiBeliveUpAnime3");
					m_skipFlag = false;
				}
			}
			else if(effectStep == 17)
			{
				if(!m_animation.isPlaying)
				{
					effectStep = 9999;
				}
				else
				{
					if(m_skipFlag)
					{
						// A tap during the closing clip speeds it up. Step 17 sets 9999 only after
						// the clip stops.
						m_animation["guiBeliveUpAnime3"].speed = 100;
					}
				}
			}
		}
	}
}
