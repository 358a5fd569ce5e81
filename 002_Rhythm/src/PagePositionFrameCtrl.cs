using UnityEngine;

public class PagePositionFrameCtrl : MonoBehaviour
{
	public float size = 42f;
	public int pageNum;
	private int m_pageNum;
	private UISprite[] m_sprList;
	private int m_activePage = 0;
	private Vector3 m_basePos;
	
	void Awake()
	{
		// Runs only for a page count set in the Inspector; a count of zero or less waits for a
		// direct Setting call.
		if(pageNum > 0) Setting(pageNum);
	}

	//	ページ数に合わせて表示点を配置
	public void Setting(int pageNum_)
	{
		Debug.Log("in");
		if(m_sprList == null){
			// Child sprites are cached on the first call only, so children added later are
			// ignored.
			m_basePos = transform.localPosition;
			m_sprList = new UISprite[transform.childCount];
			int i = 0;
			foreach(Transform t in transform){
				m_sprList[i] = t.GetComponent<UISprite>();
				i++;
			}
		}
	
		m_pageNum = pageNum_;
		for(int i = 0; i < m_sprList.Length; ++i)
		{
			if(i < m_pageNum){
				m_sprList[i].gameObject.SetActive(true);
			}else{
				m_sprList[i].gameObject.SetActive(false);
			}
		}
		
		Vector3 pos = m_basePos;
		// Shifts the frame left by half the row width so the dots sit centred. Because of integer
		// division, 3 pages at size 42 shift by 42 and 4 pages shift by 105. Each call shifts
		// relative to the position held before the first call, so the shift does not add up.
		if(m_pageNum % 2 != 0){
			transform.localPosition = new Vector3(pos.x - (m_pageNum / 2 * size), pos.y, pos.z);
		}else{
			transform.localPosition = new Vector3(pos.x - (m_pageNum / 2 * size + size/2f), pos.y, pos.z);
		}
		
		for(int i = 0; i < m_sprList.Length; ++i)
		{
			m_sprList[i].transform.localPosition = new Vector3(i * size, 0f, 0f);
		}
		
		m_activePage = 0;
	}
	
	public UISprite[] GetSpriteList()
	{
		return m_sprList;
	}
	
	public void SetActivePoint(int idx_)
	{
		if(idx_ == m_activePage) return;
		
		// Indices at or beyond the page count are ignored; negative indices are not checked.
		if(idx_ >= m_pageNum) return;
		
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(m_sprList[m_activePage], "cmn_list_passive_black");	//変更元
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(m_sprList[idx_], "cmn_list_active_black");				//変更先

		m_activePage=idx_;
	}
}
