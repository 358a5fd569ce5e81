/*
 * Shows a fill gauge by shrinking a UITexture's width or height together with its uvRect to a 0..1
 * fraction, so the image is cut off rather than squashed. Sizes are measured against m_orgSize,
 * which is captured when the texture is first fetched or assigned.
 */
using UnityEngine;

//
// ゲージ制御スクリプト
//
public class GageUVAction : MonoBehaviour {
	
	//_/_/_/_/_/_/_/_/_/_/_/_/_/
	// 列挙型定義宣言
	//_/_/_/_/_/_/_/_/_/_/_/_/_/

	// ゲージの方向
	public enum CTRL
	{
		HORIZONTAL = 0, // 水平方向
		VERTICAL,
	};


	//_/_/_/_/_/_/_/_/_/_/_/_/_/
	// 変数宣言
	//_/_/_/_/_/_/_/_/_/_/_/_/_/

	public CTRL				ctrl;    // ゲージの方向

	UITexture	m_tex;  // UITexture
	Vector2		m_orgSize;

	//=========================================================================
	// プロパティ
	//=========================================================================
	public UITexture	texture {
		// Set later resizes the texture, so m_orgSize is captured only here and in the setter,
		// before any shrinking happens.
		get {
			// 対象のUITextureを格納する
			if (null == m_tex) {
				m_tex = transform.GetSafeComponent<UITexture>();
				if (null == m_tex) {
					Singleton<LogCatcher>.GetInstance().LogError("GageUVAction: texture not found");
					Destroy(this);
					return null;
				}
				m_orgSize.x = m_tex.width;
				m_orgSize.y = m_tex.height;
			}
			return m_tex;
		}
		set {
			m_tex = value;
			if (null != m_tex) {
				m_orgSize.x = m_tex.width;
				m_orgSize.y = m_tex.height;
			}
		}
	}


	//=========================================================================
	// 関数
	//=========================================================================
	/// <summary>
	/// 更新値セット
	/// </summary>
	/// <param name="value_">cur/max</param>
	public void Set(float value_)
	{
		// 補正
		value_ = Mathf.Clamp (value_, 0.0f, 1.0f);

		Rect pos=texture.uvRect;

		// UVの編集
		if (CTRL.HORIZONTAL == ctrl) {
			// ゲージ幅編集
			texture.width = (int)(m_orgSize.x * value_);
			// Example: with m_orgSize.x at 200, value_ 0.25 gives a width of 50 and a uv width of
			// 0.25.
			pos.width = value_;
		}
		if (ctrl == CTRL.VERTICAL) {
			// ゲージ高さ編集
			texture.height = (int)(m_orgSize.y * value_);
			pos.height = value_;
		}

		// 反映
		texture.uvRect=pos;
	}
}
