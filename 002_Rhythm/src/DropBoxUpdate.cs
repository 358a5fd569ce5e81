/*
 * Animates a present box through a state machine driven by the string m_mode. Setting detaches the
 * box and sets a random delay, and Update steps it from Delay to DropStart and then Drop while the
 * position tween plays. The public OnFinished methods move it to BoundOn and then Bound. Update
 * then moves it along a gravity arc and spins it in SpinWait, and finally opens the box and starts
 * a fade. OnFinishedFade puts the box back under its original parent and deactivates it.
 */
using UnityEngine;
using DorviTra = YmCmnLib;

public class DropBoxUpdate : MonoBehaviour
{
	UISprite m_spr;
	Transform m_parent;
	TweenPosition m_tp;
	TweenScale m_ts;
	string m_mode;
	Vector3 m_move;
	float m_rot;
	GameObject m_effect;
	float m_count;
	float m_delay;


	public void Setting()
	{
		if (m_spr == null)
		{
			m_spr = transform.GetSafeComponent<UISprite>();
		}
		// The bottom pivot keeps the box resting on its base for the drop and the squash;
		// OnFinishedBoundOn changes it to center for the spin.
		m_spr.pivot = UIWidget.Pivot.Bottom;

		m_parent = transform.parent;
		// m_parent is kept so that ResetSetting can re-attach the box later.
		transform.parent = transform.parent.parent.parent.parent;//Attachを抜けて、電撃演出レイヤーの直下へ
		transform.localScale = Vector3.one;

		if (m_tp == null)
		{
			m_tp = transform.GetSafeComponent<TweenPosition>();
		}
		m_tp.from = transform.localPosition;
		// The bounce velocity is the tween direction scaled to length 8 with y flipped. For a
		// tween from (0,0) to (100,-200) this gives (3.58, 7.16), so the box flies upward after
		// landing.
		m_move = (m_tp.to - m_tp.from).normalized * 8.0f;
		m_move.y *= -1.0f;
		transform.eulerAngles = new Vector3(0.0f, 0.0f, 350.0f);
		m_rot = -16.0f;
		// A box dropping toward the left tilts and spins the other way.
		if (m_tp.to.x < m_tp.from.x)
		{
			m_rot *= -1.0f;
			transform.eulerAngles = new Vector3(0.0f, 0.0f, 10.0f);
		}

		m_count = 0.0f;
		// A random delay of 0 to 30 count units spreads out the start of several boxes.
		m_delay = Random.Range(0.0f, 30.0f);
		m_mode = "Delay";
	}

	void ResetSetting()
	{
		// Restores the tween, parent, scale, alpha and closed sprite, so that Setting can run
		// again on the next drop.
		m_tp.ResetToBeginning();
		transform.parent = m_parent;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		transform.GetSafeComponent<UISprite>().alpha = 1.0f;
		m_delay = 0.0f;
		m_count = 0.0f;
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_spr, "theatre_presentbox");
	}

	public void OnFinishedDrop()
	{
		if (m_ts == null)
		{
			m_ts = transform.GetSafeComponent<TweenScale>();
		}

		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.EFC_PRESENT_TOUCHDOWN);

		// The scale tween restarts from the beginning each time, giving a landing squash before
		// OnFinishedBoundOn starts the bounce.
		m_ts.ResetToBeginning();
		m_ts.PlayForward();

		m_mode = "BoundOn";
	}

	public void OnFinishedBoundOn()
	{
		transform.localScale = Vector3.one;
		m_spr.pivot = UIWidget.Pivot.Center;
		m_mode = "Bound";
	}

	public void OnFinishedFade()
	{
		ResetSetting();

		gameObject.SetActive(false);
		// ExtraAction's DROP_PRESENT waits for this deactivation to finish its own action.
		enabled = false;
	}

	void Update()
	{
		float countValue = Singleton<DorviTra>.GetInstance().GetCountValue();
		switch (m_mode)
		{
			case "Delay":
				m_delay -= countValue;
				if (m_delay <= 0.0f)
				{
					m_delay = 0.0f;
					m_mode = "DropStart";
				}
				break;
			case "DropStart":
				m_tp.PlayForward();
				m_mode = "Drop";
				break;
			case "Drop":
				m_count += countValue;
				// A shadow copy is spawned only while the running count is in the first half of
				// each 2-unit cycle; with a count value of 1 per frame that is every other frame.
				if (m_count % 2.0f < 1.0f)
				{
					GameObject obj = (GameObject)Instantiate((GameObject)Resources.Load("DORVELIO/Theater/DropBoxShadow"));
					obj.transform.parent = transform.parent;
					obj.transform.localScale = Vector3.one;
					obj.transform.localPosition = transform.localPosition;
					obj.transform.eulerAngles = transform.eulerAngles;
				}
				break;
			case "BoundOn":
				m_count += countValue;
				// A remainder modulo 1 is always below 1, so a shadow is spawned on every BoundOn
				// frame.
				if (m_count % 1.0f < 1.0f)
				{
					GameObject obj = (GameObject)Instantiate((GameObject)Resources.Load("DORVELIO/Theater/DropBoxShadow"));
					obj.transform.parent = transform.parent;
					obj.transform.localScale = transform.localScale;
					obj.transform.localPosition = transform.localPosition;
					obj.transform.eulerAngles = transform.eulerAngles;
				}
				break;
			case "Bound":
				Vector3 move = m_move * countValue;
				transform.localPosition = transform.localPosition + move;
				// Gravity lowers the vertical speed by 0.2 per count unit; with a starting y of
				// 7.16 the arc ends after about 56 units, once y drops below -4.
				m_move.y -= 0.2f * countValue;
				transform.eulerAngles = transform.eulerAngles + new Vector3(0.0f, 0.0f, m_rot * countValue);
				if (m_move.y < -4.0f)
				{
					m_count = 0.0f;
					m_mode = "SpinWait";
				}
				break;
			case "SpinWait":
				transform.eulerAngles = transform.eulerAngles + new Vector3(0.0f, 0.0f, m_rot * countValue);
				m_count += countValue;
				// m_count was reset to zero on entering SpinWait, so once a non-negative count is
				// added, the box opens on the first frame.
				if (m_count >= 0.0f)
				{
					Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_spr, "theatre_presentbox2");
					MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.EFC_PRESENT_OPEN);

					transform.eulerAngles = Vector3.zero;
					TweenAlpha ta = transform.GetSafeComponent<TweenAlpha>();
					ta.ResetToBeginning();
					ta.PlayForward();

					m_effect = (GameObject)Instantiate((GameObject)Resources.Load("DORVELIO/Theater/eff_boxopen"));
					m_effect.transform.parent = transform.parent;
					m_effect.transform.localScale = new Vector3(320.0f, 320.0f, 320.0f);
					m_effect.transform.localPosition = transform.localPosition;
					m_effect.SetActive(true);

					m_mode = "Stop";
				}
				break;
			case "Stop":
				break;
		}
	}
}
