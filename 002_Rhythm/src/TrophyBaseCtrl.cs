/*
 * Holds eight trophy plates as four parallel lists, where index i in each list refers to
 * PlateBase_i. On each Awake it resets every plate's reward number to 1 and its labels to 0 now
 * and 1 as the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrophyBaseCtrl : MonoBehaviour {

	private List<TrophyRewardNumCtrl> m_rewardNumList;
	private List<UILabel> m_nowNumLabel; 
	private List<UILabel> m_clearNumLabel;
	private List<UITexture> m_iconList;
	
	void Awake()
	{
		// The null check keeps the lookups from running again if the lists already exist, while
		// the reset loop below runs regardless.
		if (m_rewardNumList == null) {
			m_rewardNumList = new List<TrophyRewardNumCtrl> ();
			m_nowNumLabel = new List<UILabel> ();
			m_clearNumLabel = new List<UILabel> ();
			m_iconList = new List<UITexture> ();

			for (int i = 0; i < 8; ++i) {
				Transform trans_ = transform.SafeFind ("MainBase/PlateBase_" + i);

				m_rewardNumList.Add (trans_.SafeFind ("InfoBase/NumBase").GetSafeComponent<TrophyRewardNumCtrl> ());
				m_iconList.Add (trans_.SafeFind ("InfoBase/StoneTex").GetSafeComponent<UITexture> ());
				m_nowNumLabel.Add (trans_.SafeFind ("TargetBase/NowLabel").GetSafeComponent<UILabel> ());
				m_clearNumLabel.Add (trans_.SafeFind ("TargetBase/TargetLabel").GetSafeComponent<UILabel> ());
			}
		}

        for (int i = 0; i < 8; ++i)
        {
            m_rewardNumList[i].Setting(1);
            m_nowNumLabel[i].text = "0";
            m_clearNumLabel[i].text = "1";
        }
	}
}
