/*
 * Shows the player's emotional point value on a label. When the stored value rises, the displayed
 * number counts up over several frames while colour and position tweens run and a sound effect
 * plays. Awake caches the label and its tweens and shows the current value. Update compares the
 * stored value with the displayed one each frame and hands any difference to UpdateEpDisp.
 * Decreases are shown at once, and when the two values match the tweens are reset and the sound is
 * stopped, as it also is in OnDisable.
 */
using UnityEngine;

public class EpDispCtrl : MonoBehaviour
{
	/// <summary>
	/// Displayed value, kept fractional so that per-frame steps smaller than one still add up
	/// between frames.
	/// </summary>
	private double		m_dispEp = 0;
	private UILabel		m_epLabel = null;
	private TweenColor	m_epLabelTc = null;
	private TweenPosition m_epLabelTp = null;
	private Color		m_defColor;

	/// <summary>
	/// Handle of the count-up sound; null while none plays, so it is started once per count and
	/// stopped once.
	/// </summary>
	private CriAtomExPlayback? m_epSeCtrl = null;

	private void Awake()
	{
		Transform ogjBase = this.transform.SafeFind( "LabelEp" );
		m_epLabel = ogjBase.GetSafeComponent<UILabel>();
		if ( Singleton<UserStatus>.GetInstance().playerState != null ) {
			m_dispEp = Singleton<UserStatus>.GetInstance().playerState.emotional;
		}
		else {
			m_dispEp = 0;
		}
		// The label shows the truncated value clamped to 0..9999999.
		m_epLabel.text = Mathf.Clamp( (int)m_dispEp, 0, 9999999 ).ToString();
		m_epLabelTc = ogjBase.GetSafeComponent< TweenColor >();
		m_epLabelTp = ogjBase.GetSafeComponent< TweenPosition >();
		// Colour taken before any tween runs, restored whenever counting ends.
		m_defColor = m_epLabel.color;
	}

	private void UpdateEpDisp()
	{
		int checkEp = Singleton<UserStatus>.GetInstance().playerState.emotional;
		// A drop in the stored value is shown immediately, without animation.
		if ( checkEp < (int)m_dispEp ) {
			m_dispEp = checkEp;
			m_epLabel.text =Mathf.Clamp( (int)m_dispEp, 0, 9999999 ).ToString();
		}
		else if ( Mathf.Abs( (float)(m_dispEp - checkEp) ) < 0.5f ) {
			// Within half a unit the count is treated as finished: the label is reset, the value
			// snapped and the sound stopped.
			m_epLabel.color = m_defColor;
			m_epLabel.transform.localPosition = m_epLabelTp.from;
			m_epLabelTc.enabled = false;
			m_epLabelTp.enabled = false;
			m_dispEp = checkEp;
			if ( m_epSeCtrl != null ) {
				m_epSeCtrl.Value.Stop();
				m_epSeCtrl = null;
			}
		}
		else {
			if ( !m_epLabelTc.enabled )	m_epLabelTc.enabled = true;
			if ( !m_epLabelTp.enabled )	m_epLabelTp.enabled = true;
			//ポイント表示
			float tmp = Mathf.Clamp( (checkEp - (int)m_dispEp)/60.0f, 0.5f, 9999999.0f );
			// The step is a sixtieth of the remaining gap but at least 0.5, so a gap of 600 first
			// moves by 10 per frame and a gap of 20 moves by 0.5.
			m_dispEp += tmp;
			// Overshoot is clipped so the display never passes the stored value.
			if ( (int)m_dispEp > checkEp ) {
				m_dispEp = checkEp;
			}
			// The sound starts only on the first counting frame and its handle is kept until
			// counting ends.
			if ( m_epSeCtrl == null ) {
				m_epSeCtrl = AdxSoundManager.GetInstance( true ).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_30", true );
			}
		}

		m_epLabel.text =Mathf.Clamp( (int)m_dispEp, 0, 9999999 ).ToString();
	}

	private void Update()
	{
		// Nothing is updated until the player state exists.
		if ( Singleton<UserStatus>.GetInstance().playerState == null )	return;
		if ( Singleton<UserStatus>.GetInstance().playerState.emotional != (int)m_dispEp ) {
			UpdateEpDisp();
		}
		else {
			// While the values are equal the label and tweens are put back every frame.
			m_epLabel.color = m_defColor;
			m_epLabel.transform.localPosition = m_epLabelTp.from;
			m_epLabelTc.enabled = false;
			m_epLabelTp.enabled = false;
			if ( m_epSeCtrl != null ) {
				m_epSeCtrl.Value.Stop();
				m_epSeCtrl = null;
			}
		}
	}

	private void OnDisable()
	{
		if ( m_epSeCtrl != null ) {
			m_epSeCtrl.Value.Stop();
			m_epSeCtrl = null;
		}
	}
}
