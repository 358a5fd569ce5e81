/*
 * One-shot countdown. StartCheck stores seconds and a callback and enables the component; Update
 * subtracts frame time and, once the time reaches zero, runs the callback once and disables
 * itself. CancelCheck clears both without calling the callback.
 */
using UnityEngine;

public class TimeOutChecker : MonoBehaviour {
	private float mTime;
	private EventDelegate.Callback mCallback;

	void Start()
	{
		// Stays enabled only if a check was already started before Start ran.
		if (mTime <= 0 && mCallback == null) enabled = false;
	}

	public void StartCheck(float sec_, EventDelegate.Callback cb_)
	{
		mTime = sec_;
		mCallback = cb_;

		enabled = true;
	}

	public void CancelCheck()
	{
		mTime = 0;
		mCallback = null;

		enabled = false;
	}

	public bool IsCheck()
	{
		return (mTime > 0) ? true : false;
	}

	void Update()
	{
		mTime -= Time.deltaTime;
		if (mTime > 0) return;
		mTime = 0;
		if (mCallback != null) {
			mCallback();
			mCallback = null;
		}
		enabled = false;
	}
}
