/*
 * Shows a single-item reward popup that scales in on OpenDialog and scales out on
 * OnClickBtnDecide, then calls m_finishCallback once it is hidden. The item texture loads
 * asynchronously, with a placeholder shown until ItemTexLoaded runs.
 */
using UnityEngine;

public class RhythmRewardDialogController : MonoBehaviour
{
	GameObject[] m_spriteOption = new GameObject[2];

	UILabel m_subTitleLabel;
	UILabel m_itemLabel;
	UITexture m_itemTexture;
	GameObject m_itemTextureLd;
	UISprite m_spriteTitle;
	
	Transform m_dialogTransform;
	TweenScale m_tweenScale;

	public EventDelegate m_finishCallback;


	

	public bool isActive
	{
		get { return this.gameObject.activeSelf; }
	}

	void Awake()
	{
		
		m_subTitleLabel 	= this.transform.SafeFind("Dialog/LabelMsg").GetComponent<UILabel>();
		m_itemLabel 		= this.transform.SafeFind("Dialog/ItemData/Item_0/background/Name").GetComponent<UILabel>();
		m_itemTexture 		= this.transform.SafeFind("Dialog/ItemData/Item_0/Image").GetComponent<UITexture>();
		m_itemTextureLd		= this.transform.SafeFind("Dialog/ItemData/Item_0/ImageLd").gameObject;
		m_spriteTitle		= this.transform.SafeFind("Dialog/TitleSpr").GetComponent<UISprite>();
		m_spriteOption[0]	= this.transform.SafeFind("Dialog/ItemData/Item_0/Open0").gameObject; // 報酬欄
		m_spriteOption[1]	= this.transform.SafeFind("Dialog/ItemData/Item_0/Open1").gameObject; // 通常欄
		
		this.m_dialogTransform = this.transform.SafeFind("Dialog");
		this.m_tweenScale = this.m_dialogTransform.GetSafeComponent<TweenScale>();

		// Awake also runs when OpenDialog first activates the object, so OpenDialog sets
		// m_bOpenDialog beforehand to keep Awake from hiding the dialog being opened.
		if(!m_bOpenDialog)
			this.gameObject.SetActive(false);
	}

	void Start () {
		
	}
	
	void Update () {
		
	}

	public void ItemTexLoaded(UITexture _tex)
	{
		_tex.gameObject.SetActive(true);
		m_itemTextureLd.SetActive(false);
	}
	
	bool m_bOpenDialog;
	public void OpenDialog( string _titleSprite, string _title, string textureName, string rewardName, int optionType)
	{
		// A dialog that is already showing ignores new requests.
		if(this.gameObject.activeSelf)
			return;
		m_bOpenDialog = true;

		this.gameObject.SetActive(true);
		// Clears close handlers left from the last dismissal so the scale-in does not run them.
		this.m_tweenScale.onFinished.Clear();
		this.m_tweenScale.PlayForward();
				
		// Shows the loading placeholder until ItemTexLoaded swaps in the texture.
		this.m_itemTexture.gameObject.SetActive(false);
		this.m_itemTextureLd.SetActive(true);
		new TextureAssetCallBack( ref m_itemTexture, textureName, ItemTexLoaded );
		
		// In the end the label holds _title and the title sprite holds _titleSprite.
		this.m_spriteTitle.spriteName = this.m_subTitleLabel.text = _title;
		this.m_itemLabel.text = rewardName;
		this.m_spriteTitle.spriteName = _titleSprite;
		
		foreach (var x in this.m_spriteOption)
		{
			x.SetActive(false);
		}
		// optionType picks which of the two option markers to show, so it must be 0 or 1.
		m_spriteOption[optionType].SetActive(true);

		AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_37", false);
	}

	public void OnClickBtnDecide()
	{
		EventDelegate eh = new EventDelegate();
		eh.Set(this, "OnFinishedScale");
		// Adds OnFinishedScale as a one-shot handler, so the close runs once, after the reverse
		// scale ends.
		EventDelegate.Add(m_tweenScale.onFinished, eh, true);
		m_tweenScale.PlayReverse();

	}

	public void OnFinishedScale()
	{
		// Hides the dialog first, then tells the owner through m_finishCallback if one is set.
		this.m_tweenScale.enabled = false;
		this.gameObject.SetActive(false);
		if(m_finishCallback != null)		
		{
			m_finishCallback.Execute();
		}
	}
}
