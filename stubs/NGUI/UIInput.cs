// Stand-in for NGUI (not rebuilt): UIInput, a text field. Its label shows the value, or defaultText while the
// value is empty. Keyboard input does nothing here, so text arrives through value.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum OnReturnKey { Default, Submit, NewLine }

	/// <summary>Checks a typed character: returns the character to insert, or 0 to drop it.</summary>
	public delegate char Validator(string text, int charIndex, char addedChar);

	public UILabel label;
	public int characterLimit = 0;
	public OnReturnKey onReturnKey = OnReturnKey.Default;
	public Validator onValidate;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			UpdateLabel();
		}
	}

	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}
