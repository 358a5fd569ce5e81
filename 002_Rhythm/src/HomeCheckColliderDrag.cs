/// <summary>
/// Latches a drag once a single drag event moves more than 32 units (squared length over 1024).
/// Further drags are ignored until OnDragOut clears the latch, and a disabled component ignores
/// drags.
/// </summary>
public class HomeCheckColliderDrag : SystemCtrlBase 
{
	//Code:HomeCheckColliderDrag.cs
	#region MemberVariable
	bool			m_isDrag		= false;
	HomeBaseMain	m_sceneMain		= null;
	#endregion
	#region SystemMethod
	
	void Awake()
	{
		m_sceneMain = this.SceneMainComponent<HomeBaseMain>();
	}
	
	#endregion
	#region Public
	public void OnDrag( UnityEngine.Vector2 delta_ )
	{
		if (!enabled || m_isDrag)
		{
			return;
		}

		if (UnityEngine.Mathf.Abs(delta_.sqrMagnitude) <= 1024.0f)
		{
			return;
		}

		// Y is negated before the direction lookup, so a delta of (0, 40) is passed as (0, -40).
		delta_.y *= -1;
		YmCmnLib.DRAG_DIRECTION direction = Singleton< YmCmnLib >.GetInstance().GetVectorDirection(delta_);

		m_isDrag = true;
	}
	
	public void OnDragOut( UnityEngine.GameObject draggedObject_ )
	{
		m_isDrag = false;
	}
	#endregion
}
