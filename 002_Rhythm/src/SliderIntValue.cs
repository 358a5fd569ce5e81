/*
 * Turns the current slider's 0–1 value into a clamped integer between Min and Max and shows it on
 * the label.
 */
using UnityEngine;


public class SliderIntValue : MonoBehaviour
{
	public int Min;
	public int Max = 100;
	[HideInInspector]
	public int Value;

	public UILabel label;
	public bool MinTextRed;

	[HideInInspector]
	public float SliderValue;

	void Awake()
	{
		
	}
	
	public void OnSliderChange()
	{
		SliderValue = UIProgressBar.current.value;
		// The cast truncates: with Min 0, Max 100 and 0.555, this gives 55.
		Value = Min + (int)((Max - Min) * SliderValue);
		if (Value < Min)
		{
			Value = Min;
		}
		if (Value > Max)
		{
			Value = Max;
		}
		
		if (label != null)
		{
			if (MinTextRed && Value == Min)
			{
				// NGUI colour markup shows the minimum in red.
				label.text = "[FF0000]" + Value.ToString();
			}
			else
			{
				label.text = Value.ToString();
			}
		}
	}
}
