/*
 * Shows a skill message that slides along a TweenPosition, whose end x moves further left the
 * longer the text is.
 */
using UnityEngine;

/**
* @brief	スキルテキスト
*/
public class SkillInfoBarMain : MonoBehaviour
{
	#region 列挙型
	#endregion

	#region メンバ変数
	/** @brief		Txtラベル */
	private UILabel			m_label		= null;
	/** @brief		ポジションTween */
	private TweenPosition 	m_tp		= null;
	#endregion

	#region 定数
	/** @brief		最終的な終端位置 */
	private const float MIN_Y = -294.0f;
	/** @brief		フォントの幅 */
	private const float FONT_W = 32.0f;
	#endregion

	#region プロパティ
	#endregion
	
	#region Unityイベント
	/**
	* @brief	初期化
	*/
	private void Awake()
	{
		Transform trans	= transform.SafeFind("InformationTextBase");
		m_tp			= trans.GetSafeComponent<TweenPosition>();
		m_label			= trans.SafeFind("InformationText").GetSafeComponent<UILabel>();
	}
	#endregion

	#region パブリックメソッド
	/**
	* @brief		テック発動テキストを表示する
	*/
	public void SetMessage(string msg_)
	{
		// A null message clears the label and disables the tween instead of animating.
		if(msg_ == null)
		{
			m_label.text = string.Empty;
			m_tp.enabled = false;
			return;
		}
		// テキスト変更
		m_label.text = msg_;
		// アニメーションリセット(これをやらないと正しくアニメーションが行われない)
		m_tp.ResetToBeginning();
		
		// テキストの長さによって移動先の座標が異なるので計算して求める
		float vec_x = MIN_Y - msg_.Length * FONT_W;

		// 値を変更
		Vector3 vec = m_tp.to;
		// The end x is MIN_Y minus 32 per character, so a 10-character message ends at -294 - 320
		// = -614. The end point's y and z are kept.
		vec.x = vec_x;
		m_tp.to = vec;

		// アニメーション再生
		m_tp.PlayForward();
	}
	#endregion
}
