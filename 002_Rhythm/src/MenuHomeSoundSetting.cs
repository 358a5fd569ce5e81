/*
 * Holds the BGM, sound effect and voice volume sliders, with one public handler method per slider.
 */
using UnityEngine;

public class MenuHomeSoundSetting : MonoBehaviour
{
	public UISlider SliderBGM;

	public UISlider SliderSE;

	public UISlider SliderVOICE;

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	public void SetVolumeUISliderBGM()
	{
	}

	public void SetVolumeUISliderSE()
	{
	}

	public void SetVolumeUISliderVOICE()
	{
	}
}
