/*
 * Runs a home-screen month calendar where the player attaches a character and a comment to each
 * day. It also runs two pop-ups for today: one for the player's own entry and one for an official
 * entry from UserStatus.scheduleList. Entries are stored as JSON in PlayerPrefs, under keys built
 * from the player id and the date. Open builds the grid in order: SettingSchedulePanel indexes
 * official entries by day, CreateScheduleData merges saved and official data into per-day records,
 * and CreateScheduleObject clones one template cell per day. Clicking a day opens an edit dialog
 * whose close handler writes or deletes that day's key. Every slide shares one TweenPosition whose
 * onFinished is rebound before each play, and m_isWorking blocks input while a slide runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HomeScheduleCtrl : SystemCtrlBase
{
	/// <summary>
	/// Shape stored as JSON under CreatePrefsKey; isNotification records that today's pop-up for
	/// this entry has already been shown.
	/// </summary>
	public class SCHEDULE_DATE_SAVE_DATA
	{
		public CharacterData.ID chara;

		public string comment;

		public bool isNotification;
	}

	/// <summary>
	/// In-memory record for one calendar cell, combining the player's saved entry, any official
	/// entry for that day and the cell object cloned for it.
	/// </summary>
	private class SCHEDULE_DATE_DATA
	{
		public string official;

		public string url;

		public CharacterData.ID chara;

		public string comment;

		/// <summary>
		/// Column 0 to 6 in the week row, computed in CreateScheduleData from the blank-day offset
		/// plus the day index.
		/// </summary>
		public int posId;

		/// <summary>
		/// Created in CreateScheduleObject and destroyed in OnFinishedPanelOut.
		/// </summary>
		public GameObject obj;

		/// <summary>
		/// Touches only chara and comment, while SetRequestData touches only official and url, so
		/// applying both in either order gives the same record.
		/// </summary>
		public void SetSaveData(SCHEDULE_DATE_SAVE_DATA save_)
		{
			chara = save_.chara;
			comment = save_.comment;
		}

		public void SetRequestData(ScheduleData request_)
		{
			official = request_.official;
			url = request_.url;
		}
	}

	/// <summary>
	/// The player id and the date are appended after this prefix; the official key below uses the
	/// same layout.
	/// </summary>
	private const string PREFS_KEY = "dorvelio_home_schedule_";

	/// <summary>
	/// Only the presence of this key matters; OpenNowOfficialSchedule writes 1 once the official
	/// pop-up has been shown.
	/// </summary>
	private const string OFFICIAL_PREFS_KEY = "dorvelio_home_schedule_official_";

	private const int STRING_RIMIT = 150;

	private const string CHARA_OFFICIAL_TEXT = "有官方發來的\n通知喔！";

	private const int VOICE_PTN = 3;

	/// <summary>
	/// Maps day number (1-based) to SCHEDULE_DATE_DATA for the displayed month; replaced with a new
	/// table on every Open.
	/// </summary>
	private HashGeneric m_scheduleHash;

	private UILabel m_yearLabel;

	private UILabel m_monthLabel;

	private GameObject m_dayBase;

	private UIInput m_input;

	private TweenPosition m_tweener;

	/// <summary>
	/// Set while a slide tween or transition is in progress; click and close handlers return early
	/// while it is true.
	/// </summary>
	private bool m_isWorking;

	/// <summary>
	/// Stored by the two Open*Schedule methods and invoked after the notification has slid back
	/// out.
	/// </summary>
	private EventDelegate.Callback m_callback;

	private int m_year;

	private int m_month;

	private int m_day;

	/// <summary>
	/// Day number of the cell whose edit dialog is open, read by the dialog's button handlers.
	/// </summary>
	private int m_currentDataKey;

	/// <summary>
	/// Row of voiceAssetNameList used once the notification finishes sliding in.
	/// </summary>
	private int m_voiceCharaId;

	private List<ScheduleData> m_requestList;

	/// <summary>
	/// Keyed only by the day part of each official entry's date; the year and month parts are not
	/// compared here.
	/// </summary>
	private HashGeneric m_requestHash;

	/// <summary>
	/// Days in each month, January first, for a common year; February becomes 29 wherever
	/// IsLeapYear returns true.
	/// </summary>
	private int[] ndays = new int[12]
	{
		31, 28, 31, 30, 31, 30, 31, 31, 30, 31,
		30, 31
	};

	/// <summary>
	/// Indexed by the character ID cast to int, with slot 0 left empty.
	/// </summary>
	private string[] CharaSprName = new string[8]
	{
		string.Empty,
		"charaprof_marker_kyo",
		"charaprof_marker_iori",
		"charaprof_marker_sousei",
		"charaprof_marker_hinata",
		"charaprof_marker_takuto",
		"charaprof_marker_amane",
		"charaprof_marker_subaru"
	};

	/// <summary>
	/// Indexed like CharaSprName; the chosen line appears beside the character in today's player
	/// notification.
	/// </summary>
	private string[] CharaComment = new string[8]
	{
		string.Empty,
		"這是今天的預定行程喔！\n要記得喔",
		"這是今天的預定行程\n別忘了",
		"這是今天的預定行程喔\n別忘記囉",
		"這是今天的預定行程喔\n好像很忙～",
		"這是今天的預定行程\n你可別忘了喔",
		"這是今天的預定行程喔\n要記得",
		"這是今天的預定行程喔！\n加油吧！"
	};

	/// <summary>
	/// One row per character ID and VOICE_PTN columns; a column is picked at random after the
	/// notification slides in.
	/// </summary>
	private string[,] voiceAssetNameList = new string[8, 3]
	{
		{
			string.Empty,
			string.Empty,
			string.Empty
		},
		{
			"sv_01006",
			"sv_01007",
			"sv_01008"
		},
		{
			"sv_02006",
			"sv_02007",
			"sv_02008"
		},
		{
			"sv_03006",
			"sv_03007",
			"sv_03008"
		},
		{
			"sv_04006",
			"sv_04007",
			"sv_04008"
		},
		{
			"sv_05006",
			"sv_05007",
			"sv_05008"
		},
		{
			"sv_06006",
			"sv_06007",
			"sv_06008"
		},
		{
			"sv_07006",
			"sv_07007",
			"sv_07008"
		}
	};

	/// <summary>
	/// Example: player 42 on 2024-3-5 gives "dorvelio_home_schedule_42_2024_3_5". Month and day are not
	/// zero-padded, so every reader must build keys through this method.
	/// </summary>
	public static string CreatePrefsKey(int year_, int month_, int day_)
	{
		return PREFS_KEY + Singleton<UserStatus>.GetInstance().playerBasic.id + "_" + year_ + "_" + month_ + "_" + day_;
	}

	/// <summary>
	/// Same layout as CreatePrefsKey, with the official prefix, so the official and player keys for
	/// a day never collide.
	/// </summary>
	public static string CreateOfficialPrefsKey(int year_, int month_, int day_)
	{
		return OFFICIAL_PREFS_KEY + Singleton<UserStatus>.GetInstance().playerBasic.id + "_" + year_ + "_" + month_ + "_" + day_;
	}

	/// <summary>
	/// True only when a player entry is saved for today and its pop-up has not been shown;
	/// OpenNowSchedule sets isNotification, so this returns false afterwards.
	/// </summary>
	public static bool IsNowSchedule()
	{
		string key = CreatePrefsKey(Singleton<UserStatus>.GetInstance().playerBasic.Now.Year, Singleton<UserStatus>.GetInstance().playerBasic.Now.Month, Singleton<UserStatus>.GetInstance().playerBasic.Now.Day);
		if (PlayerPrefs.HasKey(key))
		{
			string json = PlayerPrefs.GetString(key);
			SCHEDULE_DATE_SAVE_DATA saveData = Dorbetor.NewJSON.JsonDecode<SCHEDULE_DATE_SAVE_DATA>(json);
			if (saveData.isNotification)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when today has an official entry flagged for notification and today's official key has
	/// not yet been written, so each official notice pops up once per date.
	/// </summary>
	public static bool IsNowOfficialSchedule()
	{
		ScheduleData nowOfficialSchedule = GetNowOfficialSchedule();
		if (nowOfficialSchedule == null)
		{
			return false;
		}
		if (!nowOfficialSchedule.isNotification)
		{
			return false;
		}
		string key = CreateOfficialPrefsKey(Singleton<UserStatus>.GetInstance().playerBasic.Now.Year, Singleton<UserStatus>.GetInstance().playerBasic.Now.Month, Singleton<UserStatus>.GetInstance().playerBasic.Now.Day);
		if (PlayerPrefs.HasKey(key))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns null when no entry is saved for today's key.
	/// </summary>
	public static SCHEDULE_DATE_SAVE_DATA GetNowSchedule()
	{
		string key = CreatePrefsKey(Singleton<UserStatus>.GetInstance().playerBasic.Now.Year, Singleton<UserStatus>.GetInstance().playerBasic.Now.Month, Singleton<UserStatus>.GetInstance().playerBasic.Now.Day);
		if (PlayerPrefs.HasKey(key))
		{
			string json = PlayerPrefs.GetString(key);
			return Dorbetor.NewJSON.JsonDecode<SCHEDULE_DATE_SAVE_DATA>(json);
		}
		return null;
	}

	/// <summary>
	/// Returns the first scheduleList entry whose date, split on '/' into year, month and day,
	/// matches today numerically, so zero-padded parts still match; otherwise null.
	/// </summary>
	public static ScheduleData GetNowOfficialSchedule()
	{
		foreach (ScheduleData schedule in Singleton<UserStatus>.GetInstance().scheduleList)
		{
			string[] dateParts = schedule.date.Split('/');
			// int.Parse throws on a part that is not a number, so every date must hold three
			// numeric parts.
			int year = int.Parse(dateParts[0]);
			int month = int.Parse(dateParts[1]);
			int day = int.Parse(dateParts[2]);
			if (Singleton<UserStatus>.GetInstance().playerBasic.Now.Year != year || Singleton<UserStatus>.GetInstance().playerBasic.Now.Month != month || Singleton<UserStatus>.GetInstance().playerBasic.Now.Day != day)
			{
				continue;
			}
			return schedule;
		}
		return null;
	}

	public void OpenNowSchedule(EventDelegate.Callback cb_)
	{
		// The first entry point to run caches the labels, the tween and today's date; later opens
		// reuse the same year, month and day.
		if (m_yearLabel == null)
		{
			m_yearLabel = base.transform.SafeFind("BasePanel/YearLabel").GetSafeComponent<UILabel>();
			m_monthLabel = base.transform.SafeFind("BasePanel/MonthLabel").GetSafeComponent<UILabel>();
			m_tweener = base.transform.GetSafeComponent<TweenPosition>();
			m_year = Singleton<UserStatus>.GetInstance().playerBasic.Now.Year;
			m_month = Singleton<UserStatus>.GetInstance().playerBasic.Now.Month;
			m_day = Singleton<UserStatus>.GetInstance().playerBasic.Now.Day;
		}
		SCHEDULE_DATE_SAVE_DATA nowSchedule = GetNowSchedule();
		// With nothing saved for today, the callback runs at once and no panel is shown, so the
		// caller can continue its sequence.
		if (nowSchedule == null)
		{
			cb_();
			return;
		}
		// The flag is saved before anything is displayed, so IsNowSchedule already returns false
		// even if the pop-up is never dismissed.
		nowSchedule.isNotification = true;
		string value = Dorbetor.NewJSON.JsonEncode(nowSchedule);
		string key = CreatePrefsKey(m_year, m_month, m_day);
		PlayerPrefs.SetString(key, value);
		base.gameObject.SetActive(true);
		m_isWorking = true;
		m_callback = cb_;
		// The same panel serves both views: the calendar grid is hidden and the notification area
		// shown, and the news button stays hidden for player entries.
		base.transform.SafeFind("BasePanel/ScheduleBase").gameObject.SetActive(false);
		base.transform.SafeFind("BasePanel/NotificationBase").gameObject.SetActive(true);
		base.transform.SafeFind("BasePanel/NotificationBase/ScheduleNewsBtn").gameObject.SetActive(false);
		base.transform.SafeFind("BasePanel/NotificationBase/CommentBackSpr/CommentLabel").GetSafeComponent<UILabel>().text = nowSchedule.comment;
		base.transform.SafeFind("BasePanel/NotificationBase/CharaBase").GetSafeComponent<SDCharaCtrl>().ChangeIdolModel((int)nowSchedule.chara, false);
		base.transform.SafeFind("BasePanel/NotificationBase/CharaBase").GetSafeComponent<SDCharaCtrl>().ChangeFace(SDCharaCtrl.FACE_TYPE.SMILE);
		base.transform.SafeFind("BasePanel/NotificationBase/CharaCommentBackSpr/CharaCommentLabel").GetSafeComponent<UILabel>().text = CharaComment[(int)nowSchedule.chara];
		// Kept so OnFinishedNotificationPanelIn can pick this character's voice row once the slide
		// ends.
		m_voiceCharaId = (int)nowSchedule.chara;
		m_yearLabel.text = m_year + "年";
		m_monthLabel.text = m_month + "月" + m_day + "日的預定";
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false);
		m_tweener.onFinished.Clear();
		// The slide starts after 0.5 s; when it finishes, the voice plays and the tap catcher is
		// enabled.
		EventDelegate.Set(m_tweener.onFinished, OnFinishedNotificationPanelIn);
		m_tweener.delay = 0.5f;
		m_tweener.PlayForward();
	}

	private void OnFinishedNotificationPanelIn()
	{
		// The integer overload of Random.Range excludes its upper bound, giving 0, 1 or 2, one
		// value for each of the three columns.
		int voiceIndex = UnityEngine.Random.Range(0, 3);
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(voiceAssetNameList[m_voiceCharaId, voiceIndex], AdxSoundManager.CueSheetType.VOICE, false);
		m_isWorking = false;
		// The tap catcher turns on only after the slide-in, so OnClickCheck cannot start the
		// slide-out midway.
		base.transform.SafeFind("BasePanel/NotificationBase/ClickCheck").gameObject.SetActive(true);
	}

	public void OnClickCheck()
	{
		// A second tap during the reverse slide is ignored because m_isWorking is set again here.
		if (!m_isWorking)
		{
			m_isWorking = true;
			base.transform.SafeFind("BasePanel/NotificationBase/ClickCheck").gameObject.SetActive(false);
			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false);
			m_tweener.onFinished.Clear();
			EventDelegate.Set(m_tweener.onFinished, OnFinishedNotificationPanelOut);
			m_tweener.delay = 0f;
			m_tweener.PlayReverse();
		}
	}

	private void OnFinishedNotificationPanelOut()
	{
		m_isWorking = false;
		// The character model is destroyed before control returns to the caller's callback.
		base.transform.SafeFind("BasePanel/NotificationBase/CharaBase").GetSafeComponent<SDCharaCtrl>().DestroyModel();
		m_callback();
	}

	/// <summary>
	/// Like OpenNowSchedule, but for today's official entry: it writes the official key, shows the
	/// official text with a fixed character ID 1, and shows the news button only when a url is
	/// present.
	/// </summary>
	public void OpenNowOfficialSchedule(EventDelegate.Callback cb_)
	{
		if (m_yearLabel == null)
		{
			m_yearLabel = base.transform.SafeFind("BasePanel/YearLabel").GetSafeComponent<UILabel>();
			m_monthLabel = base.transform.SafeFind("BasePanel/MonthLabel").GetSafeComponent<UILabel>();
			m_tweener = base.transform.GetSafeComponent<TweenPosition>();
			m_year = Singleton<UserStatus>.GetInstance().playerBasic.Now.Year;
			m_month = Singleton<UserStatus>.GetInstance().playerBasic.Now.Month;
			m_day = Singleton<UserStatus>.GetInstance().playerBasic.Now.Day;
		}
		ScheduleData nowOfficialSchedule = GetNowOfficialSchedule();
		if (nowOfficialSchedule == null)
		{
			cb_();
			return;
		}
		string key = CreateOfficialPrefsKey(m_year, m_month, m_day);
		// Written before display, so IsNowOfficialSchedule returns false from now on.
		PlayerPrefs.SetInt(key, 1);
		base.gameObject.SetActive(true);
		m_isWorking = true;
		m_callback = cb_;
		base.transform.SafeFind("BasePanel/ScheduleBase").gameObject.SetActive(false);
		base.transform.SafeFind("BasePanel/NotificationBase").gameObject.SetActive(true);
		if (nowOfficialSchedule.url != null && nowOfficialSchedule.url.Length > 0)
		{
			base.transform.SafeFind("BasePanel/NotificationBase/ScheduleNewsBtn").gameObject.SetActive(true);
		}
		else
		{
			base.transform.SafeFind("BasePanel/NotificationBase/ScheduleNewsBtn").gameObject.SetActive(false);
		}
		base.transform.SafeFind("BasePanel/NotificationBase/CommentBackSpr/CommentLabel").GetSafeComponent<UILabel>().text = nowOfficialSchedule.official;
		base.transform.SafeFind("BasePanel/NotificationBase/CharaBase").GetSafeComponent<SDCharaCtrl>().ChangeIdolModel(1, false);
		base.transform.SafeFind("BasePanel/NotificationBase/CharaBase").GetSafeComponent<SDCharaCtrl>().ChangeFace(SDCharaCtrl.FACE_TYPE.SMILE);
		base.transform.SafeFind("BasePanel/NotificationBase/CharaCommentBackSpr/CharaCommentLabel").GetSafeComponent<UILabel>().text = CHARA_OFFICIAL_TEXT;
		// Matches the fixed model ID 1 above, so the voice comes from row 1 of voiceAssetNameList.
		m_voiceCharaId = 1;
		m_yearLabel.text = string.Empty;
		m_monthLabel.text = "通知";
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false);
		m_tweener.onFinished.Clear();
		EventDelegate.Set(m_tweener.onFinished, OnFinishedNotificationPanelIn);
		m_tweener.delay = 0.5f;
		m_tweener.PlayForward();
	}

	/// <summary>
	/// Looks up today's official entry again instead of caching it; the button is only enabled when
	/// that entry has a non-empty url.
	/// </summary>
	public void OnClickNotificationScheduleNews()
	{
		ScheduleData nowOfficialSchedule = GetNowOfficialSchedule();
		Application.OpenURL(nowOfficialSchedule.url);
	}

	public void Open()
	{
		// A fresh table each time, so cells from an earlier open are not reused;
		// OnFinishedPanelOut destroys their objects.
		m_scheduleHash = new HashGeneric();
		if (m_yearLabel == null)
		{
			m_yearLabel = base.transform.SafeFind("BasePanel/YearLabel").GetSafeComponent<UILabel>();
			m_monthLabel = base.transform.SafeFind("BasePanel/MonthLabel").GetSafeComponent<UILabel>();
			m_tweener = base.transform.GetSafeComponent<TweenPosition>();
			m_year = Singleton<UserStatus>.GetInstance().playerBasic.Now.Year;
			m_month = Singleton<UserStatus>.GetInstance().playerBasic.Now.Month;
			m_day = Singleton<UserStatus>.GetInstance().playerBasic.Now.Day;
		}
		if (m_dayBase == null)
		{
			// Hidden template cell; each day's cell is a clone placed under the same parent.
			m_dayBase = base.transform.SafeFind("BasePanel/ScheduleBase/DaysBase/Base").gameObject;
		}
		base.transform.SafeFind("BasePanel/ScheduleBase").gameObject.SetActive(true);
		base.transform.SafeFind("BasePanel/NotificationBase").gameObject.SetActive(false);
		base.gameObject.SetActive(true);
		m_isWorking = true;
		SettingSchedulePanel();
	}

	private void RequestScheduleList()
	{
	}

	private void OnFinishedRequestScheduleList()
	{
		SettingSchedulePanel();
	}

	/// <summary>
	/// The order matters: m_requestHash must exist before CreateScheduleData reads it, and
	/// m_scheduleHash must be filled before CreateScheduleObject reads it.
	/// </summary>
	private void SettingSchedulePanel()
	{
		m_requestHash = new HashGeneric();
		foreach (ScheduleData schedule in Singleton<UserStatus>.GetInstance().scheduleList)
		{
			int key = int.Parse(schedule.date.Split('/')[2]);
			m_requestHash.Add(key, schedule);
		}
		CreateScheduleData();
		CreateScheduleObject();
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false);
		m_tweener.onFinished.Clear();
		EventDelegate.Set(m_tweener.onFinished, OnFinishedPanelIn);
		m_tweener.delay = 0f;
		m_tweener.PlayForward();
	}

	private void OnFinishedPanelIn()
	{
		m_isWorking = false;
	}

	/// <summary>
	/// Ignored while a slide runs or while the edit dialog is still open.
	/// </summary>
	public void Close()
	{
		if (!m_isWorking && !this.DialogBuilder().IsOpen())
		{
			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false);
			m_tweener.onFinished.Clear();
			EventDelegate.Set(m_tweener.onFinished, OnFinishedPanelOut);
			m_tweener.delay = 0f;
			m_tweener.PlayReverse();
			m_isWorking = true;
		}
	}

	private void OnFinishedPanelOut()
	{
		// Only the cloned cells are destroyed here; the hash itself is replaced on the next Open.
		foreach (object key in m_scheduleHash.Keys)
		{
			UnityEngine.Object.Destroy(m_scheduleHash.Get<SCHEDULE_DATE_DATA>(key).obj);
		}
		m_isWorking = false;
	}

	/// <summary>
	/// Used both for February's length and for the blank-day count, so both computations agree on
	/// which years have 366 days.
	/// </summary>
	private bool IsLeapYear(int year_)
	{
		if (year_ % 400 == 0)
		{
			return true;
		}
		if (year_ % 100 == 0)
		{
			return true;
		}
		if (year_ % 4 == 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sums the days from the start of year 1 up to the first day of month_; for month 3 that adds
	/// January's 31 plus February's 28 or 29 to the whole years.
	/// </summary>
	private int CalcBlankDays(int year_, int month_)
	{
		int days = 0;
		for (int i = 1; i < year_; i++)
		{
			if (IsLeapYear(i))
			{
				days += 366;
			}
			else
			{
				days += 365;
			}
		}
		for (int j = 1; j < month_; j++)
		{
			int monthDays = ndays[j - 1];
			if (j == 2 && IsLeapYear(year_))
			{
				monthDays = 29;
			}
			days += monthDays;
		}
		return days;
	}

	private void CreateScheduleData()
	{
		// The remainder is the column of day 1; with blank 3, day 1 sits at posId 3 and day 5 at
		// (3 + 4) % 7 = 0, the start of the next row.
		int blank = CalcBlankDays(m_year, m_month) % 7;
		Debug.Log("Blank  = " + blank);
		int dayCount = ndays[m_month - 1];
		if (m_month == 2 && IsLeapYear(m_year))
		{
			dayCount = 29;
		}
		for (int i = 0; i < dayCount; i++)
		{
			SCHEDULE_DATE_DATA dateData = new SCHEDULE_DATE_DATA();
			dateData.posId = (blank + i) % 7;
			string key = CreatePrefsKey(m_year, m_month, i + 1);
			if (PlayerPrefs.HasKey(key))
			{
				string json = PlayerPrefs.GetString(key);
				SCHEDULE_DATE_SAVE_DATA save_ = Dorbetor.NewJSON.JsonDecode<SCHEDULE_DATE_SAVE_DATA>(json);
				dateData.SetSaveData(save_);
			}
			// Official entries apply only when isShow is set, and a day with official text but no
			// saved character gets MAIN_0 so it still shows an icon.
			if (m_requestHash.ContainsKey(i + 1) && m_requestHash.Get<ScheduleData>(i + 1).isShow)
			{
				dateData.SetRequestData(m_requestHash.Get<ScheduleData>(i + 1));
				if (dateData.chara == CharacterData.ID.NONE)
				{
					dateData.chara = CharacterData.ID.MAIN_0;
				}
			}
			m_scheduleHash.Add(i + 1, dateData);
		}
	}

	private void CreateScheduleObject()
	{
		m_yearLabel.text = m_year + "年";
		m_monthLabel.text = m_month + "月";
		int dayCount = ndays[m_month - 1];
		if (m_month == 2 && IsLeapYear(m_year))
		{
			dayCount = 29;
		}
		// Columns are 97 units apart and each new row moves 69 units down.
		float posY = 0f;
		for (int i = 0; i < dayCount; i++)
		{
			SCHEDULE_DATE_DATA dateData = m_scheduleHash.Get<SCHEDULE_DATE_DATA>(i + 1);
			GameObject dayObject = (GameObject)UnityEngine.Object.Instantiate(m_dayBase);
			dayObject.transform.parent = m_dayBase.transform.parent;
			float posX = (float)dateData.posId * 97f;
			dayObject.transform.localPosition = new Vector3(posX, posY, 0f);
			dayObject.transform.localScale = Vector3.one;
			// The day number becomes the object name, and OnClickDays parses it back from the
			// clicked button's parent, so the name must stay numeric.
			dayObject.name = (i + 1).ToString();
			dayObject.gameObject.SetActive(true);
			// A cell in column 6 ends its row, so the next day is placed one row lower.
			if ((dateData.posId + 1) % 7 == 0)
			{
				posY -= 69f;
			}
			dayObject.transform.SafeFind("NumLabel").GetSafeComponent<UILabel>().text = (i + 1).ToString();
			// Column 0 is drawn red and column 6 blue; other columns keep the template colour.
			if (dateData.posId == 0)
			{
				dayObject.transform.SafeFind("NumLabel").GetSafeComponent<UILabel>().color = Color.red;
			}
			else if (dateData.posId == 6)
			{
				dayObject.transform.SafeFind("NumLabel").GetSafeComponent<UILabel>().color = Color.blue;
			}
			if (dateData.chara != CharacterData.ID.NONE)
			{
				UISprite charaSprite = dayObject.transform.SafeFind("CharaSpr").GetSafeComponent<UISprite>();
				Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(charaSprite, CharaSprName[(int)dateData.chara]);
				charaSprite.gameObject.SetActive(true);
			}
			// The current day's cell gets a white background; m_day is today's date captured at
			// first open.
			if (i + 1 == m_day)
			{
				dayObject.transform.SafeFind("BackSpr").GetSafeComponent<UISprite>().color = Color.white;
			}
			dateData.obj = dayObject;
		}
	}

	/// <summary>
	/// Opens the edit dialog for the clicked day and prefills it from that day's record; the
	/// selection stays in m_currentDataKey until the dialog closes.
	/// </summary>
	public void OnClickDays()
	{
		if (m_isWorking)
		{
			return;
		}
		int key = int.Parse(UIButton.current.transform.parent.name);
		SCHEDULE_DATE_DATA dateData = m_scheduleHash.Get<SCHEDULE_DATE_DATA>(key);
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
		m_currentDataKey = key;
		// All seven character buttons are grayed, then the current character's button is whitened,
		// with CharaBtn_1 standing in when no character is set.
		for (int i = 1; i <= 7; i++)
		{
			this.DialogBuilder().AccessComponent<UIButton>("CharaBtn_" + i).transform.GetSafeComponent<UISprite>().color = Color.gray;
		}
		if (dateData.chara == CharacterData.ID.NONE)
		{
			this.DialogBuilder().AccessComponent<UIButton>("CharaBtn_1").transform.GetSafeComponent<UISprite>().color = Color.white;
		}
		else
		{
			this.DialogBuilder().AccessComponent<UIButton>("CharaBtn_" + (int)dateData.chara).transform.GetSafeComponent<UISprite>().color = Color.white;
		}
		this.DialogBuilder().AccessComponent<UILabel>("CommentLabel").text = string.Empty;
		bool active = false;
		this.DialogBuilder().AccessComponent<UILabel>("OfficialLabel").text = string.Empty;
		// The official text is shown when present, and the news button only when both the official
		// text and the url are non-empty.
		if (dateData.official != null && dateData.official.Length > 0)
		{
			this.DialogBuilder().AccessComponent<UILabel>("OfficialLabel").text = dateData.official;
			if (dateData.url != null && dateData.url.Length > 0)
			{
				active = true;
			}
		}
		this.DialogBuilder().PartsAllActive(false).PartsActive<UISprite>("DialogBaseSpr", true)
			.ChangePos<UISprite>("DialogBaseSpr", new Vector3(0f, -22f, 0f))
			.ChangeSpriteSize("DialogBaseSpr", new Vector2(1045f, 492f))
			.PartsActive<SystemSearchObject>("EditScheduleBase", true)
			.PartsActive<UILabel>("DaysLabel", true)
			.ChangeLabel("DaysLabel", key + "日的預定")
			.PartsActive<UIButtonCustom>("ScheduleNewsBtn", active)
			.Open(0f);
		m_input = this.DialogBuilder().AccessComponent<UISprite>("InputBtn").transform.GetSafeComponent<UIInput>();
		// The input is prefilled with the saved comment, and the counter shows its length against
		// 150.
		m_input.defaultText = dateData.comment;
		m_input.value = dateData.comment;
		// The 150-character limit is enforced by trimming in OnInputChange and OnInputSubmit
		// rather than by the input field.
		m_input.characterLimit = 0;
		m_input.onReturnKey = UIInput.OnReturnKey.Submit;
		this.DialogBuilder().AccessComponent<UILabel>("RimitLabel").text = m_input.value.Length + "\n/" + 150;
	}

	public void OnClickScheduleNews()
	{
		SCHEDULE_DATE_DATA dateData = m_scheduleHash.Get<SCHEDULE_DATE_DATA>(m_currentDataKey);
		Application.OpenURL(dateData.url);
	}

	public void OnInputSubmit()
	{
		string text = this.DialogBuilder().AccessComponent<UILabel>("CommentLabel").text;
		// Text longer than 150 characters is cut to its first 150 before being mirrored into
		// CommentLabel.
		if (m_input.value.Length > 150)
		{
			m_input.value = m_input.value.Substring(0, 150);
		}
		this.DialogBuilder().AccessComponent<UILabel>("CommentLabel").text = m_input.value;
	}

	/// <summary>
	/// Runs on each edit; 151 typed characters are cut to 150 and the counter reads "150\n/150".
	/// </summary>
	public void OnInputChange()
	{
		string text = this.DialogBuilder().AccessComponent<UILabel>("CommentLabel").text;
		if (m_input.value.Length > 150)
		{
			m_input.value = m_input.value.Substring(0, 150);
		}
		this.DialogBuilder().AccessComponent<UILabel>("RimitLabel").text = m_input.value.Length + "\n/" + 150;
	}

	/// <summary>
	/// Commits the edit after removing characters the label's bitmap font cannot draw. Non-empty
	/// text is saved with the chosen or default character; empty text deletes the day's key.
	/// </summary>
	public void OnClickEditScheduleClose()
	{
		SCHEDULE_DATE_DATA dateData = m_scheduleHash.Get<SCHEDULE_DATE_DATA>(m_currentDataKey);
		string text = UnregisteredFontChecker.cutStringUnregisteredFont(m_input.value, m_input.label.bitmapFont, true, false);
		this.DialogBuilder().AccessComponent<UILabel>("CommentLabel").text = text;
		if (text.Length >= 1)
		{
			if (dateData.chara == CharacterData.ID.NONE)
			{
				dateData.chara = CharacterData.ID.MAIN_0;
			}
			dateData.comment = text;
			SCHEDULE_DATE_SAVE_DATA saveData = new SCHEDULE_DATE_SAVE_DATA
			{
				chara = dateData.chara,
				comment = dateData.comment,
				isNotification = false
			};
			string value = Dorbetor.NewJSON.JsonEncode(saveData);
			string key = CreatePrefsKey(m_year, m_month, m_currentDataKey);
			PlayerPrefs.SetString(key, value);
		}
		else
		{
			dateData.chara = CharacterData.ID.NONE;
			dateData.comment = string.Empty;
			string key2 = CreatePrefsKey(m_year, m_month, m_currentDataKey);
			if (PlayerPrefs.HasKey(key2))
			{
				PlayerPrefs.DeleteKey(key2);
			}
			// Once the player's entry is cleared, a day that still has official text keeps the
			// MAIN_0 icon.
			if (dateData.official != null && dateData.official.Length > 0)
			{
				dateData.chara = CharacterData.ID.MAIN_0;
			}
		}
		// The icon is hidden first and shown again only when a character remains, so clearing an
		// entry removes it from the cell.
		UISprite charaSprite = dateData.obj.transform.SafeFind("CharaSpr").GetSafeComponent<UISprite>();
		charaSprite.gameObject.SetActive(false);
		if (dateData.chara != CharacterData.ID.NONE)
		{
			Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(charaSprite, CharaSprName[(int)dateData.chara]);
			charaSprite.gameObject.SetActive(true);
		}
		this.DialogBuilder().Close();
	}

	/// <summary>
	/// Reads N from a button named "CharaBtn_N", grays the previous selection and whitens the new
	/// one; the choice is kept only in memory until OnClickEditScheduleClose saves a non-empty
	/// comment.
	/// </summary>
	public void OnClickEditScheduleChara()
	{
		string[] nameParts = UIButton.current.transform.name.Split('_');
		int charaId = int.Parse(nameParts[1]);
		SCHEDULE_DATE_DATA dateData = m_scheduleHash.Get<SCHEDULE_DATE_DATA>(m_currentDataKey);
		if (dateData.chara == CharacterData.ID.NONE)
		{
			this.DialogBuilder().AccessComponent<UIButton>("CharaBtn_1").transform.GetSafeComponent<UISprite>().color = Color.gray;
		}
		else
		{
			this.DialogBuilder().AccessComponent<UIButton>("CharaBtn_" + (int)dateData.chara).transform.GetSafeComponent<UISprite>().color = Color.gray;
		}
		dateData.chara = (CharacterData.ID)charaId;
		this.DialogBuilder().AccessComponent<UIButton>("CharaBtn_" + charaId).transform.GetSafeComponent<UISprite>().color = Color.white;
	}
}
