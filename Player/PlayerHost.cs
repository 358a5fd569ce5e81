// The start's work, for Program and tests: the table of scene names to the controller classes that drive them,
// with what the scene files would hold (settings, the scenes' own panels, Boot's objects kept across scenes, how
// the prefabs wire their tweens); the Java side of the Tellarel SDK; the first scene. Start may run again after
// Host.Reset().
using System;
using UnityEngine;

public static class PlayerHost
{
	// How the prefabs hold their parts, on each blank of the type: a dialog hidden until it is opened; a panel's own
	// tweens wired to its handlers, a dialog's open/close scale (from nothing) or a fade (from clear) whose end goes
	// to the handler that reads where it ended.
	static PlayerHost()
	{
		Host.BlankSetup += c =>
		{
			switch (c)
			{
				case SystemDialogBase d:
					Ends(d.m_tweenScale ?? d.transform.Find("DialogPanel/InfoDialogBase").GetComponent<TweenScale>(), d.OnFinishedTween);
					d.gameObject.SetActive(false);
					break;
				case CommonDialogCtrl d: d.gameObject.SetActive(false); break;
				case MenuFunctionBtnCtrl d:   // its buttons' sprites, named "<part>_<part>_<part>_on|off" as the footer's art is
					foreach (string button in new[] { "BtnHome", "BtnTheatre", "BtnDeck", "BtnMusic", "BtnStory", "BtnGacha", "BtnMenu" })
						d.transform.Find(button).GetComponent<UISprite>().spriteName = "menu_footer_" + button.Substring(3).ToLower() + "_off";
					break;
				case DispTweenCtrl d:   // its show (group 0) and hide (group 1) slides, at rest
					for (int group = 0; group < 2; group++)
					{
						TweenPosition slide = d.gameObject.AddComponent<TweenPosition>();
						slide.tweenGroup = group;
						slide.enabled = false;
					}
					break;
				case TabSwitchActionCmn d: Slides(d.gameObject); break;   // a tab's on (group 0) and off (group 1) slides
				case CharaProfileMainBaseMain d:   // its cast view, the controller's (hidden until a cast is viewed), whose page is this; the picture's and name plate's slides
					UnityEngine.Object.Destroy(d.CastViewBase);
					d.CastViewBase = d.controller.m_castView.gameObject;
					d.CastViewBase.SetActive(false);
					UnityEngine.Object.Destroy(d.controller.m_castView.CharaProfileMain);
					d.controller.m_castView.CharaProfileMain = d.gameObject;
					Slides(d.transform.Find("CharaFrame/CharaTex").gameObject);
					Slides(d.transform.Find("CharaFrame/NamePlate").gameObject);
					// its page scroller: a page (with its profile, which takes the touch) for each of the seven characters, side by side
					ScrollViewLoopCtrl pages = d.transform.Find("ProfileInfoFrame/ScrollPanel").GetComponent<ScrollViewLoopCtrl>();
					pages.cellWidth = 800f;
					for (int i = 0; i < 7; i++)
					{
						Transform page = pages.transform.Find("ContainsBase_" + i);
						page.GetComponent<ScrollViewContainsBase>().transform.localPosition = new Vector3(i * pages.cellWidth, 0f, 0f);
						page.Find("CharaProfileStatusFrame_" + i).GetComponent<ScrollViewContains>().gameObject.AddComponent<BoxCollider>();
					}
					break;
				case ShopInfoDialogCtrl d: Ends(d.GetComponent<TweenScale>(), d.OnFinishedScale); break;
				case ShopInfoPanelCtrl d: Ends(d.GetComponent<TweenScale>(), d.OnFinishedScale); break;
				case PresentDialogCtrl d: Ends(d.GetComponent<TweenScale>(), d.OnFinishedScale); break;
				case MarkListDialogCtrl d: Ends(d.GetComponent<TweenScale>(), d.OnFinishedScale); break;
				case FriendGoListCtrl d: Ends(d.GetComponent<TweenScale>(), d.OnFinishedScale); break;
				case DetailPanelMain d: Ends(d.GetComponent<TweenScale>(), d.OnFinishedTweenScale); break;
				case ProfileInputCtrl d: Ends(d.transform.Find("InputDialog").GetComponent<TweenScale>(), d.OnFinishedScale); break;
				case SortPanelController d:   // its window's slots, as many as the longest sort list (the card list's 14)
					Ends(d.transform.Find("CmnWindowPanel/BaseSprite").GetComponent<TweenScale>(), d.OnFinishedWindowScale);
					for (int i = 0; i < 14; i++)
						EventDelegate.Add(d.transform.Find("CmnWindowPanel/BaseSprite/SortContainer/SortButton" + i).GetComponent<UIButtonCustom>().onClick, d.OnClickSortButton);
					foreach (string button in new[] { "MainButton", "SubButton" })
						EventDelegate.Add(d.transform.Find("ButtonContainer/" + button).GetComponent<UIButtonCustom>().onClick, d.OnClickMainButton);
					break;
				case CardMain d:   // its deck panel, the one made before it (which sets itself up before CardMain hides it)
					UnityEngine.Object.Destroy(d.DeckMainListBase);
					d.DeckMainListBase = d.transform.Find("DeckMainListBase").gameObject;
					break;
				case DeckMainListBase d:   // its leader skill's name and text, and a page dot for each of the seven decks
					d.LeaderSkillLabel = Parts<UILabel>(d.transform, "LeaderSkillLabel", 2);
					Parts<UISprite>(d.PagePositionParent, "Page", 7);
					break;
				case DeckExchangeBase d:   // its leader skill's name and text; the dragged card's frames (the others' and the leader's)
					d.LeaderSkillLabel = Parts<UILabel>(d.transform, "LeaderSkillLabel", 2);
					d.CardThumbnailPrefab = new[] { d.CardThumbnailPrefab[0], d.transform.Find("LeaderCardThumbnail").gameObject };
					break;
				case CardDeckFrame d:   // its cast frames: the others' and the leader's
					d.CastFramePrefab = new[] { d.CastFramePrefab[0], d.transform.Find("LeaderCastFrame").gameObject };
					break;
				case ResultBase d:   // its gauges (now, and what is added); its reward dialog's decide button
					d.GaugeExpList = Parts<Transform>(d.transform, "GaugeExp", 2);
					d.m_dialogBuilder.transform.Find("DecideBtnBase").GetComponent<UIButtonCustom>();
					break;
				case MergMainTopBase d:   // its labels (one at each LABEL_LIST_ID), ten material frames, gauges (now, added), level-up digits, skill labels
					d.LabelList = Parts<UILabel>(d.transform, "Label", 8);
					d.ThumbList = Parts<CardThumbnail>(d.ThumbnailListBase, "Thumb_", 10);
					d.GaugeExpList = Parts<Transform>(d.transform, "GaugeExp", 2);
					d.LvUpNumber = Parts<UISprite>(d.LvUpFrame.transform, "LvUpNumber", 3);
					foreach (string label in new[] { "LabelSklPercent", "LabelSklLv" }) d.SkillLvUpFrame.transform.Find(label).GetComponent<UILabel>();
					break;
				case AwakeMainTopBase d:   // the result's, base's and other card's labels (one at each LABEL_LIST_ID)
					d.ResultLabelList = Parts<UILabel>(d.transform, "ResultLabel", 7);
					d.BaseLabelList = Parts<UILabel>(d.transform, "BaseLabel", 7);
					d.OtherLabelList = Parts<UILabel>(d.transform, "OtherLabel", 7);
					break;
				case CardDetailDisp d:   // its labels, one at each LABEL_LIST_ID; its tabs (status, voice, drama), which it selects itself
					d.LabelList = Parts<UILabel>(d.transform, "Label", 27);
					d.TabButtonMng.m_tabSwitchActionList.AddRange(Parts<TabSwitchAction>(d.TabButtonMng.transform, "Tab", 3));
					d.TabButtonMng.m_firstSelectIndex = -1;
					break;
				case CardDispMulti d:   // the card detail it is part of
					CardDetailDisp[] detail = d.transform.parent.GetComponents<CardDetailDisp>();
					if (detail.Length == 0 || d.m_cardDetailDisp == detail[0]) break;
					UnityEngine.Object.Destroy(d.m_cardDetailDisp.gameObject);
					d.m_cardDetailDisp = detail[0];
					break;
				case CardListCtrl d:   // its footers' labels (one at each LABEL_LIST_ID), gauges (now, and what is added), level-up digits
					d.DeckChgLabelList = Parts<UILabel>(d.FooterFrame.transform, "DeckChgLabel", 15);
					d.AwakeChgBaseLabelList = Parts<UILabel>(d.FooterFrame.transform, "AwakeChgBaseLabel", 15);
					d.MergChgBaseLabelList = Parts<UILabel>(d.FooterFrame.transform, "MergChgBaseLabel", 15);
					d.MergChgTgtLabelList = Parts<UILabel>(d.FooterFrame.transform, "MergChgTgtLabel", 15);
					d.TableShowLabelList = Parts<UILabel>(d.FooterFrame.transform, "TableShowLabel", 15);
					d.BuyMultipleLabelList = Parts<UILabel>(d.FooterFrame.transform, "BuyMultipleLabel", 15);
					d.GaugeExpList = Parts<Transform>(d.FooterFrame.transform, "GaugeExp", 2);
					d.LvUpNumber = Parts<UISprite>(d.LvUpFrame.transform, "LvUpNumber", 3);
					// the list's ten columns of two cards, wrapped in its table's scroll view
					d.BasePanel = d.CardListTable.GetComponent<UIPanel>();
					d.BaseScrollView = d.CardListTable.GetComponent<UIScrollView>();
					d.BaseWrapContent = new GameObject("Container", typeof(UIWrapContent)).GetComponent<UIWrapContent>();
					d.BaseWrapContent.transform.parent = d.CardListTable.transform;
					d.BaseWrapContent.itemSize = 137;
					for (int i = 0; i < 10; i++)
					{
						Transform column = new GameObject(i.ToString(), typeof(ThumbnailContainer)).transform;
						column.parent = d.BaseWrapContent.transform;
						column.localPosition = new Vector3(i * 137, 0f, 0f);
					}
					break;
				case GachaMainTopBaseV2 d:   // its banners' scroll bar and slide, wired to it
					EventDelegate.Add(d.ScrollBar.onChange, d.OnValueChangeScrollBar);
					Ends(d.GetComponent<TweenParam>(), d.OnFinishedScrollTween);
					break;
				case GachaThumbnailV2 d: EventDelegate.Add(d.boxResetButton.onClick, d.PressBoxReset); break;   // its box's reset button
				case GachaTabRoot d:   // each tab's information, named for its tab
					for (int i = 0; i < d.tabInfoArray.Length; i++) d.tabInfoArray[i].name = new[] { "Recommended", "Selection", "Ticket", "Friend" }[i];
					break;
				case GachaTabInfo d:   // its draw buttons, named for their kind; its rate button, wired to it
					for (int i = 0; i < d.gachaButtonArray.Length; i++) d.gachaButtonArray[i].name = ((GachaTabInfo.ButtonKind)i).ToString();
					EventDelegate.Add(d.rateButtonObject.GetComponent<UIButtonCustom>().onClick, d.OnPressRateButton);
					break;
				case GachaButton d: EventDelegate.Add(d.buttonCustom.onClick, d.OnPressButton); break;
				case GachaAnimeController d:   // its scenes: a card opening, a card shown, all the cards drawn
					d.m_animePrefab = Array.ConvertAll(Parts<Transform>(d.transform, "AnimePrefab", 3), t => t.gameObject);
					break;
				case GachaGrindAnimeController d:   // its cover takes no touch, its swipe hint hidden, until a draw's show starts
					d.m_colider.enabled = false;
					d.m_infoAttention.SetActive(false);
					break;
				case VariableBalloon d:   // its label, sprite and slide, which the fill leaves out that deep in the gacha screen
					d.m_label = d.m_label ?? d.transform.Find("m_label").GetComponent<UILabel>();
					d.m_sprite = d.m_sprite ?? d.transform.Find("m_sprite").GetComponent<UISprite>();
					d.m_tweenPosition = d.m_tweenPosition ?? d.transform.Find("m_tweenPosition").GetComponent<TweenPosition>();
					break;
				case CastTreeMenuBaseMain d:   // its story frames (the casts' 1 to 7, the main tree's 8), each opening its tree list
					for (int i = 1; i <= 8; i++)
					{
						int list = i;
						EventDelegate.Add(d.transform.Find("StoryMainPanel/StoryMain/StoryListBase/StoryList/StoryFrame" + (i == 8 ? "Main" : i.ToString())).GetComponent<UIButtonCustom>().onClick, () => d.SendMessage("PressOpenTreeList", list, SendMessageOptions.RequireReceiver));
					}
					break;
				case RewardVoiceBasePanelMain d:   // its list's row, hidden, whose cover shows only on a locked voice
					d.transform.Find("ListBase/ListPanel/FrameBase/HideSpr").gameObject.SetActive(false);
					d.transform.Find("ListBase/ListPanel/FrameBase").gameObject.SetActive(false);
					break;
				case MenuCommonDisp d:   // its menu dialog's entries for the profile, the trophies and the items, each leading to its scene
					foreach (var (button, level) in new[] { ("BtnCharaProfile", MenuCommonDisp.LEVEL_ID.CHARA_PROFILE), ("BtnTrophy", MenuCommonDisp.LEVEL_ID.TROPHY), ("BtnItemSelect", MenuCommonDisp.LEVEL_ID.ITEM_SELECT) })
						EventDelegate.Add(d.transform.Find("MenuDialog/MenuDialogBase/" + button).GetComponent<UIButtonCustom>().onClick, () => d.FadeToLoadLevel(level));
					break;
				case HelpMainController d:
					Ends(d.transform.Find("Dialog").GetComponent<TweenScale>(), d.OnFinishedScale);
					Ends(d.GetComponent<TweenParam>(), d.OnFinishedTween);
					break;
				case LoginBonusBase2Main d:   // its stamp is hidden until the panel has faded in
					Ends(d.GetComponent<TweenAlpha>(), d.OnFinishedTween);
					Ends(d.GetComponent<TweenParam>(), d.OnFinishedTweenWait);
					d.transform.Find("MarkEffectBase").gameObject.SetActive(false);
					break;
				case MarkEffectCtrl d:   // the stamp, hidden until shown, plays its scale as it shows
					d.transform.Find("stamp/parts1").GetComponent<TweenScale>().enabled = true;
					d.transform.Find("stamp").gameObject.SetActive(false);
					Ends(d.GetComponent<TweenParam>(), d.OnFinishedWait);
					break;
			}
		};
	}

