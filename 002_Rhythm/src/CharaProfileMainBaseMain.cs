/*
 * Drives a profile screen that pages through seven main characters in a looping scroll view, where
 * page n shows character ID n+1. Awake looks up the UI once, fills each page's profile and record
 * labels, then resets to page 0 in profile mode. Each frame, Update first detects page changes,
 * which moves the page dots and arrow icons and starts the slide-out tweens. Once the new Live2D
 * model is ready and scrolling has stopped, CheckCharaTexIn recolours the name plate and plays the
 * slide-in tweens. m_isChangePageWork gates the slide-in: OnFinishedTweenOut sets it and
 * OnFinishedTweenIn clears it.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class CharaProfileMainBaseMain : MonoBehaviour
{
	public CharaProfileController controller;

	public LAppModelTheatreBase l2dBase;

	public GameObject CastViewBase;

	/// <summary>
	/// The loops use the literal 7 instead, and every per-character array below needs exactly seven
	/// entries, indexed by page.
	/// </summary>
	private const int MAIN_CHARA_MAX = 7;

	private TabSwitchAction m_profileTab;

	private TabSwitchAction m_recordTab;

	/// <summary>
	/// Loaded into each page's record-tab character texture, indexed by page.
	/// </summary>
	private string[] charaTexAssetNameList = new string[]
	{
		"card_c_20001",
		"card_c_20019",
		"card_c_20037",
		"card_c_20055",
		"card_c_20073",
		"card_c_20091",
		"card_c_20109"
	};

	private TweenAlpha[] m_dispProfileInfo;

	private TweenAlpha[] m_dispRecordInfo;

	private PagePositionFrameCtrl m_pagePositionCtrl;

	private int m_nowPage;

	private ScrollViewLoopCtrl m_scrollPanel;

	private UISprite[] m_scrollBtnCharaIcon;

	/// <summary>
	/// Shown on the left and right arrows for the previous and next character, with the index
	/// wrapping at both ends.
	/// </summary>
	private string[] scrollBtnCharaSpriteNameList = new string[]
	{
		"charaprof_next_kyo",
		"charaprof_next_iori",
		"charaprof_next_sousei",
		"charaprof_next_hinata",
		"charaprof_next_takuto",
		"charaprof_next_amane",
		"charaprof_next_subaru"
	};

	private TweenPosition[] m_charaTexTween;

	private TweenPosition[] m_namePlateTween;

	private UITexture m_charaTex;

	private UISprite m_namePlate;

	private UISprite m_charaName;

	/// <summary>
	/// Per-page colour for the name plate and for the mini cast button's back plate.
	/// </summary>
	private Color[] namePlateColorList = new Color[]
	{
		Singleton<YmCmnLib>.GetInstance().Color(229, 40, 75, 255),
		Singleton<YmCmnLib>.GetInstance().Color(50, 127, 232, 255),
		Singleton<YmCmnLib>.GetInstance().Color(63, 219, 225, 255),
		Singleton<YmCmnLib>.GetInstance().Color(235, 224, 48, 255),
		Singleton<YmCmnLib>.GetInstance().Color(250, 170, 30, 255),
		Singleton<YmCmnLib>.GetInstance().Color(198, 80, 227, 255),
		Singleton<YmCmnLib>.GetInstance().Color(79, 197, 42, 255)
	};

	private string[] nameSpriteNameList = new string[]
	{
		"charaprof_name_kyo",
		"charaprof_name_iori",
		"charaprof_name_sousei",
		"charaprof_name_hinata",
		"charaprof_name_takuto",
		"charaprof_name_amane",
		"charaprof_name_subaru"
	};

	/// <summary>
	/// While true, CheckCharaTexIn may play the slide-in tweens for the current page.
	/// </summary>
	private bool m_isChangePageWork;

	private Transform m_guardMask;

	private RequestCtrl m_requestCtrl;

	private CommonDialogCtrl m_dialogCtrl;

	private UISprite m_miniCastBtnBackSpr;

	private UISprite m_miniCastBtnSpr;

	private CharaProfileMainBaseMain.INFO_MODE m_infoMode;

	/// <summary>
	/// ID of the last Live2D model requested. It starts at 0, so the first frame after Awake loads
	/// character 1.
	/// </summary>
	private int m_charaID;

	private void Awake()
	{
		// The lookups and label filling run only while m_profileTab is unset, but the mode and
		// tween reset at the end runs every time.
		if (this.m_profileTab == null)
		{
			this.m_guardMask = base.transform.SafeFind("GuardMaskPanel");
			this.m_requestCtrl = base.transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
			this.m_dialogCtrl = base.transform.SafeFind("CommonDialogBase").GetSafeComponent<CommonDialogCtrl>();
			this.m_miniCastBtnBackSpr = base.transform.SafeFind("CharaFrame/NamePlate/MiniCastBtn/BackPlate").GetSafeComponent<UISprite>();
			this.m_miniCastBtnSpr = this.m_miniCastBtnBackSpr.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
			// Page 0 is shown first, so if character 1 is the leader its button needs the "_b"
			// variant from the start.
			if (Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter == 1)
			{
				Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(this.m_miniCastBtnSpr, "chibicast_btn_0_b");
			}
			this.m_miniCastBtnBackSpr.color = this.namePlateColorList[0];
			Transform transform = base.transform.SafeFind("ProfileInfoFrame");
			this.m_profileTab = transform.SafeFind("TabFrame/ProfileTab").GetSafeComponent<TabSwitchAction>();
			this.m_recordTab = transform.SafeFind("TabFrame/RecordTab").GetSafeComponent<TabSwitchAction>();
			this.m_dispProfileInfo = new TweenAlpha[7];
			this.m_dispRecordInfo = new TweenAlpha[7];
			for (int i = 0; i < 7; i++)
			{
				this.m_dispProfileInfo[i] = transform.SafeFind("ScrollPanel/ContainsBase_" + i + "/CharaProfileStatusFrame_" + i + "/ProfileInfoBase").GetSafeComponent<TweenAlpha>();
				this.m_dispRecordInfo[i] = transform.SafeFind("ScrollPanel/ContainsBase_" + i + "/CharaProfileStatusFrame_" + i + "/RecordInfoBase").GetSafeComponent<TweenAlpha>();
			}
			this.m_pagePositionCtrl = transform.SafeFind("PagePositionFrame").GetSafeComponent<PagePositionFrameCtrl>();
			this.m_scrollPanel = transform.SafeFind("ScrollPanel").GetSafeComponent<ScrollViewLoopCtrl>();
			this.m_scrollBtnCharaIcon = new UISprite[2];
			this.m_scrollBtnCharaIcon[0] = transform.SafeFind("AllowBtnL/Image/CharaIcon").GetSafeComponent<UISprite>();
			this.m_scrollBtnCharaIcon[1] = transform.SafeFind("AllowBtnR/Image/CharaIcon").GetSafeComponent<UISprite>();
			this.m_charaTex = base.transform.SafeFind("CharaFrame/CharaTex").GetSafeComponent<UITexture>();
			this.m_charaTexTween = new TweenPosition[2];
			// The texture carries two TweenPosition components told apart by tweenGroup. Group 0
			// is played when the page changes, and group 1 once the new character is in place. A
			// missing group leaves its slot null.
			TweenPosition[] components = this.m_charaTex.gameObject.transform.GetComponents<TweenPosition>();
			for (int j = 0; j < components.Length; j++)
			{
				if (components[j].tweenGroup == 0)
				{
					this.m_charaTexTween[0] = components[j];
				}
				else if (components[j].tweenGroup == 1)
				{
					this.m_charaTexTween[1] = components[j];
				}
			}
			this.m_namePlate = base.transform.SafeFind("CharaFrame/NamePlate").GetSafeComponent<UISprite>();
			this.m_charaName = this.m_namePlate.gameObject.transform.SafeFind("NameSpr").GetSafeComponent<UISprite>();
			this.m_namePlateTween = new TweenPosition[2];
			TweenPosition[] components2 = this.m_namePlate.gameObject.transform.GetComponents<TweenPosition>();
			for (int k = 0; k < components2.Length; k++)
			{
				if (components2[k].tweenGroup == 0)
				{
					this.m_namePlateTween[0] = components2[k];
				}
				else if (components2[k].tweenGroup == 1)
				{
					this.m_namePlateTween[1] = components2[k];
				}
			}
			DramaData dramaList = Singleton<UserStatus>.GetInstance().dramaList;
			global::System.Collections.Generic.List<CardData> cardPictorialList = Singleton<UserStatus>.GetInstance().cardPictorialList;
			for (int l = 0; l < 7; l++)
			{
				// characterList is indexed by page, while the profile table takes the one-based
				// character ID.
				CharacterData characterData = Singleton<UserStatus>.GetInstance().characterList[l];
				CharacterDataProfileTable.CharacterDataMainProfile mainProfile = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)(l + 1));
				Transform transform2 = transform.SafeFind(string.Concat(new object[]
				{
					"ScrollPanel/ContainsBase_",
					l,
					"/CharaProfileStatusFrame_",
					l
				}));
				Transform transform3 = transform2.SafeFind("ProfileInfoBase");
				transform3.SafeFind("NameBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = string.Concat(new string[]
				{
					characterData.name,
					"（",
					mainProfile.furigana,
					"）／CV.",
					mainProfile.cv
				});
				transform3.SafeFind("BirthBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = mainProfile.birthday;
				transform3.SafeFind("ConstellationBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = mainProfile.constellation;
				transform3.SafeFind("BloodGroupBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = mainProfile.BloodTypeString;
				transform3.SafeFind("HomeGroupBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = mainProfile.hometown;
				transform3.SafeFind("HeightBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = mainProfile.HeightString;
				transform3.SafeFind("WeightBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = mainProfile.WeightString;
				transform3.SafeFind("FavoriteBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = mainProfile.favorite;
				transform3.SafeFind("HateBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = mainProfile.hate;
				transform3.SafeFind("HistoryBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = mainProfile.history;
				Transform transform4 = transform2.SafeFind("RecordInfoBase/BgBase");
				UITexture uitexture = transform4.SafeFind("CharaMaskPanel/CharaTex").GetSafeComponent<UITexture>();
				// Starts an asynchronous texture load into the record tab, and the callback object
				// is not kept.
				new TextureAssetCallBack(ref uitexture, this.charaTexAssetNameList[l], null);
				Transform transform5 = transform2.SafeFind("RecordInfoBase/InfoBase");
				transform5.SafeFind("LoveLvBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = string.Concat(new string[]
				{
					characterData.lovelyLvNum.ToString(),
					"／",
					characterData.lovelyLvMax.ToString()
				});
				int lovelyExp = characterData.lovelyExp;
				int lovelyExpMax = characterData.lovelyExpMax;
				transform5.SafeFind("LovePtBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = string.Concat(new string[]
				{
					lovelyExp.ToString(),
					"／",
					lovelyExpMax.ToString()
				});
				// Without drama data, both drama labels keep their authored text.
				if (dramaList != null)
				{
					DramaData.CharaList charaList = dramaList.MainCharaDrama[l];
					int count = Singleton<MasterStatus>.GetInstance().GetStoryLovelyCharacterList(l + 1).Count;
					// Counts the episodes held for the character against the master story total.
					// For example, 3 held out of 10 gives "3／10".
					int num = 0;
					using (global::System.Collections.Generic.List<DramaData.EpisodeData>.Enumerator enumerator = charaList.MainEpisode.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							DramaData.EpisodeData episodeData = enumerator.Current;
							num++;
						}
					}
					transform5.SafeFind("DramaPlayBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = string.Concat(new string[]
					{
						num.ToString(),
						"／",
						count.ToString()
					});
					count = Singleton<MasterStatus>.GetInstance().GetStoryMemberCharacterList(l + 1).Count;
					num = 0;
					using (global::System.Collections.Generic.List<DramaData.EpisodeData>.Enumerator enumerator2 = charaList.SubEpisode.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							DramaData.EpisodeData episodeData2 = enumerator2.Current;
							num++;
						}
					}
					transform5.SafeFind("DramaGetBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = string.Concat(new string[]
					{
						num.ToString(),
						"／",
						count.ToString()
					});
				}
				transform5.SafeFind("PresentBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = characterData.presentNum.ToString() + "次";
				if (cardPictorialList != null)
				{
					// num3 counts this character's cards, num2 those with totalNum above zero, and
					// num4 those that also have levelMaxNum above zero. For example, 5 cards with
					// 2 owned and 1 maxed give "2／5" and "1人".
					int num2 = 0;
					int num3 = 0;
					int num4 = 0;
					foreach (CardData cardData in cardPictorialList)
					{
						if (cardData.characterId == l + 1)
						{
							num3++;
							if (cardData.totalNum > 0)
							{
								num2++;
								if (cardData.levelMaxNum > 0)
								{
									num4++;
								}
							}
						}
					}
					transform5.SafeFind("CastGetBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = num2 + "／" + num3;
					transform5.SafeFind("CastStatBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = num4 + "人";
				}
			}
		}
		this.m_infoMode = CharaProfileMainBaseMain.INFO_MODE.PROFILE;
		this.m_profileTab.Switch();
		this.m_nowPage = 0;
		this.m_pagePositionCtrl.Setting(7);
		this.SetActivePagePoint(this.m_nowPage);
		// Setting this true, with the slide-in tweens reset and disabled, lets CheckCharaTexIn
		// play the first slide-in without waiting for a slide-out.
		this.m_isChangePageWork = true;
		this.m_charaTexTween[1].ResetToBeginning();
		this.m_namePlateTween[1].ResetToBeginning();
		this.m_charaTexTween[1].enabled = false;
		this.m_namePlateTween[1].enabled = false;
	}

	public void OnClickTab()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
		// The clicked tab is identified by its button name. A click on the tab already shown does
		// nothing, and both tabs are always switched together.
		string name = UIButton.current.name;
		if (!(name == "ProfileTab"))
		{
			if (name == "RecordTab")
			{
				if (this.m_infoMode != CharaProfileMainBaseMain.INFO_MODE.RECORD)
				{
					this.m_profileTab.Switch();
					this.m_recordTab.Switch();
					this.m_infoMode = CharaProfileMainBaseMain.INFO_MODE.RECORD;
					for (int i = 0; i < 7; i++)
					{
						this.m_dispProfileInfo[i].PlayForward();
						// The incoming panel is activated before its fade so it can be seen during
						// the tween. The outgoing panel stays active.
						this.m_dispRecordInfo[i].gameObject.SetActive(true);
						this.m_dispRecordInfo[i].PlayForward();
					}
				}
			}
		}
		else if (this.m_infoMode != CharaProfileMainBaseMain.INFO_MODE.PROFILE)
		{
			this.m_profileTab.Switch();
			this.m_recordTab.Switch();
			this.m_infoMode = CharaProfileMainBaseMain.INFO_MODE.PROFILE;
			for (int j = 0; j < 7; j++)
			{
				this.m_dispProfileInfo[j].gameObject.SetActive(true);
				this.m_dispProfileInfo[j].PlayReverse();
				this.m_dispRecordInfo[j].PlayReverse();
			}
		}
	}

	/// <summary>
	/// Shows the current page's dot at full scale and shrinks every other dot to 0.7.
	/// </summary>
	private void SetActivePagePoint(int idx_)
	{
		UISprite[] spriteList = this.m_pagePositionCtrl.GetSpriteList();
		for (int i = 0; i < spriteList.Length; i++)
		{
			if (i == idx_)
			{
				spriteList[i].transform.localScale = new Vector3(1f, 1f, 1f);
			}
			else
			{
				spriteList[i].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			}
		}
	}

	/// <summary>
	/// Runs only while the scroll view is not working.
	/// </summary>
	private void CheckPageChange()
	{
		if (this.m_nowPage == this.m_scrollPanel.GetPageNo())
		{
			return;
		}
		this.m_nowPage = this.m_scrollPanel.GetPageNo();
		this.SetActivePagePoint(this.m_nowPage);
		// Neighbours wrap around. Page 0 shows page 6 on the left and page 1 on the right, and
		// page 6 shows page 5 and page 0.
		int num = (this.m_nowPage - 1 < 0) ? 6 : (this.m_nowPage - 1);
		int num2 = (this.m_nowPage + 1 >= 7) ? 0 : (this.m_nowPage + 1);
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(this.m_scrollBtnCharaIcon[0], this.scrollBtnCharaSpriteNameList[num]);
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(this.m_scrollBtnCharaIcon[1], this.scrollBtnCharaSpriteNameList[num2]);
		// A slide-out starts only if the slide-in is running or the texture sits at the slide-out
		// start x. A slide-out already in progress simply continues. Clearing m_isChangePageWork
		// holds the slide-in back until OnFinishedTweenOut.
		if (this.m_charaTexTween[1].enabled || this.m_charaTex.transform.localPosition.x == this.m_charaTexTween[0].from.x)
		{
			this.m_isChangePageWork = false;
			this.m_charaTexTween[1].enabled = false;
			this.m_namePlateTween[1].enabled = false;
			this.m_charaTexTween[0].ResetToBeginning();
			this.m_charaTexTween[0].PlayForward();
			this.m_namePlateTween[0].ResetToBeginning();
			this.m_namePlateTween[0].PlayForward();
		}
	}

	public void OnFinishedTweenOut()
	{
		this.m_isChangePageWork = true;
	}

	public void OnFinishedTweenIn()
	{
		this.m_isChangePageWork = false;
		AssetbundleLoader.UnloadUnusedAssets();
	}

	private void CheckCharaTexIn()
	{
		// The model switch ignores the tween gate and needs only a new page and a stopped scroll
		// view. That lets the model load while the slide-out is still playing.
		if (this.m_charaID != this.m_nowPage + 1 && !this.m_scrollPanel.IsWorking() && !this.m_scrollPanel.IsMomentum())
		{
			this.l2dBase.SetModel(StorySceneView.GetCharaNameID(this.m_nowPage + 1));
			this.m_charaID = this.m_nowPage + 1;
		}
		if (!this.m_isChangePageWork)
		{
			return;
		}
		if (!this.l2dBase.isInitialized())
		{
			return;
		}
		if (this.m_charaTexTween[1].enabled)
		{
			return;
		}
		if (this.m_scrollPanel.IsWorking() || this.m_scrollPanel.IsMomentum())
		{
			return;
		}
		this.m_namePlate.color = this.namePlateColorList[this.m_nowPage];
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(this.m_charaName, this.nameSpriteNameList[this.m_nowPage]);
		// The sprite name uses the zero-based page. For example, page 2 gives "chibicast_btn_2_b"
		// when that character is the leader and "chibicast_btn_2_a" otherwise.
		if (Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter == this.m_nowPage + 1)
		{
			Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(this.m_miniCastBtnSpr, "chibicast_btn_" + this.m_nowPage + "_b");
		}
		else
		{
			Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(this.m_miniCastBtnSpr, "chibicast_btn_" + this.m_nowPage + "_a");
		}
		this.m_miniCastBtnBackSpr.color = this.namePlateColorList[this.m_nowPage];
		this.m_charaTexTween[0].enabled = false;
		this.m_namePlateTween[0].enabled = false;
		this.m_charaTexTween[1].ResetToBeginning();
		this.m_charaTexTween[1].PlayForward();
		this.m_namePlateTween[1].ResetToBeginning();
		this.m_namePlateTween[1].PlayForward();
	}

	public void OnClickDecideMiniCast()
	{
		int num = this.m_nowPage + 1;
		// Picking the current leader again only shows an info dialog, and no request is sent.
		if (num == Singleton<UserStatus>.GetInstance().playerState.leaderCharacter)
		{
			this.m_dialogCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/TitleLabel").GetSafeComponent<UILabel>().text = "不可設定劇場Q版演員";
			this.m_dialogCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>().text = "本演員已經是劇場的Q版演員了";
			this.m_dialogCtrl.Open(null);
			return;
		}
		// RequestCtrl runs OnRequestOrderSetLeaderChar to send the request, and afterwards calls
		// OnFinishedRequestOrderSetLeaderChar.
		this.m_requestCtrl.OrderRequest(new EventDelegate.Callback(this.OnRequestOrderSetLeaderChar), new EventDelegate.Callback(this.OnFinishedRequestOrderSetLeaderChar), true);
	}

	private void OnRequestOrderSetLeaderChar()
	{
		int cid = this.m_nowPage + 1;
		MonoSingleton<RequestManager>.GetInstance().RequestOrderSetLeaderChar(cid, false, true, true);
	}

	private void OnFinishedRequestOrderSetLeaderChar()
	{
		// The button switches to the leader variant for the current page without checking the
		// request result.
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(this.m_miniCastBtnSpr, "chibicast_btn_" + this.m_nowPage + "_b");
		this.m_dialogCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/TitleLabel").GetSafeComponent<UILabel>().text = "設定為劇場Q版演員";
		this.m_dialogCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>().text = "已將本演員設定為劇場的Q版演員";
		this.m_dialogCtrl.Open(null);
	}

	public void OnClickCastView()
	{
		this.controller.GetFadeCtrl().Out(new EventDelegate.Callback(this.OnFinishedFadeOutCastView), 0f);
	}

	private void OnFinishedFadeOutCastView()
	{
		// The cast view is given the current page's character before it is shown.
		base.gameObject.SetActive(false);
		this.CastViewBase.GetSafeComponent<CharaProfileCastView>().ViewCast = StorySceneView.GetCharaNameID(this.m_nowPage + 1);
		this.CastViewBase.SetActive(true);
	}

	public void OnFinishedFadeInCastView()
	{
		// Restores the same slide-in state as Awake, so returning from the cast view plays the
		// slide-in again for the current page.
		this.m_isChangePageWork = true;
		this.m_charaTexTween[1].ResetToBeginning();
		this.m_namePlateTween[1].ResetToBeginning();
		this.m_charaTexTween[1].enabled = false;
		this.m_namePlateTween[1].enabled = false;
	}

	private void Update()
	{
		// The guard mask panel is shown exactly while the scroll view reports that it is fitting.
		if (this.m_scrollPanel.IsFitting())
		{
			this.m_guardMask.gameObject.SetActive(true);
		}
		else
		{
			this.m_guardMask.gameObject.SetActive(false);
		}
		if (!this.m_scrollPanel.IsWorking())
		{
			this.CheckPageChange();
		}
		this.CheckCharaTexIn();
	}

	private enum INFO_MODE
	{
		PROFILE,
		RECORD
	}
}
