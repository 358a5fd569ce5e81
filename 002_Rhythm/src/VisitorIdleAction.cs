using UnityEngine;

/// <summary>
/// Irregular idle animation of a visitor: one of the idle actions, then back to idle.
/// </summary>
public class VisitorIdleAction : MonoBehaviour
{
	private VisitorMain m_visitorMain;

	public void Action()
	{
		if (this.m_visitorMain == null)
		{
			this.m_visitorMain = base.transform.GetSafeComponent<VisitorMain>();
		}
		// A visitor in the middle of the harvest action keeps its animation.
		VisitorAction visitorAction = this.m_visitorMain.GetComponentVisitorAction();
		if (visitorAction != null && visitorAction.enabled)
		{
			return;
		}
		// TURN, SMILE or GET; Range with ints excludes IDOL_ACTION_MAX.
		VisitorMain.VISITOR_ANIM anim = (VisitorMain.VISITOR_ANIM)UnityEngine.Random.Range((int)VisitorMain.VISITOR_ANIM.TURN, (int)VisitorMain.VISITOR_ANIM.IDOL_ACTION_MAX);
		this.m_visitorMain.PlayAnimation(anim, new EventDelegate.Callback(this.OnFinishedAnimation));
	}

	private void OnFinishedAnimation()
	{
		this.m_visitorMain.PlayAnimation(VisitorMain.VISITOR_ANIM.IDLE, null);
	}
}