	// The prefab's n parts of a kind under at, named name0, name1…
	static T[] Parts<T>(Transform at, string name, int n) where T : Component
	{
		T[] parts = new T[n];
		for (int i = 0; i < n; i++) parts[i] = at.Find(name + i).GetComponent<T>();
		return parts;
	}

	// An object's two slides (tween groups 0 and 1) as the prefabs hold them, at rest.
	static void Slides(GameObject g)
	{
		for (int group = g.GetComponents<TweenPosition>().Length; group < 2; group++)
		{
			TweenPosition slide = g.AddComponent<TweenPosition>();
			slide.tweenGroup = group;
			slide.enabled = false;
		}
	}

	static void Ends(UITweener tween, EventDelegate.Callback handler)
	{
		if (tween is TweenScale scale) scale.from = Vector3.zero;
		if (tween is TweenAlpha fade) fade.from = 0f;
		EventDelegate.Add(tween.onFinished, handler);
	}

	// testLogin: the first scene is played as the scene open in Unity's editor, its controller's isTestLogin
	// ticked (a SceneCtrlBase logs in at the 127.0.0.1 server, which --server or http_proxy reaches).
	public static void Start(string scene, bool testLogin)
	{
		(string, Type, Action<MonoBehaviour>)[] scenes =
		{
			("Boot", typeof(Boot), c => BootObjects()),
			("Title", typeof(TitleController), c =>
			{
				// Its download window is hidden until the controller shows it.
				((TitleController)c).m_downloadDisp.gameObject.SetActive(false);
				Download(((TitleController)c).m_downloadDisp, c, "EventOnStartDownload", "EventOnFinishDownload", "EventOnRetryDownload", "EventOnCancelDownload");
			}),
			("TutorialNameEntry", typeof(TutorialNameEntryController), null),
			("TutorialCastSelectOnly", typeof(TutorialCastSelectController), c => ((TutorialCastSelectController)c).startMode = TutorialCastSelectController.CAST_SELECT_MODE.SELECT),
			("TutorialCastGachaOnly", typeof(TutorialCastSelectController), c => ((TutorialCastSelectController)c).startMode = TutorialCastSelectController.CAST_SELECT_MODE.GACHA),
			("TutorialCastDeckOnly", typeof(TutorialCastSelectController), c => ((TutorialCastSelectController)c).startMode = TutorialCastSelectController.CAST_SELECT_MODE.DECK),
			("TutorialHome", typeof(TutorialHomeController), c => Panels(c, ("", typeof(TutorialHomeBaseMain)), ("HomeBgPanel/HomeCardBase", typeof(TutorialHomeCardBaseMain)),
				("HomeUIPanel/BannerBase/LoopBannerPosBase/LoopBannerBase", typeof(TutorialBannerBaseMain)))),
			("TutorialTheatre", typeof(TutorialTheatreController), c => Panels(c, ("", typeof(TutorialMenuBaseMain)))),
			("TutorialSkip", typeof(TutorialSkip), null),
			("Home", typeof(HomeController), c =>
			{
				Panels(c, ("", typeof(HomeBaseMain)), ("UIPanel/BannerBase", typeof(HomeBannerBaseMain)), ("UIPanel/HomeCommentBase", typeof(HomeCommentBaseMain)),
					("UIPanel/HomeScheduleBase", typeof(HomeScheduleCtrl)), ("ColliderPlane", typeof(HomeCheckColliderDrag)));
				Panels(c, false, ("FirstDispPanel/LoginBonusBase2", typeof(LoginBonusBase2Main)));
				// the banners' menu is the scene's
				HomeBannerBaseMain banner = ((HomeController)c).sceneMain.Find("UIPanel/BannerBase").GetComponent<HomeBannerBaseMain>();
				UnityEngine.Object.Destroy(banner.menuCommonDisp.gameObject);
				banner.menuCommonDisp = ((HomeController)c).sceneMain.Find("MenuCommonDispPanel/MenuCommonDisp").GetComponent<MenuCommonDisp>();
			}),
			("SelRhythm", typeof(Rhythm.SelMusicalManager), c => Download(GameObject.Find("DownloadDisp").GetComponent<DownloadDispMain>(), c, "StartDownload", "FinishDownload", null, null)),
			("Rhythm", typeof(Rhythm.RhythmController), c => Lanes()),
			("RhythmTest", typeof(Rhythm.RhythmTestController), null),
			("StoryMain", typeof(StoryMainController), null),
			// CardMain's deck panel starts first, as the scene's Start order has it
			("CardMain", typeof(CardMainController), c => GameObject.Find("CardMainPanel").transform.Find("CardMain/DeckMainListBase").GetComponent<DeckMainListBase>()),
			("EtcMenu", typeof(EtcMenuMainController), c =>   // its option and friend panels beside it, hidden until it shows one
			{
				c.transform.parent = GameObject.Find("EtcMenu").transform;
				foreach (string panel in new[] { "OptionMenuPanel", "FriendMenuPanel" }) c.transform.parent.Find(panel).gameObject.SetActive(false);
			}),
			("Album", typeof(AlbumController), c =>   // its card list in its base; its story player hidden until a card's story plays
			{
				AlbumController album = (AlbumController)c;
				album.m_albumBase.GetComponent<AlbumBaseMain>();
				album.m_albumBase.Find("ThumbnailBase").GetComponent<ThumbnailBaseMain>();
				album.m_albumBase.gameObject.SetActive(false);
				album.m_storySceneMain.gameObject.SetActive(false);
			}),
			("AlbumTop", typeof(AlbumTopController), c => Panels(c, ("", typeof(AlbumTopBaseMain)))),
			("Trophy", typeof(TrophyController), null),
			("GachaMain", typeof(GachaMainController), c => GameObject.Find("UI Root (2D)").transform.Find("Camera").GetComponent<Camera>()),   // its UI camera
			("GoodsShop", typeof(GoodsShopController), null),
			("ItemShop", typeof(ItemShopController), null),
			("ShopAllTop", typeof(ShopAllTopController), null),
			("CharaProfile", typeof(CharaProfileController), null),
			("Backstage", typeof(BackstageController), c => Panels(c, ("", typeof(BackstageBaseMain)))),
			("GiftMain", typeof(GiftMainController), null),
			("ItemSelect", typeof(ItemSelectController), null),
			("RewardQuest", typeof(RewardQuestController), null),
			("EventAllTop", typeof(EventAllTopController), c =>
			{
				Panels(c, ("", typeof(EventAllTopBase)));
				Panels(c, false, ("TypeScoreBase", typeof(TypeScoreBase)), ("TypeDramaBase", typeof(TypeDramaBase)));
			}),
			("EventAllRanking", typeof(EventAllRankingController), null),
			("EventReward", typeof(EventRewardMainController), null),
			("EventStoryView", typeof(EventStoryViewController), null),
			("PresentBox", typeof(PresentBoxSceneController), null),
			("FriendTheatre", typeof(FriendTheatreController), null),
			("BingoCardMain", typeof(BingoCardMainController), null),
			("CastTree", typeof(CastTreeController), c => Panels(c, ("", typeof(CastTreeBaseMain)))),
			("CastTreeMenu", typeof(CastTreeMenuController), c => Panels(c, ("", typeof(CastTreeMenuBaseMain)))),
			("CastTreeReward", typeof(CastTreeRewardController), c =>
			{
				Panels(c, ("", typeof(CastTreeRewardBaseMain)));
				Panels(c, false, ("RewardVoiceBasePanel", typeof(RewardVoiceBasePanelMain)), ("RewardSnapshotBasePanel", typeof(RewardSnapshotBasePanelMain)),
					("RewardLittleStoryBasePanel", typeof(RewardLittleStoryBasePanelMain)), ("RewardJacketBasePanel", typeof(RewardJacketBasePanelMain)),
					("RewardMiniDramaBasePanel", typeof(RewardMiniDramaBasePanelMain)));
			}),
			("Theatre", typeof(TheatreController), null),
			("Sample", typeof(SampleController), null),
			("SoundTest", typeof(SoundTestController), null),
			("WebCamTest", typeof(WebCamTestController), c => Panels(c, ("", typeof(WebCamTestBaseMain)))),
			("SocketTest", typeof(SocketTestController), c => Panels(c, ("", typeof(SocketTestBaseMain)))),
		};
		foreach (var (name, controller, setup) in scenes)
		{
			bool first = testLogin && name == scene;
			Host.RegisterScene(name, controller, c =>
			{
				Debug.Log("Scene " + name);
				// A SceneCtrlBase scene holds its guard mask, a texture, under its guard mask layer, and its sceneMain
				// hidden until the controller starts it (StartSceneMain).
				if (c is SceneCtrlBase)
				{
					((SceneCtrlBase)c).guardMaskLayer.Find("GuardMask").GetComponent<UITexture>();
					((SceneCtrlBase)c).sceneMain.gameObject.SetActive(false);
				}
				setup?.Invoke(c);
				if (!first) return;
				BootObjects();
				c.GetType().GetField("isTestLogin")?.SetValue(c, true);
				if (c is SceneCtrlBase) ((SceneCtrlBase)c).LoginServer = SceneCtrlBase.SERVER_IP.LOCAL;
			});
		}
		TellarelUnityGameActivity.Register();
		// Played first, another scene (the test login) finds Boot's objects, made before it (its own sound manager
		// would otherwise be the one).
		if (scene != "Boot") BootObjects();
		Host.LoadScene(scene);
	}

