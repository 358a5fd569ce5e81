/*
 * Animates a result panel in which a tension value and a heart value count up from before to after
 * amounts. SetTension and SetHeart store both amounts and draw the starting state. StartAnim lets
 * Update begin after a 0.5 s wait. Tension is shown as a count of whole usedTension units plus a
 * gauge of the remainder. The heart animation starts only once tension has run 1.5 s.
 */
using UnityEngine;

public class StoryResultFrame : MonoBehaviour
{
	public GageUVAction TensionGauge;
	public UILabel TensionCountNum;
	public GameObject TensionMax;
	public GameObject TensionEffect;
	public GameObject TensionGaugeEffect;
	public UITweener[] TensionTweeners;
	private float TensionAnimTime = 0;
	private int tension_before;
	private int tension_after;
	private int maxTension = 500;
	private int usedTension = 100;
	private int tension_count;

	public HeartGageCtrl HeartCtrl;
	public GameObject HeartEffect;
	public UITweener[] HeartTweeners;
	private float HeartAnimTime = 0;
	private int heart_before;
	private int heart_after;
	private int heart_lv;

	private bool m_bStartAnim = false;
	private float StartWaitTimer = 0.0f;

	public void SetTension(int _before, int _after)
	{
		tension_before = _before;
		tension_after = _after;

		// Equal amounts start the timer at 1, so the Lerp is already complete and less time
		// remains before the 1.5 s end check.
		if (tension_before == tension_after){
			TensionAnimTime = 1;
		}else{
			TensionAnimTime = 0;
		}
		
		int nowTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int sysMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
		MasterData.UserDataSystem uds = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(nowTime, sysMstId);
		maxTension = uds.tension_limit;
		usedTension = uds.tension_used;

		// Example: with usedTension 100 and before 250, the count is 2 and the gauge is (250 %
		// 100) * 0.01 = 0.5.
		tension_count = _before / usedTension;
		TensionCountNum.text = tension_count.ToString();
		TensionGauge.Set((tension_before % usedTension) * (1 / (float)usedTension));

		if (tension_before < maxTension)
		{
			TensionMax.SetActive(false);
		}else{
			TensionMax.SetActive(true);
		}		
	}
	
	public void SetHeart(int _before, int _after)
	{
		heart_before = _before;
		heart_after = _after;

		if (heart_before == heart_after){
			HeartAnimTime = 1;
		}else{
			HeartAnimTime = 0;
		}
		
		HeartCtrl.Set( heart_before );
		heart_lv = HeartCtrl.Level;
	}

	public void StartAnim()
	{
		// OnEnable also resets this wait, but only StartAnim turns the animation on.
		StartWaitTimer = 0.5f;
		m_bStartAnim = true;	
	}

	void OnEnable ()
	{
		TensionEffect.SetActive( false );
		if (HeartEffect!=null){
			HeartEffect.SetActive( false );
		}

		TensionAnimTime = 0;
		HeartAnimTime = 0;
		StartWaitTimer = 0.5f;
	}
	
	void Update () {

		if (m_bStartAnim)
		{
			StartWaitTimer -= Time.deltaTime;
			if (StartWaitTimer < 0.0f)
			{
				
				TensionAnimTime += Time.deltaTime;
				
				// The factor is scaled by 1.25, so the value reaches the after amount at 0.8 s and
				// then holds until the 1.5 s end.
				float tension_recount = (Mathf.Lerp((float)tension_before, (float)tension_after, Mathf.Clamp01(TensionAnimTime * 1.25f)));
				int tension_recount_now = (int)tension_recount / usedTension;
				
				// Each time the whole-unit count changes, the effects and tweeners replay;
				// TensionMax is shown once the animated value reaches maxTension.
				if (tension_recount_now != tension_count) {
					TensionEffect.SetActive (true);
					TensionGaugeEffect.SetActive (true);
					foreach (UITweener Tweener in TensionTweeners) {
						Tweener.ResetToBeginning ();
						Tweener.PlayForward ();
					}
					tension_count = tension_recount_now;						
					if (tension_recount >= maxTension) {
						TensionMax.SetActive (true);
					}
					
				}
				
				TensionCountNum.text = tension_count.ToString();
				TensionGauge.Set (tension_recount % usedTension * (1 / (float)usedTension));
				
				if (HeartCtrl != null){
					
					// The heart timer advances only after tension passes 1.5 s, so the heart
					// counts up after tension and ends 1.5 s later.
					if (TensionAnimTime > 1.5f)
					{
						HeartAnimTime += Time.deltaTime;
					}
					
					int heart_recount = (int)(Mathf.Lerp ((float)heart_before, (float)heart_after, Mathf.Clamp01 (HeartAnimTime * 1.25f)));				
					HeartCtrl.Set (heart_recount);
					int heart_recount_lv = HeartCtrl.Level;
					// Level is read after Set, so a level crossing during the count-up replays the
					// heart effects.
					if (heart_lv != heart_recount_lv) {
						HeartEffect.SetActive (true);
						foreach (UITweener Tweener in HeartTweeners) {
							Tweener.ResetToBeginning ();
							Tweener.PlayForward ();
						}
						heart_lv = heart_recount_lv;
					}
					
					if (HeartAnimTime > 1.5f) {
						m_bStartAnim = false;
					}
					
				}else{
					// Without a heart control, the animation ends when the tension timer passes
					// 1.5 s.
					if (TensionAnimTime > 1.5f)
					{
						m_bStartAnim = false;
					}
				}
				
			}
		}
	}
}
