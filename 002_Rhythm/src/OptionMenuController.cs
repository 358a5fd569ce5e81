/*
 * Runs the options screen. Its switches mirror the OptionMenuData singleton, each switch change
 * writes back to it, and the data is saved when the screen is disabled or the app pauses. Tabs
 * show one option window at a time. Reset and effect-off actions go through a confirmation dialog
 * whose answer callback changes the data and refreshes the switches. m_currentResetType is set
 * when a dialog opens and read when its answer arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionMenuController : MonoBehaviour
{
	MenuCommonDisp			m_menuDisp;
	SimpleDialogCtrl		m_dialog;
	MenuSoundSetting		m_soundSetting;
	TabButtonManager		m_tabButtonManager;

	public GameObject[]			m_optionWindow;
	public ContainerSwitchCtrl[]			m_switchCtr;

	public UILabel			m_labelEffectInfo;

	int						m_currentResetType;

	void Awake()
	{
		m_menuDisp		= GameObject.Find("MenuCommonDisp").transform.GetSafeComponent<MenuCommonDisp>();
		m_dialog		= GameObject.Find("DialogPanelSimple").transform.FindChild("Dialog").GetSafeComponent<SimpleDialogCtrl>();
		// The sound controls live in the first option window.
		m_soundSetting	= m_optionWindow[0].transform.FindChild("VolumeContainer").GetSafeComponent<MenuSoundSetting>();

		for (int i = 0; i < m_switchCtr.Length; i++)
		{
			// Every switch reports to the same handler, which tells them apart by their parent's
			// name.
			m_switchCtr[i].m_onChangeValueSw = new EventDelegate(OnValueChangeSwitch);
		}
		
		m_tabButtonManager = transform.FindChild("PanelTab/ContainerTabs").GetComponent<TabButtonManager>();
        m_tabButtonManager.switchEvent = OnSwitchTab;
	}

	void Start()
	{
		m_menuDisp.Init(false, true, true, true);
		m_menuDisp.SetHeaderEpDisp(false);
		m_menuDisp.SetHeaderTpDisp(false);
		m_menuDisp.InitTitle(true, "遊戲設定", true);
	}
	
	/// <summary>
	/// Switches are refreshed each time the screen is shown.
	/// </summary>
	void OnEnable()
	{
		Singleton<OptionMenuData>.GetInstance().UpdateData();
		UpdateSwitch();
	}

	void OnDisable()
	{
		Singleton<OptionMenuData>.GetInstance().SaveData();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			Singleton<OptionMenuData>.GetInstance().SaveData();
		}
	}

	void Update()
	{
	}

	void UpdateSwitch()
	{
		OptionMenuData data = Singleton<OptionMenuData>.GetInstance();
		// Switches 0 and 1 hold the two notification flags, and switches 2 onward hold the effect
		// flags, so effect 1 sits at switch 3.
		m_switchCtr[0].valueSw = data.swOnSignalPushNotification;
		m_switchCtr[1].valueSw = data.swPnoteByApRecover;
		for (int i=0; i<data.swRhythmEffect.Length; ++i)
		{
			int ctrIndex = i + 2;
			m_switchCtr[ctrIndex].valueSw = data.swRhythmEffect[i];
		}

		// A stored Boot.NotificationKey value overrides what switch 0 shows.
		if (PlayerPrefs.HasKey(Boot.NotificationKey))
		{
			m_switchCtr[0].valueSw = bool.Parse(PlayerPrefs.GetString(Boot.NotificationKey));
		}
	}

	/// <summary>
	/// タブ切り替え
	/// </summary>
    private void OnSwitchTab(int index)
    {
		foreach (GameObject obj in m_optionWindow)
		{
			obj.gameObject.SetActive(false);
		}
		// Hides every window, then shows the selected one and resets the info text.
		m_optionWindow[index].gameObject.SetActive(true);
		m_labelEffectInfo.text = "這裡是音樂劇演出效果設定畫面喔。\n只要點擊【演出效果個別設定】就可觀看詳細資訊。";
	}

	public void OnValueChangeSwitch()
	{
		if (UIProgressBar.current == null)
		{
			return;
		}

		ContainerSwitchCtrl sender = UIProgressBar.current as ContainerSwitchCtrl;
		string senderName = UIProgressBar.current.transform.parent.name;
		Debug.Log("OnValueChangeSwitch:" + senderName);

		// どの設定か
		OptionMenuData data = Singleton<OptionMenuData>.GetInstance();
		// The parent name picks the setting. For effects, the trailing digit minus 2 is the effect
		// index, so SpriteSwitchBase4 maps to 2. Other names change nothing.
		switch (senderName)
		{
		case("SpriteSwitchBase0"):
			data.swOnSignalPushNotification = sender.valueSw;
			break;
		case("SpriteSwitchBase1"):
			data.swPnoteByApRecover = sender.valueSw;
			break;
		case("SpriteSwitchBase2"):
		case("SpriteSwitchBase3"):
		case("SpriteSwitchBase4"):
			int infoIndex = int.Parse(senderName.Substring("SpriteSwitchBase".Length));
			infoIndex -= 2;
			OnClickInfoInternal(infoIndex);
			data.swRhythmEffect[infoIndex] = sender.valueSw;
			break;
		}
	}

	public void OnClickReset()
	{
		string name = UIButtonCustom.current.transform.parent.name;
		// A parent named Dialog1 gives type 1, which covers notifications and sound. Any other
		// number selects the effect wording.
		m_currentResetType = int.Parse(name.Substring("Dialog".Length));
		
		m_dialog.Open(
			"確認重置設定",
			m_currentResetType == 1 ? "將以下設定恢復為原始狀態。\n【通知設定】\n【音效設定】\n\n確定執行嗎？" : "將以下設定恢復為原始狀態。\n【演出效果設定】\n\n確定執行嗎？",
			SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK),
			false,
			OnClickResetDialog);
	}

	/// <summary>
	/// リセット
	/// </summary>
	private void OnClickResetDialog(int idx)
	{
		// OKなら
		if (idx == 1)
		{
			// Type 1 also resets the volume. SetByDefault resets only the flags that belong to the
			// given type.
			if (m_currentResetType == 1)
			{
				m_soundSetting.ResetVolume();
			}
			
			OptionMenuData data = Singleton<OptionMenuData>.GetInstance();
			data.SetByDefault(m_currentResetType);
			
			UpdateSwitch();
		}
	}

	public void OnClickEffectOff()
	{
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>	btnList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
		btnList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));
		btnList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "中止演出"));
		m_currentResetType = 0;

		m_dialog.Open(
			"確認中止演出",
			"藉由將演出效果全部設定為OFF(簡化)，\n可讓音樂劇進行得更順暢。\n要取消演出效果嗎？\n（如要重設為標準設定，請將全部演出效果設定為ON）",
			btnList,
			false,
			OnClickEffectOffDialog,
			winSize: new Vector2(700f, 440f));
	}
	
	private void OnClickEffectOffDialog(int idx)
	{
		// OKなら
		if (idx == 1)
		{
			// The reset type was cleared when this dialog opened, so the volume is kept.
			if (m_currentResetType == 1)
			{
				m_soundSetting.ResetVolume();
			}

			OptionMenuData data = Singleton<OptionMenuData>.GetInstance();
			
			// Turns every effect off in memory only. Writing to PlayerPrefs happens on disable or
			// pause.
			for (int i=0; i<data.swRhythmEffect.Length; ++i)
			{
				data.swRhythmEffect[i] = false;
			}
			
			UpdateSwitch();
		}
	}

	public void OnClickInfoFrame()
	{
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");

		// Uses the button's own name rather than its parent's, with the same digit-minus-2
		// mapping.
		int infoIndex = int.Parse(UIButton.current.name.Substring("SpriteSwitchBase".Length));
		infoIndex -= 2;
		OnClickInfoInternal(infoIndex);
	}

	private void OnClickInfoInternal(int infoIndex)
	{
		switch (infoIndex)
		{
		case 0:
			m_labelEffectInfo.text = "【SOLO Challenge演出效果】設定為OFF時，\n SOLO Challenge開始時的背景會保持原始畫面。";
			break;
		case 1:
			m_labelEffectInfo.text = "【技能發動演出效果】設定為OFF時，\n 將不會顯示技能發動時的效果。";
			break;
		case 2:
			m_labelEffectInfo.text = "【特效演出效果】設定為OFF時，BRAVO Marker的音效\n及點擊時的效果等視覺特效會有所簡化。";
			break;
		case 3:
			m_labelEffectInfo.text = "---";
			break;
		}
	}

	public void OnClickTiming()
	{
		// Sets calibration type 1 in RhythmRamData and asks the menu display to play music.
		Rhythm.RhythmRamData.GetInstance().calibrationType = 1;
		m_menuDisp.SetChangeMusicPlay(true);
	}
}
