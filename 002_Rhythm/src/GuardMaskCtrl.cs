/*
 * On the first Create, builds a child of parent that holds a UIPanel at the given depth, a
 * 1136x640 BoxCollider and a black texture of the same size at alpha 1/255. Taps land on the mask
 * while it stays practically invisible. Later Create calls only change the depth. On and Off
 * toggle the object, and Erase destroys it so the next Create builds it again.
 */
using UnityEngine;

/// <summary>
/// 処理中の操作防止用ガードマスクのコントローラ
/// </summary>
public class GuardMaskCtrl : MonoBehaviour
{
	/// <summary>
	/// ガードマスクを生成するオブジェクト
	/// </summary>
	public Transform parent;

	GameObject m_guardObj;
	UIPanel m_panel;

	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="depth_">深度</param>
	public void Create(int depth_, bool isOn_ = true)
	{
		if (null == m_guardObj) {
			m_guardObj = new GameObject();
			m_guardObj.name = "GuardMaskObject(Create)";
			m_guardObj.transform.parent = parent;
			m_guardObj.transform.localPosition = Vector3.zero;
			m_guardObj.transform.localScale = Vector3.one;
			m_guardObj.layer = 8;

			m_panel = m_guardObj.AddComponent<UIPanel>();
			m_panel.depth = depth_;

			BoxCollider col = m_guardObj.AddComponent<BoxCollider>();
			col.size = new Vector3(1136, 640, 1);

			GameObject obj = new GameObject();
			obj.name = "Texture";
			obj.transform.parent = m_guardObj.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;

			UITexture tex = obj.AddComponent<UITexture>();
			tex.mainTexture = (Texture)Resources.Load ("DORVELIO/Common/Effect/dot_black");
			tex.width = 1136;
			tex.height = 640;
			tex.alpha = 1.0f / 255.0f;
		}
		else {
			m_panel.depth = depth_;
		}

		// isOn_ false never hides the mask: a newly built object is already active, and an
		// existing one keeps its current state.
		if (true == isOn_) {
			m_guardObj.SetActive(true);
		}
	}

	/// <summary>
	/// ガードマスク 有効
	/// </summary>
	public void On()
	{
		if (null == m_guardObj) {
			Debug.LogError("guardObj is null.");
			return;
		}
		m_guardObj.SetActive(true);
	}

	/// <summary>
	/// ガードマスク 無効
	/// </summary>
	public void Off()
	{
		if (null == m_guardObj) {
			Debug.LogError("guardObj is null.");
			return;
		}
		m_guardObj.SetActive(false);
	}

	/// <summary>
	/// ガードマスク 削除
	/// </summary>
	public void Erase()
	{
		if (null == m_guardObj) {
			Debug.LogError("guardObj is null.");
			return;
		}
		m_guardObj.SetActive(false);
		Destroy(m_guardObj);
		// Cleared so that On, Off and Erase log an error until Create runs again.
		m_guardObj = null;
	}
}
