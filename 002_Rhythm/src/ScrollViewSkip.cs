using UnityEngine;

/// <summary>
/// The paging arrows of a scroll view. They show unless ForceArrowDispOff is set, as when there
/// is only one page.
/// </summary>
public class ScrollViewSkip : MonoBehaviour
{
	public GameObject[] arrowList;

	private bool m_forceArrowDispOff = false;

	public bool ForceArrowDispOff
	{
		get { return m_forceArrowDispOff; }
		set
		{
			m_forceArrowDispOff = value;
			if ( arrowList == null )
			{
				return;
			}
			foreach ( GameObject _arrow in arrowList )
			{
				if ( _arrow != null )
				{
					_arrow.SetActive( !m_forceArrowDispOff );
				}
			}
		}
	}
}
