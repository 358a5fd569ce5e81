using System;
using UnityEngine;

/// <summary>
/// Star pickup effect. The star jumps from the tap point, flies to tgtPoint and shrinks away; then it
/// is hidden and put back where it hung, ready to grow again.
/// </summary>
public class FruitGetAction : MonoBehaviour
{
	/// <summary>
	/// World position the star flies to.
	/// </summary>
	public Vector3 tgtPoint;

	private Vector3 m_ResetPos;

	private Vector3 m_OrgPos;

	private Vector3 m_MoveVec;

	private float m_MoveDist;

	private float m_Count;

	private string m_Mode = "NONE";

	public bool IsWorking()
	{
		return this.m_Mode != "NONE";
	}

	public void Begin(Vector2 tap_)
	{
		this.m_ResetPos = base.transform.localPosition;
		base.transform.position = new Vector3(tap_.x, tap_.y, base.transform.position.z);
		base.transform.localScale = Vector3.one;
		this.m_Count = 0f;
		this.m_Mode = "JUMP";
		base.enabled = true;
	}

	private void UpdateCount()
	{
		// 60 fps frame units, so the thresholds below mean the same time at any frame rate.
		this.m_Count += Singleton<YmCmnLib>.GetInstance().GetCountValue();
	}

	private void Update()
	{
		switch (this.m_Mode)
		{
		case "JUMP":
		{
			this.UpdateCount();
			// A small hop over 15 counts (0.25 s) before the flight.
			base.transform.localScale = Vector3.one * (1f + 0.3f * Mathf.Sin(Mathf.PI * Mathf.Min(this.m_Count / 15f, 1f)));
			if (this.m_Count >= 15f)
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
			this.UpdateCount();
			// Eases in on the target over 20 counts, shrinking on the way.
			float rate = Mathf.Min(this.m_Count / 20f, 1f);
			base.transform.position = this.m_OrgPos + this.m_MoveVec * (this.m_MoveDist * Mathf.Sin(rate * Mathf.PI * 0.5f));
			base.transform.localScale = Vector3.one * (1f - 0.8f * rate);
			if (this.m_Count >= 20f)
			{
				this.Term();
			}
			break;
		}
		}
	}

	private void Term()
	{
		this.ReturnToPlace();
		base.gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		// Hidden in mid-flight (the visitor left the screen): the star still goes back to its place.
		if (this.IsWorking())
		{
			this.ReturnToPlace();
		}
	}

	private void ReturnToPlace()
	{
		this.m_Mode = "NONE";
		base.transform.localPosition = this.m_ResetPos;
		base.transform.localScale = Vector3.one;
	}
}
