using UnityEngine;

/// <summary>
/// Cast choice of the tutorial: a select view that pages through the seven main cast, and their
/// profile pages (TutorialCastDetailMain). Page i is CharacterData.ID i+1 in both.
/// </summary>
public class TutorialCastSelectMainBaseMain : MonoBehaviour {

	Transform				m_selectBase;
	ScrollViewLoopCtrl		m_selectScroll;
	TutorialCastDetailMain	m_detailMain;

	/// <summary>
	/// The owner switches views right after activating this object, so the parts are taken on
	/// first use.
	/// </summary>
	void Setting()
	{
		if( m_selectBase != null ){
			return;
		}
		m_selectBase	= transform.SafeFind("SelectBase");
		m_selectScroll	= m_selectBase.SafeFind("ScrollPanel").GetSafeComponent<ScrollViewLoopCtrl>();
		m_detailMain	= transform.SafeFind("TutorialCastDetail").GetSafeComponent<TutorialCastDetailMain>();
		m_selectScroll.Init( 0 );
	}

	/// キャラ選択を表示
	public void ChangeDispSelect()
	{
		Setting();
		// Coming back from a profile, the select view shows the cast that was open there.
		if( m_detailMain.gameObject.activeSelf ){
			m_selectScroll.SetPageNo( m_detailMain.GetNowPage() );
		}
		m_detailMain.gameObject.SetActive(false);
		m_selectBase.gameObject.SetActive(true);
	}

	/// キャラ詳細を表示（選択中のキャラのページ）
	public void ChangeDispDetail()
	{
		Setting();
		m_selectBase.gameObject.SetActive(false);
		m_detailMain.gameObject.SetActive(true);
		m_detailMain.Init( m_selectScroll.GetPageNo() );
	}

	// 選択画面で表示中のページ
	public int GetSelectPageNow()
	{
		Setting();
		return m_selectScroll.GetPageNo();
	}

	// 詳細画面で表示中のページ
	public int GetDetailPageNow()
	{
		Setting();
		return m_detailMain.GetNowPage();
	}
}
