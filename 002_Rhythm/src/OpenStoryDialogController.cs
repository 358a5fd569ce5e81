/*
 * Shows a notice that a story is unlocked. The notice has two button layouts: a single decide
 * button, or move-to-drama and close buttons. Opening scales the dialog in. Decide and close each
 * scale it out and, when the tween ends, hide it and run their own callback. The item image loads
 * once, with a placeholder shown until it arrives.
 */
using UnityEngine;

public class OpenStoryDialogController : MonoBehaviour
{
	#region Members

	private UILabel m_subTitleLabel;
	private UILabel m_itemLabel;
	private UITexture m_itemTexture;
	private GameObject m_itemTextureLd;
	private Transform m_dialogTransform = null;
	private TweenScale m_tweenScale;

	private UIButtonCustom m_BtnDecide = null;
	private UIButtonCustom m_BtnMoveDrama = null;
	private UIButtonCustom m_BtnClose = null;

	public EventDelegate m_finishCallback;
	public EventDelegate m_finishCloseCallback;

	/// <summary>
	/// Lets Awake tell a first activation made by OpenDialog apart from a plain scene load.
	/// </summary>
	private bool m_bOpenDialog = false;

	#endregion

	public bool isActive
	{
		get { return gameObject.activeSelf; }
	}

	protected void Awake()
	{
		m_subTitleLabel = transform.SafeFind("Dialog/LabelMsg").GetComponent<UILabel>();
		m_itemLabel = transform.SafeFind("Dialog/ItemData/Item_0/background/Name").GetComponent<UILabel>();
		m_itemTexture = transform.SafeFind("Dialog/ItemData/Item_0/Image").GetComponent<UITexture>();
        m_itemTextureLd = transform.SafeFind("Dialog/ItemData/Item_0/ImageLd").gameObject;

		m_BtnDecide = transform.SafeFind("Dialog/BtnDecide").GetComponent<UIButtonCustom>();
		m_BtnMoveDrama = transform.SafeFind("Dialog/BtnMoveDrama").GetComponent<UIButtonCustom>();
		m_BtnClose = transform.SafeFind("Dialog/BtnClose").GetComponent<UIButtonCustom>();

		m_dialogTransform = transform.SafeFind("Dialog");
		m_tweenScale = m_dialogTransform.GetSafeComponent<TweenScale>();

		// When OpenDialog causes the first activation, Awake runs inside its SetActive call with
		// the flag already set, so the dialog is not hidden right after opening.
		if (!m_bOpenDialog)
		{
			gameObject.SetActive(false);
		}
	}

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void ItemTexLoaded(UITexture _tex)
	{
		// Load callback: shows the image and hides the placeholder.
		_tex.gameObject.SetActive(true);
		m_itemTextureLd.SetActive(false);
	}

	public void OpenDialog(DramaData.STORY_TYPE _type, string _title,bool isPlaySE = true ,bool _isEnableMove = false)
	{
		if (gameObject.activeSelf)
		{
			return;
		}

		// The flag is set before activation, and cached parts are used only after it, because
		// Awake may be running now for the first time.
		m_bOpenDialog = true;
		gameObject.SetActive(true);

		m_tweenScale.onFinished.Clear();

		m_tweenScale.PlayForward();

		// Only the first open loads the image. Later opens reuse the texture.
		if (m_itemTexture.mainTexture == null)
		{
			m_itemTexture.gameObject.SetActive(false);
            m_itemTextureLd.SetActive(true);
            new TextureAssetCallBack(ref m_itemTexture, "item_drama", ItemTexLoaded);
		}

		// With _isEnableMove, move-to-drama and close replace the single decide button.
		if (_isEnableMove)
		{
			m_BtnDecide.gameObject.SetActive(false);
			m_BtnMoveDrama.gameObject.SetActive(true);
			m_BtnClose.gameObject.SetActive(true);
		}
		else
		{
			m_BtnDecide.gameObject.SetActive(true);
			m_BtnMoveDrama.gameObject.SetActive(false);
			m_BtnClose.gameObject.SetActive(false);
		}

		string title1 = "";
		// Each story type gets its own prefix, and any other type gets the plain story label.
		switch (_type)
		{
			case DramaData.STORY_TYPE.LOVELY: title1 = "戀愛劇情"; break;
			case DramaData.STORY_TYPE.MAIN: title1 = "主要劇情"; break;
			case DramaData.STORY_TYPE.MEMBER: title1 = "演員劇情"; break;
			case DramaData.STORY_TYPE.EVENT: title1 = "特別劇情"; break;
			case DramaData.STORY_TYPE.NEWBIE: title1 = "初次登台劇情"; break;
			default: title1 = "劇情"; break;
		}

		// For example, MAIN with "3章5幕" gives "主要劇情「3章5幕」已解鎖".
		m_subTitleLabel.text = title1 + "「" + _title + "」已解鎖";
		m_itemLabel.text = _title;

		if (isPlaySE)
		{
			//演出のためのサウンドエフェクト
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_37");
		}
	}

	public void OnClickBtnDecide()
	{
		EventDelegate ed_finsh = new EventDelegate();
		ed_finsh.Set(this, "OnFinishedScale");
		EventDelegate.Add(m_tweenScale.onFinished, ed_finsh, true);
		m_tweenScale.PlayReverse();
	}

	/// <summary>
	/// This is the same scale-out as decide, but it ends in OnFinishedScaleClose, so
	/// m_finishCloseCallback runs instead.
	/// </summary>
	public void OnClickBtnClose()
	{
		EventDelegate ed_finsh = new EventDelegate();
		ed_finsh.Set(this, "OnFinishedScaleClose");
		EventDelegate.Add(m_tweenScale.onFinished, ed_finsh, true);
		m_tweenScale.PlayReverse();
	}

	public void OnFinishedScale()
	{
		m_tweenScale.enabled = false;
		gameObject.SetActive(false);

		if (m_finishCallback != null)
		{
			m_finishCallback.Execute();
		}
	}

	/// <summary>
	/// Matches OnFinishedScale but runs the close callback.
	/// </summary>
	public void OnFinishedScaleClose()
	{
		m_tweenScale.enabled = false;
		gameObject.SetActive(false);

		if (m_finishCloseCallback != null)
		{
			m_finishCloseCallback.Execute();
		}
	}

	public void OpenTest()
	{
		OpenDialog(DramaData.STORY_TYPE.MAIN, "3章5幕");
	}
}
