/*
 * Shows a queue of cleared main-quest entries one at a time in a dialog that scales in. OpenDialog
 * stores the list and starts at index 0. Each close runs the reverse scale tween, and
 * OnFinishedScale then either shows the next entry or hides the dialog and reports REFRESH. An
 * entry's reward type decides the icon texture, the option sprite and which of the three buttons
 * appear. The following entry's terms text fills the next-goal label. The refresh and drama
 * buttons skip the queue and report their own FinishType through the same callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainQuestClearDialogController : MonoBehaviour {

	public enum FinishType
	{
		CLOSE,
		REFRESH,
		DRAMA
	}

	private UILabel m_clearMsgLabel;
	private UILabel m_nextMsgLabel;
	private UILabel m_itemLabel;
	private UITexture m_itemTexture;
	private GameObject m_itemTextureLd;
	private UISprite m_itemOptionSprite;

	private Transform m_dialogTransform;
	private TweenScale m_tweenScale;

	/// <summary>
	/// The buttons are decide, close and move-to-drama, in that order; OpenDialogInternal addresses
	/// them by these positions.
	/// </summary>
	GameObject[] m_button = new GameObject[3];
	public MenuCommonDisp m_menuCommonDisp;	

	List<PlayerData.MainQuestInfo> m_mainQuestInfoList;

	private int m_dispIndex;
	//コールバック
	public EventDelegate m_finishCallback;
	/// <summary>
	/// This is set just before m_finishCallback runs, so it records why the dialog ended.
	/// </summary>
	public FinishType m_finishType;

	//DialogObjectが立ち上がる際に自動でDialogを開くかどうか
	private bool m_bOpenDialog = false;
	


	void Awake()
	{
		m_clearMsgLabel = this.transform.SafeFind("Dialog/SpriteClearMsgBase/Label").GetComponent<UILabel>();
		m_nextMsgLabel = this.transform.SafeFind("Dialog/SpriteNextMsgBase/Label").GetComponent<UILabel>();
		m_itemLabel = this.transform.SafeFind("Dialog/ItemData/Item_0/background/Name").GetComponent<UILabel>();
		m_itemTexture = this.transform.SafeFind("Dialog/ItemData/Item_0/Image").GetComponent<UITexture>();
		m_itemTextureLd = this.transform.SafeFind("Dialog/ItemData/Item_0/ImageLd").gameObject;
		m_itemOptionSprite = this.transform.SafeFind("Dialog/ItemData/Item_0/Option").GetComponent<UISprite>();

		m_button[0] = this.transform.SafeFind("Dialog/BtnDecide").gameObject;
		m_button[1] = this.transform.SafeFind("Dialog/BtnClose").gameObject;
		m_button[2] = this.transform.SafeFind("Dialog/BtnMoveDrama").gameObject;
		
		m_dialogTransform = this.transform.SafeFind("Dialog");
		m_tweenScale = m_dialogTransform.GetSafeComponent<TweenScale>();
		
		// OpenDialog sets m_bOpenDialog before SetActive(true), so an Awake triggered by that
		// activation keeps the dialog visible; otherwise the object starts hidden.
		if(!m_bOpenDialog)
		{
			this.gameObject.SetActive(false);
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OpenDialog( List<PlayerData.MainQuestInfo> info )
	{
		// A call while the dialog is already showing is ignored and the current queue is kept.
		if(this.gameObject.activeSelf)
		{
			return;
		}

		this.m_mainQuestInfoList = info;
		this.m_dispIndex = 0;
		m_bOpenDialog = true;
		this.gameObject.SetActive(true);

		this.OpenDialogInternal();
	}

	public void ItemTexLoaded( UITexture _tex )
	{
		_tex.gameObject.SetActive( true );
		m_itemTextureLd.SetActive( false );
	}

	private void OpenDialogInternal()
	{
		// onFinished is cleared so the close handler from the previous entry does not fire on this
		// scale-in.
		m_tweenScale.onFinished.Clear();
		m_tweenScale.PlayForward();
		
		var info = this.m_mainQuestInfoList[this.m_dispIndex];
		
		// "[br]" in termsText becomes a newline; the bracketed colour tags switch the label colour
		// before the suffix.
		m_clearMsgLabel.text = "[EC559C]" + info.termsText.Replace("[br]", "\n") + Utility.ColorDefaultTextStr + "已達成！";
		m_itemLabel.text = "[EC559C]" + info.rewardText;
		
		foreach(GameObject obj in m_button)
		{
			obj.SetActive(false);
		}
		
		// A set MenuCommonDisp marks the lobby context, which decides the button set for drama
		// unlocks.
		bool isLobby = m_menuCommonDisp != null;
		
		switch(info.rewardType)
		{
			case PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA:
				// The texture stays hidden behind the loading object until ItemTexLoaded swaps
				// them.
				m_itemTexture.gameObject.SetActive(false);
				m_itemTextureLd.SetActive(true);
				new TextureAssetCallBack( ref m_itemTexture, "item_drama", ItemTexLoaded ); 

				m_itemLabel.text += Utility.ColorDefaultTextStr + "已解鎖！";
				m_itemOptionSprite.spriteName = "achieve_icon_unlock";

				m_button[0].SetActive(!isLobby);
				m_button[1].SetActive(isLobby);
				m_button[2].SetActive(isLobby);
				
			break;
			
			case PlayerData.MainQuestInfo.RewardType.UNLOCK_PERFORM_PUBLICLY:
				m_itemTexture.gameObject.SetActive(false);
				m_itemTextureLd.SetActive(true);
				new TextureAssetCallBack( ref m_itemTexture, "item_music" , ItemTexLoaded );

				m_itemLabel.text += Utility.ColorDefaultTextStr + "已解鎖！";
				m_itemOptionSprite.spriteName = "achieve_icon_unlock";

				m_button[0].SetActive(true);
				// The unlocked musical ID is stored in the shared RhythmRamData instance.
				Rhythm.RhythmRamData.GetInstance().playMusicalId = info.rewardItemID;
			break;
			
			// Unknown reward types take the asset-item path as well.
			default:
			case PlayerData.MainQuestInfo.RewardType.PRESENT_ASSET_ITEM:
				AssetData.Asset asset = new AssetData.Asset();
				asset.assetId = info.rewardItemID;
				asset.assetType = 1;
				m_itemTexture.gameObject.SetActive(false);
				m_itemTextureLd.SetActive(true);
				// The icon name comes from fileIconS of an Asset built from the reward ID.
				new TextureAssetCallBack( ref m_itemTexture, asset.fileIconS , ItemTexLoaded );
				
				m_itemLabel.text += Utility.ColorDefaultTextStr + "已獲得！";
				m_itemOptionSprite.spriteName = "achieve_icon_get";

				m_button[0].SetActive(true);
			break;
		}
		
		// The next-goal label reads the entry after the current one, and a null there gives the
		// all-goals-done text. The list therefore needs an element after each shown entry, as the
		// trailing null in GetDummy provides.
		if(this.m_mainQuestInfoList[this.m_dispIndex + 1] != null)
		{
			var info_next = this.m_mainQuestInfoList[this.m_dispIndex + 1];
			m_nextMsgLabel.text =  Utility.ColorDefaultTextStr + "下個目標是[EC559C]" + info_next.termsText.Replace("[br]", "\n") + Utility.ColorDefaultTextStr + "。";
		}
		else
		{
			m_nextMsgLabel.text = Utility.ColorDefaultTextStr + "目標已經全部達成了！\n請等待下次追加全新的目標吧。";
		}
	
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_37", false);
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void OnClickBtnDecide()
	{
		var e = new EventDelegate();
		e.Set(this, "OnFinishedScale");
		// Added as one-shot, so OnFinishedScale runs once when the shrink completes.
		EventDelegate.Add(m_tweenScale.onFinished, e, true);
		m_tweenScale.PlayReverse();
	}

	/// <summary>
	/// リロード
	/// </summary>
	public void OnClickBtnRefresh()
	{
		// Refresh and drama report through the callback without the shrink tween or advancing the
		// queue.
		if (m_finishCallback != null)
		{
			this.m_finishType = FinishType.REFRESH;
			m_finishCallback.Execute();
		}
	}


	/// <summary>
	/// 劇場への遷移
	/// </summary>
	public void OnClickBtnMoveDrama()
	{
		//コールバック
		if (m_finishCallback != null)
		{
			this.m_finishType = FinishType.DRAMA;
			m_finishCallback.Execute();
		}
	}

	//縮小完了後、次の表示またはリロード
	public void OnFinishedScale()
	{
		this.m_dispIndex++;
		// With the four entries from GetDummy, entries 0 to 2 are shown. After entry 2 the index
		// becomes 3, and Count − 1 = 3 is not greater than 3, so the dialog closes.
		if(this.m_mainQuestInfoList.Count -1 > this.m_dispIndex)
		{
			this.OpenDialogInternal();
		}
		else
		{
			// The dialog is hidden before the callback runs.
			this.gameObject.SetActive(false);
			//コールバック
			if (m_finishCallback != null)
			{
				this.m_finishType = FinishType.REFRESH;
				m_finishCallback.Execute();
			}
		}
	}
	
	public void OpenTest()
	{
		this.OpenDialog( GetDummy() );
	}
	
	/// <summary>
	/// Builds a sample queue for OpenTest: one entry of each reward type, then a null that ends the
	/// queue.
	/// </summary>
	public static List<PlayerData.MainQuestInfo> GetDummy()
	{
		List<PlayerData.MainQuestInfo> list = new List<PlayerData.MainQuestInfo>();
		
		list.Add( new PlayerData.MainQuestInfo() );
		list.Add( new PlayerData.MainQuestInfo() );
		list.Add( new PlayerData.MainQuestInfo() );
		list.Add( null );
		
		list[2].termsText = "啊啊啊啊啊";
		list[2].rewardText = "新劇情";
		list[2].rewardType = PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA;
		list[2].rewardItemID = 200412;
		
		list[1].termsText = "觀看主要劇情3章1幕";
		list[1].rewardText = "新曲目";
		list[1].rewardType = PlayerData.MainQuestInfo.RewardType.UNLOCK_PERFORM_PUBLICLY;
		list[1].rewardItemID = 200412;
		
		list[0].termsText = "達成曲目AAAA「NORMAL」Part A的D Rank以上";
		list[0].rewardText = "交換票券";
		list[0].rewardType = PlayerData.MainQuestInfo.RewardType.PRESENT_ASSET_ITEM;
		list[0].rewardItemID = 401;
		
		return list;
	}
}
