/*
 * Plays a cue from the chosen cue sheet on Start, OnEnable or NGUI click, each hook switched off
 * by leaving its cue name empty.
 */
using UnityEngine;

[AddComponentMenu("CRIWARE/CRI Atom Source Custom")]
public class CriAtomSourceCustom : MonoBehaviour
{
	[SerializeField]
	AdxSoundManager.CueSheetType m_cueSheet;

	/// <summary>
	/// onstart time playing acb cuename ,leave as blank is disable
	/// </summary>
	[SerializeField]
	string m_onStartCueName = string.Empty;

	/// <summary>
	/// onclick time acb
	/// </summary>
	[SerializeField]
	string m_onClickCueName = string.Empty;

	/// <summary>
	/// onenable time acb
	/// </summary>
	[SerializeField]
	string m_onEnableCueName = string.Empty;

	void Awake()
	{
	}

	void Start()
	{
		if (m_onStartCueName != string.Empty) {
			AdxSoundManager.GetInstance (true).PlayAdx (m_cueSheet, m_onStartCueName);
		}
	}

	void Update()
	{
		
	}

	/// <summary>
	/// Plays only when this component is enabled and a UIButton on the same object is present and
	/// enabled.
	/// </summary>
	void OnClick()
	{

		if (m_onClickCueName == string.Empty) {
			return;
		}
		if (enabled == false) {
			return;
		}
		UIButton btn = GetComponent<UIButton> ();
		if (btn == null 
			|| btn.isEnabled == false) {
		
			return;
		
		}

		AdxSoundManager.GetInstance (true).PlayAdx (m_cueSheet, m_onClickCueName);

	}

	/// <summary>
	/// Unity runs OnEnable before Start, so with both names set the enable cue plays first.
	/// </summary>
	void OnEnable()
	{
		if (m_onEnableCueName == string.Empty) {
			return;

		}
		AdxSoundManager.GetInstance (true).PlayAdx (m_cueSheet, m_onEnableCueName);
	}


}
