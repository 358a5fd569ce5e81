/*
 * Turns a love-point total into a level label and a gauge fill, fetching child components lazily
 * on first use.
 */
using UnityEngine;

public class HeartGageCtrl : MonoBehaviour
{
	private GageUVAction m_gage = null;
	private UILabel m_lvLabel	= null;
	private UILabel m_shadowLabel = null;
	private int m_level = 0;

	public GageUVAction GageCtrl {
		get {
			if ( m_gage == null ) {
				m_gage = this.transform.SafeFind( "Graph/Gage" ).GetSafeComponent< GageUVAction >();
			}
			return m_gage;
		}
	}

	public UILabel LabelLv {
		get {
			if ( m_lvLabel == null ) {
				m_lvLabel = this.transform.SafeFind( "LabelLvNum" ).GetSafeComponent< UILabel >();
			}
			return m_lvLabel;
		}
	}

	private UILabel ShadowLabel {
		get {
			if ( m_shadowLabel == null ) {
				m_shadowLabel = this.transform.SafeFind( "LabelLvNum/Shadow" ).GetSafeComponent< UILabel >();
			}
			return m_shadowLabel;
		}
	}

	public int Level {
		get {
			return m_level;
		}
	}

	public void Set( int lovePt_ )
	{
		//Lvテキスト
		m_level = Mathf.Clamp( (lovePt_ / 100) + 1, 1, 100 );
		// Each 100 points is one level, clamped to 1..100, and the remainder fills the gauge, so
		// 250 points gives level 3 and a half-full gauge.
		int gagePt = lovePt_ % 100;

		LabelLv.text = m_level.ToString();
		// The shadow label copies the level text.
		ShadowLabel.text = LabelLv.text;

		GageCtrl.Set( gagePt / 100.0f );
	}
}
