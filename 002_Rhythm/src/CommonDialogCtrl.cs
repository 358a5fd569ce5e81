/*
 * Opens and closes a dialog by playing a scale tween forward and back. Open activates the object
 * and removes the close handler, so the end of the open tween does not close it. Close records the
 * parent name of the current tweener, adds the handler and reverses. OnCloseDialog then runs any
 * callback from Open, clears it and deactivates the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonDialogCtrl : MonoBehaviour
{
	private TweenScale m_tweenScale;

	private string m_clickBtnName;

	private EventDelegate m_closeCallback;

	public void Open(EventDelegate.Callback cb_ = null)
	{
		if (this.m_tweenScale == null)
		{
			this.m_tweenScale = base.transform.SafeFind("DialogPanel/InfoDialogBase").GetSafeComponent<TweenScale>();
		}
		// A null cb_ keeps any callback already stored by an earlier Open.
		if (cb_ != null)
		{
			this.m_closeCallback = new EventDelegate();
			this.m_closeCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
		}
		EventDelegate.Remove(this.m_tweenScale.onFinished, new EventDelegate.Callback(this.OnCloseDialog));
		base.gameObject.SetActive(true);
		this.m_tweenScale.PlayForward();
	}

	public void Close()
	{
		if (UITweener.current != null)
		{
			this.m_clickBtnName = UITweener.current.transform.parent.name;
		}
		EventDelegate.Add(this.m_tweenScale.onFinished, new EventDelegate.Callback(this.OnCloseDialog));
		this.m_tweenScale.PlayReverse();
	}

	public string GetClickBtnName()
	{
		return this.m_clickBtnName;
	}

	public void OnFinishedTween()
	{
	}

	protected void OnCloseDialog()
	{
		if (this.m_tweenScale == null)
		{
			return;
		}
		if (this.m_closeCallback != null)
		{
			this.m_closeCallback.Execute();
			this.m_closeCallback = null;
		}
		base.gameObject.SetActive(false);
	}
}
