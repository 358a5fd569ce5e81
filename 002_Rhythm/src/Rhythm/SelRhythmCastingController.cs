/*
 * Drives the deck selection screen shown before a rhythm song starts. Awake caches child objects
 * and picks the starting deck. UpdateParameter stores the song and friend data and sets the
 * tension and event-item toggles. Update then refreshes the deck frames, runs the scripted
 * tutorial steps, and reacts when the player scrolls to another deck. ButtonDecideCasting checks
 * the chosen deck, may first show a vote-ranking warning dialog, and then hands the result to
 * m_selectFinishDelegate. The toggle choices are kept in the shared RhythmRamData singleton, not
 * in this object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Rhythm
{
	//楽曲選択の簡易UI表示用クラスです。
	public class SelRhythmCastingController : MonoBehaviour
	{
		private const int MAX_PAGE = 5;
		
		/// <summary>
		/// Tutorial mode 2 and mode 3 each run their own scripted sequence in Update. Every other
		/// value leaves the screen free to use. m_tutorialStep is moved forward by Update, by the
		/// Wait coroutine and by UpdateTensionButton.
		/// </summary>
		public int m_tutorialMode = 0;
		public int m_tutorialStep = 0;

		public delegate bool FinishDelegate();//完了通知デリゲート
		/// <summary>
		/// ButtonDecideCasting calls this without a null check, so it must be assigned before the
		/// decide button can be pressed. A true result locks the current deck; a false result plays
		/// the rejection sound.
		/// </summary>
		public FinishDelegate m_selectFinishDelegate = null;//完了時

		private FinishDelegate m_effectFinishDelegate = null;//エフェクト完了時
		/// <summary>
		/// This stays -1 until a deck is confirmed, so CurrentDeckIndex follows the scroll position
		/// until then.
		/// </summary>
		private int m_fixPanelIndex = -1;
		
		private DeckMainListBase m_deckMainListBase;//デッキ一覧クラス

		public SimpleDialogCtrl m_cmnDialog;

		//切り替わり判定用情報
		private bool m_oldIsMovingPanel;
		/// <summary>
		/// Update compares this with the live index to detect a deck change. Setting it to -1
		/// forces the change handling to run.
		/// </summary>
		private int m_oldPanelIndex;

		//オブジェクト群
		private UILabel m_LabelDeckName;
		private MusicalTitle m_MusicalTitle;
		private ParticleWrapper m_decideParticle;

		private SelRhythmTutorialContoroller m_selRhythmTutorial;

		private PlayerData.Friend m_friendData;
		private CardData m_friendCardData;

		/// <summary>
		/// UpdateDeck and UpdateParameter set isAllUpdate to ask Update for a full refresh.
		/// isAllUpdateFirst also makes that refresh rebuild the deck list first.
		/// </summary>
		private bool isAllUpdate = false;
		private bool isAllUpdateFirst = true;
		private MusicalGameData m_musicalGameData;

		//それぞれの受付情報（スキル・ブースト）
		private FooterSwitch m_guiTensionBonus;
		private FooterSwitch m_guiEventItem;
		public GameObject m_GuardMask;

		private TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();

		private UISprite m_voteCharaIcon;
		private UILabel m_voteCharaName;

		private TriangleDecideBtnController m_triangleDecideBtn;

		private bool m_eventCheckFlag;//符号演出中にもう一度決定ボタンを押せないようにするフラグ

		private int currentPanelIndex { get { return m_deckMainListBase.DeckSelectIndex; } }
		/// <summary>
		/// After a successful decision this keeps returning the locked deck, even if the list is
		/// scrolled later.
		/// </summary>
		public int CurrentDeckIndex { get { return m_fixPanelIndex >= 0 ? m_fixPanelIndex : currentPanelIndex; } }

		private void Awake()
		{
			// ノホスト
			SelMusicalManager.SettingByNohost();

			//オブジェクトのキャッシュ
			m_LabelDeckName = transform.FindChild("SpriteDeckName").GetComponentInChildren<UILabel>();
			
			m_MusicalTitle = new MusicalTitle(transform.FindChild("SpriteMusicalTitle"));

			//DeckMainListBaseの取得
			m_deckMainListBase = transform.FindChild("CardMainPanel/DeckMainListBase").GetComponent<DeckMainListBase> ();

			// Because && short-circuits, the stored deck is only looked up while the main-deck
			// request flag is false. The stored index is reused only if that deck is playable for
			// rhythm.
			if (Singleton<RhythmRamData>.GetInstance().isMainDeckSetting == false &&
			    Singleton<UserStatus>.GetInstance().playerDecks[Singleton<RhythmRamData>.GetInstance().selectDeckIndex].isEnableDeckByRhythm == true)
			{
				//カーソルの位置指定
				m_deckMainListBase.startKIndex = Singleton<RhythmRamData>.GetInstance().selectDeckIndex;
			}
			else
			{
				//カーソルの位置指定(メインデッキに指定)
				int resultIndex = Singleton<UserStatus>.GetInstance().playerDecks.FindIndex(item => item.mainFlg == DeckData.TYPE.MAIN);
				
				// If no deck is flagged as MAIN, FindIndex returns -1. In that case the cursor and
				// the stored index are both left unchanged.
				if (resultIndex != -1)
				{
					Singleton<RhythmRamData>.GetInstance().selectDeckIndex = resultIndex;
					m_deckMainListBase.startKIndex = resultIndex;
				}
			}
			// Clearing the flag here makes a main-deck request apply to just one opening of this
			// screen.
			Singleton<RhythmRamData>.GetInstance().isMainDeckSetting = false;
			
			//切替チェック用値更新
			m_oldPanelIndex = currentPanelIndex;

			m_guiTensionBonus = new FooterSwitch(transform.FindChild("TensionBonus"));
			// The switch callbacks copy the toggle values into RhythmRamData and redraw the
			// matching footer.
			m_guiTensionBonus.m_swtchCtrl.m_onChangeValueSw = new EventDelegate(ButtonSwitchTension);

			m_guiEventItem = new FooterSwitch(transform.FindChild("EventItem"));
			m_guiEventItem.m_swtchCtrl.m_onChangeValueSw = new EventDelegate(ButtonSwitchEventItem);
			
			m_GuardMask = GameObject.Find("UI Root (2D)").transform.FindChild("GuardMask").gameObject;

			m_decideParticle = transform.FindChild("PanelButton/particle").GetComponent<ParticleWrapper>();

			m_selRhythmTutorial = GameObject.Find("TutorialGui").GetComponent<SelRhythmTutorialContoroller>();

			m_voteCharaIcon = transform.FindChild("PanelVote/SpriteCharaBase/SpriteCharaIcon").GetComponent<UISprite>();
			m_voteCharaName = transform.FindChild("PanelVote/LabelName").GetComponent<UILabel>();

			m_triangleDecideBtn = transform.FindChild("PanelButton/TriangleDecideBtn").GetComponent<TriangleDecideBtnController>();
		}

		private void Start()
		{
		}

		public void UpdateDeck ()
		{
			isAllUpdate = true;
			isAllUpdateFirst = true;
		}

		/**********************************
         * 入力(今はまだボタン生成のみ)の更新
         **********************************/
		private void Update ()
		{
			if(isAllUpdate)
			{
				if(isAllUpdateFirst)
				{
					isAllUpdateFirst = false;
					// Setting -1 makes the deck-change block further down in this same frame treat
					// the current deck as newly selected. That block then sets up the decide
					// button and the vote panel.
					m_oldPanelIndex = -1;
					//データリレー
					m_deckMainListBase.SetupByRhythm();
				}

				//スキルなどのデータセット
				foreach(GameObject cardFrame in m_deckMainListBase.cardDeckFrameList)
				{
					CardDeckFrame deckFrameView = cardFrame.GetComponent<CardDeckFrame> ();
					// This reads m_musicalGameData, so UpdateParameter must have been called
					// before any full refresh runs.
					deckFrameView.UpdateDeckStatusByRhythm(deckFrameView.dackData, m_musicalGameData.mm_mstID, m_friendData);
				}
				if(m_tutorialMode == 2)
				{
					//カーソルボタン非表示
					m_deckMainListBase.BtnArrowLeft.SetActive(false);
					m_deckMainListBase.BtnArrowRight.SetActive(false);
					//全部の当たり判定を無効化
					foreach(BoxCollider collider in transform.GetComponentsInChildren<BoxCollider>())
					{
						collider.enabled = false;
					}
					// In mode 2 every BoxCollider is disabled except the decide button's, so the
					// decide button is the only thing the player can press.
					m_triangleDecideBtn.SetEnableCollider(true);
					m_guiTensionBonus.m_root.SetActive(false);
					m_guiEventItem.m_root.SetActive(false);
					m_selRhythmTutorial.RequestMeaage(2);
					m_tutorialStep = 1;
				}
				else if(m_tutorialMode == 3)
				{
					//全部の当たり判定を無効化
					foreach(BoxCollider collider in transform.GetComponentsInChildren<BoxCollider>())
					{
						collider.enabled = false;
					}
					m_selRhythmTutorial.m_emphasisSprite[6].SetActive(true);
					// The coroutine starts first and m_tutorialStep is then set to 0. About three
					// seconds later Wait raises it to 1, which starts the mode 3 sequence below.
					StartCoroutine(Wait(3));
					m_tutorialStep = 0;
				}
				isAllUpdate = false;
			}
			if(m_tutorialMode == 2)
			{
				if(m_tutorialStep == 1)
				{
					// The step only moves on after the player has closed the tutorial message
					// window.
					if(m_selRhythmTutorial.isMsgWindowActive == false)
					{
						//受け入れボタンを表示
						m_selRhythmTutorial.m_emphasisSprite[2].SetActive(true);
						m_tutorialStep = 2;
					}
				}
			}
			else if(m_tutorialMode == 3)
			{
				if(m_tutorialStep == 1)
				{
					// Mode 3 sequence: step 1 shows message 3. Step 2, once that message closes,
					// unlocks only the tension switch. Step 3 waits for the switch to be turned
					// on, which makes UpdateTensionButton set step 4. Step 4 shows message 4, and
					// step 5 gives back control of the screen.
					m_selRhythmTutorial.m_emphasisSprite[6].SetActive(false);
					//全部の当たり判定を無効化
					foreach(BoxCollider collider in transform.GetComponentsInChildren<BoxCollider>())
					{
						collider.enabled = false;
					}
					m_selRhythmTutorial.RequestMeaage(3);
					m_tutorialStep = 2;
				}
				if(m_tutorialStep == 2)
				{
					if(m_selRhythmTutorial.isMsgWindowActive == false)
					{
						transform.FindChild("TensionBonus/Container/SpriteBase/ContainerSwitch").GetComponent<BoxCollider>().enabled = true;
						transform.FindChild("TensionBonus/Container/SpriteBase/ContainerSwitch/Thumb").GetComponent<BoxCollider>().enabled = true;
						m_selRhythmTutorial.m_emphasisSprite[3].SetActive(true);
						m_tutorialStep = 3;
					}
				}
				else if(m_tutorialStep == 4)
				{
					m_guiTensionBonus.m_particle.gameObject.SetActive(false);
					m_selRhythmTutorial.m_emphasisSprite[3].SetActive(false);
					m_selRhythmTutorial.RequestMeaage(4);
					m_tutorialStep = 5;
				}
				else if(m_tutorialStep == 5)
				{
					if(m_selRhythmTutorial.isMsgWindowActive == false)
					{
						foreach(BoxCollider collider in transform.GetComponentsInChildren<BoxCollider>())
						{
							collider.enabled = true;
						}
						// All colliders are turned back on, but the tension switch stays locked so
						// the tutorial choice cannot be undone.
						transform.FindChild("TensionBonus/Container/SpriteBase/ContainerSwitch").GetComponent<BoxCollider>().enabled = false;
						transform.FindChild("TensionBonus/Container/SpriteBase/ContainerSwitch/Thumb").GetComponent<BoxCollider>().enabled = false;
						
						if(EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isPointBonusItemEnable)
						{
							m_guiEventItem.m_root.SetActive(true);
							bool isEventItemEnable = EventDataAccessor.Common.UserPointBonusItemNum != 0;
							m_guiEventItem.m_ObjectNg.SetActive(!isEventItemEnable);
							m_guiEventItem.m_swtchCtrl.ColliderEnable = isEventItemEnable;
							
							UpdateEventItem();
						}
						else
						{
							m_guiEventItem.m_ObjectNg.SetActive(false);
						}
						
						m_guiTensionBonus.m_particle.gameObject.SetActive(true);
						m_selRhythmTutorial.m_emphasisSprite[2].SetActive(true);
						m_tutorialStep = 6;
					}
				}
			}
			

			//切替時処理
			if(m_deckMainListBase.DeckSelectIndex != m_oldPanelIndex)
			{
				// The change block runs once per index change. It clears the scrolling skill text
				// on every frame, sets the decide button from whether the deck is playable, and
				// updates the vote panel.
				DeckData targetDeckData = Singleton<UserStatus>.GetInstance().playerDecks[currentPanelIndex];
				
				foreach(GameObject cardFrame in m_deckMainListBase.cardDeckFrameList)
				{
					//スキップタップ情報消しておく
					Transform container = cardFrame.transform.FindChild("MainFrame/CastFrame/LeaderRhythmSkillLabelFrame");
					container.FindChild("ContainerMine/LabelDetail/ScrollLabel").GetComponent<ScrollLabel>().Reset();
					container.FindChild("ContainerFreind/LabelDetail/ScrollLabel").GetComponent<ScrollLabel>().Reset();
				}
				
				//有効状態見る
				bool isDeckActive = targetDeckData.isEnableDeckByRhythm;
				
				//BGMプレビュー対応
				m_triangleDecideBtn.Setup(isDeckActive, TriangleDecideBtnController.Type.MUSICAL);
				
				UpdateVoteInfo(currentPanelIndex);
			}
			
			//詳細画面と受付ボタンの衝突を回避
			if(m_deckMainListBase.mCardDetailDisp != null)
			{
				// While a card detail view is open, the toggle particles are moved far to the left
				// so they do not overlap it. They return to the origin when the view closes.
				m_guiTensionBonus.m_particle.gameObject.transform.localPosition = new Vector3(-1650, 0, 0);
				m_guiEventItem.m_particle.gameObject.transform.localPosition = new Vector3(-1650, 0, 0);
			}
			else
			{
				m_guiTensionBonus.m_particle.gameObject.transform.localPosition = Vector3.zero;
				m_guiEventItem.m_particle.gameObject.transform.localPosition = Vector3.zero;
			}
			
			// This is recorded every frame, so the change block above fires only on the frame the
			// index changes.
			m_oldPanelIndex = currentPanelIndex;
		}

		IEnumerator Wait(float time)
		{
			yield return new WaitForSeconds(time);
			// Nothing is checked before the increment. It is only correct because mode 3 sets the
			// step to 0 right after starting this coroutine.
			m_tutorialStep++;
		}

		private void UpdateVoteInfo(int currentPanelIndex)
		{
			DeckData targetDeckData = Singleton<UserStatus>.GetInstance().playerDecks[currentPanelIndex];

			// The vote panel appears only for event songs while vote ranking is on. In every other
			// case it is hidden and the icon name is left as it was.
			if(EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isEnableVoteRanking && m_musicalGameData.mm_type == MusicalData.Type.EVENT)
			{
				m_voteCharaName.parent.gameObject.SetActive(true);
				// An empty icon name means "no eligible leader". ButtonDecideCasting checks for
				// this to decide whether to show the warning dialog.
				m_voteCharaIcon.spriteName = string.Empty;
				m_voteCharaName.text = "----";
				m_voteCharaName.color = Color.white;
				
				//有効状態見る
				if(targetDeckData.isEnableDeckByRhythm && targetDeckData.leaderDeckDetail.cardData.isMainCharacter)
				{
					int mainCharacterId = targetDeckData.leaderDeckDetail.cardData.characterId;
					m_voteCharaIcon.spriteName = "icon_favorite_" + mainCharacterId;
					CharacterDataProfileTable.CharacterDataMainProfile mainProfileData = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)mainCharacterId);
					m_voteCharaName.text = mainProfileData.name;
					m_voteCharaName.color = mainProfileData.main_color;
				}
			}
			else
			{
				m_voteCharaName.parent.gameObject.SetActive(false);
			}
		}

		private void SetupSkillInfo(Transform baseContainer, CardData cardData, bool isNgByNoFriend)
		{
			// When isNgByNoFriend is true, the skill widgets are hidden and only the NG label is
			// shown.
			baseContainer.FindChild("LabelSkill").gameObject.SetActive(!isNgByNoFriend);
			baseContainer.FindChild("ImgSkill").gameObject.SetActive(!isNgByNoFriend);
			baseContainer.FindChild("ImgDetail").gameObject.SetActive(!isNgByNoFriend);
			baseContainer.FindChild("LabelDetail").gameObject.SetActive(!isNgByNoFriend);
			baseContainer.FindChild("LabelSkillNg").gameObject.SetActive(isNgByNoFriend);
			
			if(!isNgByNoFriend)
			{
				// リーダースキル有効
				bool isLeaderSkillEnable = (cardData == null ? false : cardData.isLeaderSkillEnable); 
				// スキル未所持
				baseContainer.FindChild("LabelSkill").GetComponent<UILabel>().text = isLeaderSkillEnable? cardData.leaderSkill[0].name : string.Empty;
				// リーダースキル説明
				ScrollLabel label = baseContainer.FindChild("LabelDetail/ScrollLabel").GetComponent<ScrollLabel>();
				label.Setup(isLeaderSkillEnable? cardData.leaderSkill[0].text : "---");
				
				//リーダースキル効果情報
				UISprite sp = baseContainer.FindChild("ImgSkill").GetComponent<UISprite>();
				if(isLeaderSkillEnable)
				{
					sp.gameObject.SetActive(true);
					sp.GetComponent<UISprite>().spriteName = MusicalGameUtill.LeaderSkillType2SprName(cardData.leaderSkill[0].type);
				}
				else
				{
					sp.gameObject.SetActive(true);
					sp.GetComponent<UISprite>().spriteName = "musical_icon_skill_empty";
				}
			}
		}

		public void UpdateParameter(MusicalGameData mdata, ulong selectFriendId)
		{
			//キャッシュ
			m_musicalGameData = mdata;

			//フレンドデータ（ビジュアル、スキル）
			m_friendCardData = new CardData();
			
			if(Singleton<UserStatus>.GetInstance().musicalFriendActorList != null)
			{
				m_friendData = Singleton<UserStatus>.GetInstance().musicalFriendActorList.Find(item => item.id == selectFriendId);
				
				if(m_friendData != null)
				{
					m_friendCardData = m_friendData.leaderCardData;
				}
			}

			// Only isAllUpdate is set here. The list is rebuilt only if isAllUpdateFirst is still
			// true from startup or from UpdateDeck.
			isAllUpdate = true;

			if(m_MusicalTitle != null)
			{
				m_MusicalTitle.m_LabelMusicTitle.text = mdata.mm_title;
				MusicalGameUtill.SetupUILabelByRank(m_MusicalTitle.m_LabelMusicDiffculty, mdata.mm_rank);
				m_MusicalTitle.m_SpriteElementType.spriteName = SelRhythmMusicalController.AttributeType2SprName(mdata.mm_attribute);
				m_MusicalTitle.m_LabelPart.text = MusicalGameUtill.Segment2Name(mdata.mm_segment);
			}
			
			int tensionNum = Singleton<UserStatus>.GetInstance().playerState.getTensionStockNum();
			// The tension toggle is enabled when at least one stock remains. Tutorial mode 3
			// always enables it, so the lesson works even with zero stock.
			bool isTensionEnable = (tensionNum != 0) || (m_tutorialMode == 3);
			
			// Both choices are reset to off each time a song is set, so earlier toggles never
			// carry over.
			Singleton<RhythmRamData>.GetInstance().useTensionPoint = false;
			Singleton<RhythmRamData>.GetInstance().useEventItem = false;

			m_guiTensionBonus.m_ObjectNg.SetActive(!isTensionEnable);
			m_guiTensionBonus.m_swtchCtrl.ColliderEnable = isTensionEnable;
			
			// The event item footer is shown only when both event flags are on. It is disabled
			// when the item count is zero. In the other branch only the NG label is hidden and the
			// root is not touched.
			if(EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isPointBonusItemEnable)
			{
				m_guiEventItem.m_root.SetActive(true);
				bool isEventItemEnable = EventDataAccessor.Common.UserPointBonusItemNum != 0;
				m_guiEventItem.m_ObjectNg.SetActive(!isEventItemEnable);
				m_guiEventItem.m_swtchCtrl.ColliderEnable = isEventItemEnable;
				
				UpdateEventItem();
			}
			else
			{
				m_guiEventItem.m_ObjectNg.SetActive(false);
			}

			UpdateTensionButton();
			
			UpdateVoteInfo(currentPanelIndex);
		}

		private void UpdateTensionButton()
		{
			//テンションゲージの取得
			int tensionNum = Singleton<UserStatus>.GetInstance().playerState.getTensionStockNum();
			
			// For example, with 3 stocks and the toggle on, the label becomes "×3→2", with the 2
			// drawn in the down color. With the toggle off it is just "×3".
			if(Singleton<RhythmRamData>.GetInstance().useTensionPoint)
			{
				// In tutorial mode 3 the label shows the unchanged count ("×3→3"), the switch is
				// locked, and step 4 is set, which moves the scripted sequence forward.
				if(m_tutorialMode != 3)
				{
				m_guiTensionBonus.m_LabelInfo.text = "[FFFFFF]×" + tensionNum + "→"+Utility.ColorParameterDownStr+(tensionNum - 1).ToString();
				}
				else
				{
					transform.FindChild("TensionBonus/Container/SpriteBase/ContainerSwitch").GetComponent<BoxCollider>().enabled = false;
					transform.FindChild("TensionBonus/Container/SpriteBase/ContainerSwitch/Thumb").GetComponent<BoxCollider>().enabled = false;
					m_guiTensionBonus.m_LabelInfo.text = "[FFFFFF]×" + tensionNum + "→" + tensionNum;
					m_tutorialStep = 4;
				}
				m_guiTensionBonus.m_SpriteIcon.spriteName = "tension_button_icon_on";
				m_guiTensionBonus.m_particle.SetActive(true);
				m_guiTensionBonus.m_swtchCtrl.valueSw = true;
			}
			else
			{
				m_guiTensionBonus.m_LabelInfo.text = "[FFFFFF]×" + tensionNum;
				m_guiTensionBonus.m_SpriteIcon.spriteName = "tension_button_icon_off";
				m_guiTensionBonus.m_particle.SetActive(false);
				m_guiTensionBonus.m_swtchCtrl.valueSw = false;
			}
		}

		private void UpdateEventItem()
		{
			int eventItemNum = EventDataAccessor.Common.UserPointBonusItemNum;
			if(Singleton<RhythmRamData>.GetInstance().useEventItem)
			{
				// This uses the same label format as the tension button, but with the event item
				// count. For example, 5 items turned on shows "×5→4".
				m_guiEventItem.m_LabelInfo.text = "[FFFFFF]×" + eventItemNum + "→"+Utility.ColorParameterDownStr+(eventItemNum - 1).ToString();
				m_guiEventItem.m_SpriteIcon.spriteName = "eventitem_button_icon_on";
				m_guiEventItem.m_particle.SetActive(true);
				m_guiEventItem.m_swtchCtrl.valueSw = true;
			}
			else
			{
				m_guiEventItem.m_LabelInfo.text = "[FFFFFF]×" + eventItemNum;
				m_guiEventItem.m_SpriteIcon.spriteName = "eventitem_button_icon_off";
				m_guiEventItem.m_particle.SetActive(false);
				m_guiEventItem.m_swtchCtrl.valueSw = false;
			}
		}

		//テンションボタンが押された時
		public void ButtonSwitchTension()
		{
			// This is read back from the switch after the player changes it, so RhythmRamData
			// always matches what is shown.
			Singleton<RhythmRamData>.GetInstance().useTensionPoint = m_guiTensionBonus.m_swtchCtrl.valueSw;

			//情報更新
			UpdateTensionButton();
			
		}

		//イベントアイテムボタンが押された時
		public void ButtonSwitchEventItem()
		{
			Singleton<RhythmRamData>.GetInstance().useEventItem = m_guiEventItem.m_swtchCtrl.valueSw;
			
			//情報更新
			UpdateEventItem();
		}

		private void OnClickDialog(int idx)
		{
			// The dialog lists the negative button first and the positive button second. Index 1
			// runs the decision again. Any other index clears the check flag so the warning can
			// appear again.
			if(idx == 1)
			{
				ButtonDecideCasting();
			}
			else
			{
				this.m_eventCheckFlag = false;
			}
		}

		//決定ボタンが押された時
		public void ButtonDecideCasting()
		{
			// While either footer switch is still animating, presses are ignored, so the toggle
			// value cannot change during a decision.
			if(this.m_guiTensionBonus.m_swtchCtrl.IsTweenEnable == true)
			{
				return ;
			}
			
			if(this.m_guiEventItem.m_swtchCtrl.IsTweenEnable == true)
			{
				return ;
			}

			DeckData deckData = Singleton<UserStatus>.GetInstance().playerDecks[currentPanelIndex];

			// A deck that is not playable only plays the rejection cue and goes no further.
			if(deckData.isEnableDeckByRhythm == false)
			{
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);
			}
			else if(this.m_musicalGameData.mm_type == MusicalData.Type.EVENT && this.m_eventCheckFlag == false)
			{
				// The flag is set before the check. Either the confirmed dialog or the direct call
				// below then re-enters this method and reaches the final branch.
				this.m_eventCheckFlag = true;
				// The warning appears only when vote ranking is on and UpdateVoteInfo found no
				// eligible leader, which leaves the icon empty.
				if(EventDataAccessor.Common.isEnableVoteRanking == true && this.m_voteCharaIcon.spriteName == string.Empty)
				{
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);

					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					btnList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));
					btnList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					this.m_cmnDialog.Open("注意", "在主演排行榜對象以外的演員被設定為主演成員。\n\n演出得到的活動 pt 將不會列入主演排行榜中。\n確定要執行嗎？", btnList, false,new SimpleDialogCtrl.Callback(OnClickDialog));
				}
				else
				{
					ButtonDecideCasting();
				}
			}
			else
			{
				if(m_selectFinishDelegate())
				{
					// Locking the index makes CurrentDeckIndex stop following the scroll. The
					// guard mask then blocks any further input.
					m_fixPanelIndex = currentPanelIndex;
					
					//エフェクト再生
					m_decideParticle.Play(false);
					
					//チュートリアル更新用
					m_selRhythmTutorial.m_emphasisSprite[2].SetActive(false);
					
					//非活性
					m_GuardMask.SetActive(true);
					m_guiTensionBonus.m_particle.gameObject.SetActive(false);
					m_guiEventItem.m_particle.gameObject.SetActive(false);
					
					//音再生
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_29", false);
				}
				else
				{
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);
				}
			}
		}

		/// <summary>
		/// This is true once the decide particle has stopped, and also if it never started.
		/// </summary>
		public bool isFinishDecideParticle { get { return !m_decideParticle.isPlaying; } }

		public void RequestTensionBonusEffect(FinishDelegate fd)
		{
			// Only one callback is stored at a time, so a second request replaces the first one.
			m_effectFinishDelegate = fd;

			StartCoroutine(TensionBonusEffect());
		}

		private IEnumerator TensionBonusEffect()
		{
			var anime = transform.FindChild("TensionBonus").GetComponent<Animation>();
			anime.Play();
			
			// The loop waits one frame before it starts polling isPlaying. The callback's bool
			// return value is ignored.
			yield return null;
			
			while(anime.isPlaying)
			{
				yield return null;
			}
			m_effectFinishDelegate();
		}

		/***
		 * 配役テクスチャの辞書登録を行う
		 */
		public void MakeDictionary()
		{
			// The loader is cleared and then asked for the cut-in texture of every card in every
			// deck. Empty slots, where cardData is null, are skipped. The same file is requested
			// once for each card that uses it.
			m_textureLoderWrapper.Clear();

			//全デッキを見て
			List<DeckData> deckList = Singleton<UserStatus>.GetInstance().playerDecks;

			foreach (DeckData deck in deckList)
			{
				foreach(DeckData.DeckDetail detail in deck.cardList)
				{
					if(detail.cardData != null)
					{
						m_textureLoderWrapper.RequestLoad(detail.cardData.fileCutin);
					}
				}
			}
		}
	}

	/// <summary>
	/// Wraps one footer toggle, either tension or event item. Each field is looked up from fixed
	/// child paths under the given transform, so the prefab must contain all of them.
	/// </summary>
	class FooterSwitch
	{
		public GameObject m_root;
		public UISprite m_SpriteIcon;
		public UITexture m_TextureIcon;
		public UILabel m_LabelInfo;
		public GameObject m_particle;
		public GameObject m_ObjectNg;
		public ContainerSwitchCtrl m_swtchCtrl;

		public FooterSwitch(Transform tr)
		{
			this.m_root = tr.gameObject;

			this.m_SpriteIcon = tr.FindChild("Container/SpriteBase/MainIcon").GetComponent<UISprite>();
			// This reads the same MainIcon object as m_SpriteIcon, so it holds whichever texture
			// component that object has.
			this.m_TextureIcon = tr.FindChild("Container/SpriteBase/MainIcon").GetComponent<UITexture>();
			this.m_LabelInfo = tr.FindChild("Container/SpriteBase/MainIcon/LabelInfo").GetComponent<UILabel>();
			this.m_particle = tr.FindChild("Container/SpriteBase/MainIcon/particle").gameObject;
			this.m_ObjectNg = tr.FindChild("Container/LabelNg").gameObject;
			this.m_swtchCtrl = tr.FindChild("Container/SpriteBase/ContainerSwitch").GetComponent<ContainerSwitchCtrl>();
			// Both footer switches get the same sound cue name when they are created.
			this.m_swtchCtrl.m_onSeName = "yt_80";
		}
	}
}
