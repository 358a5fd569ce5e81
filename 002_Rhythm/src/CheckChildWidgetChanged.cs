/*
 * Marks every cached child UIWidget as changed one frame after a monitored transform moves:
 * LateUpdate turns hasChanged flags into _mark, and the next Update uses it up.
 */
using UnityEngine;

/// <summary>
/// check childself
/// </summary>
public class CheckChildWidgetChanged: MonoBehaviour
{
	private UIWidget[]	_wis;
	public Transform[]	m_MonitoredTransform;
	private bool		_mark;

	/// <summary>
	/// reset childwidget
	/// </summary>
	public void SetChildWidget()
	{
		// The list is only filled in Awake, so call this again after adding or removing child
		// widgets.
		_wis = gameObject.GetComponentsInChildren<UIWidget>();
	}

	void Awake()
	{
		// An empty array falls back to watching this object's own transform.
		if( m_MonitoredTransform.Length == 0 ) {
			m_MonitoredTransform = new Transform[1];
			m_MonitoredTransform[0] = gameObject.transform;
		}

		// get all child UIWidget
		SetChildWidget();

	}
	
	void Update () 
	{
		if( _mark ) {
			_mark = false;
			foreach( UIWidget wi in _wis ) {
				wi.MarkAsChanged();
			}
		}
	}

	void LateUpdate()
	{
		foreach( Transform transform in m_MonitoredTransform ) {
			if( transform.hasChanged ) {
				transform.hasChanged = false;
				_mark = true;
			}
		}
	}
}
