/*
 * Invokes the optional OnStart callback when Unity calls Start; a callback assigned after Start
 * never runs.
 */
using UnityEngine;

public class ScrollListBuilderTarget : SystemCtrlBase
{
	public delegate void OnStartDelegate();

	private OnStartDelegate m_onStart;

	public OnStartDelegate OnStart
	{
		set { m_onStart = value; }
		get { return m_onStart; }
	}

	private void Start()
	{
		if (m_onStart != null)
			m_onStart();
	}
}