	// The objects of scene Boot that the code finds there and keeps across scenes, made with it where missing (a
	// reboot has ended the sound manager): the SDK's object, which the Java side answers by UnitySendMessage; the
	// sound manager with the CRIWARE objects it looks up by name; the system dialog at a root of its own (while a
	// scene is open).
	static void BootObjects()
	{
		if (UnityEngine.Object.FindObjectOfType(typeof(TellarelPluginManager)) == null)
			UnityEngine.Object.DontDestroyOnLoad(new GameObject("TellarelPluginManager", typeof(TellarelPluginManager)));
		if (UnityEngine.Object.FindObjectOfType(typeof(AdxSoundManager)) == null)
		{
			GameObject sound = new GameObject("AdxSoundManager");
			new GameObject("CriWareLibraryInitializer", typeof(CriWareInitializer)).transform.parent = sound.transform;
			new GameObject("CRIWARE", typeof(CriAtom), typeof(CriAtomSource), typeof(CriAtomSource), typeof(CriAtomSource), typeof(CriAtomSource)).transform.parent = sound.transform;
			UnityEngine.Object.DontDestroyOnLoad(sound.AddComponent<AdxSoundManager>());
		}
		if (SystemDialogController.GetInstance() == null) GameObject.Find("SystemDialog")?.GetComponent<SystemDialogController>();
	}

