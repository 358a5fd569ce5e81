/*
 * Launches a speech bubble from a visitor and removes it again. SettingSprite takes a rising draw
 * depth from TheaterMain and lifts the bubble three levels up the hierarchy, remembering the old
 * parent. It then tweens the bubble outward with random spread and scale. It shows either the text
 * label, which is also written to the comment log with the visitor's name, or the graphic label.
 * OnFinished hides the bubble and puts it back under the remembered parent, so it needs
 * SettingSprite to have run first.
 */
using UnityEngine;

public class SpeechMain : MonoBehaviour {
	//! フキダシ表示パターン.
	public string[] pattern;

	private TheaterMain m_theaterMain = null;

	private UISprite m_spr = null;
	private UILabel m_label = null;
	private UISprite m_grphLabel = null;
	private Transform m_parent = null;

	/// <summary>
	/// Base point the bubble flies toward, in the coordinates of the new parent, before the random
	/// jitter is added.
	/// </summary>
	private Vector3 m_targetPos = new Vector3(0.0f, 110.0f, 0.0f);

	//! フキダシをビジターの表示位置にセッティングする.
	public void SettingSprite()
	{
		if (m_theaterMain == null){
			m_theaterMain = Singleton<TheaterComponent>.GetInstance().theaterTheatreCtrl;
		}

		// 親から標準デプスを受け取って表示
		UISprite pareSpr = transform.parent.GetSafeComponent<UISprite>();
		int pareDepth = pareSpr.depth;

		if (m_spr == null){
			m_spr = transform.GetSafeComponent<UISprite>();
			m_grphLabel = transform.SafeFind("GrphLabel").GetSafeComponent<UISprite>();
		}
		// 劇場のフキダシ準備数と表示順でデプスをもらう
		m_spr.depth = m_theaterMain.GetSpeechDepth();
		m_grphLabel.depth = m_spr.depth + 1;

		// The old parent is kept for OnFinished. Unity keeps world scale when reparenting, so
		// localScale is reset to one afterwards.
		m_parent = transform.parent;
		transform.parent = transform.parent.parent.parent;
		transform.localScale = Vector3.one;

		TweenPosition tp = transform.GetSafeComponent<TweenPosition>();
		tp.from = transform.localPosition;
		Vector3 posOfs = m_targetPos;
		// ランダムでブレを少し足す.
		posOfs.x += Random.Range(-64.0f, 64.0f);
		posOfs.y += Random.Range(-64.0f, 64.0f);

		// Direction to the jittered target times a random distance. For example, from (0,0) toward
		// (30,150) with distance 100, the end point is about (19.6, 98.1).
		tp.to = transform.localPosition 
			+ (posOfs - transform.localPosition).normalized 
				* Random.Range(50.0f, 300.0f);
		tp.enabled = true;
		// Rewinds before playing so a reused bubble starts from the new from point rather than
		// where its last run ended.
		tp.ResetToBeginning();
		tp.PlayForward();

		TweenScale ts = transform.GetSafeComponent<TweenScale>();
		ts.enabled = true;
		ts.ResetToBeginning();
		ts.PlayForward();

		if (m_label == null){
			m_label = transform.SafeFind("Label").GetSafeComponent<UILabel>();
		}
		// テキスト付きの場合
		if (m_label.gameObject.activeSelf){
			// グラフィックはオフ
			m_grphLabel.gameObject.SetActive(false);
			// 絵文字と背景色分デプス調整
			m_spr.color = new Color(0.98823535f, 1.0f, 0.8000001f, 1.0f);
			// Text bubbles are lifted 100 above the normal speech depths so they draw over
			// graphic-only bubbles, and the label sits one above.
			m_spr.depth += 100;
			// テキストもデプス調整してUI生成
			m_label.depth = m_spr.depth + 1;

			// コメントログ
			if (Singleton<TheaterComponent>.GetInstance().commentLogCtrl != null){
				// The name is read from the original parent's Name label. Newlines are replaced so
				// each log entry stays on one line.
				string preName = m_parent.SafeFind("Name").GetSafeComponent<UILabel>().text;
				string logTxt = "from " + preName + " : " + m_label.text.Replace("\n", " ");
				Singleton<TheaterComponent>.GetInstance().commentLogCtrl.AddComment(logTxt);
			}
		}else{
			// グラフィックのみ
			m_spr.color = Color.white;
			m_grphLabel.gameObject.SetActive(true);
		}
	}

	//! 演出終了時に呼ばれる.
	public void OnFinished()
	{
		// The parent is restored before the position is set, so (0,120,0) is relative to the
		// original parent and becomes the tween start next time.
		gameObject.SetActive(false);
		transform.parent = m_parent;
		transform.localPosition = new Vector3(0.0f, 120.0f, 0.0f);
	}
}
