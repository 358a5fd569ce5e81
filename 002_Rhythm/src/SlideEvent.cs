/*
 * Runs the onSlide delegates once per press, as soon as a drag's total horizontal movement goes
 * past 80 units.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Slide event.
/// </summary>
public class SlideEvent : MonoBehaviour
{
	public List<EventDelegate> onSlide = new List<EventDelegate>();
	private bool m_dragFlag;
	
	///<summary>
	///プレス
	///</summary>
	private void OnPress (bool isPressed)
	{
		// Pressing or releasing clears the flag, which allows the next drag to fire again.
		m_dragFlag = false;
	}
	
	///<summary>
	///ドラッグ
	///</summary>
	private void OnDrag ()
	{
		
		if(m_dragFlag == false){
		    
			//スライド用なのでXだけご注意を
			float SLIDE_LINE = 80;
			
			// The absolute value is used, so sliding left or right triggers it the same way.
			float changeder = Mathf.Abs (UICamera.currentTouch.totalDelta.x);
			if(changeder > SLIDE_LINE)
			{
				EventDelegate.Execute(onSlide);
				
				m_dragFlag = true;
			}
		}
	}
}
