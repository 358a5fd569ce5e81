/*
 * Keeps the sound settings screen and the sound manager in step. Each time the panel is enabled,
 * the three sliders and three toggles are loaded from the volume and mute values held by
 * AdxSoundManager. Each control is then wired to the manager's matching setter, so later user
 * changes go straight to the manager. A random test voice character is also picked. The test
 * button plays a sample chosen by its parent's name, and ResetVolume restores the defaults and
 * reloads the controls.
 */
using UnityEngine;

public class MenuSoundSetting : MonoBehaviour
{
	public UISlider SliderBGM;
	public UISlider SliderSE;
	public UISlider SliderVoice;
	public UIToggle ToggleBGM;
	public UIToggle ToggleSE;
	public UIToggle ToggleVoice;

	private int voiceCharaId = 1;

	private void OnEnable()
	{
		UpdateGui();
	}

	private void UpdateGui()
	{
		AdxSoundManager audio = AdxSoundManager.GetInstance();



		// 音量 BGM
		EventDelegate methodBGM = new EventDelegate();
		// The value is assigned before the delegate is added, so the delegate added here is not
		// yet listening while the stored value is loaded.
		SliderBGM.value = audio.m_volumeBGM;
		methodBGM.Set(audio, "SetVolumeUISliderBGM");
		EventDelegate.Add(SliderBGM.onChange, methodBGM);

		ToggleBGM.value = audio.m_muteBGM;
		methodBGM = new EventDelegate();
		methodBGM.Set(audio, "SetMuteUIToggleBGM");
		EventDelegate.Add(ToggleBGM.onChange, methodBGM);

		// 音量 SE
		methodBGM = new EventDelegate();
		SliderSE.value = audio.m_volumeSE;
		methodBGM.Set(audio, "SetVolumeUISliderSE");
		EventDelegate.Add(SliderSE.onChange, methodBGM);

		ToggleSE.value = audio.m_muteSE;
		methodBGM = new EventDelegate();
		methodBGM.Set(audio, "SetMuteUIToggleSE");
		EventDelegate.Add(ToggleSE.onChange, methodBGM);

		// 音量 Voice
		methodBGM = new EventDelegate();
		SliderVoice.value = audio.m_volumeVoice;
		methodBGM.Set(audio, "SetVolumeUISliderVoice");
		EventDelegate.Add(SliderVoice.onChange, methodBGM);

		ToggleVoice.value = audio.m_muteVoice;
		methodBGM = new EventDelegate();
		methodBGM.Set(audio, "SetMuteUIToggleVoice");
		EventDelegate.Add(ToggleVoice.onChange, methodBGM);

		// テストボイスのキャラクタをランダム化する
		voiceCharaId = Random.Range(1, 8);
	}

	public void OnClickTestSound()
	{
		// ボタンに対応したサンプル音声の再生
		int index = int.Parse(UIButtonCustom.current.transform.parent.name.Substring("ScrollBar".Length));
		switch (index) 
		{
			case 1:
				// BGM
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_38", false);
				break;

			case 2:
				// Voice
				AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.VOICE);
				AdxSoundManager.GetInstance().PlayVoice(voiceCharaId, 1, "sv_");
				break;

			default:
				break;
		}
	}

	void OnDisable()
	{
	}

	public void ResetVolume()
	{
		AdxSoundManager audio = AdxSoundManager.GetInstance();
		audio.SetVolumeByDefault();
		// This reloads the controls so the sliders and toggles show the restored defaults.
		UpdateGui();
	}
}
