using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミニドラマ再生
/// Plays an SD mini drama: each script text in turn through the MiniDramaScriptWork, then the
/// finish callback.
/// </summary>
public class MiniDramaBaseMain : MonoBehaviour
{
	/// <summary>
	/// シナリオ演出
	/// </summary>
	private MiniDramaScriptWork m_scriptWork = null;

	/// <summary>
	/// 再生中のドラマのマスターID（0 はローカルのドラマ）
	/// </summary>
	private long m_masterId = 0;

	private List<string> m_scriptList = null;

	private int m_scriptIdx = 0;

	/// <summary>
	/// The script controller marks itself finished right after its finish callback, so the next
	/// text is started on the next frame.
	/// </summary>
	private bool m_isNext = false;

	private EventDelegate.Callback m_callback = null;

	/// <summary>
	/// セッティングして再生開始
	/// </summary>
	public void Setting(long masterId_, List<string> scriptList_, EventDelegate.Callback cb_)
	{
		if (m_scriptWork == null)
		{
			m_scriptWork = GetComponentsInChildren<MiniDramaScriptWork>(true)[0];
		}
		else
		{
			// Objects left by the previous drama are destroyed before the scene is reset.
			m_scriptWork.Reset();
		}
		m_scriptWork.gameObject.SetActive(true);
		m_scriptWork.Setting();
		m_scriptWork.SetDispFinishCallback(OnFinishedScript);

		m_masterId = masterId_;
		m_scriptList = scriptList_;
		m_scriptIdx = 0;
		m_callback = cb_;
		m_isNext = true;
	}

	/// <summary>
	/// 一つのシナリオが終わった
	/// </summary>
	public void OnFinishedScript()
	{
		m_scriptIdx++;
		m_isNext = true;
	}

	private void Update()
	{
		if (!m_isNext)
		{
			return;
		}
		m_isNext = false;
		if (m_scriptList != null && m_scriptIdx < m_scriptList.Count)
		{
			m_scriptWork.SetWork(m_scriptList[m_scriptIdx]);
			return;
		}
		// 全部終わった
		Debug.Log("MiniDrama finish : " + m_masterId);
		m_scriptList = null;
		if (m_callback != null)
		{
			m_callback();
		}
	}
}
