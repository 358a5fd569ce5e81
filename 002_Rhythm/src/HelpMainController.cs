/*
 * Builds a scrolling help list from entries loaded through HelpJsonData and lets each entry expand
 * or collapse in an animated accordion. OpenWindow loads the entries once, creating one frame per
 * entry under the list panel, and then plays the dialog's scale tween. CloseWindow plays that
 * tween backwards, and OnFinishedScale hides the object and fires the close callback. A click on a
 * frame sets the shared index and starts the height tween. Update feeds each tween value into
 * SetTweenParam, which resizes that frame and pushes the frames below it, and OnFinishedTween
 * commits the new positions and refreshes the scroll view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelpMainController : MonoBehaviour
{
	public WebViewWindow m_webview;
	
	public Object FrameObjectS;
	public Object FrameObjectL;

	/// <summary>
	/// Closed height of a frame. A panel no taller than this plus FRAME_OPEN_OFFSET (44 + 10 = 54)
	/// counts as closed.
	/// </summary>
	const int FRAME_HEIGHT = 44;
	const int FRAME_OPEN_OFFSET = 10;
	const int FRAME_INTERVAL = 3;
	/// <summary>
	/// Vertical step between frames at load time: 44 + 3 = 47, so entry 2 starts at y = -30 - 94 =
	/// -124.
	/// </summary>
	const int FRAME_LENGTH = FRAME_HEIGHT + FRAME_INTERVAL;

	Transform			m_terminatorObj;
	Transform			m_containerPivot;
	UIPanel				m_baseInfoPanel;
	UIScrollView		m_baseInfoScrollView;

	TweenParam			m_tweenParam;
	TweenScale			m_tweenScale;

	/// <summary>
	/// Index into m_targetInfoList of the frame last clicked. SetTweenParam and OnFinishedTween
	/// both work on this frame.
	/// </summary>
	int					m_currentIndex;

	/// <summary>
	/// Set only at the end of loadJson. It gates the one-time load in OpenWindowInternal and the
	/// per-frame work in Update.
	/// </summary>
	bool				m_isJsonLoad = false;

	public delegate void CloseFinishCallback();
	public CloseFinishCallback m_closeFinishCallback;
	
	void Awake()
	{
		m_baseInfoPanel = transform.FindChild("Dialog/PanelInfoFrameList").GetComponent<UIPanel>();
		m_baseInfoScrollView = transform.FindChild("Dialog/PanelInfoFrameList").GetComponent<UIScrollView>();
		m_terminatorObj = transform.FindChild("Dialog/PanelInfoFrameList/SpriteTerminator");
		
		m_tweenParam = transform.GetSafeComponent<TweenParam>();
		m_tweenScale = transform.FindChild("Dialog").GetSafeComponent<TweenScale>();
		m_containerPivot = transform.FindChild("Dialog/ContainerPivot");
	}

	/// <summary>
	/// Starts the load and polls IsLoadCompleted once per frame. It then creates one frame per
	/// entry in list order, so a frame's list index equals its entry index. Entries whose type is L
	/// use FrameObjectL, and any other type uses FrameObjectS.
	/// </summary>
	IEnumerator loadJson()
	{
		Singleton<HelpJsonData>.GetInstance().LoadJsonData(this);
		while (Singleton<HelpJsonData>.GetInstance().IsLoadCompleted == false)
		{
			yield return null;
		}

		for (int i = 0; i < Singleton<HelpJsonData>.GetInstance().m_helpHashList.Count; i++)
		{
			Hashtable hash = Singleton<HelpJsonData>.GetInstance().m_helpHashList[i] as Hashtable;
			if (hash["type"].ToString() == "L")
			{
				GameObject obj = Instantiate(FrameObjectL) as GameObject;
				obj.transform.parent = m_baseInfoPanel.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = new Vector3(0, -30 + i * -FRAME_LENGTH, 0);
				// Each frame's panel draws one depth below the list panel.
				obj.transform.GetComponent<UIPanel>().depth = m_baseInfoPanel.depth - 1;

				m_targetInfoList.Add(new FrameDataL(i, obj.transform, hash));
			}
			else
			{
				GameObject obj = Instantiate(FrameObjectS) as GameObject;
				obj.transform.parent = m_baseInfoPanel.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = new Vector3(0, -30 + i * -FRAME_LENGTH, 0);
				obj.transform.GetComponent<UIPanel>().depth = m_baseInfoPanel.depth - 1;
				
				m_targetInfoList.Add(new FrameDataS(i, obj.transform, hash));
			}
		}

		// All frames are placed before the terminator and scroll bounds are recomputed, so these
		// see the full list.
		UpdateTerminator();
		m_baseInfoScrollView.ResetPosition();
		m_baseInfoScrollView.UpdateScrollbars();

		m_isJsonLoad = true;
	}
	
	void Start()
	{
	}

	public void OnClickHelpButton()
	{
		// Clicks are ignored while a height tween runs, so m_currentIndex and the tween's from and
		// to stay fixed until OnFinishedTween.
		if (m_tweenParam != null && m_tweenParam.enabled)
		{
			return;
		}

		// All frame colliders stay off for the whole tween, and OnFinishedTween turns them back
		// on.
		for (int i = 0; i < m_targetInfoList.Count; i++)
		{
			m_targetInfoList[i].collider = false;
		}

		// Finds the clicked frame by comparing each entry's toggle button with the button NGUI
		// reports as current.
		m_currentIndex = m_targetInfoList.FindIndex(item => item.button == UIButton.current);

		FrameDataS data = m_targetInfoList[m_currentIndex] as FrameDataS;
		float openHeight = data.openFrameHeight;

		// A panel at most 54 high is opened by tweening from 44 to its open height. Any taller
		// panel is tweened back from the open height to 44. The from.y set here is what
		// SetTweenParam measures the shift of the lower frames against.
		if (data.basePanel.height <= FRAME_HEIGHT + FRAME_OPEN_OFFSET)
		{
			m_tweenParam.to.y = openHeight;
			m_tweenParam.from.y = FRAME_HEIGHT;
			m_tweenParam.ResetToBeginning();
			m_tweenParam.PlayForward();

			data.frameSprite.color = new Color32(255, 232, 242, 255);
			data.infoTitle.color = new Color32(235, 84, 155, 255);
			data.cursorSprite.color = new Color32(235, 84, 155, 255);
			data.cursorSprite.transform.localRotation = Quaternion.Euler(0, 0, -90);

			// Images are requested only when a frame opens.
			data.LoadTexture();
		}
		else
		{
			m_tweenParam.to.y = FRAME_HEIGHT;
			m_tweenParam.from.y = openHeight;
			m_tweenParam.ResetToBeginning();
			m_tweenParam.PlayForward();
			
			data.frameSprite.color = Color.white;
			data.infoTitle.color = Utility.ColorDefaultText;
			data.cursorSprite.color = Utility.ColorDefaultText;
			data.cursorSprite.transform.localRotation = Quaternion.Euler(0, 0, 0);
		}
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
	}

	public void OnClickInternalButton()
	{
		if (m_tweenParam != null && m_tweenParam.enabled)
		{
			return;
		}

		// Matches on the frame's information button. buttonActionType comes from the entry's
		// button_action field, and values other than 1 to 4 do nothing.
		m_currentIndex = m_targetInfoList.FindIndex(item => item.informationButton == UIButtonCustom.current);
		FrameDataS data = m_targetInfoList[m_currentIndex] as FrameDataS;
		switch (data.buttonActionType)
		{
		case 1:
			m_webview.OpenURL("html/oss.txt", false, true);
			break;
			
		case 2:
			m_webview.OpenURL("http://xxx.xxx.xxx.xxx/sp/rule/", true, false);
			break;
			
			// 特定商取引法ページへ
		case 3:
			m_webview.OpenURL("http://xxx.xxx.xxx.xxx/sp/transaction/", true, false);
			break;
			
			// クレジット表記ページへ
		case 4:
			string url = WebViewWindow.CreateAccessURL("symfony/web/app.php/simple_web/credit/", null);
			m_webview.OpenURL(url, false, false);
			break;
		}
	}
	
	void Update()
	{
		if (m_isJsonLoad 
			&& m_baseInfoPanel.gameObject.activeSelf
			&& m_tweenParam != null && m_tweenParam.enabled)
		{
			// Applies the current tween height to the clicked frame on every frame while the tween
			// runs.
			SetTweenParam(m_tweenParam.value.y);
			// The clip offset is moved by 1 and then back, so it ends where it started.
			Vector2 offset = m_baseInfoPanel.clipOffset;
			offset.x += 1;
			m_baseInfoPanel.clipOffset = offset;
			offset.x -= 1;
			m_baseInfoPanel.clipOffset = offset;
		}
	}
	
	/// <summary>
	/// Sets the Tween Parameter.
	/// </summary>
	void SetTweenParam(float val)
	{
		FrameDataS data = m_targetInfoList[m_currentIndex] as FrameDataS;
		// With the clip centre moved down by half the height, the top edge of the clip region
		// stays put while its height w follows val, so the frame grows downward. For example, val
		// 200 gives offset y -100 and height 200.
		data.basePanel.clipOffset = new Vector2(data.basePanel.clipOffset.x, -(val / 2f));
		Vector4 region = data.basePanel.baseClipRegion;
		region.w = val;
		data.basePanel.baseClipRegion = region;
		data.frameSprite.height = (int)val;
		
		// Frames after the clicked one move from their committed oldPos by the growth since
		// from.y. Opening from 44 to 200 moves them down 156, and closing from 200 to 44 brings
		// them back up by the same amount.
		for (int i = m_currentIndex + 1; i < m_targetInfoList.Count; i++)
		{
			Vector3 pos = m_targetInfoList[i].oldPos;
			pos.y -= val - m_tweenParam.from.y;
			m_targetInfoList[i].newPos = pos;
		}
	}
	
	/// <summary>
	/// Changed the Tween-finished event.
	/// </summary>
	public void OnFinishedTween()
	{
		// Applies the end height so the layout matches to.y before the positions are committed.
		SetTweenParam(m_tweenParam.to.y);
		
		for (int i = 0; i < m_targetInfoList.Count; i++)
		{
			// Positions at the end of the tween become the baseline for the next SetTweenParam.
			m_targetInfoList[i].oldPos = m_targetInfoList[i].newPos;
			m_targetInfoList[i].collider = true;
		}
		
		// ResetPosition recomputes the scroll bounds but also moves the view. The transform
		// position and clip offset are saved and restored around it so the list stays where it
		// was.
		Vector3 scrollPos = m_baseInfoScrollView.transform.localPosition;
		Vector2 clipOffset = m_baseInfoPanel.clipOffset;
		m_baseInfoScrollView.ResetPosition();
		m_baseInfoScrollView.transform.localPosition = scrollPos;
		m_baseInfoPanel.clipOffset = clipOffset;
		
		UpdateTerminator();
		
		m_baseInfoScrollView.UpdateScrollbars();
	}
	
	/// <summary>
	/// Changed the Value of the ScrollBar event.
	/// </summary>
	public void OnValueChangeScroll()
	{
		UpdateTerminator();
	}
	
	/// <summary>
	/// Updates the Terminator sprite.
	/// </summary>
	void UpdateTerminator()
	{
		// Follows the container pivot, then is clamped so it never sits above the open bottom of
		// the last frame. When the last frame is of type L, that bottom is the origin.
		m_terminatorObj.position = m_containerPivot.position;
		
		if (m_targetInfoList.Count > 0)
		{
			if (m_terminatorObj.localPosition.y > m_targetInfoList[m_targetInfoList.Count - 1].openFrameBottomPos.y)
			{
				m_terminatorObj.localPosition = m_targetInfoList[m_targetInfoList.Count - 1].openFrameBottomPos;
			}
		}
	}

	public void OpenWindow()
	{
		gameObject.SetActive(true);
		StartCoroutine(OpenWindowInternal());
	}
	
	/// <summary>
	/// Loads the entries only on the first open, then plays the scale-in. Later opens go straight
	/// to the tween.
	/// </summary>
	IEnumerator OpenWindowInternal()
	{
		if (m_isJsonLoad == false)
		{
			yield return StartCoroutine(loadJson());
		}

		m_tweenScale.PlayForward();
	}
	
	public void CloseWindow()
	{
		// The object is reactivated so the reverse scale tween can run.
		gameObject.SetActive(true);

		m_tweenScale.PlayReverse();
	}

	public void OnFinishedScale()
	{
		// The dialog is at full scale only after opening. Any other scale means the reverse tween
		// has finished, so the window is hidden and the close callback fires.
		if (transform.FindChild("Dialog").localScale != Vector3.one)
		{
			gameObject.SetActive(false);

			if (m_closeFinishCallback != null)
			{
				m_closeFinishCallback();
			}
		}
	}

	/// <summary>
	/// Common view of both frame kinds, so one list can hold them. FrameDataL answers it with
	/// neutral values.
	/// </summary>
	interface FrameDataIF
	{
		int panelIndex { get; set; }
		Vector3 oldPos { get; set; }
		Vector3 newPos { get; set; }
		float openFrameHeight { get; }
		Vector3 openFrameBottomPos { get; }
		bool collider { set; }
		UIButton button { get; }
		UIButtonCustom informationButton { get; }
	}
	
	/// <summary>
	/// Expandable frame with a title, a message, up to three images and an optional action button,
	/// all found by child path under the frame.
	/// </summary>
	class FrameDataS : FrameDataIF
	{
		public int index;
		public UIPanel basePanel;
		public UISprite frameSprite;
		public UILabel infoTitle;
		public UILabel infoLabel;
		BoxCollider boxCollider;
		public UISprite cursorSprite;
		Vector3 oldPosition;
		// 開閉ボタン
		UIButton buttonData;
		// 説明ボタン
		UIButtonCustom infoButton;
		// 説明ボタンの種類
		public int buttonActionType = 0;
		// テクスチャら
		List<string> textureNameList = new List<string>();
		UITexture[] textureList = new UITexture[3];

		public FrameDataS(int _index, Transform baseTr, Hashtable info)
		{
			index = _index;
			basePanel = baseTr.GetComponent<UIPanel>();
			frameSprite = baseTr.FindChild("InfoFrame").GetComponent<UISprite>();
			infoLabel = baseTr.FindChild("InfoFrame/InfoLabel").GetComponent<UILabel>();
			infoTitle = baseTr.FindChild("InfoFrame/TitleLabel").GetComponent<UILabel>();
			boxCollider = baseTr.FindChild("InfoFrame").GetComponent<BoxCollider>();
			cursorSprite = baseTr.FindChild("InfoFrame/Sprite").GetComponent<UISprite>();
			infoButton = baseTr.FindChild("InfoFrame/InfoBtn").GetComponent<UIButtonCustom>();
			buttonData = baseTr.FindChild("InfoFrame").GetComponent<UIButton>();
			// Stores the frame's current local position as its first committed position.
			oldPos = newPos;

			infoLabel.text = info["msg"].ToString();
			infoTitle.text = info["title"].ToString();

			// 画像
			for (int i = 0; i < textureList.Length; i++)
			{
				textureList[i] = baseTr.FindChild("InfoFrame/ContainerTexture/Texture" + i.ToString()).GetComponent<UITexture>();
				// Keys img0 to img2 are optional. Names are appended in order, so images fill the
				// first slots: with only img0 and img2, slots 0 and 1 are used. Names starting
				// with help_ get a 307x173 size, and all others get 956x359.
				if (info.ContainsKey("img" + i.ToString()))
				{
					textureNameList.Add((string)info["img" + i.ToString()]);
					int slot = textureNameList.Count - 1;
					
					if (textureNameList[slot].IndexOf("help_") == 0)
					{
						textureList[slot].width	= 307;
						textureList[slot].height	= 173;
					}
					else
					{
						textureList[slot].width	= 956;
						textureList[slot].height	= 359;
					}
				}
			}

			// ボタンアクション
			if (info.ContainsKey("button_action"))
			{
				// Once button_action is present, button_label is read as well.
				buttonActionType = int.Parse(info["button_action"].ToString());
				infoButton.gameObject.SetActive(true);
				infoButton.transform.FindChild("ButtonImage/Label").GetComponent<UILabel>().text = info["button_label"].ToString();
			}

			// Places the message below the images. A first image 173 high puts the label at y =
			// -225. With no images but a button, it goes to -118. Otherwise it keeps its prefab
			// position.
			if (textureNameList.Count > 0)
			{
				Vector3 labelPos = infoLabel.transform.localPosition;
				labelPos.y = -(textureList[0].height + 52);
				infoLabel.transform.localPosition = labelPos;
			}
			else if (infoButton.gameObject.activeSelf)
			{
				Vector3 labelPos = infoLabel.transform.localPosition;
				labelPos.y = -118;
				infoLabel.transform.localPosition = labelPos;
			}
		}

		public int panelIndex
		{
			get { return index; }
			set { index = value; }
		}

		public Vector3 oldPos
		{
			get { return oldPosition; }
			set { oldPosition = value; }
		}
		
		/// <summary>
		/// Reads and writes the panel's local position directly, so assigning it moves the frame.
		/// </summary>
		public Vector3 newPos
		{
			get { return basePanel.transform.localPosition; }
			set { basePanel.transform.localPosition = value; }
		}

		public UIButton button
		{
			get { return buttonData; }
		}
		
		public UIButtonCustom informationButton
		{
			get { return infoButton; }
		}

		/// <summary>
		/// Turns both the frame's box collider and its information button's collider on or off.
		/// </summary>
		public bool collider
		{
			set
			{
				boxCollider.enabled = value;
				infoButton.collider.enabled = value;
			}
		}
		
		/// <summary>
		/// Open height is the label's depth plus its height plus 10. A label at -225 that is 60
		/// high gives 295.
		/// </summary>
		public float openFrameHeight
		{
			get
			{
				Vector3 pos = infoLabel.transform.localPosition;
				pos.y = Mathf.Abs(pos.y) + infoLabel.height;
				pos.y += FRAME_OPEN_OFFSET;
				
				return pos.y;
			}
		}
		
		/// <summary>
		/// Lies 20 below the open height, measured from the frame's position. UpdateTerminator
		/// clamps to it.
		/// </summary>
		public Vector3 openFrameBottomPos
		{
			get 
			{
				Vector3 pos = basePanel.transform.localPosition;
				pos.y -= openFrameHeight + 20f;
				return pos;
			}
		}

		/// <summary>
		/// Shows one texture slot per image name and hides the rest, starting an asset load for
		/// each shown slot.
		/// </summary>
		public void LoadTexture()
		{
			for (int i = 0; i < textureList.Length; i++)
			{
				if (i < textureNameList.Count)
				{
					textureList[i].gameObject.SetActive(true);
					new TextureAssetCallBack(ref textureList[i], textureNameList[i], FinishLoadTexture);
				}
				else
				{
					textureList[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Re-enables the UIGrid on the textures' container whenever a load finishes.
		/// </summary>
		public void FinishLoadTexture(UITexture _tex)
		{
			textureList[0].transform.parent.GetComponent<UIGrid>().enabled = true;
		}
	}
	
	/// <summary>
	/// Heading-only entry. It keeps a title and a position, reports zero height and an origin
	/// bottom, and ignores collider changes.
	/// </summary>
	class FrameDataL : FrameDataIF
	{
		public int index;
		public UIPanel basePanel;
		public UILabel infoTitle;
		Vector3 oldPosition;

		public FrameDataL(int _index, Transform baseTr, Hashtable info)
		{
			index = _index;
			basePanel = baseTr.GetComponent<UIPanel>();
			infoTitle = baseTr.FindChild("TitleLabel").GetComponent<UILabel>();
			oldPos = newPos;
			
			infoTitle.text = (string)info["title"];
		}

		public int panelIndex
		{
			get { return index; }
			set { index = value; }
		}
		
		public Vector3 oldPos
		{
			get { return oldPosition; }
			set { oldPosition = value; }
		}
		
		public Vector3 newPos
		{
			get { return basePanel.transform.localPosition; }
			set { basePanel.transform.localPosition = value; }
		}
		
		public float openFrameHeight
		{
			get { return 0; }
		}
		
		public Vector3 openFrameBottomPos
		{
			get { return Vector3.zero; }
		}

		public bool collider
		{
			set {}
		}
		
		public UIButton button
		{
			get { return null; }
		}

		public UIButtonCustom informationButton
		{
			get { return null; }
		}
	}

	/// <summary>
	/// One entry per loaded help item, in load order. Its indexes are the ones m_currentIndex
	/// refers to.
	/// </summary>
	private List<FrameDataIF> m_targetInfoList = new List<FrameDataIF>();
}
