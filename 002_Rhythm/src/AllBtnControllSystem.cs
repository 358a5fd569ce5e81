/*
 * Holds one global flag that tells buttons to ignore clicks, and a timer that clears the flag
 * after a delay. Init creates one persistent object, and Awake destroys any later copy.
 * AllBtnClickCancel sets the flag and AllBtnClickActive clears it at once. DelayAllBtnClickActive
 * arms a countdown that Update runs down each frame before clearing the flag. The countdown only
 * advances while an instance exists.
 */
using System;
using UnityEngine;

public class AllBtnControllSystem : MonoBehaviour
{
	private const float DELAY_TIME = 0.3f;

	private static float m_delayTime;

	private static AllBtnControllSystem ENTITY;

	private static bool isAllButtonClickCancel = false;

	public static bool IsAllButtonClickCancel
	{
		get
		{
			return AllBtnControllSystem.isAllButtonClickCancel;
		}
	}

	public static void Init()
	{
		new GameObject("AllBtnControllSystem").AddComponent<AllBtnControllSystem>();
		AllBtnControllSystem.m_delayTime = 0f;
	}

	private void Awake()
	{
		if (AllBtnControllSystem.ENTITY == null)
		{
			AllBtnControllSystem.ENTITY = this;
			Dorbetor.Scene.DontDestroyOnLoad(base.gameObject);
			return;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public static void AllBtnClickCancel()
	{
		AllBtnControllSystem.isAllButtonClickCancel = true;
		Debug.Log("isAllButtonClickCancel = " + AllBtnControllSystem.isAllButtonClickCancel);
	}

	public static void DelayAllBtnClickActive(float delay_ = 0.3f)
	{
		// A countdown that is still running is neither restarted nor extended, so a second call
		// during the wait is ignored.
		if (AllBtnControllSystem.m_delayTime > 0f)
		{
			return;
		}
		AllBtnControllSystem.m_delayTime = delay_;
	}

	public static void AllBtnClickActive()
	{
		AllBtnControllSystem.isAllButtonClickCancel = false;
		Debug.Log("isAllButtonClickCancel = " + AllBtnControllSystem.isAllButtonClickCancel);
	}

	private void Update()
	{
		if (AllBtnControllSystem.m_delayTime <= 0f)
		{
			return;
		}
		AllBtnControllSystem.m_delayTime -= Time.deltaTime;
		if (AllBtnControllSystem.m_delayTime > 0f)
		{
			return;
		}
		AllBtnControllSystem.isAllButtonClickCancel = false;
		Debug.Log("isAllButtonClickCancel = " + AllBtnControllSystem.isAllButtonClickCancel);
		// Zeroing the timer stops the deduction on later frames. It also lets the next
		// DelayAllBtnClickActive call arm a new countdown.
		AllBtnControllSystem.m_delayTime = 0f;
	}
}