	// The rhythm scene's eight lanes (Panels/PEx0..7), four across in two rows, each pressed within its Collision box,
	// and the whole area's box (AllCollision), seen by its orthographic camera.
	static void Lanes()
	{
		Camera.main.orthographic = true;
		Transform panels = GameObject.Find("Panels").transform;
		panels.Find("AllCollision").GetComponent<BoxCollider2D>().size = new Vector2(16f, 8f);
		for (int i = 0; i < Rhythm.RhythmGameData.PanelNum; i++)
		{
			Transform lane = panels.Find("PEx" + i);
			lane.localPosition = new Vector3(i % 4 * 4f - 6f, i < 4 ? 2f : -2f, 0f);
			lane.Find("Collision").GetComponent<BoxCollider2D>().size = new Vector2(4f, 4f);
		}
	}

	// The scene's own panels, which nothing else makes: at their places under its sceneMain ("" for sceneMain
	// itself), waking when the controller starts it; those the controller shows itself (shown false) held hidden.
	static void Panels(MonoBehaviour c, params (string at, Type panel)[] panels) { Panels(c, true, panels); }

	static void Panels(MonoBehaviour c, bool shown, params (string at, Type panel)[] panels)
	{
		Transform main = ((SceneCtrlBase)c).sceneMain;
		foreach (var (at, panel) in panels)
		{
			Transform t = at == "" ? main : main.Find(at);
			t.gameObject.GetComponent(panel);
			if (!shown) t.gameObject.SetActive(false);
		}
	}

	// The download window's events, as the scene wires them to its controller's methods (none: left blank).
	static void Download(DownloadDispMain window, MonoBehaviour controller, string start, string finish, string retry, string cancel)
	{
		if (start != null) window.OnStartDownload = new EventDelegate(controller, start);
		if (finish != null) window.OnFinishDownload = new EventDelegate(controller, finish);
		if (retry != null) window.OnRetryDownload = new EventDelegate(controller, retry);
		if (cancel != null) window.OnCancelDownload = new EventDelegate(controller, cancel);
	}
}
