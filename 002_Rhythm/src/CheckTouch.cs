/*
 * On the first frame a tap is detected, disables itself and then runs every delegate in the list
 * that GetDelegate returns. The script must be enabled again to detect another tap.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckTouch : MonoBehaviour
{
	private List<EventDelegate> onTouchDelegate = new List<EventDelegate>();

	public List<EventDelegate> GetDelegate()
	{
		return this.onTouchDelegate;
	}

	private void Update()
	{
		if (Singleton<YmCmnLib>.GetInstance().IsTapTrigger())
		{
			base.enabled = false;
			if (this.onTouchDelegate != null)
			{
				for (int i = 0; i < this.onTouchDelegate.Count; i++)
				{
					this.onTouchDelegate[i].Execute();
				}
			}
		}
	}
}
