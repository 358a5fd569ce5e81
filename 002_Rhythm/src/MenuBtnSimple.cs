using UnityEngine;

/// <summary>
/// Button with a settable title and an effect object that is hidden until the button is decided.
/// </summary>
public class MenuBtnSimple : MenuBase {
	// Members
	private UILabel		m_title;
	private GameObject	m_goEff;
	private TweenAlpha	m_endAnim;

	// Callbacks

	void OnEnable()
	{
	}

	// Use this for initialization
	void Awake()
	{
		// Needs children named Title and BtnEff, or Awake fails.
		m_title = transform.Find("Title").GetSafeComponent<UILabel>();
		m_goEff = transform.Find("BtnEff").gameObject;
		m_goEff.SetActive(false);
	}

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void SetDecide()
	{
		m_goEff.SetActive(true);
	}

	public void SetTitle(string _name)
	{
		m_title.text = _name;
	}
}
