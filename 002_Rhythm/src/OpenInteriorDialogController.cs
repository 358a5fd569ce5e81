/*
 * Lists up to five newly unlocked interior decorations in a dialog that scales in. OpenDialog
 * looks up each theater avatar ID in the user's avatar list. Each match fills a slot with its name
 * and icon, and slots past the end of the list are hidden. An error is logged if no ID matched.
 * Closing runs the reverse scale tween, after which the dialog hides itself and runs
 * m_finishCallback.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenInteriorDialogController : MonoBehaviour {
	
	private UILabel m_subTitleLabel;
	private PanelInterior m_panelInterior;
	
	private Transform m_dialogTransform;
	private TweenScale m_tweenScale;

	//コールバック
	public EventDelegate m_finishCallback;
	
	//最大表示個数：装飾増えたら拡張する必要あり、開発当初は5が最大でってことで5個だけ受け付ける
	private static readonly int MAX_DISP_INTERIOR_NUM = 5;

	void Awake()
	{
		m_subTitleLabel = this.transform.SafeFind("Dialog/LabelMsg").GetComponent<UILabel>();
		m_panelInterior = new PanelInterior(transform.SafeFind("Dialog/ItemData"));
		
		m_dialogTransform = this.transform.SafeFind("Dialog");
		m_tweenScale = m_dialogTransform.GetSafeComponent<TweenScale>();

		this.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OpenDialog( string message, List<MusicalData.TheaterAvatarInfo> interiorList )
	{
		// A call while the dialog is already open is ignored.
		if(this.gameObject.activeSelf)
		{
			return;
		}
		m_subTitleLabel.text = message;
		
		bool drawFlag = false;
		
		List<AvatarData> alldata = UserStatus.GetInstance().allAvatarList;

		// Only the first five entries are considered; any further entries are not shown.
		for(int i=0; i< MAX_DISP_INTERIOR_NUM; i++)
		{
			if(i < interiorList.Count)
			{
				AvatarData setData = alldata.Find( (item)=>{return item.id == interiorList[i].theaterAvatarMstID;} );
				// An unmatched ID skips its slot without changing that slot's active state.
				if(setData == null)
				{
					//idをもとに装飾を探索しても見つからなかった場合。
					continue;
				}

				m_panelInterior.m_SpriteInteriorReward[i].gameObject.SetActive(true);
				m_panelInterior.m_LabelInfo[i].text = setData.name;
				// The icon asset name is "icon_" plus the avatar's assetName, and no completion
				// callback is passed.
				new TextureAssetCallBack( ref m_panelInterior.m_TextureReward[i], "icon_" + setData.assetName , null );

				drawFlag = true;
			}
			else
			{
				m_panelInterior.m_SpriteInteriorReward[i].gameObject.SetActive(false);
			}
		}
		//このタイミングで新規装飾が1つでも見つかってなかったらバグ
		if( !drawFlag )
		{
			Debug.LogError("Error:無効的裝飾");
		}
		
		// onFinished is cleared so a close handler from an earlier open does not fire on this
		// scale-in.
		m_tweenScale.onFinished.Clear();
		m_tweenScale.PlayForward();
		
		this.gameObject.SetActive(true);
		
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_37", false);
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public void OnClickBtnDecide()
	{
		var e = new EventDelegate();
		e.Set(this, "OnFinishedScale");
		EventDelegate.Add(m_tweenScale.onFinished, e, true);
		m_tweenScale.PlayReverse();
	}

	public void OnFinishedScale()
	{
		(this.m_tweenScale as Behaviour).enabled = false;
		this.gameObject.SetActive(false);

		//コールバック
		if (m_finishCallback != null)
		{
			m_finishCallback.Execute();
		}
	}
	
	public void OpenTest()
	{
		List<MusicalData.TheaterAvatarInfo> list = new List<MusicalData.TheaterAvatarInfo>();
		// Builds a test list from master table rows 1, 2 and 7.
		list.Add(new MusicalData.TheaterAvatarInfo(NoHostAvatarData.MstTable[1].id, MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO));
		list.Add(new MusicalData.TheaterAvatarInfo(NoHostAvatarData.MstTable[2].id, MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO));
		list.Add(new MusicalData.TheaterAvatarInfo(NoHostAvatarData.MstTable[7].id, MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO));
		this.OpenDialog( "達成 Full combo \n已解鎖新裝飾！", list );
	}
	
	//装飾が最大で5こなのでクラスを分けただけ。
	private class PanelInterior
	{
		/// <summary>
		/// The arrays hold five slots, matching MAX_DISP_INTERIOR_NUM; the constructor fills them
		/// from children named SpriteInteriorReward0 to SpriteInteriorReward4.
		/// </summary>
		public UISprite[] m_SpriteInteriorReward = new UISprite[5];
		public UITexture[] m_TextureReward = new UITexture[5];
		public UILabel[] m_LabelInfo = new UILabel[5];

		public PanelInterior( Transform tr )
		{

			m_SpriteInteriorReward[0] = tr.FindChild("SpriteInteriorReward0").GetComponent<UISprite>();
			m_SpriteInteriorReward[1] = tr.FindChild("SpriteInteriorReward1").GetComponent<UISprite>();
			m_SpriteInteriorReward[2] = tr.FindChild("SpriteInteriorReward2").GetComponent<UISprite>();
			m_SpriteInteriorReward[3] = tr.FindChild("SpriteInteriorReward3").GetComponent<UISprite>();
			m_SpriteInteriorReward[4] = tr.FindChild("SpriteInteriorReward4").GetComponent<UISprite>();

			m_TextureReward[0] = tr.FindChild("SpriteInteriorReward0/TextureReward").GetComponent<UITexture>();
			m_TextureReward[1] = tr.FindChild("SpriteInteriorReward1/TextureReward").GetComponent<UITexture>();
			m_TextureReward[2] = tr.FindChild("SpriteInteriorReward2/TextureReward").GetComponent<UITexture>();
			m_TextureReward[3] = tr.FindChild("SpriteInteriorReward3/TextureReward").GetComponent<UITexture>();
			m_TextureReward[4] = tr.FindChild("SpriteInteriorReward4/TextureReward").GetComponent<UITexture>();

			m_LabelInfo[0] = tr.FindChild("SpriteInteriorReward0/LabelInfo").GetComponent<UILabel>();
			m_LabelInfo[1] = tr.FindChild("SpriteInteriorReward1/LabelInfo").GetComponent<UILabel>();
			m_LabelInfo[2] = tr.FindChild("SpriteInteriorReward2/LabelInfo").GetComponent<UILabel>();
			m_LabelInfo[3] = tr.FindChild("SpriteInteriorReward3/LabelInfo").GetComponent<UILabel>();
			m_LabelInfo[4] = tr.FindChild("SpriteInteriorReward4/LabelInfo").GetComponent<UILabel>();
		}
	}
}
