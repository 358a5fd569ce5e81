/*
 * Draws a row of page marks, one clone of the MarkSprBase child per page, centred on x = 0 and
 * spaced by width. Setting rebuilds the row and highlights mark 0, and SetActiveMark moves the
 * highlight by swapping sprite names through YmCmnLib.
 */
using UnityEngine;

/// <summary>
/// いらないかも
/// </summary>
public class BannerPosMarkBaseMain : SystemCtrlBase
{
	public int width;

	//======================
	// private
	//======================
	private GameObject						m_markBase;
	private int								m_pageNum;
	private UISprite[]						m_sprList;
	/// <summary>
	/// -1 means no mark is highlighted yet.
	/// </summary>
	private int								m_nowActive = -1;

	void Awake()
	{
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setting(int pageNum_)
	{
		if(m_markBase == null)
		{
			m_markBase = base.transform.SafeFind("MarkSprBase").gameObject;
		}

		m_pageNum = pageNum_;
		if(m_sprList != null)
		{
			foreach(UISprite spr in m_sprList)
			{
				// Marks from an earlier Setting call are destroyed, so repeated calls do not stack
				// rows.
				if(spr != null) Destroy(spr.gameObject);
			}
		}
		m_sprList = new UISprite[m_pageNum];
		for(int i = 0;i < m_pageNum;i++)
		{
			// 初期パラメータ
			GameObject clone = (GameObject)Instantiate(m_markBase);
			int x = 0;
			if(m_pageNum > 1)
			{
				// Offset of the first mark. With 4 pages this gives -(3/2)*width - width/2 = -1.5
				// widths, so the marks sit at -1.5, -0.5, 0.5 and 1.5 widths. With 3 pages it
				// gives -width, so the marks sit at -1, 0 and 1 widths.
				x -= ((m_pageNum - 1) / 2) * width;
				if(m_pageNum % 2 == 0)
				{
					x -= width / 2;
				}
			}

			// 初期設定
			clone.transform.parent	= m_markBase.transform.parent;
			clone.transform.localPosition	= new Vector3(x + i * width, 0, 0);
			clone.transform.localScale		= Vector3.one;
			clone.name						= "" + i;
			clone.SetActive(true);
			m_sprList[i] = clone.transform.GetSafeComponent<UISprite>();
		}
		// This reset keeps SetActiveMark from touching a destroyed sprite and from skipping 0 as
		// already active. With zero pages, SetActiveMark(0) returns at once.
		m_nowActive = -1;
		SetActiveMark(0);
	}

	/// <summary>
	/// 指定のナンバーをアクティブに変更
	/// </summary>
	/// <param name="no_"></param>
	public void SetActiveMark(int no_)
	{
		// 範囲外は弾く
		if(no_ >= m_sprList.Length)
		{
			return;
		}

		// 着目ページがアクティブの時は何もしない
		if(m_nowActive == no_)
		{
			return;
		}
		YmCmnLib.GetInstance().ChangeSpriteNGUI(m_sprList[no_], "cmn_list_active_white");
		if(m_nowActive != -1)
		{
			YmCmnLib.GetInstance().ChangeSpriteNGUI(m_sprList[m_nowActive], "cmn_list_passive_white");
		}
		m_nowActive = no_;
	}
}
