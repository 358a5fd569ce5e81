/*
 * Shows one tip beside a randomly chosen character, moving through steps frame by frame. It waits
 * for the help data, picks a tip from list m_useArrayIndex (at random, or m_DebugIndex in debug
 * mode), fades in, waits for a tap, fades out, and then reports finished. OnEnable resets the step
 * and requests the data load, so each activation shows a new tip.
 */
using UnityEngine;
using System.Collections;

public class TipsController : MonoBehaviour
{

	#region Member
	
	private SDCharaCtrl m_charaBase;
	private UILabel m_msgLabel;
	private TweenAlpha m_tweenAlphaFade;

	public bool m_IsDebugMode = false;
	public int m_DebugIndex = 0;

	public int m_useArrayIndex;

	private int m_step;

	#endregion

	#region Mono

	protected void Awake()
	{
	
		m_msgLabel = transform.SafeFind("SpriteMsgBase/Label").GetSafeComponent<UILabel>();
		m_charaBase = transform.SafeFind("CharaBase").GetSafeComponent<SDCharaCtrl>();
		// The integer Random.Range excludes its maximum, so models 1 to 6 are picked.
		m_charaBase.ChangeIdolModel(Random.Range( 1, 7 ), false );
		m_tweenAlphaFade = transform.SafeFind("PanelFade").GetSafeComponent<TweenAlpha>();
	}

	protected void OnEnable()
	{
		Singleton<HelpJsonData>.GetInstance().LoadJsonData(this);
		m_step = 0;

	}

	public bool IsFinish()
	{
		return m_step == 5;
	}
	protected void Update()
	{
		switch (m_step)
		{
			case 0:
				if (Singleton<HelpJsonData>.GetInstance().IsLoadCompleted)
				{
					Hashtable hash = null;
					if (m_IsDebugMode == true)
					{
						hash = Singleton<HelpJsonData>.GetInstance().m_tipsHashList[m_useArrayIndex][m_DebugIndex];
					}
					else
					{
						// The selected list must not be empty. Random.Range(0, Count) picks an
						// index from 0 to Count-1.
						hash = Singleton<HelpJsonData>.GetInstance().m_tipsHashList[m_useArrayIndex][Random.Range(0, Singleton<HelpJsonData>.GetInstance().m_tipsHashList[m_useArrayIndex].Count)];
					}
					m_msgLabel.text = hash["msg"].ToString();
					

					m_step = 1;
				}
				break;
			case 1:
				
				m_tweenAlphaFade.PlayForward();
				m_step = 2;
				break;
			case 2:
				// The tween disables itself when it ends, and that is used here as the done
				// signal.
				if (m_tweenAlphaFade.enabled == false)
				{
					m_step = 3;
				}
				break;
			case 3:
				// Any press of the primary button or a tap starts the fade out.
				if (Input.GetMouseButtonDown(0))
				{
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
					m_tweenAlphaFade.PlayReverse();
					m_step = 4;
				}
				break;
			case 4:
				if (m_tweenAlphaFade.enabled == false)
				{
					m_step = 5;
				}
				break;
			case 5:
				break;
		}
	}

	#endregion
}
