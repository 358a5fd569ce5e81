/*
 * Builds a looping horizontal banner carousel from the player's banner list and scrolls it
 * automatically. Awake removes the beginner-quest entry and, while an event is enabled, the event
 * entry. It then clones one slot and frame per remaining banner, plus a copy of the last banner
 * before the first and a copy of the first after the last. OnClipMove recycles frames whenever the
 * panel has moved one banner width, so the carousel wraps around endlessly. Update drives
 * CheckAutoScroll while the banner is displayed: it counts idle time and starts a TweenParam
 * slide, AutoScroll mirrors the tween into the panel, and OnFinishedAutoScroll snaps the panel and
 * triggers the recycle.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialBannerBaseMain : SystemCtrlBase
{
	/// <summary>
	/// Width is both the spacing between slots and the scroll distance OnClipMove waits for before
	/// it recycles frames.
	/// </summary>
	public Vector2 bannerSize = Vector2.zero;
	/// <summary>
	/// Seconds of untouched time with no slide running before CheckAutoScroll starts the next
	/// slide.
	/// </summary>
	public float bannerScrollTime = 2f;
	public BannerPosMarkBaseMain bannerPosMark = null;

	private	List<PlayerData.BannerInfo>		m_infoList			= null;
	private	List<UILabel>					m_badgeLabelList	= null;
	private	GameObject						m_bannerFrameBase	= null;
	private GameObject 						m_containtsBase 	= null;
	private UIPanel							m_panel				= null;
	private UIScrollView 					m_scrollView 		= null;
	/// <summary>
	/// Indices into m_bannerObjList of the frames sitting in the middle slots, in slot order
	/// starting at slot 1; OnClipMove rotates this list by one on each recycle.
	/// </summary>
	private List<int>						m_bannerNoList 		= null;
	/// <summary>
	/// Slot objects in left-to-right order; index 0 and the last index are the wrap-around slots.
	/// </summary>
	private List<GameObject> 				m_containtsObjList 	= null;
	/// <summary>
	/// Frames in creation order; each frame's name holds the m_infoList index it shows, which
	/// OnClipMove reads back with int.Parse.
	/// </summary>
	private List<GameObject> 				m_bannerObjList 	= null;
	private TweenPosition 					m_openTween 		= null;
	private bool							m_openFlag 			= false;
	private Transform 						m_bannerPosBase 	= null;
	private TweenParam 						m_tweenParam 		= null;
	private float 							m_autoScrollTime 	= 0f;
	private TweenPositionDisp 				m_tweenDisp 		= null;
	private CommonDialogCtrl				m_errorDlg			= null;
	private bool 							m_isButtonEnable 	= false;
	private bool							m_isBeginnerQuest	= false;
	private UILabel 						m_beginnerQuestBadgeLabel = null;
	private int 							m_nowPage 			= 0;
	
	public bool isButtonEnable{
		get{return m_isButtonEnable;}
		set{m_isButtonEnable = value;}
	}
	
	//=====================================================================
	// UNITY_EVENT
	//=====================================================================
	private void Awake()
	{
		m_infoList	= Singleton<UserStatus>.GetInstance().bannerList;
		
		//ほかのバナーのため部分的にバナーを抜く
		bool isEventFlg = false;
		PlayerData.BannerInfo beginnerBanner = null;
		PlayerData.BannerInfo eventBanner = null;
		
		// When several entries share a scene id, the last one found is the one removed below.
		foreach (PlayerData.BannerInfo info in m_infoList)
		{
			switch (info.scene_id)
			{
			case (int)PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST:		//初級クエスト
				m_isBeginnerQuest = true;
				beginnerBanner = info;
				break;
			case (int)PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:			//イベント
				if (EventDataAccessor.Common.isEventEnable)
				{
					isEventFlg = true;
					eventBanner = info;
				}
				break;
			}
		}
		
		//イベント開催中なら外側のイベントバナーを表示する
		if (isEventFlg)
		{
			// The outer event banner lives under the grandparent, outside this carousel.
			GameObject go = transform.parent.parent.SafeFind ("FixEventBannerBase/BannerFrameBase").gameObject;	//外側のバナーをON
			UITexture tex = go.transform.SafeFind ("TexPanel/EventBannerFix/Banner").GetSafeComponent<UITexture>();				//バナーを取得
			go.SetActive (true);																					//アクティブにする

		}
		
		// Each found entry is removed from the list returned by bannerList, so the carousel
		// indexes only the remaining banners.
		if(beginnerBanner != null) m_infoList.Remove(beginnerBanner);
		if(eventBanner != null) m_infoList.Remove(eventBanner);
		//抜いてリストが0だった場合 初級クエスト終了
		if (m_infoList.Count <= 0)
		{
			// Deactivating both objects before returning keeps Update, which needs the fields left
			// null here, from running; setting from and to to the current position keeps the
			// parent's display tween from moving it.
			transform.parent.gameObject.SetActive(false);
			transform.gameObject.SetActive(false);
			transform.parent.GetSafeComponent<TweenPositionDisp>().from = transform.parent.localPosition;
			transform.parent.GetSafeComponent<TweenPositionDisp>().to = transform.parent.localPosition;
			return;
		}
		
		m_panel				= this.transform.GetSafeComponent<UIPanel>();
		m_scrollView		= this.transform.GetSafeComponent<UIScrollView>();
		m_bannerFrameBase	= this.transform.SafeFind("BannerFrameBase").gameObject;
		m_containtsBase 	= transform.SafeFind("ContaintsBase").gameObject;
		m_bannerNoList		= new List<int>();
		m_bannerObjList		= new List<GameObject>();
		m_containtsObjList	= new List<GameObject>();
		m_bannerPosBase		= this.transform.parent;
		m_openTween			= m_bannerPosBase.GetSafeComponent<TweenPosition>();
		m_tweenDisp			= m_bannerPosBase.GetSafeComponent<TweenPositionDisp>();
		m_tweenParam		= this.transform.GetSafeComponent<TweenParam>();
		m_badgeLabelList	= new List<UILabel>();
		m_errorDlg			= this.transform.parent.parent.SafeFind("BannerErrorDialog").GetSafeComponent<CommonDialogCtrl>();
		
		// OnClipMove runs as the panel's clip moves, and that is where frames are recycled.
		m_panel.onClipMove	= OnClipMove;
		
		
		// Builds Count+2 slots: slot 0 previews the last banner and slot Count+1 the first, so a
		// scroll past either end still shows a neighbour. Example with 3 banners: slots at x = -w,
		// 0, w, 2w, 3w show data 2, 0, 1, 2, 0, and m_bannerNoList becomes [1, 2, 3].
		for (int i = 0; i < m_infoList.Count + 2; ++i)
		{
			//コンテンツの初期化
			GameObject containtsObj = Instantiate(m_containtsBase) as GameObject;
			containtsObj.transform.parent = m_containtsBase.transform.parent;
			containtsObj.transform.localPosition = new Vector3(-bannerSize.x + bannerSize.x * i, 0f, 0f);
			containtsObj.transform.localScale = Vector3.one;
			containtsObj.name = i.ToString();
			
			//バナーフレームの初期化
			GameObject frameObj = Instantiate(m_bannerFrameBase) as GameObject;
			frameObj.transform.parent = containtsObj.transform;
			frameObj.transform.localPosition = Vector3.zero;
			frameObj.transform.localScale = Vector3.one;
			// Only the middle slots enter m_bannerNoList; the two end frames stay at
			// m_bannerObjList[0] and at its last index.
			if (i != 0 && i != m_infoList.Count+1)
				m_bannerNoList.Add(i);
			
			//バナーデータ設定
			int bannerDataNo = 0;
			if (i == 0)
			{
				bannerDataNo = m_infoList.Count - 1;
			}
			else if (i == m_infoList.Count + 1)
			{
				bannerDataNo = 0;
			}
			else
			{
				bannerDataNo = i - 1;
			}
			PlayerData.BannerInfo bannerData = m_infoList[bannerDataNo];
			UITexture Banner = frameObj.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref Banner, bannerData.assetName, null);
			frameObj.name = bannerDataNo.ToString();
			
			containtsObj.SetActive(true);
			m_containtsObjList.Add(containtsObj);
			frameObj.SetActive(true);
			m_bannerObjList.Add(frameObj);
		}
		
		//ページングの初期化
		m_nowPage = 0;
		// Page marks are sized to the banner count here; OnClipMove later moves the active mark.
		bannerPosMark.Setting(m_infoList.Count);
		
		m_openFlag = false;
		enabled = true;
		m_isButtonEnable = false;
	}
	
/// <summary>
/// バナー移動した時のコールバック
/// </summary>
/// <param name="panel_">Panel.</param>
	private void OnClipMove(UIPanel panel_)
	{
		// Nothing happens until the clip has moved at least one full banner width in either
		// direction.
		if (panel_.clipOffset.x == 0f || Mathf.Abs(panel_.clipOffset.x) - bannerSize.x < 0f)
			return;
		
		//マイナスの方に行ったらtrue
		bool isMinus = false;
		if (panel_.clipOffset.x < 0f)
			isMinus = true;
		
		//clipOffsetとパネルの位置を戻す
		panel_.clipOffset = Vector2.zero;
		// Resetting the offset and the position puts slot 1 back at the centre, so the rotation
		// below must re-parent the frames to match what was on screen.
		panel_.gameObject.transform.localPosition = Vector3.zero;
		
		// A positive offset rotates the order left and a negative one rotates it right. Example
		// with [1, 2, 3]: a positive offset gives [2, 3, 1], so slot 1 now holds frame 2, which
		// shows data 1.
		if (!isMinus)
		{
			List<int> dataList = new List<int>();
			for (int i=1; i<m_bannerNoList.Count; ++i)
				dataList.Add(m_bannerNoList[i]);
			dataList.Add(m_bannerNoList[0]);
			m_bannerNoList = dataList;
		}
		else
		{
			List<int> dataList = new List<int>();
			dataList.Add(m_bannerNoList[m_bannerNoList.Count-1]);
			for (int i=0; i<m_bannerNoList.Count-1; ++i)
				dataList.Add(m_bannerNoList[i]);
			m_bannerNoList = dataList;
		}
		
		// Re-parents each middle frame into the slot that its new position in the order names; the
		// end slots keep their own frames.
		for (int i=1; i<m_containtsObjList.Count-1; ++i)
		{
			m_bannerObjList[m_bannerNoList[i-1]].transform.parent		= m_containtsObjList[i].transform;
			m_bannerObjList[m_bannerNoList[i-1]].transform.localPosition	= Vector3.zero;
			m_bannerObjList[m_bannerNoList[i-1]].transform.localScale	= Vector3.one;
		}
		
		// The left end frame reloads with the data of the frame now in the last middle slot; in
		// the example that is frame 1, named 0, so slot 0 shows data 0.
		GameObject headObj = m_bannerObjList[0];
		int headNo = int.Parse(m_bannerObjList[m_bannerNoList[m_bannerNoList.Count-1]].name);
		PlayerData.BannerInfo headData = m_infoList[headNo];
		UITexture headBanner = headObj.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref headBanner, headData.assetName, null);
		headObj.name = headNo.ToString();
		m_bannerObjList[0].transform.localPosition	= Vector3.zero;
		m_bannerObjList[0].transform.localScale		= Vector3.one;
		
		// The right end frame takes the data of the frame in the first middle slot, which is frame
		// 2, named 1, in the example.
		GameObject lastObj = m_bannerObjList[m_bannerObjList.Count-1];
		int lastNo = int.Parse(m_bannerObjList[m_bannerNoList[0]].name);
		PlayerData.BannerInfo lastData = m_infoList[lastNo];
		UITexture lastBanner = lastObj.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref lastBanner, lastData.assetName, null);
		lastObj.name = lastNo.ToString();
		m_bannerObjList[m_bannerObjList.Count-1].transform.localPosition	= Vector3.zero;
		m_bannerObjList[m_bannerObjList.Count-1].transform.localScale		= Vector3.one;
		
		//ページングの位置移動
		for (int i=0; i<m_bannerObjList.Count; ++i)
		{
			// Slot 1 sits at x=0, so the frame parented there is the visible one, and its data
			// index selects the page mark.
			if (m_bannerObjList[i].transform.parent != m_containtsObjList[1].transform)
				continue;
			int no = int.Parse(m_bannerObjList[i].name);
			bannerPosMark.SetActiveMark(no);
			break;
		}
	}
	
/// <summary>
/// 自動スクロールを更新
/// </summary>
	private void AutoScroll()
	{
		// Applies only while the slide tween is running.
		if (!m_tweenParam.enabled)
			return;
		
		// Moving the transform and setting the clip offset to the negated x keep the visible
		// window in place while the contents slide.
		transform.localPosition = new Vector3(m_tweenParam.value.x, transform.localPosition.y, 0);
		m_panel.clipOffset = new Vector2(-m_tweenParam.value.x, 0);
	}

	public void OnFinishedAutoScroll()
	{
		// Snaps to the tween's end value, stops the tween, then runs OnClipMove directly. A slide
		// to -320 leaves a clip offset of 320, which recycles one banner forward when bannerSize.x
		// is at most 320; a slide to 0 leaves an offset of 0, so OnClipMove returns with no
		// change.
		transform.localPosition = new Vector3(m_tweenParam.to.x, transform.localPosition.y, 0);
		m_panel.clipOffset = new Vector2(-m_tweenParam.to.x, 0);
		m_tweenParam.enabled = false;
		OnClipMove(m_panel);
	}

	private void CheckAutoScroll()
	{
		if (m_openFlag)
			return;
		
		//操作したら動作を止める
		if (Singleton<YmCmnLib>.GetInstance().IsTap())
		{
			// Any tap cancels a running slide and restarts the idle count.
			m_tweenParam.enabled = false;
			m_autoScrollTime = 0f;
			return;
		}
		
		AutoScroll();
		
		// The idle timer runs only while no slide is in progress.
		if (!m_tweenParam.enabled)
		{
			m_autoScrollTime += Time.deltaTime;
		}
		
		//時間になったら動かす
		if (m_autoScrollTime < bannerScrollTime)
			return;
		
		m_tweenParam.from = new Vector3(transform.localPosition.x, 0f, 0f);
		// If the carousel rests right of centre it slides back to 0; otherwise it slides left by
		// 320, toward the next banner.
		if (transform.localPosition.x > 0f)
		{
			m_tweenParam.to = Vector3.zero;
		}
		else
		{
			m_tweenParam.to = new Vector3(-320f, 0f, 0f);
		}
		m_tweenParam.ResetToBeginning();
		m_tweenParam.PlayForward();
		
		m_autoScrollTime = 0f;
	}
	
	private void Update()
	{
		// Auto-scroll runs only while the parent's display tween reports the banner as shown.
		if (!m_tweenDisp.IsDisp)
			return;
		CheckAutoScroll();
	}
}
