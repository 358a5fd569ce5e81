/*
 * Shows each login bonus entry from UserStatus in turn. For entry m_idx, it picks a background and
 * panel by bonus type, fills up to seven reward icons and places stamps. Loading the background
 * starts the alpha fade-in. The stamp callback plays voice and sound and restarts m_tweenParam.
 * OnFinishedTweenWait opens the reward dialog, whose callback shows the message text. Taps finish
 * or hide that text and reverse the fade. When the fade-out ends, OnFinishedTween moves on to the
 * next entry, or hides everything and calls the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginBonusBase2Main : SystemCtrlBase
{
	private ContinuousBonusBaseMain m_continuousBonusBase;

	private EventBonusBaseMain m_eventBonusBase;

	private BirthdayBonusBaseMain m_birthdayBonusBase;

	private TweenAlpha m_tweenAlpha;

	private TweenParam m_tweenParam;

	private const string PREFS_KEY_LOGIN_TIME = "dorvelio_is_login_bonus_disp";

	private GameObject m_stampBase;

	/// <summary>
	/// Stamp for today's reward, or for the first reward of a birthday bonus.
	/// </summary>
	private MarkEffectCtrl m_stampClone;

	/// <summary>
	/// Holds the clone made for the last birthday icon after the first one; it stays null for other
	/// bonus types.
	/// </summary>
	private MarkEffectCtrl m_stampClone2;

	private CommonDialogCtrl m_commonDialog;

	private BonusGetDialogCtrl m_bonusGetCtrl;

	private MsgWindowCtrl m_mesWindow;

	private MsgWindowCtrl m_mesWindowMono;

	/// <summary>
	/// Gates OnClickText. It is set only after the message window is shown, so taps during tweens
	/// and the dialog do nothing.
	/// </summary>
	private bool m_tapEnable;

	/// <summary>
	/// Index into loginBonus.bonusInfoList of the entry being shown. It starts at 0 and is advanced
	/// after each fade-out.
	/// </summary>
	private int m_idx;

	private UITexture m_bgTex;

	private PlayerData.LoginBonusInfo m_info;

	private const int VOICE_PTN = 3;

	private const int ICON_MAX = 7;

	/// <summary>
	/// Rows are characters: charaId 1–7 maps to rows 0–6. Columns are the three variants, one of
	/// which is picked at random in OnFinishedTweenStamp.
	/// </summary>
	private string[,] voiceAssetNameList = new string[7, 3]
	{
		{ "sv_01006", "sv_01007", "sv_01008" },
		{ "sv_02006", "sv_02007", "sv_02008" },
		{ "sv_03006", "sv_03007", "sv_03008" },
		{ "sv_04006", "sv_04007", "sv_04008" },
		{ "sv_05006", "sv_05007", "sv_05008" },
		{ "sv_06006", "sv_06007", "sv_06008" },
		{ "sv_07006", "sv_07007", "sv_07008" }
	};

	/// <summary>
	/// Indexed directly by charaId, so slot 0 is empty and ids 1–7 select a background.
	/// </summary>
	private string[] continuousBgName = new string[8]
	{
		string.Empty, "loginbonus_normal_kyo", "loginbonus_normal_iori", "loginbonus_normal_sousei", "loginbonus_normal_hinata", "loginbonus_normal_takuto", "loginbonus_normal_amane", "loginbonus_normal_subaru"
	};

	private string[] birthdayBgName = new string[8]
	{
		string.Empty, "loginbonus_birthday_kyo", "loginbonus_birthday_iori", "loginbonus_birthday_sousei", "loginbonus_birthday_hinata", "loginbonus_birthday_takuto", "loginbonus_birthday_amane", "loginbonus_birthday_subaru"
	};

	/// <summary>
	/// Called by Term after the last entry without a null check, so SetCallback must run before the
	/// sequence ends.
	/// </summary>
	private EventDelegate.Callback m_callback;

	private void Awake()
	{
		if (m_continuousBonusBase == null)
		{
			m_continuousBonusBase = base.transform.SafeFind("ContinuousBonusBase").GetSafeComponent<ContinuousBonusBaseMain>();
			m_eventBonusBase = base.transform.SafeFind("EventBonusBase").GetSafeComponent<EventBonusBaseMain>();
			m_birthdayBonusBase = base.transform.SafeFind("BirthdayBonusBase").GetSafeComponent<BirthdayBonusBaseMain>();
			m_tweenAlpha = base.transform.GetSafeComponent<TweenAlpha>();
			m_tweenParam = base.transform.GetSafeComponent<TweenParam>();
			m_stampBase = base.transform.SafeFind("MarkEffectBase").gameObject;
			m_commonDialog = base.transform.SafeFind("CommonDialogBase").GetSafeComponent<CommonDialogCtrl>();
			m_bonusGetCtrl = m_commonDialog.transform.GetSafeComponent<BonusGetDialogCtrl>();
			m_mesWindow = base.transform.SafeFind("MesWindow").GetSafeComponent<MsgWindowCtrl>();
			m_mesWindowMono = base.transform.SafeFind("MesWindowMono").GetSafeComponent<MsgWindowCtrl>();
			m_tapEnable = false;
			m_bgTex = base.transform.SafeFind("Bg").GetSafeComponent<UITexture>();
		}
		// Restarts from the first entry. SettingLoginBonus reads loginBonus.bonusInfoList without
		// a null check, so loginBonus must exist (see IsDispCheck) when this runs.
		m_idx = 0;
		SettingLoginBonus();
	}

	public void SetCallback(EventDelegate.Callback cb_)
	{
		m_callback = cb_;
	}

	public void Begin()
	{
		m_tweenAlpha.PlayForward();
	}

	/// <summary>
	/// Prefixes the player id, e.g. id 42 gives "42_dorvelio_is_login_bonus_disp".
	/// </summary>
	private string MakeUserPrefsKey()
	{
		return Singleton<UserStatus>.GetInstance().playerBasic.id + "_dorvelio_is_login_bonus_disp";
	}

	/// <summary>
	/// Only checks that loginBonus exists, not that its list has entries.
	/// </summary>
	public bool IsDispCheck()
	{
		if (Singleton<UserStatus>.GetInstance().loginBonus == null)
		{
			return false;
		}
		return true;
	}

	public bool IsDisp()
	{
		return IsDispCheck();
	}

	/// <summary>
	/// Fills the IconBase_0 to IconBase_6 children of parent_ and stops at the first missing one.
	/// Slots past itemList are cleared. Filled slots get the small icon, a count label and stamps.
	/// </summary>
	private void IconSetting(Transform parent_)
	{
		for (int i = 0; i < 7; i++)
		{
			Transform iconBase = parent_.Find("IconBase_" + i);
			if (iconBase == null)
			{
				break;
			}
			// Resets the slot before the reward's icon texture is requested, so a reused panel
			// shows no leftover icon, label or mark.
			iconBase.SafeFind("IconTex").GetSafeComponent<UITexture>().mainTexture = (Texture)Resources.Load("DORVELIO/Common/Effect/dot_clear");
			iconBase.SafeFind("InfoLabel").GetSafeComponent<UILabel>().text = string.Empty;
			iconBase.SafeFind("GetMark").gameObject.SetActive(false);
			if (i < m_info.itemList.Count)
			{
				AssetData.Asset asset = m_info.itemList[i];
				UITexture texture = iconBase.SafeFind("IconTex").GetSafeComponent<UITexture>();
				new TextureAssetCallBack(ref texture, asset.fileIconS, null);
				UILabel infoLabel = iconBase.SafeFind("InfoLabel").GetSafeComponent<UILabel>();
				infoLabel.text = string.Empty;
				switch ((AssetData.TYPE)asset.assetType)
				{
				case AssetData.TYPE.ITEM:
					switch (asset.assetId)
					{
					case 1001:
					case 1002:
						// Only these two item ids show a count, e.g. assetNum 5 gives "x 5"; other
						// items leave the label blank.
						infoLabel.text = "x " + asset.assetNum;
						break;
					}
					break;
				case AssetData.TYPE.CARD:
				case AssetData.TYPE.MONEY:
				case AssetData.TYPE.BACKSTAGE:
				case AssetData.TYPE.EVENT:
				case AssetData.TYPE.STAMINA:
				case AssetData.TYPE.TICKET:
				case AssetData.TYPE.PACKAGE:
				case AssetData.TYPE.AVATAR:
				case AssetData.TYPE.FIRST_SELECT:
				case AssetData.TYPE.AGREE:
				case AssetData.TYPE.EVENT_TICKET:
					break;
				case AssetData.TYPE.GACHA:
				case AssetData.TYPE.EXP:
				case AssetData.TYPE.EMOTIONAL:
				case AssetData.TYPE.FRIENDLY:
				case AssetData.TYPE.LOVELY:
					// Point-type assets show the amount, e.g. 30 gives "30pt".
					infoLabel.text = asset.assetNum + "pt";
					break;
				}
				// Non-birthday bonuses mark earlier slots with GetMark and animate a stamp on slot
				// getIdx. Birthday bonuses stamp every listed reward.
				if (m_info.bonusType != PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY)
				{
					if (i < m_info.getIdx)
					{
						iconBase.SafeFind("GetMark").gameObject.SetActive(true);
					}
					else if (i == m_info.getIdx)
					{
						GameObject stampObject = (GameObject)UnityEngine.Object.Instantiate(m_stampBase);
						m_stampClone = stampObject.GetSafeComponent<MarkEffectCtrl>();
						m_stampClone.gameObject.transform.parent = iconBase;
						m_stampClone.gameObject.transform.localScale = Vector3.one;
						m_stampClone.gameObject.transform.localPosition = Vector3.zero;
						// Only today's stamp reports back, so OnFinishedTweenStamp runs once for
						// non-birthday entries.
						m_stampClone.Begin(OnFinishedTweenStamp, 0f);
					}
				}
				else if (i == 0)
				{
					GameObject firstStampObject = (GameObject)UnityEngine.Object.Instantiate(m_stampBase);
					m_stampClone = firstStampObject.GetSafeComponent<MarkEffectCtrl>();
					m_stampClone.gameObject.transform.parent = iconBase;
					m_stampClone.gameObject.transform.localScale = Vector3.one;
					m_stampClone.gameObject.transform.localPosition = Vector3.zero;
					// The first birthday stamp has no callback. Each later one starts after a 0.2
					// delay and calls OnFinishedTweenStamp.
					m_stampClone.Begin(null, 0f);
				}
				else
				{
					GameObject secondStampObject = (GameObject)UnityEngine.Object.Instantiate(m_stampBase);
					m_stampClone2 = secondStampObject.GetSafeComponent<MarkEffectCtrl>();
					m_stampClone2.gameObject.transform.parent = iconBase;
					m_stampClone2.gameObject.transform.localScale = Vector3.one;
					m_stampClone2.gameObject.transform.localPosition = Vector3.zero;
					m_stampClone2.Begin(OnFinishedTweenStamp, 0.2f);
				}
				continue;
			}
			iconBase.SafeFind("IconTex").GetSafeComponent<UITexture>().mainTexture = (Texture)Resources.Load("DORVELIO/Common/Effect/dot_clear");
			iconBase.SafeFind("InfoLabel").GetSafeComponent<UILabel>().text = string.Empty;
			// Past itemList, GetMark is hidden by disabling its sprite rather than by deactivating
			// the object.
			iconBase.SafeFind("GetMark").GetSafeComponent<UISprite>().enabled = false;
		}
	}

	/// <summary>
	/// Hides every panel and this object, then returns control through m_callback.
	/// </summary>
	private void Term()
	{
		m_continuousBonusBase.gameObject.SetActive(false);
		m_eventBonusBase.gameObject.SetActive(false);
		m_birthdayBonusBase.gameObject.SetActive(false);
		base.gameObject.SetActive(false);
		m_callback();
	}

	/// <summary>
	/// Shows only the panel that matches m_info.bonusType, and the background load callback starts
	/// the fade-in. Continuous and birthday types index the name arrays by charaId. Non-birthday
	/// types pass only itemList[getIdx] to the reward dialog, while birthday passes the whole list.
	/// </summary>
	private void SettingLoginBonus()
	{
		m_continuousBonusBase.gameObject.SetActive(false);
		m_eventBonusBase.gameObject.SetActive(false);
		m_birthdayBonusBase.gameObject.SetActive(false);
		m_info = Singleton<UserStatus>.GetInstance().loginBonus.bonusInfoList[m_idx];
		List<AssetData.Asset> list = new List<AssetData.Asset>();
		switch (m_info.bonusType)
		{
		case PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS:
			new TextureAssetCallBack(ref m_bgTex, continuousBgName[m_info.charaId], OnFinishedLoadBg);
			IconSetting(m_continuousBonusBase.transform);
			m_continuousBonusBase.gameObject.SetActive(true);
			list.Add(m_info.itemList[m_info.getIdx]);
			m_bonusGetCtrl.Setting(list);
			break;
		case PlayerData.LOGIN_BONUS_TYPE.BEGINER:
			new TextureAssetCallBack(ref m_bgTex, "loginbonus_event_beginner", OnFinishedLoadBg);
			IconSetting(m_eventBonusBase.transform);
			m_eventBonusBase.gameObject.SetActive(true);
			list.Add(m_info.itemList[m_info.getIdx]);
			m_bonusGetCtrl.Setting(list);
			break;
		case PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY:
			new TextureAssetCallBack(ref m_bgTex, birthdayBgName[m_info.charaId], OnFinishedLoadBg);
			IconSetting(m_birthdayBonusBase.transform);
			m_birthdayBonusBase.gameObject.SetActive(true);
			m_bonusGetCtrl.Setting(m_info.itemList);
			break;
		case PlayerData.LOGIN_BONUS_TYPE.COMMON:
			// e.g. charaId 3 loads "loginbonus_common_3".
			new TextureAssetCallBack(ref m_bgTex, "loginbonus_common_" + m_info.charaId, OnFinishedLoadBg);
			IconSetting(m_eventBonusBase.transform);
			m_eventBonusBase.gameObject.SetActive(true);
			list.Add(m_info.itemList[m_info.getIdx]);
			m_bonusGetCtrl.Setting(list);
			break;
		}
	}

	public void OnFinishedLoadBg(UITexture _tex)
	{
		// The fade-in starts only after the background texture has been delivered.
		Begin();
	}

	public void OnFinishedTween()
	{
		// An alpha value of 1 means the fade-in has ended, so the stamps are shown. Any other
		// value means the fade-out started in OnClickText has ended.
		if (m_tweenAlpha.value == 1f)
		{
			m_stampClone.gameObject.SetActive(true);
			if (m_stampClone2 != null)
			{
				m_stampClone2.gameObject.SetActive(true);
			}
		}
		else
		{
			m_idx++;
			// Stamps are destroyed before the next entry is built, because IconSetting
			// instantiates new ones.
			UnityEngine.Object.Destroy(m_stampClone.gameObject);
			if (m_stampClone2 != null)
			{
				UnityEngine.Object.Destroy(m_stampClone2.gameObject);
				m_stampClone2 = null;
			}
			// e.g. with two entries, m_idx goes from 0 to 1 and the screen is rebuilt, then from 1
			// to 2 and Term runs.
			if (m_idx < Singleton<UserStatus>.GetInstance().loginBonus.bonusInfoList.Count)
			{
				SettingLoginBonus();
			}
			else
			{
				Term();
			}
		}
	}

	public void OnFinishedTweenStamp()
	{
		// Only continuous bonuses play a voice. Row charaId-1 is used, and Random.Range(0, 3)
		// gives column 0, 1 or 2 because the integer upper bound is exclusive.
		if (m_info.bonusType == PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS)
		{
			int charaIdx = m_info.charaId - 1;
			int nextAssetIdx = UnityEngine.Random.Range(0, 3);
			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(voiceAssetNameList[charaIdx, nextAssetIdx], AdxSoundManager.CueSheetType.VOICE, false);
		}
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_36", AdxSoundManager.CueSheetType.COMMON_SE, false);
		// Rewinding first lets m_tweenParam replay from its start for each entry.
		m_tweenParam.ResetToBeginning();
		m_tweenParam.PlayForward();
		m_tweenParam.enabled = true;
	}

	public void OnFinishedTweenWait()
	{
		// Passes OnFinishedCommonDialog as the dialog's callback.
		m_commonDialog.Open(OnFinishedCommonDialog);
	}

	public void OnFinishedCommonDialog()
	{
		Debug.Log("dialog opened");
		// Every listed bonus type shows m_info.text in the mono window, and taps are enabled
		// afterwards.
		switch (m_info.bonusType)
		{
		case PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS:
			m_mesWindowMono.SetShow(m_info.text);
			break;
		case PlayerData.LOGIN_BONUS_TYPE.BEGINER:
		case PlayerData.LOGIN_BONUS_TYPE.COMMON:
			m_mesWindowMono.SetShow(m_info.text);
			break;
		case PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY:
			m_mesWindowMono.SetShow(m_info.text);
			break;
		}
		m_tapEnable = true;
	}

	public void OnClickText()
	{
		if (!m_tapEnable)
		{
			return;
		}
		// Cleared first so that further taps are ignored during the fade-out.
		m_tapEnable = false;
		switch (m_info.bonusType)
		{
		case PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS:
			// A tap while the text is still appearing shows all of it and re-enables taps. A tap
			// after the text finishes hides the window and reverses the alpha tween.
			if (!m_mesWindowMono.IsTextFinish())
			{
				m_mesWindowMono.SetDispAllMes();
				m_tapEnable = true;
			}
			else
			{
				m_mesWindowMono.SetHide();
				m_tweenAlpha.PlayReverse();
			}
			break;
		case PlayerData.LOGIN_BONUS_TYPE.BEGINER:
		case PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY:
		case PlayerData.LOGIN_BONUS_TYPE.COMMON:
			if (!m_mesWindowMono.IsTextFinish())
			{
				m_mesWindowMono.SetDispAllMes();
				m_tapEnable = true;
			}
			else
			{
				m_mesWindowMono.SetHide();
				m_tweenAlpha.PlayReverse();
			}
			break;
		}
	}
}
