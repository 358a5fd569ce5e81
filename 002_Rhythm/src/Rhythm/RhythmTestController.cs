/*
 * A Unity test screen that edits rhythm-game play settings, shows them in its widgets and copies
 * them back into the RhythmTestData and RhythmRamData singletons. Awake finds every widget by
 * child path, and Start then fills those widgets from the singletons. Any popup change rebuilds
 * the play file name and restarts a coroutine that checks, downloads and binds the numbered cpk
 * archives, then reads a config file to set the new-mode toggle. The start button copies every
 * field into RhythmTestData, binds the voice archives and loads the "Rhythm" scene. The info
 * button binds the same archives without leaving, then shows the part start times in a dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using CriMana;
using static CriWare;
using UnityEngine;

namespace Rhythm
{
	public class RhythmTestController : MonoBehaviour
	{
		/// <summary>
		/// Three popups: index 0 gives the rank (position + 1), index 1 gives the segment digit,
		/// and index 2's text is parsed as the cpk archive count.
		/// </summary>
		private UIPopupList[] m_popupFile = new UIPopupList[3]; // ミュージカルID
		/// <summary>
		/// Only loadMusicData sets this, and only when called with false from the info button;
		/// OnClickFrameSet reads its times.
		/// </summary>
		private CurrentInfo m_currentInfo = null;
		private UILabel m_labelFileName = null; // ミュージカルファイル名
		private UIButton m_buttonPlay = null; // Playボタン
		private UIScrollBar m_scrolOffsetTime = null; // オフセットタイムバー
		private UILabel m_labelOffsetTime = null; // オフセットタイムラベル
		private UIScrollBar m_scrolStartTime = null; // スタートタイムバー
		private UILabel m_labelStartTime = null; // スタートタイムラベル
		private UIScrollBar m_scrolRamdomSeed = null; // ランダムシードバー
		private UILabel m_labelRamdomSeed = null; // ランダムシードラベル
		private UIToggle m_toggleNoDamage = null; // ダメージ無しトグルボタン
		private UIToggle m_toggleNoSkill = null; // スキル無しトグルボタン
		private UIToggle m_toggleAutoPlay = null; // オート演奏モードトグルボタン
		private UIToggle m_toggleNoSolo = null; // ソロパート無しトグルボタン
		private UIToggle m_toggleCloud = null; // クラウド演出使用トグルボタン
		private UIToggle m_toggleLowQA = null; // QAを落とすラジオボタン
		private UIToggle m_toggleNewMode = null; // 新モードラジオボタン

		private UIInput m_inputMusicalGroupID = null; // ミュージカルグループID
		private UILabel m_labelMusicalGroupID = null; // ミュージカルグループIDラベル
		private UIInput m_inputCharaId = null; // メインキャラクタID
		private UIInput m_inputSoloID = null; // ソロID
		private UIInput m_inputSoloNum = null; // ソロ数
		private UIInput m_inputSkillID = null; // スキルID
		private UIInput m_inputSkillNum = null; // スキル数
		private UIInput m_inputPerformance = null; // 仮Performance
		private SimpleDialogCtrl m_simpleDialogCtrl; // 情報ダイアログ
		private SimpleDialogCtrl m_simpleDialogCtrl2; // 個別設定ダイアログ
		private SimpleDialogCtrl m_simpleDialogCtrl3; // 情報ダイアログ
		private UIPopupList m_popupSkill = null; // スキル演出タイプ
		private List<UILabel> m_ComboLabelList = new List<UILabel>(); // コンボ数ラベルリスト
		private GameObject m_panelMask = null; // パネルマスク

		private bool editFlag = true;
		/// <summary>
		/// Maps the 0..1 offset bar onto saveOffset centred at 0.5, so offset = 2000 × (value −
		/// 0.5), a range of −1000..1000; a value of 0.75 gives 500.
		/// </summary>
		private float OffsetTimeValRatio = 2000f; // saveOffsetのスクロールバーとレートの比率
		/// <summary>
		/// startTime = 300 × bar value, a range of 0..300, so one arrow click (1/300 of the bar)
		/// moves it by 1.
		/// </summary>
		private float StartTimeValRatio = 300f; // startTimeのスクロールバーとレートの比率
		/// <summary>
		/// randomSeed = 1000 × bar value, a range of 0..1000.
		/// </summary>
		private float RamdomSeedValRatio = 1000f; // RamdomSeedのスクロールバーとレートの比率

		// ミュージックデータコンバータ
		private RhythmController.MusicDataConverter m_musicDataConverter = new RhythmController.MusicDataConverter();

		/// <summary>
		/// スクリプトがロードされた時に呼ばれる関数(Component初期化)
		/// </summary>
		/// <returns>無し</returns>
		private void Awake()
		{
			// Popups live under PanelPopup0..PanelPopup2; checkPresentEdit looks for drop-down
			// lists under the same parent names.
			for (int i = 0; i < m_popupFile.Length; i++) {
				m_popupFile[i] = transform.FindChild("PanelPopup" + i + "/PopupMenu").GetComponent<UIPopupList>();
			}
			// Start reads every widget found here, and Unity runs Awake before Start, so these
			// lookups must stay in Awake.
			this.m_inputMusicalGroupID = base.transform.FindChild("MusicalIdInfo").GetComponent<UIInput>();
			this.m_labelMusicalGroupID = base.transform.FindChild("MusicalIdInfo/Label").GetComponent<UILabel>();
			this.m_buttonPlay = base.transform.FindChild("ButtonPlay").GetComponent<UIButton>();
			this.m_labelFileName = base.transform.FindChild("ButtonPlay/LabelFileName").GetComponent<UILabel>();
			this.m_scrolOffsetTime = base.transform.FindChild("ScrollBarOffset").GetComponent<UIScrollBar>();
			this.m_labelOffsetTime = base.transform.FindChild("ScrollBarOffset/LabelNum").GetComponent<UILabel>();
			this.m_scrolStartTime = base.transform.FindChild("ScrollBarStartTime").GetComponent<UIScrollBar>();
			this.m_labelStartTime = base.transform.FindChild("ScrollBarStartTime/LabelNum").GetComponent<UILabel>();
			this.m_scrolRamdomSeed = base.transform.FindChild("ScrollBarRamdom").GetComponent<UIScrollBar>();
			this.m_labelRamdomSeed = base.transform.FindChild("ScrollBarRamdom/LabelNum").GetComponent<UILabel>();
			this.m_toggleNoDamage = base.transform.FindChild("ToggleNoDamage").GetComponent<UIToggle>();
			this.m_toggleNoSkill = base.transform.FindChild("ToggleNoSkill").GetComponent<UIToggle>();
			this.m_toggleAutoPlay = base.transform.FindChild("ToggleAutoPlay").GetComponent<UIToggle>();
			this.m_toggleNoSolo = base.transform.FindChild("ToggleSolo").GetComponent<UIToggle>();
			this.m_toggleCloud = base.transform.FindChild("ToggleCloud").GetComponent<UIToggle>();
			this.m_toggleLowQA = base.transform.FindChild("ToggleLowQA").GetComponent<UIToggle>();
			this.m_toggleNewMode = base.transform.FindChild("ToggleNewMode").GetComponent<UIToggle>();
			this.m_simpleDialogCtrl = base.transform.FindChild("DialogPanelSimple/Dialog").GetComponent<SimpleDialogCtrl>();
			this.m_simpleDialogCtrl2 = base.transform.FindChild("DialogPanelSimple2/Dialog").GetComponent<SimpleDialogCtrl>();
			// The per-item inputs sit inside the second dialog, so they are looked up under that
			// dialog's transform rather than this one.
			this.m_inputCharaId = this.m_simpleDialogCtrl2.transform.FindChild("ContainerOption/InputCharaID").GetComponent<UIInput>();
			this.m_inputSoloID = this.m_simpleDialogCtrl2.transform.FindChild("ContainerOption/InputSoloID").GetComponent<UIInput>();
			this.m_inputSoloNum = this.m_simpleDialogCtrl2.transform.FindChild("ContainerOption/InputSoloNum").GetComponent<UIInput>();
			this.m_inputSkillID = this.m_simpleDialogCtrl2.transform.FindChild("ContainerOption/InputSkillID").GetComponent<UIInput>();
			this.m_inputSkillNum = this.m_simpleDialogCtrl2.transform.FindChild("ContainerOption/InputSkillNum").GetComponent<UIInput>();
			this.m_popupSkill = this.m_simpleDialogCtrl2.transform.FindChild("ContainerOption/PopupMenuSkill").GetComponent<UIPopupList>();
			this.m_simpleDialogCtrl3 = base.transform.FindChild("DialogPanelSimple3/Dialog").GetComponent<SimpleDialogCtrl>();
			this.m_inputPerformance = this.m_simpleDialogCtrl3.transform.FindChild("ContainerOption/InputPerformance").GetComponent<UIInput>();
			this.m_panelMask = base.transform.FindChild("PanelMask").gameObject;
			// Labels are named Combo1..Combo4; checkPresentEdit and OnChangePresentText rebuild
			// these paths with i + 1, so the list order must match the names.
			for (int i = 1; i <= 4; i++) {
				this.m_ComboLabelList.Add(base.transform.FindChild("ComboList/Combo" + i + "/EditBase/Label").GetComponent<UILabel>());
			}
		}

		/// <summary>
		/// Holds the running checkConfigData coroutine so that OnValueChangePopup can stop the
		/// previous check before starting a new one.
		/// </summary>
		private Coroutine m_coroutineCheckConfigData;
		
		/// <summary>
		/// スクリプトが有効になったフレームの Update の前に呼ばれる関数(瞬間的な初期化処理)
		/// </summary>
		/// <returns>無し</returns>
		private void Start()
		{
			// Marks test mode as active and resets the skill play count to −1 before the scene is
			// used.
			Singleton<RhythmTestData>.GetInstance().isEnable = true;
			Singleton<RhythmTestData>.GetInstance().skillPlayCount = -1;
			m_coroutineCheckConfigData = null;

			// Inverse of the OnValueChangeScroll mapping: a stored offset of −300 gives −300 /
			// 2000 + 0.5 = 0.35.
			this.m_scrolOffsetTime.value = Singleton<RhythmRamData>.GetInstance().saveOffset / OffsetTimeValRatio + 0.5F;
			this.m_scrolStartTime.value = Singleton<RhythmTestData>.GetInstance().startTime / StartTimeValRatio;
			this.m_scrolRamdomSeed.value = Singleton<RhythmTestData>.GetInstance().randomSeed / RamdomSeedValRatio;
			this.m_toggleNoDamage.value = Singleton<RhythmTestData>.GetInstance().noDead;
			this.m_toggleNoSkill.value = Singleton<RhythmTestData>.GetInstance().noSkill;
			this.m_toggleAutoPlay.value = Singleton<RhythmTestData>.GetInstance().autoPlay;
			this.m_inputCharaId.value = Singleton<RhythmTestData>.GetInstance().mainCharaId.ToString();
			this.m_inputSoloID.value = Singleton<RhythmTestData>.GetInstance().soloVoiceId.ToString();
			this.m_inputSoloNum.value = Singleton<RhythmTestData>.GetInstance().soloVoiceNum.ToString();
			this.m_inputSkillID.value = Singleton<RhythmTestData>.GetInstance().skillVoiceId.ToString();
			this.m_inputSkillNum.value = Singleton<RhythmTestData>.GetInstance().skillVoiceCpkId.ToString();
			this.m_toggleNoSolo.value = Singleton<RhythmTestData>.GetInstance().noSolo;
			this.m_toggleCloud.value = Singleton<RhythmTestData>.GetInstance().cloudFlag;
			this.m_toggleLowQA.value = (Singleton<RhythmTestData>.GetInstance().rhythmQuality != OptionMenuData.RhythmQuality.HIGH);
			this.m_inputPerformance.value = Singleton<RhythmTestData>.GetInstance().dummyTotalPerformance.ToString();
			// The popup item is chosen by the stored type's position in SkillEffectTypeTable, so
			// the table and the popup items must keep the same order; OnClickStartTest does the
			// reverse lookup.
			this.m_popupSkill.value = this.m_popupSkill.items[RhythmTestData.SkillEffectTypeTable.IndexOf(Singleton<RhythmTestData>.GetInstance().skillEffectType)];
			this.m_inputMusicalGroupID.value = Singleton<RhythmTestData>.GetInstance().musicalGroupId.ToString();
			// An empty first saved value means no selection has been stored yet, so the popups
			// keep their scene defaults.
			if (Singleton<RhythmTestData>.GetInstance().popupVal [0] != string.Empty) {
				for (int i = 0; i < m_popupFile.Length; i++) {
					m_popupFile [i].value = Singleton<RhythmTestData>.GetInstance().popupVal [i];
				}
			}
			// Builds the file name and starts the cpk check for the restored selection, then
			// colours the combo labels.
			this.OnValueChangePopup();
			this.OnChangePresentText();
		}

		/// <summary>
		/// スクリプト処理を実行するフレーム毎に呼ばれる関数
		/// </summary>
		/// <returns>無し</returns>
		private void Update()
		{
			// Re-evaluated every frame, so combo colliders follow drop-down lists opening and
			// closing.
			checkPresentEdit();
		}

		/// <summary>
		/// スクロールバーを動かした時に呼ばれる関数
		/// </summary>
		/// <returns>無し</returns>
		public void OnValueChangeScroll()
		{
			// UIProgressBar.current tells which bar fired; each branch rounds the scaled value to
			// an integer, stores it and shows it. For example, a start bar at 0.5 gives 150.
			if (UIProgressBar.current == this.m_scrolOffsetTime) {
				Singleton<RhythmRamData>.GetInstance().saveOffset = Mathf.RoundToInt(OffsetTimeValRatio * (this.m_scrolOffsetTime.value - 0.5F));
				this.m_labelOffsetTime.text = Singleton<RhythmRamData>.GetInstance().saveOffset.ToString();
			} else if (UIProgressBar.current == this.m_scrolStartTime) {
				Singleton<RhythmTestData>.GetInstance().startTime = Mathf.RoundToInt(StartTimeValRatio * this.m_scrolStartTime.value);
				this.m_labelStartTime.text = Singleton<RhythmTestData>.GetInstance().startTime.ToString();
			} else if (UIProgressBar.current == this.m_scrolRamdomSeed) {
				Singleton<RhythmTestData>.GetInstance().randomSeed = Mathf.RoundToInt(RamdomSeedValRatio * this.m_scrolRamdomSeed.value);
				this.m_labelRamdomSeed.text = Singleton<RhythmTestData>.GetInstance().randomSeed.ToString();
			}
		}

        /// <summary>
        /// スクロールバーのカーソルをクリックした時に呼ばれる関数
        /// </summary>
        /// <returns>無し</returns>
        public void OnClickScrollCursor()
		{
			// Buttons are told apart by their parent bar's name and their own name; Clear resets
			// the offset bar to its centre and the other bars to 0.
			if (UIButton.current.transform.parent.name == "ScrollBarOffset") {
				if (UIButton.current.transform.name == "ButtonClear") {
					this.m_scrolOffsetTime.value = 0.5F;
				} else {
					// ButtonL adds one unit and any other button name subtracts one; one unit is
					// 1/ratio of the bar, so the stored integer moves by 1.
					float val = UIButton.current.transform.name == "ButtonL" ? 1 : -1;
					val *= 1.0F / OffsetTimeValRatio;
					this.m_scrolOffsetTime.value += val;
				}
			} else if (UIButton.current.transform.parent.name == "ScrollBarStartTime") {
				if (UIButton.current.transform.name == "ButtonClear") {
					this.m_scrolStartTime.value = 0.0F;
				} else {
					float val = UIButton.current.transform.name == "ButtonL" ? 1 : -1;
					val *= 1.0F / StartTimeValRatio;
					this.m_scrolStartTime.value += val;
				}
			} else if (UIButton.current.transform.parent.name == "ScrollBarRamdom") {
				if (UIButton.current.transform.name == "ButtonClear") {
					this.m_scrolRamdomSeed.value = 0.0F;
				} else if (UIButton.current.transform.name == "ButtonRamdom") {
					// The integer overload of Random.Range excludes its upper bound, so the seed
					// lands in 1..999.
					this.m_scrolRamdomSeed.value = UnityEngine.Random.Range(1, 1000) / RamdomSeedValRatio;
				} else {
					float val = UIButton.current.transform.name == "ButtonL" ? 1 : -1;
					val *= 1.0F / RamdomSeedValRatio;
					this.m_scrolRamdomSeed.value += val;
				}
			}
		}

        /// <summary>
        /// ラベルにカーソル入れた時、編集出来ないように（）
        /// </summary>
        /// <returns>無し</returns>
		public void checkPresentEdit()
		{
			// flag turns false if any PanelPopup0..4 currently has a "Drop-down List" child,
			// meaning a list is open.
			bool flag = true;
			for (int i= 0; i < 5; i++) {
                if (transform.Find("PanelPopup" + i + "/Drop-down List") != null) {
					flag = false;
					break;
				}
			}
			// While a list is open, the combo edit colliders are disabled so clicks on the list do
			// not reach the combo fields underneath.
			for(int i = 0; i < m_ComboLabelList.Count; i++){
				transform.FindChild("ComboList/Combo" + (i+1) + "/EditBase").GetComponent<BoxCollider>().enabled = flag;
            }
		}

		/// <summary>
		/// ポップアップ値を変更した時に呼ばれる関数
		/// </summary>
		/// <returns>無し</returns>
        public void OnValueChangePopup()
		{
			// The group id comes from the label's text, and non-numeric text makes int.Parse
			// throw.
			int id = int.Parse(this.m_labelMusicalGroupID.text);
			Singleton<RhythmTestData>.GetInstance().musicalGroupId = id;
			// The name is "m_" + the id padded to four digits + the first popup position + 1 + the
			// second popup position + 1 + ".json". For id 12 with the second and first items
			// chosen, this gives "m_001221.json". A value not in the items list makes IndexOf
			// return −1, which becomes the digit 0.
			Singleton<RhythmTestData>.GetInstance().playFileName = "m_";
			Singleton<RhythmTestData>.GetInstance().playFileName += string.Format("{0:D4}", id);
			Singleton<RhythmTestData>.GetInstance().playFileName += (m_popupFile [0].items.IndexOf (m_popupFile [0].value) + 1).ToString();
			Singleton<RhythmTestData>.GetInstance().playFileName += (m_popupFile [1].items.IndexOf (m_popupFile [1].value) + 1).ToString();
			Singleton<RhythmTestData>.GetInstance().playFileName += ".json";
			this.m_labelFileName.text = Singleton<RhythmTestData>.GetInstance().playFileName;
			// The label shows the third popup's position + 1, while the cpk loops parse that
			// popup's text.
			this.m_labelFileName.text += "\n cpk × " + (m_popupFile [2].items.IndexOf (m_popupFile [2].value) + 1).ToString();			
			// Stopping the earlier check first keeps two checks from binding archives at the same
			// time.
			if (m_coroutineCheckConfigData != null )
			{
				StopCoroutine(m_coroutineCheckConfigData);
			}
			m_coroutineCheckConfigData = StartCoroutine(checkConfigData());
		}

		/// <summary>
		/// メインキャラクタポップアップ値を変更した時に呼ばれる関数
		/// </summary>
		/// <returns>無し</returns>
		public void OnValueChangePopupByMainChara()
		{
			// Only positions 1..7 are copied into the character id input; position 0 and any other
			// position leave it unchanged.
			int index = UIPopupList.current.items.IndexOf(UIPopupList.current.value);
			if (index > 0 && index <= 7) {
				this.m_inputCharaId.value = index.ToString();
			}
		}
		
		/// <summary>
		/// テスト開始ボタンを押した時に呼ばれる関数
		/// </summary>
		/// <returns>無し</returns>
		public void OnClickStartTest()
		{
			// Called first so that playFileName and the group id match the current popups before
			// anything else is stored.
			OnValueChangePopup();
			Singleton<RhythmTestData>.GetInstance().noDead = this.m_toggleNoDamage.value;
			Singleton<RhythmTestData>.GetInstance().noSkill = this.m_toggleNoSkill.value;
			Singleton<RhythmTestData>.GetInstance().autoPlay = this.m_toggleAutoPlay.value;
			Singleton<RhythmTestData>.GetInstance().newmode = this.m_toggleNewMode.value;
			// Each input goes through int.Parse, so non-numeric text throws here, before the mask
			// is shown or any loading starts.
			Singleton<RhythmTestData>.GetInstance().mainCharaId = int.Parse(this.m_inputCharaId.value);
			Singleton<RhythmTestData>.GetInstance().soloVoiceId = int.Parse(this.m_inputSoloID.value);
			Singleton<RhythmTestData>.GetInstance().soloVoiceNum = int.Parse(this.m_inputSoloNum.value);
			Singleton<RhythmTestData>.GetInstance().skillVoiceId = int.Parse(this.m_inputSkillID.value);
			Singleton<RhythmTestData>.GetInstance().skillVoiceCpkId = int.Parse(this.m_inputSkillNum.value);
			Singleton<RhythmTestData>.GetInstance().dummyTotalPerformance = int.Parse(this.m_inputPerformance.value);
			Singleton<RhythmTestData>.GetInstance().skillEffectType = RhythmTestData.SkillEffectTypeTable[this.m_popupSkill.items.IndexOf(this.m_popupSkill.value)];
			// The rank is the first popup's position + 1, cast to MusicalData.Rank.
			Singleton<RhythmTestData>.GetInstance().playMusicalRankByTestMode = (MusicalData.Rank) (m_popupFile [0].items.IndexOf (m_popupFile [0].value) + 1);
			Debug.LogWarning (Singleton<RhythmTestData>.GetInstance ().playMusicalRankByTestMode);
			// The second popup chooses the segment only in new mode; otherwise the segment is
			// fixed at 1.
			if( Singleton<RhythmTestData>.GetInstance().newmode == true)
			{
				Singleton<RhythmTestData>.GetInstance().seggment = m_popupFile [1].items.IndexOf (m_popupFile [1].value) + 1;
			} else {
				Singleton<RhythmTestData>.GetInstance().seggment = 1;
			}
			Singleton<RhythmTestData>.GetInstance().rhythmQuality = this.m_toggleLowQA.value == true ? OptionMenuData.RhythmQuality.LOW : OptionMenuData.RhythmQuality.HIGH;
			Singleton<RhythmTestData>.GetInstance().noSolo = this.m_toggleNoSolo.value;
			Singleton<RhythmTestData>.GetInstance().cloudFlag = this.m_toggleCloud.value;
			for (int i = 0; i < m_popupFile.Length; i++) {
				Singleton<RhythmTestData>.GetInstance().popupVal [i] = m_popupFile [i].value;
			}
			// Two passes: the first counts the positive combo values to size the array, and the
			// second fills it in label order. Labels "10", "0", "30", "−5" give comboBorder {10,
			// 30}.
			int total = 0;
			for(int i=0;i<m_ComboLabelList.Count;i++)
			{
				if(int.Parse(m_ComboLabelList[i].text) > 0)
					total++;
			}
			// コンボ数指定が有れば
			int[] comboborder = new int [total];
			int index = 0;
			for (int i = 0; i < m_ComboLabelList.Count; i++) {
				int combo = int.Parse( m_ComboLabelList [i].text);
				if (combo > 0)
					comboborder [index++] = combo;
			}

			Singleton<RhythmTestData>.GetInstance().comboBorder = comboborder;
			// The mask blocks input during loading; the start path never hides it because the
			// scene changes afterwards.
			this.m_panelMask.gameObject.SetActive(true);
			StartCoroutine(this.loadMusicData(true));
		}

		/// <summary>
		/// 情報ボタンを押した時に呼ばれる関数
		/// </summary>
		/// <returns>無し</returns>
		public void OnClickInfo()
		{
			// Only the cloud flag is stored here, because loadMusicData picks the server address
			// from it.
			Singleton<RhythmTestData>.GetInstance().cloudFlag = this.m_toggleCloud.value;
			StartCoroutine(this.loadMusicData(false));
		}

		/// <summary>
		/// 個別設定ボタンを押した時に呼ばれる関数
		/// </summary>
		/// <returns>無し</returns>
		public void OnClickInfo2()
		{
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> > buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> >();
			buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			// The dialog only shows the inputs; their values are read back when the start button
			// is pressed.
			this.m_simpleDialogCtrl2.Open("info", string.Empty, buttonList, true, null, null, new Vector2(670, 500));
		}

		/// <summary>
		/// リザルト設定ボタンを押した時に呼ばれる関数
		/// </summary>
		/// <returns>無し</returns>
		public void OnClickInfo3()
		{
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> > buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> >();
			buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			this.m_simpleDialogCtrl3.Open("info", string.Empty, buttonList, true, null, null, new Vector2(670, 500));
		}
	
		/// <summary>
		/// フレームセットボタンを押した時に呼ばれる関数
		/// </summary>
		/// <returns>無し</returns>
		public void OnClickFrameSet()
		{
			int sec = 0;
			if (UIButton.current.name == "ButtonA") {
				// Milliseconds become whole seconds by integer division (45300 → 45), and the bar
				// is then set to 45 / 300 = 0.15.
				sec = (int)m_currentInfo.m_mcStartTime / 1000;
			} else if (UIButton.current.name == "ButtonB") {
				sec = (int)m_currentInfo.m_partBorder[0] / 1000;
			} else if (UIButton.current.name == "ButtonC") {
				sec = (int)m_currentInfo.m_partBorder[1] / 1000;
			}
			this.m_scrolStartTime.value = (float)sec / StartTimeValRatio;
		}

		/// <summary>
		/// コンボ値を変更した時に呼ばれる関数
		/// </summary>
		/// <returns>無し</returns>
		public void OnChangePresentText()
		{
			for(int i=0;i<m_ComboLabelList.Count;i++)
			{
				// Text matching the signed-number pattern with a value ≤ 0 is drawn grey, marking
				// an unused border; any other text, including empty, is drawn white.
				if(Regex.IsMatch(m_ComboLabelList[i].text, @"^[-+]?[0-9]*\.?[0-9]+$") && int.Parse(m_ComboLabelList[i].text) <= 0)
					transform.FindChild("ComboList/Combo" + (i+1) + "/Sprite").GetComponent<UISprite>().color = Color.gray;
				else
					transform.FindChild("ComboList/Combo" + (i+1) + "/Sprite").GetComponent<UISprite>().color = Color.white;
			}
		}

		// ローカルのバイナリデータをチェックして、新モードかどうか確認する
		private IEnumerator checkConfigData()
		{
			// Play stays disabled until at least one archive exists after the check or download.
			this.m_buttonPlay.isEnabled = false;
			
			// The cloud flag chooses between the cloud and the intranet server address before any
			// archive request is made.
			Boot.ip_addr = Singleton<RhythmTestData>.GetInstance().cloudFlag == true ? Boot.cloud_ip_addr : Boot.intra_ip_addr;
			AdxFileManager.GetInstance().SetupIP(Boot.ip_addr);
			string cpkName_prefix = string.Empty;
			// The literal's length, eight characters, keeps "m_", the four id digits and the two
			// popup digits, and drops ".json".
			string fileNamePrefix = Singleton<RhythmTestData>.GetInstance().playFileName.Substring(0, "m_100111".Length);
			RhythmSoundController.MakeCpkFileName(fileNamePrefix, ref cpkName_prefix);
			int cpkNum = int.Parse(this.m_popupFile[2].value);
			// Archives are named prefix_000, prefix_001 and so on, one for each count taken from
			// the third popup; archive i is bound into slot i.
			for (int i = 0; i < cpkNum; i++) {
				string cpkName = cpkName_prefix + "_" + i.ToString("000");
				AdxFileManager.GetInstance().CheckExistCpkFile(cpkName);
				// Each step polls the file manager once per frame until it reports completion, so
				// the steps run strictly one after another.
				while (!AdxFileManager.GetInstance().IsFinishCheckExistCpkFileAll()) { yield return null; }
				if (!AdxFileManager.GetInstance().IsExsitCpkFile(cpkName)) {
					AdxFileManager.GetInstance().StartDownLoadCpkFile(cpkName);
					while (!AdxFileManager.GetInstance().IsFinishInstallCpkFileAll()) { yield return null; }
				}
				if (AdxFileManager.GetInstance().IsExsitCpkFile(cpkName)) {
					this.m_buttonPlay.isEnabled = true;
				}
				AdxFileManager.GetInstance().BindCpkFile(cpkName, i);
				while (!AdxFileManager.GetInstance().IsBindCpkFileAll()) { yield return null; }
			}

			// 新モード判定
			string name = fileNamePrefix.Substring(0, fileNamePrefix.Length-1) + "1";
			const string DATA_DIR = "music/";
			string filePath = DATA_DIR + name + "_config.json";
			// A size greater than zero in the bound archives means the config file is present.
			if (AdxFileManager.GetInstance().GetBinder().GetFileSize(filePath) > 0)	// ローカルに環境フォルダがあるかどうか
			{
				JsonFileLoder jfl = new JsonFileLoder();
				Hashtable m_configData = null;
				yield return StartCoroutine(jfl.RequestLoadByCpk(filePath, null));

				// After the yield, the component may have been destroyed; Unity's overloaded null
				// check catches that case.
				if(this != null)	// Dispose()された時対応
				{
					m_configData = jfl.m_decodeData as Hashtable;
					
					// A version above 0 turns new mode on; a missing "version" key leaves the
					// toggle as it was.
					if(m_configData.ContainsKey("version"))
					{
						if(int.Parse((string)m_configData["version"]) > 0)
						{
							this.m_toggleNewMode.value = true;
						}else{
							this.m_toggleNewMode.value = false;
						}
					}
				}
			}else{
				this.m_toggleNewMode.value = false;
			}
		}

		// ミュージックデータをロードする
		private IEnumerator loadMusicData(bool isGotoRhythm)
		{
			// Same archive check, download and bind sequence as checkConfigData, without touching
			// the play button.
			Boot.ip_addr = Singleton<RhythmTestData>.GetInstance().cloudFlag == true ? Boot.cloud_ip_addr : Boot.intra_ip_addr;
			AdxFileManager.GetInstance().SetupIP(Boot.ip_addr);
			string cpkName_prefix = string.Empty;
			string        fileNamePrefix = Singleton<RhythmTestData>.GetInstance().playFileName.Substring(0, "m_100111".Length);
			RhythmSoundController.MakeCpkFileName(fileNamePrefix, ref cpkName_prefix);
			int cpkNum = int.Parse(this.m_popupFile[2].value);
			for (int i = 0; i < cpkNum; i++) {
				string cpkName = cpkName_prefix + "_" + i.ToString("000");
				AdxFileManager.GetInstance().CheckExistCpkFile(cpkName);
				while (!AdxFileManager.GetInstance().IsFinishCheckExistCpkFileAll()) { yield return null; }
				if (!AdxFileManager.GetInstance().IsExsitCpkFile(cpkName)) {
					AdxFileManager.GetInstance().StartDownLoadCpkFile(cpkName);
					while (!AdxFileManager.GetInstance().IsFinishInstallCpkFileAll()) { yield return null; }
				}
				AdxFileManager.GetInstance().BindCpkFile(cpkName, i);
				while (!AdxFileManager.GetInstance().IsBindCpkFileAll()) { yield return null; }
			}
			// Registers one entry per solo voice in MasterStatus without downloading anything.
			// Solo id 3 with a count of 2 gives ids 30 and 31 and names SoloVoice3_000 and
			// SoloVoice3_001.
			for (int i = 0; i < Singleton<RhythmTestData>.GetInstance().soloVoiceNum; i++) {
				MasterData.CpkVersion cpk = new MasterData.CpkVersion();
				cpk.id = Singleton<RhythmTestData>.GetInstance().soloVoiceId * 10 + i;
				cpk.active_flg = true;
				cpk.cpk_file_name = "SoloVoice" + Singleton<RhythmTestData>.GetInstance().soloVoiceId + "_" + i.ToString("000");
				cpk.start_date = Utility.UnixEpoch.ToString();
				cpk.end_date = "2036-01-01 00:00:00";
				Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(cpk);
			}
			// The skill voice is handled only for a non-zero id; its archive name uses the cpk
			// number padded to three digits. It is bound into slot 0 and its cue sheet added only
			// if the archive already exists, since no download is attempted.
			if (Singleton<RhythmTestData>.GetInstance().skillVoiceId != 0) {
				string cpkName = "SkillVoice" + Singleton<RhythmTestData>.GetInstance().skillVoiceCpkId.ToString("000");
				AdxFileManager.GetInstance().CheckExistCpkFile(cpkName);
				while (!AdxFileManager.GetInstance().IsFinishCheckExistCpkFileAll()) { yield return null; }
				if (AdxFileManager.GetInstance().IsExsitCpkFile(cpkName)) {
					AdxFileManager.GetInstance().BindCpkFile(cpkName, 0);
					while (!AdxFileManager.GetInstance().IsBindCpkFileAll()) { yield return null; }
					CriAtom.AddCueSheet("SkillVoice", "SkillVoice.acb", "SkillVoice.awb", AdxFileManager.GetInstance().GetBinder());
				}
			}
			if (isGotoRhythm == true) {
				// The settings reach the new scene through the RhythmTestData singleton; the bound
				// archives are left in place for it.
				Application.LoadLevel("Rhythm");
			} else {
				// The info path decodes the music data under the eight-character prefix with
				// Segment.NO and waits for it to finish.
				yield return StartCoroutine(m_musicDataConverter.Convert(this, fileNamePrefix, true, MusicalData.Segment.NO));
				Hashtable jdata = m_musicDataConverter.m_musicData;
				m_currentInfo = new CurrentInfo();
				// Only mcStartTime is checked; when it is present, mcEndTime and mcVoiceTime are
				// expected to be present too, and the same holds for the two part-border keys.
				if (jdata.ContainsKey ("mcStartTime")) {
					m_currentInfo.m_mcStartTime = long.Parse ((string)jdata ["mcStartTime"]);
					m_currentInfo.m_mcEndTime = long.Parse ((string)jdata ["mcEndTime"]);
					m_currentInfo.m_mcVoiceTime = long.Parse ((string)jdata ["mcVoiceTime"]);
				}
				if (jdata.ContainsKey ("partBorderAB")) {
					m_currentInfo.m_partBorder[0] = long.Parse ((string)jdata ["partBorderAB"]);
					m_currentInfo.m_partBorder[1] = long.Parse ((string)jdata ["partBorderBC"]);	
				}
				List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> > buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> >();
				buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
				// Milliseconds are shown as seconds with /1000f, so 45300 is shown as 45.3.
				string massage = "\nLocal file：" + (m_musicDataConverter.m_isLocal == true ? "○" : "×") + "\n\n";
				massage += "SOLO PART開始時間：" + (m_currentInfo.m_mcStartTime / 1000f).ToString() + "秒\n\n";
				massage += "B PART開始時間：" + (m_currentInfo.m_partBorder[0] / 1000f).ToString() + "秒\n\n";
				massage += "C PART開始時間：" + (m_currentInfo.m_partBorder[1] / 1000f).ToString() + "秒\n";
				this.m_simpleDialogCtrl.Open("info", massage, buttonList, true, null, null, new Vector2(670, 400));
				this.m_panelMask.gameObject.SetActive(false);
				// Only the info path releases the numbered archives, because the game scene needs
				// them bound.
				for (int i = 0; i < cpkNum; i++) {
					string cpkName = cpkName_prefix + "_" + i.ToString("000");
					AdxFileManager.GetInstance().UnblindCpk(cpkName);
				}
			}
		}
	}
}
