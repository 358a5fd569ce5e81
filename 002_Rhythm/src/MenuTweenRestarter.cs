/*
 * Collects every UITweener under this object, inactive ones included, once, and restarts them all
 * from the beginning whenever the object is enabled or Play is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuTweenRestarter : Base
{
	private List<UITweener> m_twList;

	void Awake()
	{
		if (m_twList != null)
		{
			return;
		}

		m_twList = new List<UITweener>();
		UITweener[] tw = gameObject.GetComponentsInChildren<UITweener>(true);
		foreach(UITweener t in tw)
		{
			m_twList.Add(t);
		}
	}

	void OnEnable()
	{
		Play();
	}

	public void Play()
	{
		gameObject.SetActive(true);
		// Play may run before Awake, so the list is built on demand here.
		if (m_twList == null)
		{
			Awake();
		}
		
		for (int i = 0; i < m_twList.Count; i++)
		{
			m_twList[i].ResetToBeginning();	// すぐに始めるように、前へリセットしておく。
			m_twList[i].Play(true);
		}
	}
}
