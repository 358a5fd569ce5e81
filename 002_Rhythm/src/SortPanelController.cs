/*
 * A sort selector whose options are the child buttons under SortContainer. Setting labels as many
 * buttons as there are menu entries and stores a callback. With more entries than windowOpenNum,
 * OnClickMainButton opens a popup list. Otherwise it steps to the next entry and calls the
 * callback. Picking from the popup calls the callback, and the popup closes if the callback
 * returns true or none is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class SortPanelController : MonoBehaviour
{
	#region Members
	/// <summary>
	/// Returning true lets the popup close after a pick.
	/// </summary>
	public delegate bool SortCallBack(int inSelectIndex);

	private Transform m_window;
	private TweenScale m_windowScale;

	/// <summary>
	/// The entry count from the last Setting, 0 until Setting has run.
	/// </summary>
	private int m_enableButtonNum = 0;
	private int m_selectIndex = 0;
	/// <summary>
	/// Above this count the popup is used instead of stepping through entries.
	/// </summary>
	private int m_windowOpenNum = 6;

	private GameObject m_mainButton;
	private GameObject m_subButton;

	private UILabel m_mainLabel;
	private UILabel m_subLabel;

	private List<UIButtonCustom> m_buttonList = new List<UIButtonCustom>();
	private SortCallBack m_sortCallBack;

	public int selectIndex
	{
		get { return m_selectIndex; }
		set 
		{
			// The value must index m_buttonList. The setter copies that button's label into both
			// header labels.
			m_selectIndex = value;

			string str = m_buttonList[m_selectIndex].transform.SafeFind("ButtonImage/ButtonLabel").GetComponent<UILabel>().text;
			m_subLabel.text = str;
			m_mainLabel.text = str;
		}
	}

	public int windowOpenNum
	{
		get { return m_windowOpenNum; }
		set { m_windowOpenNum = value; }
	}


	#endregion

	public bool collisionEnable
	{
		set
		{
			m_mainButton.collider.enabled = value;
			m_subButton.collider.enabled = value;
		}
	}

	#region Unity lifecycle

	void Awake()
	{
		m_window = transform.SafeFind("CmnWindowPanel");
		m_windowScale = m_window.SafeFind("BaseSprite").GetSafeComponent<TweenScale>();

		//子を
		var container = transform.SafeFind("CmnWindowPanel/BaseSprite/SortContainer");

		for (int i = 0; i < container.childCount; ++i)
		{
			m_buttonList.Add(container.GetChild(i).GetSafeComponent<UIButtonCustom>());
		}

		// The popup starts hidden and opens from OnClickMainButton.
		transform.FindChild("CmnWindowPanel").gameObject.SetActive(false);

		m_mainButton = transform.SafeFind("ButtonContainer/MainButton").gameObject;
		m_subButton = transform.SafeFind("ButtonContainer/SubButton").gameObject;

		m_mainLabel = m_mainButton.transform.SafeFind("ButtonImage/ButtonLabel").GetSafeComponent<UILabel>();
		m_subLabel = m_subButton.transform.SafeFind("ButtonImage/ButtonLabel").GetSafeComponent<UILabel>();

		m_mainButton.SetActive(false);
		m_subButton.SetActive(false);
	}

	#endregion

	#region Event

	public void OnClickMainButton()
	{
		if (m_enableButtonNum > windowOpenNum)
		{
			m_window.gameObject.SetActive(true);
			m_window.SafeFind("DialogGuardMask").gameObject.SetActive(true);
			m_windowScale.PlayForward();
		}
		else if (m_enableButtonNum > 0)
		{
			// Wraps around. For example, with 3 entries, index 2 goes to (2+1)%3 = 0.
			selectIndex = (selectIndex + 1) % m_enableButtonNum;

			if (m_sortCallBack != null)
			{
				m_sortCallBack(selectIndex);
			}
		}
	}

	public void OnClickExitButton()
	{
		m_windowScale.PlayReverse();
	}

	public void OnClickSortButton()
	{
		// UIButtonCustom.current must be one of the sort buttons, or IndexOf returns -1 and the
		// setter's lookup fails.
		selectIndex = m_buttonList.IndexOf(UIButtonCustom.current);

		if (m_sortCallBack == null || m_sortCallBack(selectIndex) == true)
		{
			m_windowScale.PlayReverse();
		}
	}

	public void OnFinishedWindowScale()
	{
		// An x scale of 0 means the reverse play has closed the window, so the guard mask comes
		// off. After the forward play it stays on.
		if(m_windowScale.value.x == 0f)
		{
			m_window.SafeFind("DialogGuardMask").gameObject.SetActive(false);
		}
	}

	public void Setting(List<string> menuList, SortCallBack func, int si = 0)
	{
		//callback にすべて置き換え
		m_sortCallBack = func;

		// Entries beyond the number of buttons get no button but are still counted here.
		m_enableButtonNum = menuList.Count;

		for (int i = 0; i < m_buttonList.Count; ++i)
		{
			if (i < menuList.Count)
			{
				//表示
				m_buttonList[i].gameObject.SetActive(true);
				m_buttonList[i].transform.SafeFind("ButtonImage/ButtonLabel").GetComponent<UILabel>().text = menuList[i];
			}
			else
			{
				m_buttonList[i].gameObject.SetActive(false);
			}
		}

		// si must be less than the number of buttons.
		selectIndex = si;

		// Only one header button is shown at a time: main for popup mode, sub for stepping.
		if (m_enableButtonNum > windowOpenNum)
		{
			m_mainButton.SetActive(true);
			m_subButton.SetActive(false);
		}
		else
		{
			m_mainButton.SetActive(false);
			m_subButton.SetActive(true);
		}
	}

	#endregion
}
