/*
 * Plays a collected-coin animation as a small state machine run from Update: the coin spins and
 * drifts upward, flies toward tgtPoint along a sine-eased path, then turns on its TweenScale and
 * idles. OnScaleFinished puts back the start position, scale and state, then deactivates the
 * object so it can play again.
 */
using System;
using UnityEngine;

public class CoinGetAction : MonoBehaviour
{
	private const float FPS = 60f;

	public float rotateSpd;

	public Vector3 tgtPoint;

	public GameObject termEfct;

	private Vector3 m_Scale;

	private Vector3 m_ResetPos;

	private Vector3 m_OrgPos;

	private float m_MoveDist;

	private Vector3 m_MoveVec;

	private float m_Rad;

	private float m_Count;

	private string m_Mode;

	private void Start()
	{
		this.m_ResetPos = base.transform.position;
		this.m_Scale = Vector3.one;
		this.m_Rad = 0f;
		this.m_Count = 0f;
		this.m_Mode = "SPIN_UP";
	}

	/// <summary>
	/// Counts in 60 fps frame units whatever the real frame rate: at 30 fps each call adds 2 ×
	/// add_.
	/// </summary>
	private void UpdateCount(float add_)
	{
		this.m_Count += add_ * Time.deltaTime * 60f;
	}

	private void UpdateSpin()
	{
		this.m_Scale.x = Mathf.Cos(this.m_Rad);
		base.transform.localScale = this.m_Scale;
		this.m_Rad = (this.m_Rad + this.rotateSpd) % 360f;
	}

	public void OnScaleFinished()
	{
		base.transform.position = this.m_ResetPos;
		base.transform.localScale = Vector3.one;
		this.m_Scale = Vector3.one;
		this.m_Rad = 0f;
		this.m_Count = 0f;
		this.m_Mode = "SPIN_UP";
		base.gameObject.SetActive(false);
		base.enabled = false;
	}

	private void Update()
	{
		switch (this.m_Mode)
		{
		case "SPIN_UP":
		{
			this.UpdateCount(1f);
			this.UpdateSpin();
			Vector3 b = Vector3.up * 0.001f;
			base.transform.position += b;
			if (this.m_Count >= 45f)
			{
				this.m_Count = 0f;
				this.m_OrgPos = base.transform.position;
				this.m_MoveVec = this.tgtPoint - this.m_OrgPos;
				this.m_MoveDist = this.m_MoveVec.magnitude;
				this.m_MoveVec.Normalize();
				this.m_Mode = "MOVE_TGT";
			}
			break;
		}
		case "MOVE_TGT":
		{
			this.UpdateCount(1f);
			this.UpdateSpin();
			// The offset eases out over the 20-count leg: at count 20, sin(0.08 × 20) = sin(1.6) ≈
			// 0.9996, so the coin stops just short of tgtPoint.
			float num = this.m_MoveDist * Mathf.Sin(0.08f * this.m_Count);
			base.transform.position = this.m_OrgPos + this.m_MoveVec * num;
			if (this.m_Count > 20f)
			{
				this.m_Count = 0f;
				base.transform.localScale = Vector3.one;
				base.GetComponent<TweenScale>().enabled = true;
				this.m_Mode = "TERM";
			}
			break;
		}
		case "TERM":
			break;
		}
	}
}
