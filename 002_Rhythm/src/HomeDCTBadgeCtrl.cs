/*
 * Shows the "Badge" child on Start when CastTreeMenuBaseMain.CheckBadgeDCTCollection returns true.
 * Otherwise the badge keeps its current active state.
 */
using UnityEngine;

public class HomeDCTBadgeCtrl : MonoBehaviour
{
	Transform m_badge = null;
	
	void Awake()
	{
		m_badge = transform.SafeFind( "Badge" );
	}
	
	void Start()
	{
		bool flag = CastTreeMenuBaseMain.CheckBadgeDCTCollection();
		if( flag == false )
		{
			return;
		}
		
		m_badge.gameObject.SetActive( true );
	}
}
