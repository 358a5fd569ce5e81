/*
 * Fades its object in on Show and out on Hide, deactivating the object only after the fade-out
 * finishes.
 */
using UnityEngine;

public class HumanMain : MonoBehaviour
{
	private UIWidget m_widget;
	private TweenAlpha m_tweenAlpha;

	private void Awake()
	{
		m_tweenAlpha = base.GetComponent<TweenAlpha>();
	}

	public void Show()
	{
		if (gameObject.activeSelf) { return; }
		gameObject.SetActive(true);
		m_tweenAlpha.PlayReverse();
	}

	public void Hide()
	{
		if (!gameObject.activeSelf) { return; }
		// The callback is added on each Hide and removes itself when it runs, so it fires once per
		// fade-out.
		EventDelegate.Add(m_tweenAlpha.onFinished, OnAlphaFinish);
		m_tweenAlpha.PlayForward();
	}

	public void OnAlphaFinish()
	{
		EventDelegate.Remove(m_tweenAlpha.onFinished, OnAlphaFinish);
		gameObject.SetActive(false);
	}
}
