/*
 * Builds and runs a gift-selection menu: it turns the shared UserStatus gift list into a row of
 * clickable frames, sorts and lays them out, and fills a detail panel for the selected item. Each
 * frame's click ID is the item's index in giftItemList, and that same index is used in
 * m_giftItemListObject, in the sort list and in m_select_num, so all of them stay in line with the
 * shared list. Init must run before any sort or selection, because it builds the list once and
 * then selects a starting item. m_isDecide blocks input while a fade, dialog close or exit is
 * running. Confirming sends an order request, updates the cached gift data locally, then fades out
 * and hands control to the controller's gift scene mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiftMain : MenuBase
{
    /// <summary>
    /// _MAX is only a sentinel: PressSortGiftItemToggle wraps on reaching it, and it has no entry
    /// in sort_name.
    /// </summary>
    public enum SORT : int
    {
        _NO = 0,
        _CHEAP = 1,
        _EXPENSIVE = 2,
        _NUMBER = 3,
        _MAX = 4,
    }

	public UITweener[] ActiveTweeners;

	public UnityEngine.GameObject FadeMaskFull;

	public UnityEngine.GameObject GuardMask;

	public UnityEngine.GameObject SelectedBase;

	public UnityEngine.GameObject UnlockDialog;

	public UnityEngine.GameObject m_GiftItemFramePrefab;

	public UnityEngine.GameObject m_GiftItemListBase;

	public UILabel m_GiftItemSortNameLabel;

	public GiftMainController m_Controller;

	private TweenAlpha m_myAnim;

    public LAppModelTheatreBase m_LAppModelTheatreBase;

    public GyroBG m_GyroBG;

    private int m_CharaID = 0;

    private bool m_initGiftItemList = false;

    private UnityEngine.GameObject[] m_giftItemListObject;

    private List<int> m_giftItemSortList;

    private TextureAssetCallBack[] m_giftItemListTexsCb;

    private UITexture[] m_giftItemListTexs;

    private TextureAssetCallBack m_selectedItemTexsCb;

    private UITexture m_selectedItemTexs;

    private UITexture m_selectedItemTexTarget;

    private UnityEngine.GameObject m_selectedItemIcon;

    private UnityEngine.GameObject m_selectedItemIconLd;

    /// <summary>
    /// -1 means nothing is selected yet. SetSelectedItem compares against it so the panel is
    /// rebuilt only when the selection changes.
    /// </summary>
    private int m_select_num = -1;

    /// <summary>
    /// Voice cue names for tapping an item. Rows are indexed by m_CharaID - 1, so character IDs 1
    /// to 7 map to the seven rows, and one of the three columns is picked at random.
    /// </summary>
    private string[,] tap_voice = new string[,]{
        {"sv_01222", "sv_01223", "sv_01224"},
        {"sv_02222", "sv_02223", "sv_02224"},
        {"sv_03222", "sv_03223", "sv_03224"},
        {"sv_04222", "sv_04223", "sv_04224"},
        {"sv_05222", "sv_05223", "sv_05224"},
        {"sv_06222", "sv_06223", "sv_06224"},
        {"sv_07222", "sv_07223", "sv_07224"}
    };

    /// <summary>
    /// Static, so the chosen sort order outlasts this instance and is reused the next time the menu
    /// is built. It also serves as the index into sort_name.
    /// </summary>
    private static GiftMain.SORT sort_type = SORT._CHEAP;

    private static string[] sort_name = new string[]{
        "無",
        "低至高",
        "高至低",
        "持有數"
    };

    /// <summary>
    /// Seconds left before the model's gaze returns to its default after the pointer is released.
    /// </summary>
    private float lookat_timer = 0;

    void Start()
	{
	}

    public void SetEnd()
    {
        m_isDecide = true;

        SetEndAnim();
    }

    /// <summary>
    /// Each tweener is played, reset to its start and played again in the same direction, so the
    /// intro always runs from the beginning even if an earlier outro left it partway through.
    /// </summary>
    private void SetBeginAnim()
	{
		FadeMaskFull.SetActive(false);
		SetTweenAlpha(base.gameObject, ref m_myAnim, 0f, 1f, 0.2f, UITweener.Method.EaseIn);
		foreach (UITweener tweener in ActiveTweeners)
		{
			tweener.Play(true);
			tweener.ResetToBeginning();
			tweener.Play(true);
		}
	}

    /// <summary>
    /// Runs the tweeners in reverse and fades the whole menu from 1 to 0 over 0.2 s. The one-shot
    /// finish callback EventSetActiveFalse then deactivates the object and clears m_isDecide.
    /// </summary>
    private void SetEndAnim()
	{
		foreach (UITweener tweener in ActiveTweeners)
		{
			tweener.Play(false);
			tweener.ResetToBeginning();
			tweener.Play(false);
		}
		SetTweenAlpha(base.gameObject, ref m_myAnim, 1f, 0f, 0.2f, UITweener.Method.EaseIn);
		EventDelegate val = new EventDelegate();
		val.Set(this, "EventSetActiveFalse");
		EventDelegate.Add(m_myAnim.onFinished, val, true);
	}

	public void EventSetActiveFalse()
	{
		m_isDecide = false;
		FadeMaskFull.SetActive(false);
		base.gameObject.SetActive(false);
	}

	public void SetChara(int _id)
	{
		m_CharaID = _id;
	}

	/// <summary>
	/// Texture-load callback for a list icon: shows the loaded icon and hides its sibling
	/// ItemIconLd placeholder in the same frame.
	/// </summary>
	public void ItemTexLoaded(UITexture _tex)
	{
		_tex.gameObject.SetActive(true);
		GameObject objt = _tex.gameObject.transform.parent.FindChild("ItemIconLd").gameObject;
		objt.SetActive(false);
	}
		
	/// <summary>
	/// Arrays are sized to the full gift list, but items with num 0 that are not salable are
	/// skipped, so their slots stay null and their index never enters m_giftItemSortList. The price
	/// area has four layouts: open with a price shows the price and count, open and free hides
	/// price and count, locked shows unlock text, and unsalable shows a dash plus the count.
	/// </summary>
	private void InitGiftItemList()
	{
		int origin_count = Singleton<UserStatus>.GetInstance().giftItemList.Count;

		m_giftItemListObject = new GameObject[origin_count];
		m_giftItemSortList = new List<int>();
		m_giftItemListTexs = new UITexture[origin_count];
		m_giftItemListTexsCb = new TextureAssetCallBack[origin_count];

		int playerEp = Singleton<UserStatus>.GetInstance().playerState.emotional;
        for (int i = 0; i < origin_count; i++)
        {
			GiftData.GiftItem giftItemTmp = Singleton<UserStatus>.GetInstance().giftItemList[i];
			if(giftItemTmp.num == 0 && ! giftItemTmp.salable)continue;

			GameObject itemFrameObject = (GameObject)Instantiate(m_GiftItemFramePrefab);
			itemFrameObject.transform.parent = m_GiftItemListBase.transform;
			itemFrameObject.transform.localScale = new Vector3(1f,1f,1f);
			itemFrameObject.name = "GiftItem" + i.ToString();
			GameObject itemIconObject = itemFrameObject.transform.FindChild("ItemIcon").gameObject;
			m_giftItemListTexs[i] = itemIconObject.GetSafeComponent<UITexture>();
			itemIconObject.SetActive(false);
			itemFrameObject.transform.FindChild("ItemIconLd").gameObject.SetActive(true);
			// The icon stays hidden and the placeholder shows until ItemTexLoaded fires for this
			// texture.
			m_giftItemListTexsCb[i] = new TextureAssetCallBack(ref m_giftItemListTexs[i], giftItemTmp.fileIconS, new TextureAssetCallBack.CallBack(this.ItemTexLoaded));

			if(giftItemTmp.salable)
			{
				if(giftItemTmp.isopen)
				{
					if(giftItemTmp.price > 0)
					{
						itemFrameObject.transform.FindChild("FreeLabel").gameObject.SetActive(false);
						itemFrameObject.transform.FindChild("EpIcon").gameObject.SetActive(true);
						GameObject labelprice = itemFrameObject.transform.FindChild("PriceLabel").gameObject;
						labelprice.SetActive(true);
						string txtp;
						// The price is tinted red when the player's emotional points can't cover
						// it, e.g. price 300 with 200 points.
						if(playerEp < giftItemTmp.price)
						{
							txtp = "[ff0000]" + giftItemTmp.price;
						}
						else
						{
							txtp = giftItemTmp.price.ToString();
						}
						labelprice.GetSafeComponent<UILabel>().text = txtp;

						string t_dialog;
						if (giftItemTmp.num > 0)
						{
							t_dialog = "x" + giftItemTmp.num;
						}
						else
						{
							t_dialog = "x[ff0000]" + giftItemTmp.num;
						}
						itemFrameObject.transform.FindChild("NumLabel").GetComponent<UILabel>().text = t_dialog;
					}
					else
					{
						itemFrameObject.transform.FindChild("FreeLabel").gameObject.SetActive(true);
						itemFrameObject.transform.FindChild("PriceLabel").gameObject.SetActive(false);
						itemFrameObject.transform.FindChild("EpIcon").gameObject.SetActive(false);
						itemFrameObject.transform.FindChild("NumLabel").gameObject.SetActive(false);
						itemFrameObject.transform.FindChild("NumBase").gameObject.SetActive(false);
					}
				}
				else
				{
					itemFrameObject.transform.FindChild("FreeLabel").gameObject.SetActive(false);
					itemFrameObject.transform.FindChild("EpIcon").gameObject.SetActive(true);
					GameObject lockedPriceLabel = itemFrameObject.transform.FindChild("PriceLabel").gameObject;
					lockedPriceLabel.SetActive(true);
					lockedPriceLabel.GetSafeComponent<UILabel>().text = "[ffeb04]解鎖條件";
					itemFrameObject.transform.FindChild("NumLabel").gameObject.SetActive(false);
					itemFrameObject.transform.FindChild("NumBase").gameObject.SetActive(false);
				}
			}
			else
			{
				itemFrameObject.transform.FindChild("FreeLabel").gameObject.SetActive(false);
				itemFrameObject.transform.FindChild("EpIcon").gameObject.SetActive(true);
				GameObject unsalablePriceLabel = itemFrameObject.transform.FindChild("PriceLabel").gameObject;
				unsalablePriceLabel.SetActive(true);
				unsalablePriceLabel.GetSafeComponent<UILabel>().text = "[ff0000]－";
				string t_dialog2;
				if (giftItemTmp.num > 0)
				{
					t_dialog2 = "x" + giftItemTmp.num;
				}
				else
				{
					t_dialog2 = "x[ff0000]" + giftItemTmp.num;
				}
				itemFrameObject.transform.FindChild("NumLabel").GetComponent<UILabel>().text = t_dialog2;
			}

			BtnMessageOnClickID trigger = itemFrameObject.GetComponent<BtnMessageOnClickID>();
			trigger.OnClickNotify = base.gameObject;

			// A frame is clickable if the item is owned, or locked (so a click can open the unlock
			// dialog), or salable and free or affordable. Example: open, salable, num 0, price 300
			// with 200 points fails every test, so the ID is -1 and the frame and icon are dimmed
			// to half grey.
			if(giftItemTmp.num>0 || !giftItemTmp.isopen || (giftItemTmp.salable && (giftItemTmp.price <= 0 || playerEp >= giftItemTmp.price)))
			{
				trigger.ID = i;
			}
			else
			{
				trigger.ID = -1;
				itemFrameObject.GetSafeComponent<UIWidget>().color = new Color(0.5f, 0.5f, 0.5f);
				itemIconObject.GetSafeComponent<UIWidget>().color = new Color(0.5f, 0.5f, 0.5f);
			}

			// The NEW marker shows only the first time an open item is built: the per-stdId
			// PlayerPrefs key is created then, and the writes are saved once after the loop.
			bool flg = false;
			if(giftItemTmp.isopen)
			{
				string text = "GiftItem" + giftItemTmp.stdId + "Newbie";
				if ( ! PlayerPrefs.HasKey(text))
				{
					flg = true;
					PlayerPrefs.SetInt(text, 0);
				}
			}
				
			itemFrameObject.transform.FindChild("NewIcon").gameObject.SetActive(flg);
			itemFrameObject.transform.FindChild("LockFrame").gameObject.SetActive(! giftItemTmp.isopen);

			// The favorite icon appears only when the current character both likes the item
			// (favorite type above _BAD) and has already received it.
			int favCharaID = 0;
			if(giftItemTmp.favList != null && giftItemTmp.sendCharaIDs != null && giftItemTmp.sendCharaIDs.Count > 0)
			{
				foreach (GiftData.GiftItem.favData current in giftItemTmp.favList)
				{
					if(current.type > GiftData.GiftItem.FAVTYPE._BAD && current.charaID == m_CharaID && giftItemTmp.sendCharaIDs.Contains(current.charaID))
					{
						favCharaID = current.charaID;
						break;
					}
				}
			}
			if(favCharaID == 0)
			{
				itemFrameObject.transform.FindChild("CharaIcon1").gameObject.SetActive(false);
			}
			else
			{
				Transform charaIcon = itemFrameObject.transform.FindChild("CharaIcon1");
				charaIcon.gameObject.SetActive(true);
				charaIcon.GetSafeComponent<UISprite>().spriteName = "icon_favorite_" + favCharaID;
			}

			m_giftItemListObject[i] = itemFrameObject;
			m_giftItemSortList.Add(i);
		}
		PlayerPrefs.Save();
	}
		
	/// <summary>
	/// Compares two gift-list indices under the static sort_type. Ties, and every _NO comparison,
	/// fall back to ascending stdId, so equal keys still sort in a stable order. _NUMBER puts
	/// larger owned counts first.
	/// </summary>
	private static int CompareGiftItem(int a, int b)
	{
		GiftData.GiftItem giftItem = Singleton<UserStatus>.GetInstance().giftItemList[a];
		GiftData.GiftItem giftItem2 = Singleton<UserStatus>.GetInstance().giftItemList[b];
		int num;
		switch (sort_type)
		{
		case SORT._NO:
			default:
			num = 0;
			break;
		case SORT._CHEAP:
			num = giftItem.price - giftItem2.price;
			break;
		case SORT._EXPENSIVE:
			num = giftItem2.price - giftItem.price;
			break;
		case SORT._NUMBER:
			num = giftItem2.num - giftItem.num;
			break;
		}
		if(num == 0)
		{
			num = giftItem.stdId - giftItem2.stdId;
		}
		return num;
	}

	/// <summary>
	/// Frames are placed in sorted order 150 units apart on x. For example, the third entry in the
	/// sort list goes to x = 300.
	/// </summary>
	public void SortGiftItemList()
	{
		m_giftItemSortList.Sort(new Comparison<int>(CompareGiftItem));
		int num = 0;
		foreach (int current in m_giftItemSortList)
		{
			GameObject giftItemObj = m_giftItemListObject[current];
			giftItemObj.transform.localPosition = new Vector3(150f * num, 6.96f, 0f);
			num++;
		}
	}

	private void SetSortName()
	{
		m_GiftItemSortNameLabel.text = sort_name[(int)sort_type];
	}

	/// <summary>
	/// Cycles _CHEAP → _EXPENSIVE → _NUMBER and back to _CHEAP, so _NO is never reached from here.
	/// After re-sorting, the scroll view is reset and the top eligible item is selected.
	/// </summary>
	public void PressSortGiftItemToggle()
	{
		if(m_isDecide)
		{
			return;
		}
		sort_type++;
		if(sort_type >= SORT._MAX)
		{
			sort_type = SORT._CHEAP;
		}
		SetSortName();
		SortGiftItemList();
		UIScrollView comp = m_GiftItemListBase.GetSafeComponent<UIScrollView>();
		comp.ResetPosition();
		SetSelectedItem(GetActiveTopItemNum());
	}

	/// <summary>
	/// Returns the first unlocked item that is owned or affordable in sorted order. If none
	/// qualifies it returns the first built item in sorted order, or 0 when none was built.
	/// </summary>
	private int GetActiveTopItemNum()
	{
		int num = Singleton<UserStatus>.GetInstance().playerState.emotional;
		foreach (int current in m_giftItemSortList)
		{
			GiftData.GiftItem giftItem = Singleton<UserStatus>.GetInstance().giftItemList[current];
			if(giftItem.isopen)
			{
				if(giftItem.num > 0 || (giftItem.salable && (giftItem.price <= 0 || num >= giftItem.price)))
				{
					return current;
				}
			}
		}
		if(m_giftItemSortList.Count > 0)
		{
			return m_giftItemSortList[0];
		}
		return 0;
	}

	/// <summary>
	/// Polls once per frame until the list icon's texture has loaded, then copies it into the
	/// detail panel's icon, which SetSelectedItem stored in m_selectedItemTexs beforehand.
	/// </summary>
	public IEnumerator ItemSelectedTexLoadWait()
	{
		while (m_selectedItemTexTarget.mainTexture == null)
		{
			yield return null;
		}
		m_selectedItemTexs.mainTexture = m_selectedItemTexTarget.mainTexture;
		SelectedBase.transform.FindChild("ItemIcon").gameObject.SetActive(true);
		SelectedBase.transform.FindChild("ItemIconLd").gameObject.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the detail panel only when the selection changes, and returns whether it did. The
	/// change sound plays only when there was a previous selection, so the first selection is
	/// silent.
	/// </summary>
	private bool SetSelectedItem(int _list_num)
	{
		bool changed_flg = false;
		if(m_select_num != _list_num)
		{
			changed_flg = true;
			if(m_select_num >= 0)
			{
				m_giftItemListObject[m_select_num].transform.FindChild("SelectFrame").gameObject.SetActive(false);
				SelectedBase.GetSafeComponent<AdxSoundPlay>().Play();
			}
			m_select_num = _list_num;
			Transform charaIconBase = m_giftItemListObject[m_select_num].transform;
			GameObject nextObj = charaIconBase.FindChild("SelectFrame").gameObject;
			nextObj.SetActive(true);
			UITweener tw = nextObj.GetSafeComponent<UITweener>();
			tw.ResetToBeginning();
			tw.PlayForward();

			GiftData.GiftItem giftItem = Singleton<UserStatus>.GetInstance().giftItemList[m_select_num];

			Transform charaIconBaseSel = SelectedBase.transform;

			UILabel text = charaIconBaseSel.FindChild("ItemName").GetComponent<UILabel>();
			text.text = giftItem.name;

			m_selectedItemTexTarget = charaIconBase.FindChild("ItemIcon").GetComponent<UITexture>();
			if(m_selectedItemIcon == null)
			{
				m_selectedItemIcon = charaIconBaseSel.FindChild("ItemIcon").gameObject;
			}
			// If the list icon has already loaded, its texture is reused directly. Otherwise the
			// panel shows its placeholder and the coroutine fills the icon in once loading
			// finishes.
			if (m_selectedItemTexTarget.mainTexture != null)
			{
				m_selectedItemIcon.SetActive(true);
				m_selectedItemIcon.GetComponent<UITexture>().mainTexture = m_selectedItemTexTarget.mainTexture;
			}
			else
			{
				StopCoroutine(ItemSelectedTexLoadWait());
				m_selectedItemIcon.SetActive(true);

				m_selectedItemTexs = m_selectedItemIcon.GetSafeComponent<UITexture>();
				m_selectedItemTexs.mainTexture = null;
				m_selectedItemIcon.SetActive(false);
				if(m_selectedItemIconLd == null)
				{
					m_selectedItemIconLd = charaIconBaseSel.FindChild("ItemIconLd").gameObject;
				}
				m_selectedItemIconLd.SetActive(true);

				StartCoroutine(ItemSelectedTexLoadWait());				
			}

			bool flg;

			// flg records whether the current character has received this item before, and it
			// decides whether the gauge text shows the real effect size.
			if(giftItem.sendCharaIDs != null)
			{
				flg = giftItem.sendCharaIDs.Contains(m_CharaID);
			}
			else
			{
				flg = false;
			}

			// num counts characters who like the item, and charaList holds those among them who
			// have already received it.
			List<int> charaList = new List<int>();
			int num = 0;
			if(giftItem.favList!=null && giftItem.sendCharaIDs!=null)
			{
				foreach (GiftData.GiftItem.favData current2 in giftItem.favList)
				{
					if(current2.type > GiftData.GiftItem.FAVTYPE._BAD)
					{
						num++;
						if(giftItem.sendCharaIDs.Count>0 && giftItem.sendCharaIDs.Contains(current2.charaID))
						{
							charaList.Add(current2.charaID);
						}
					}
				}	
			}

			if(num > 0)
			{
				if(charaList.Count>0)
				{
					Transform favIconBase = charaIconBaseSel.FindChild("FavIconBase");
					favIconBase.gameObject.SetActive(true);
					// Seven fixed icon slots. Received favorites beyond the seventh are not shown.
					for (int i = 0; i < 7; i++)
					{
						GameObject obj = favIconBase.FindChild("FavIcon" + (i+1)).gameObject;
						if(i < charaList.Count)
						{
							obj.SetActive(true);
							obj.GetSafeComponent<UISprite>().spriteName = "icon_favorite_" + charaList[i];
						}
						else
						{
							obj.SetActive(false);
						}
					}
					charaIconBaseSel.FindChild("FavIconLabel").gameObject.SetActive(false);
				}
				else
				{
					charaIconBaseSel.FindChild("FavIconBase").gameObject.SetActive(false);
					charaIconBaseSel.FindChild("FavIconLabel").gameObject.SetActive(true);
				}
			}
			else
			{
				charaIconBaseSel.FindChild("FavIconBase").gameObject.SetActive(false);
				charaIconBaseSel.FindChild("FavIconLabel").gameObject.SetActive(false);
			}

			string val = "[000000]量表：";
			if(!flg)
			{
				val += "[ff0000]？？？[-]UP";
			}
			else
			{
				// The tension value falls into four bands: below 50, 50–99, 100–199, and 200 or
				// more. For example, 120 falls in the third band.
				if(giftItem.tension<50)
				{
					val += "小UP";
				}
				else
				{
					if (giftItem.tension < 100)
					{
						val += "中UP";
					}
					else
					{
						if (giftItem.tension < 200)
						{
							val += "大UP";
						}
						else
						{
							val += "超UP";
						}
					}
				}
			}

			charaIconBaseSel.FindChild("ItemDetail1").GetComponent<UILabel>().text = val;

			// A priced item that is owned shows the count dropping by one. If it isn't owned, the
			// points balance after paying is shown instead, e.g. 500 points and price 120 gives
			// "500 → 380".
			if(giftItem.price > 0)
			{
				if(giftItem.num > 0)
				{
					nextObj = charaIconBaseSel.FindChild("ItemDetail3").gameObject;
					nextObj.SetActive(true);
					nextObj.GetComponent<UILabel>().text = "[000000]持有：" + giftItem.num.ToString() + " → " + Utility.ColorParameterDownStr + (giftItem.num - 1);
					charaIconBaseSel.FindChild("EpIcon").gameObject.SetActive(false);
					charaIconBaseSel.FindChild("ItemDetail2").gameObject.SetActive(false);
				}
				else
				{
					int ep = Singleton<UserStatus>.GetInstance().playerState.emotional;
					nextObj = charaIconBaseSel.FindChild("ItemDetail2").gameObject;
					nextObj.SetActive(true);
					nextObj.GetComponent<UILabel>().text = "[000000]" + ep.ToString() + " → " + Utility.ColorParameterDownStr + (ep - giftItem.price);
					charaIconBaseSel.FindChild("EpIcon").gameObject.SetActive(true);
					charaIconBaseSel.FindChild("ItemDetail3").gameObject.SetActive(false);
				}
			}
			else
			{
				charaIconBaseSel.FindChild("ItemDetail2").GetComponent<UILabel>().text = "[ff8000]免費"; 
				charaIconBaseSel.FindChild("EpIcon").gameObject.SetActive(false);
				charaIconBaseSel.FindChild("ItemDetail3").gameObject.SetActive(false);
			}

			tw = SelectedBase.GetSafeComponent<UITweener>();
			if(tw != null)
			{
				tw.ResetToBeginning();
				tw.PlayForward();
			}
		}
		SelectedBase.SetActive(true);
		return changed_flg;
	}

	/// <summary>
	/// Sends the order, using the tutorial variant when the controller is in its tutorial, then
	/// mirrors the result in the cached list. It clears newbie, takes one from a positive count,
	/// and adds the character to sendCharaIDs once, which changes the gauge and favorite displays
	/// on later selections.
	/// </summary>
	private void GiftItemRequest()
	{
		if(m_select_num >= 0)
		{
			GiftData.GiftItem giftItem = Singleton<UserStatus>.GetInstance().giftItemList[m_select_num];
			if(! m_Controller.IsTutorial())
			{
				MonoSingleton<RequestManager>.GetInstance().RequestOrderGiftItem(m_CharaID, giftItem.stdId, 0, true, true, true);
			}
			else
			{
				MonoSingleton<RequestManager>.GetInstance().RequestOrderGiftItemTutorial(m_CharaID, giftItem.stdId, 0, true, true, true);
			}
			Singleton<UserStatus>.GetInstance().giftItemList[m_select_num].newbie = false;
			if(Singleton<UserStatus>.GetInstance().giftItemList[m_select_num].num > 0)
			{
				Singleton<UserStatus>.GetInstance().giftItemList[m_select_num].num--;
			}
			if(!Singleton<UserStatus>.GetInstance().giftItemList[m_select_num].sendCharaIDs.Contains(m_CharaID))
			{
				Singleton<UserStatus>.GetInstance().giftItemList[m_select_num].sendCharaIDs.Add(m_CharaID);
			}
		}
	}

    void Awake()
    {
        m_isDecide = false;
    }

 

    void OnEnable()
    {
        SetBeginAnim();
    }

	/// <summary>
	/// The model is set every time, but the list is built and sorted only on the first call. Later
	/// calls reuse the existing frames and just reset the scroll and select the top eligible item.
	/// </summary>
	public void Init()
    {
		string charaName = StorySceneView.GetCharaNameID(m_CharaID);
		m_LAppModelTheatreBase.SetModel(charaName);

        if (m_initGiftItemList == false)
        {
            InitGiftItemList();
            SetSortName();
            SortGiftItemList();
            m_initGiftItemList = true;
        }
        UIScrollView val = m_GiftItemListBase.GetSafeComponent<UIScrollView>();
        val.ResetPosition();
        SetSelectedItem(GetActiveTopItemNum());
    }

	void Update ()
    {
        //モデルが有効であれば追従
        if (m_LAppModelTheatreBase.GetModel() != null)
        {
            //見る
            if (Input.GetMouseButton(0))
            {
                // While the button is held, the model looks at the pointer and the timer is reset
                // to 3 seconds. After release the timer counts down, and the gaze is reset once it
                // reaches zero.
                m_LAppModelTheatreBase.GetModel().SetLookAtScreen(Input.mousePosition.x, Input.mousePosition.y);
                lookat_timer = 3;
            }
            else
            {
                lookat_timer -= Time.deltaTime;
                if (lookat_timer <= 0)
                {
                    m_LAppModelTheatreBase.GetModel().SetLookAtScreen();
                }
            }
            //見る終わり

            float angle_x = Mathf.Clamp(-m_GyroBG.GetAngleY / 5.0f, -1.0f, 1.0f);
            // The gyro angle is scaled and clamped to [-1, 1]. For example, GetAngleY 2.5 gives
            // -0.5, and 10 is clamped to -1.
            m_LAppModelTheatreBase.GetModel().setAccel(angle_x ,0.0f ,0.0f);
        }
    }

	/// <summary>
	/// Ignores clicks during a transition and on dimmed frames (ID -1). Open items are selected,
	/// and a tap voice plays only when the selection actually changed, the model exists and it
	/// isn't already speaking. Locked items open the unlock dialog with their unlock text.
	/// </summary>
	public void OnClickID(int _id)
	{
        if (m_isDecide)
			return;

		if(_id < 0)return;

		GiftData.GiftItem giftItem = Singleton<UserStatus>.GetInstance().giftItemList[_id];

		if(giftItem.isopen)
		{
			if(SetSelectedItem(_id) && m_LAppModelTheatreBase.GetModel() != null)
			{
				if(! m_LAppModelTheatreBase.GetModel().isVoicePlaying())
				{
					string cueSheet = AdxSoundManager.CueSheetName[1];
					string cueName = tap_voice[m_CharaID - 1, UnityEngine.Random.Range(0, 3)];
					m_LAppModelTheatreBase.SetVoice(cueSheet, cueName, 0.5f, 1f);
				}
			}
		}else
		{
			OpenUnlockDialog(giftItem.unlockText);
		}
	}

	/// <summary>
	/// Clearing onFinished first drops any pending close callback before the dialog replays
	/// forward. GuardMask is shown for as long as the dialog is open.
	/// </summary>
	public void OpenUnlockDialog(string _msg)
	{
		UnlockDialog.SetActive(true);
		UnlockDialog.transform.FindChild("LabelMsg").GetSafeComponent<UILabel>().text = _msg;
		GuardMask.SetActive(true);
		UITweener tw = UnlockDialog.GetSafeComponent<UITweener>();
		tw.onFinished.Clear();
		tw.PlayForward();
		tw.ResetToBeginning();
		tw.PlayForward();
	}

	/// <summary>
	/// Sets m_isDecide so no input is accepted during the reverse tween. CloseUnlockDialog then
	/// hides the dialog and mask and clears the flag.
	/// </summary>
	public void PressCloseUnlockDialog()
	{
		m_isDecide = true;
		UITweener tw = UnlockDialog.GetSafeComponent<UITweener>();
		EventDelegate val = new EventDelegate();
		val.Set(this, "CloseUnlockDialog");
		EventDelegate.Add(tw.onFinished, val, true);
		tw.PlayReverse();
		tw.ResetToBeginning();
		tw.PlayReverse();
	}

	public void CloseUnlockDialog()
	{
		UnlockDialog.SetActive(false);
		GuardMask.SetActive(false);
		m_isDecide = false;
	}

	/// <summary>
	/// The request is sent immediately, before the 0.5 s fade starts. SetTweenAlpha receives tween
	/// by ref and returns the tween whose finish switches the controller's mode.
	/// </summary>
	public void PressChangeSubMode()
	{
		if(m_isDecide)
		{
			return;
		}
		GiftItemRequest();
		FadeMaskFull.SetActive(true);
		TweenAlpha tween = null;
		SetTweenAlpha(FadeMaskFull, ref tween, 0f, 1f, 0.5f, UITweener.Method.EaseIn);
		EventDelegate val = new EventDelegate();
		val.Set(this, "EventPressChangeSubMode");
		EventDelegate.Add(tween.onFinished, val, true);
		m_isDecide = true;
	}

	public void EventPressChangeSubMode()
	{
		m_isDecide = false;
		m_Controller.Mode = GiftMainController.MODE.gift_SCENE;
	}
}
