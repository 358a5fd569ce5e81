/*
 * Each LateUpdate puts the materials of the collected renderers one render queue above the draw
 * call of the target widget, and it writes them only when that number has changed.
 */
using UnityEngine;

//====================================================================================
// 子孫のレンダラー（パーティクル等）を m_target のウィジェットの描画順のすぐ後ろにする
//------------------------------------------------------------------------------------
// Reset でその時の子孫のレンダラーを集め、Clear で外す。
//====================================================================================
public class RenderQueueModifier : MonoBehaviour
{
	public UIWidget m_target;

	private Renderer[] m_rendererList;
	/// <summary>
	/// -1 means nothing has been applied yet, so the first LateUpdate after Reset always writes.
	/// </summary>
	private int m_renderQueue = -1;

	public void Clear()
	{
		m_rendererList = null;
		m_renderQueue = -1;
	}

	public void Reset()
	{
		m_rendererList = GetComponentsInChildren<Renderer>( true );
		m_renderQueue = -1;
	}

	private void LateUpdate()
	{
		if ( m_target == null || m_target.drawCall == null || m_rendererList == null )
		{
			return;
		}

		// Example: a draw call queue of 3000 gives 3001 to every renderer.
		int _queue = m_target.drawCall.renderQueue + 1;
		if ( _queue == m_renderQueue )
		{
			return;
		}
		m_renderQueue = _queue;
		foreach ( Renderer _renderer in m_rendererList )
		{
			if ( _renderer != null )
			{
				// Reading .material gives the renderer its own material instance, so other users
				// of the shared material are not changed.
				_renderer.material.renderQueue = _queue;
			}
		}
	}
}
