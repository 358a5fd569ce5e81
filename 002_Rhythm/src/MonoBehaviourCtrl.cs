/*
 * Holds one static pause flag shared by every subclass, set by PauseAll, cleared by ResumeAll,
 * read by IsPause.
 */
using UnityEngine;

public class MonoBehaviourCtrl : MonoBehaviour
{
	private static bool isPause = false;
	public static void PauseAll()
	{
		isPause = true;
	}
	
	public static void ResumeAll()
	{
		isPause = false;
	}
	
	protected static bool IsPause()
	{
		return isPause;
	}
}
