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
				case SystemDialogBase d:   // its scale on its base (DialogPanel/InfoDialogBase), which holds its buttons
					Ends(d.m_tweenScale = d.transform.Find("DialogPanel/InfoDialogBase").GetComponent<TweenScale>(), d.OnFinishedTween);
					d.gameObject.SetActive(false);
					break;
				case CommonDialogCtrl d: d.gameObject.SetActive(false); break;
				case SimpleDialogCtrl d:   // its three buttons and its close button, wired to its handlers; its panel is its parent's
					for (int i = 0; i < 3; i++) EventDelegate.Add(d.transform.Find("ContainerBtn/BtnOrg" + i).GetComponent<UIButtonCustom>().onClick, d.OnClickButton);
					EventDelegate.Add(d.transform.Find("CloseBtn").GetComponent<UIButtonCustom>().onClick, d.OnClickCloseButton);
					d.m_parentPanel = d.transform.parent.GetComponent<UIPanel>();
					break;
				case MenuFunctionBtnCtrl d:   // its buttons' sprites, named "<part>_<part>_<part>_on|off" as the footer's art is
					foreach (string button in new[] { "BtnHome", "BtnTheatre", "BtnDeck", "BtnMusic", "BtnStory", "BtnGacha", "BtnMenu" })
						d.transform.Find(button).GetComponent<UISprite>().spriteName = "menu_footer_" + button.Substring(3).ToLower() + "_off";
					break;
				case DispTweenCtrl _:   // its show (group 0) and hide (group 1) slides, at rest
				case TabSwitchActionCmn _:   // a tab's on (group 0) and off (group 1) slides, at rest
					Slides(c.gameObject);
					break;
				case FadeCtrl2 d:   // its fade in (group 0, to clear) and out (group 1, to black), at rest
					for (int group = 0; group < 2; group++)
					{
						TweenAlpha fade = Tween<TweenAlpha>(d.transform, group);
						fade.from = 1 - group;
						fade.to = group;
					}
					break;
				case GachaAnimeBase d when d.controller.transform.parent == d.transform:   // the tutorial's draw: no gacha scene's controller, hidden until drawn
					UnityEngine.Object.DestroyImmediate(d.controller.gameObject);
					d.gameObject.SetActive(false);
					break;
				case MaskLayerCtrl d:   // its hole and the four panels around it, in that order
					Parts<UITexture>(d.transform, "Mask", "Up", "Down", "Left", "Right");
					break;
				case TheaterMain d:   // its fruits' and its visitors' pulse (TweenParam 0 and 1), at rest at full size; its collider
					// over the screen (the base a fruit is dragged over); its UI camera three up, NGUI's (orthographic, the
					// scene's main, a unit a screen pixel), by which it and DragHitFruit read a touch
					for (int i = 0; i < 2; i++)
					{
						TweenParam pulse = Tween<TweenParam>(d.transform, 0);
						pulse.from = pulse.to = Vector3.one;
						pulse.Sample(1f, false);
					}
					d.GetComponent<BoxCollider2D>().size = new Vector2(Screen.width, Screen.height);
					Camera ui = d.transform.parent.parent.parent.GetComponent<Camera>();
					ui.tag = "MainCamera";
					ui.orthographic = true;
					ui.orthographicSize = Screen.height / 2f;
					break;
				case CharaProfileMainBaseMain d:   // its cast view, the controller's (hidden until a cast is viewed), whose page is this; the picture's and name plate's slides
					UnityEngine.Object.Destroy(d.CastViewBase);
					d.CastViewBase = d.controller.m_castView.gameObject;
					d.CastViewBase.SetActive(false);
					UnityEngine.Object.Destroy(d.controller.m_castView.CharaProfileMain);
					d.controller.m_castView.CharaProfileMain = d.gameObject;
					Slides(d.transform.Find("CharaFrame/CharaTex").gameObject);
					Slides(d.transform.Find("CharaFrame/NamePlate").gameObject);
					Pages(d.transform.Find("ProfileInfoFrame/ScrollPanel"), "ContainsBase_", "CharaProfileStatusFrame_");   // its profiles
					break;
				case TutorialCastSelectMainBaseMain d:   // the first cast's select view and its profiles, a page a cast in each
					Pages(d.transform.Find("SelectBase/ScrollPanel"), "ContaintsBase", "Containts");
					Pages(d.transform.Find("TutorialCastDetail/ScrollPanel"), "ContaintsBase", "Containts");
					break;
				case ThumbnailFrameMain d:   // the album's column: its three thumbnails hidden until an owned card's is loaded
					for (int i = 0; i < 3; i++) d.transform.Find("Thumbnail_" + i).gameObject.SetActive(false);
					break;
				case ShopInfoDialogCtrl d: Ends(d.GetComponent<TweenScale>(), d.OnFinishedScale); break;
				case ShopInfoPanelCtrl d: Ends(d.GetComponent<TweenScale>(), d.OnFinishedScale); break;
				case MenuCommonDisp d:   // its jewel shop, hidden until opened; its back button's press animation (tween group 1), at rest
					d.transform.Find("ShopDialog").gameObject.SetActive(false);
					d.transform.Find("ShopDialog").GetComponent<ShopDialogCtrl>();
					Tween<TweenPosition>(d.transform.Find("LeftAnchor/BtnReturnBase/ButtonReturn"), 1);
					// its menu dialog's entries for the profile, the trophies and the items, each leading to its scene
					foreach (var (button, level) in new[] { ("BtnCharaProfile", MenuCommonDisp.LEVEL_ID.CHARA_PROFILE), ("BtnTrophy", MenuCommonDisp.LEVEL_ID.TROPHY), ("BtnItemSelect", MenuCommonDisp.LEVEL_ID.ITEM_SELECT) })
						EventDelegate.Add(d.transform.Find("MenuDialog/MenuDialogBase/" + button).GetComponent<UIButtonCustom>().onClick, () => d.FadeToLoadLevel(level));
					break;
				case ShopDialogCtrl d:   // its dialogs, hidden until shown, opening from nothing; the age dialogs' close goes to the shop
					foreach (string dialog in new[] { "JewelDialogBase", "AgeCheckDialog2Base", "AgeCheckInfoDialogBase", "ShopInfoPanel" })
						d.transform.Find(dialog).gameObject.SetActive(false);
					d.transform.Find("JewelDialogBase").GetComponent<TweenScale>().from = Vector3.zero;
					Ends(d.transform.Find("AgeCheckDialog2Base").GetComponent<TweenScale>(), d.OnFinishedAgeCheck);
					Ends(d.transform.Find("AgeCheckInfoDialogBase").GetComponent<TweenScale>(), d.OnFinishedAgeCheckInfo);
					break;
				case DialogBuilder d:   // the scenes' dialog: its frame, title, message and decide, cancel and close buttons
					Part(d.transform, "DialogBaseSpr", typeof(UISprite));
					Parts<UILabel>(d.transform, "TitleBaseLabel", "MessageBaseLabel");
					Parts<UIButtonCustom>(d.transform, "DecideBtnBase", "CancelBtnBase", "CloseBtnBase");
					break;
				case PresentDialogCtrl d: Ends(d.GetComponent<TweenScale>(), d.OnFinishedScale); break;
				case MarkListDialogCtrl d: Ends(d.GetComponent<TweenScale>(), d.OnFinishedScale); break;
				case FriendGoListCtrl d:   // its scale; its list's row
					Ends(d.GetComponent<TweenScale>(), d.OnFinishedScale);
					Transform friend = d.transform.Find("ListFriend/ScrollListBuilderBase").GetComponent<ScrollListBuilder>().contents.transform;
					Parts<UITexture>(friend, "IconTex");
					friend.Find("IconTex/LoadingIcon");
					Parts<UISprite>(friend, "IconIsCheer");
					Parts<UILabel>(friend, "LabelMsg", "LabelName", "LabelRank");
					Parts<UIButtonCustom>(friend, "VisitBtn");
					break;
				case FriendMainController d:   // its window's scale; its list's row
					Ends(d.transform.Find("CmnWindowPanel/BaseSprite").GetComponent<TweenScale>(), d.OnFinishedWindowScale);
					Transform row = d.transform.Find("InfoPanel/ScrollListBuilder/ScrollListBuilderBase").GetComponent<ScrollListBuilder>().contents.transform;
					Parts<UISprite>(row, "InfoFrameMain", "InfoFrameSub", "SpriteNew", "SpriteMainCharaPanel", "SubPanel", "LimitBreak/Step0");
					Parts<UILabel>(row, "TitleLabel", "RankLabel", "DetailLabel", "RimitLabel", "LabelMainCharaLevel");
					Parts<UITexture>(row, "SpriteMainCharaIcon");
					row.Find("SpriteMainCharaIcon/LoadingIcon");
					foreach (var (button, part) in new[] { ("LeftBtn", "Left"), ("RightBtn", "Right"), ("SubButton", "Sub") })
					{
						Parts<UIButtonCustom>(row, button);
						Parts<UISprite>(row, button + "/" + part + "ButtonImage");
						Parts<UILabel>(row, button + "/" + part + "ButtonLabel");
					}
					break;
				case EventStoryView d: d.transform.parent = d.m_controller.m_sceneBase; break;   // in its controller's scene base
				case FriendTheatreStampSelectMain d:   // its menu is the friend theatre's menu it sits in
					UnityEngine.Object.Destroy(d.menuMain.gameObject);
					d.menuMain = d.transform.parent.GetComponent<FriendTheatreMenuMain>();
					break;
				case DetailPanelMain d: Ends(d.GetComponent<TweenScale>(), d.OnFinishedTweenScale); break;
				case ProfileInputCtrl d: Ends(d.transform.Find("InputDialog").GetComponent<TweenScale>(), d.OnFinishedScale); break;
				case SortPanelController d:   // its window's slots, as many as the longest sort list (the card list's 14)
					Ends(d.transform.Find("CmnWindowPanel/BaseSprite").GetComponent<TweenScale>(), d.OnFinishedWindowScale);
					for (int i = 0; i < 14; i++)
						EventDelegate.Add(d.transform.Find("CmnWindowPanel/BaseSprite/SortContainer/SortButton" + i).GetComponent<UIButtonCustom>().onClick, d.OnClickSortButton);
					foreach (string button in new[] { "MainButton", "SubButton" })
						EventDelegate.Add(d.transform.Find("ButtonContainer/" + button).GetComponent<UIButtonCustom>().onClick, d.OnClickMainButton);
					break;
				case OptionMenuController d:   // its two windows by its two tabs: notices and volumes (reset 1), effects (reset 2)
					TabButtonManager tabs = d.transform.Find("PanelTab/ContainerTabs").GetComponent<TabButtonManager>();
					d.m_optionWindow = new GameObject[2];
					for (int w = 0; w < 2; w++)
					{
						d.m_optionWindow[w] = d.transform.Find("PanelWindow/Window" + w).gameObject;
						tabs.m_tabSwitchActionList.Add(tabs.transform.Find("Tab" + w).GetComponent<TabSwitchAction>());
						EventDelegate.Add(d.m_optionWindow[w].transform.Find("Dialog" + (w + 1) + "/ResetBtn").GetComponent<UIButtonCustom>().onClick, d.OnClickReset);
					}
					// its switches (push notice, AP notice, three effects), each flipped by a press on its background (mBG)
					d.m_switchCtr = new ContainerSwitchCtrl[5];
					for (int i = 0; i < d.m_switchCtr.Length; i++)
						d.m_switchCtr[i] = d.m_optionWindow[i < 2 ? 0 : 1].transform.Find("SpriteSwitchBase" + i + "/Switch").GetComponent<ContainerSwitchCtrl>();
					break;
				case ProfileCtrl d: d.gameObject.SetActive(false); break;   // the common menu's profile layer, hidden until opened
				case MenuDialogCtrl d:   // the common menu's dialog: its help button opens the menu's help layer, hidden until then
					HelpLayerCtrl help = d.transform.parent.Find("HelpLayer").GetComponent<HelpLayerCtrl>();
					help.gameObject.SetActive(false);
					EventDelegate.Add(d.transform.Find("MenuDialogBase/HelpBtn").GetComponent<UIButton>().onClick, help.Open);
					break;
				case DeckMainListBase d:   // its leader skill's name and text, and a page dot for each of the seven decks
					d.LeaderSkillLabel = Parts<UILabel>(d.transform, "LeaderSkillLabel", 2);
					Parts<UISprite>(d.PagePositionParent, "Page", 7);
					// in the song select, on the panel of its own controller (not the card scene's)
					if (d.mController.transform.parent != d.transform) break;
					UnityEngine.Object.DestroyImmediate(d.mController.gameObject);
					d.mController = d.transform.parent.GetComponent<CardMainPanelByRhythm>();
					break;
				case CardMain d:   // its deck panel, the one made before it (which sets itself up before CardMain hides it)
					UnityEngine.Object.Destroy(d.DeckMainListBase);
					d.DeckMainListBase = d.transform.Find("DeckMainListBase").gameObject;
					d.miniTutorialCtrl.isOnEnableSetting = d.miniTutorialCtrl.isAutoDestruct = false;   // its hint, set up for each mode, kept
					d.miniTutorialCtrl.gameObject.SetActive(false);
					break;
				case DeckExchangeBase d:   // its leader skill's name and text; the dragged card's frames (the others' and the leader's)
					d.LeaderSkillLabel = Parts<UILabel>(d.transform, "LeaderSkillLabel", 2);
					d.CardThumbnailPrefab = new[] { d.CardThumbnailPrefab[0], d.transform.Find("LeaderCardThumbnail").gameObject };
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
					Parts<UILabel>(d.SkillLvUpFrame.transform, "LabelSklPercent", "LabelSklLv");
					break;
				case MergMainAnimBase d: Ends(d.whiteFillter, d.OnFinishedFadeToResult); break;   // its white fill's fade ends in the result
				case AwakeMainAnimBase d: Ends(d.whiteFillter, d.OnFinishedFadeToResult); break;   // so does the awakening's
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
				case CardDetailDispTestBaseMain d: d.cardDetailDisp.gameObject.SetActive(false); break;   // its card detail is a prefab, not shown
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
				case GachaTabRoot d:   // each tab's information, named for its tab; its tab buttons (TabRecommended...), wired to them
					for (int i = 0; i < d.tabInfoArray.Length; i++)
					{
						d.tabInfoArray[i].name = new[] { "Recommended", "Selection", "Ticket", "Friend" }[i];
						d.tabButtonArray[i].name = "Tab" + d.tabInfoArray[i].name;
						EventDelegate.Add(d.tabButtonArray[i].buttonCustom.onClick, d.tabButtonArray[i].OnPressButton);
					}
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
				case FolderTreeCellBaseMain d:   // a tree cell's button shows the cell in the footer (the cells are copies of CellBase)
					if (d.name == "CellBase") EventDelegate.Add(d.transform.Find("CellBtnBase").GetComponent<UIButtonCustom>().onClick, d.transform.parent.parent.parent.GetComponent<FolderTreeCtrl>().OnTapCell);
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
				case CardDeckFrame d:   // its cast frames: the others' (0) and the leader's (1)
					d.CastFramePrefab = new[] { d.CastFramePrefab[0], d.transform.Find("CastFramePrefab1").gameObject };
					break;
				case MiniTutorialCtrl d:   // each page (a copy of DialogBase) scales from nothing; its close ends at OnFinishedClose
					Ends(d.transform.Find("DialogScrollPanel/DialogBase").GetComponent<TweenScale>(), d.OnFinishedClose);
					Ends(d.GetComponent<TweenParam>(), d.OnFinishedTween);   // and its page turn at OnFinishedTween
					break;
				case Rhythm.RhythmReferenceData d:   // a note's material and picture for each kind (normal, connected, hold, slide) and the break's
					Array.Resize(ref d.m_spriteNoteMaterial, 5);
					d.m_spriteNoteMaterial[4] = new Material(d.m_spriteNoteMaterial[0]);
					Array.Resize(ref d.m_spriteNote, 5);
					d.m_spriteNote[4] = Sprite.Create(null, new Rect(), Vector2.zero);
					Array.Resize(ref d.m_spriteResultEffect, 6);   // and the judgements' pictures, with a broken break's (5)
					d.m_spriteResultEffect[5] = Sprite.Create(null, new Rect(), Vector2.zero);
					break;
				case HelpMainController d:
					Ends(d.transform.Find("Dialog").GetComponent<TweenScale>(), d.OnFinishedScale);
					Ends(d.GetComponent<TweenParam>(), d.OnFinishedTween);
					// its frames' prefabs, a topic (its frame opens it, its button a page) and a heading
					Transform prefabs = d.transform.Find("Prefabs");
					prefabs.gameObject.SetActive(false);
					d.FrameObjectS = prefabs.Find("FrameS").gameObject;
					d.FrameObjectL = prefabs.Find("FrameL").gameObject;
					EventDelegate.Add(prefabs.Find("FrameS/InfoFrame").GetComponent<UIButton>().onClick, d.OnClickHelpButton);
					EventDelegate.Add(prefabs.Find("FrameS/InfoFrame/InfoBtn").GetComponent<UIButtonCustom>().onClick, d.OnClickInternalButton);
					prefabs.Find("FrameS/InfoFrame/InfoBtn").gameObject.SetActive(false);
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

	// A prefab's named parts under it, each with its component.
	static void Parts<T>(Transform at, params string[] paths) where T : Component
	{
		foreach (string path in paths) at.Find(path).GetComponent<T>();
	}

	// A page scroller (ScrollViewLoopCtrl): a page for each of the seven characters, side by side, each holding its
	// contents, which take the touch.
	static void Pages(Transform scroller, string page, string contents)
	{
		ScrollViewLoopCtrl pages = scroller.GetComponent<ScrollViewLoopCtrl>();
		pages.cellWidth = 800f;
		for (int i = 0; i < 7; i++)
		{
			Transform at = pages.transform.Find(page + i);
			at.GetComponent<ScrollViewContainsBase>().transform.localPosition = new Vector3(i * pages.cellWidth, 0f, 0f);
			at.Find(contents + i).GetComponent<ScrollViewContains>().gameObject.AddComponent<BoxCollider>();
		}
	}

	// A theatre floor's three visitor lines of ten chairs (chair_0 to chair_29), each line 130 below the one before and
	// half a chair aside; each chair with its visitor (an 80x100 box, its hit, idle and pop scales: tween groups 1-3) and
	// its fruit, hidden until borne, 130 above it (a 60x60 box, its show and hide fade: tween group 3).
	static GameObject[] VisitorLines(Transform floor)
	{
		var lines = new GameObject[3];
		for (int line = 0; line < lines.Length; line++)
		{
			lines[line] = floor.Find("VisitorLine" + line).gameObject;
			lines[line].transform.localPosition = new Vector3(line % 2 * 55f, line * -130f, 0f);
			for (int chair = line * 10; chair < line * 10 + 10; chair++)
			{
				Transform seat = lines[line].transform.Find("chair_" + chair);
				seat.localPosition = new Vector3((chair % 10 - 4.5f) * 110f, 0f, 0f);
				Transform visitor = seat.Find("Visitor_" + chair);
				visitor.GetComponent<BoxCollider2D>().size = new Vector2(80f, 100f);
				for (int group = 1; group <= 3; group++) Tween<TweenScale>(visitor, group);
				visitor.GetComponent<VisitorMain>();
				Transform fruit = visitor.Find("Fruit");
				fruit.localPosition = new Vector3(0f, 130f, 0f);
				fruit.GetComponent<BoxCollider2D>().size = new Vector2(60f, 60f);
				Tween<TweenAlpha>(fruit, 3);
				fruit.gameObject.SetActive(false);
			}
		}
		return lines;
	}

	// A prefab's tween of a group, at rest.
	static T Tween<T>(Transform at, int group) where T : UITweener
	{
		T tween = at.gameObject.AddComponent<T>();
		tween.tweenGroup = group;
		tween.enabled = false;
		return tween;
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
		for (int group = g.GetComponents<TweenPosition>().Length; group < 2; group++) Tween<TweenPosition>(g.transform, group);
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
				// Its main screen's buttons, tops and sponsor logos are hidden until the controller shows them.
				foreach (GameObject part in new[] { ((TitleController)c).m_goMainBtns, ((TitleController)c).m_goMainTop, ((TitleController)c).m_goMainNewuserTop, ((TitleController)c).m_goMainLogos })
					part.SetActive(false);
				// The take-over input dialog's two inputs, the ID and the password.
				Parts<UIInput>(((TitleController)c).m_TakeoverInput.transform, "InfoDialogBase/IDInput", "InfoDialogBase/PassInput");
				Download(((TitleController)c).m_downloadDisp, c, "EventOnStartDownload", "EventOnFinishDownload", "EventOnRetryDownload", "EventOnCancelDownload");
			}),
			("TutorialNameEntry", typeof(TutorialNameEntryController), null),
			("TutorialStory2", typeof(TutorialStory2Controller), null),
			("TutorialCastSelectOnly", typeof(TutorialCastSelectController), c => CastSelect(c, TutorialCastSelectController.CAST_SELECT_MODE.SELECT)),
			("TutorialCastGachaOnly", typeof(TutorialCastSelectController), c => CastSelect(c, TutorialCastSelectController.CAST_SELECT_MODE.GACHA)),
			("TutorialCastDeckOnly", typeof(TutorialCastSelectController), c => CastSelect(c, TutorialCastSelectController.CAST_SELECT_MODE.DECK)),
			("TutorialHome", typeof(TutorialHomeController), c => Panels(c, ("", typeof(TutorialHomeBaseMain)), ("HomeBgPanel/HomeCardBase", typeof(TutorialHomeCardBaseMain)),
				("HomeUIPanel/BannerBase/LoopBannerPosBase/LoopBannerBase", typeof(TutorialBannerBaseMain)))),
			("TutorialTheatre", typeof(TutorialTheatreController), c =>   // its floor's visitor lines, as the theatre's
			{
				Panels(c, ("", typeof(TutorialMenuBaseMain)));
				TheaterMain floor = ((SceneCtrlBase)c).sceneMain.Find("MenuPanel/TheaterMain").GetComponent<TheaterMain>();
				floor.visitorLines = VisitorLines(floor.transform.Find("FloorObjects"));
			}),
			("TutorialSkip", typeof(TutorialSkip), c =>   // its download window, hidden until the controller shows it
			{
				((TutorialSkip)c).m_downLoadMain.gameObject.SetActive(false);
				Download(((TutorialSkip)c).m_downLoadMain, c, "EventOnStartDownload", "EventOnFinishDownload", "EventOnRetryDownload", "EventOnCancelDownload");
			}),
			("Home", typeof(HomeController), c =>
			{
				Panels(c, ("", typeof(HomeBaseMain)), ("UIPanel/BannerBase", typeof(HomeBannerBaseMain)), ("UIPanel/HomeCommentBase", typeof(HomeCommentBaseMain)),
					("ColliderPlane", typeof(HomeCheckColliderDrag)));
				Panels(c, false, ("FirstDispPanel/LoginBonusBase2", typeof(LoginBonusBase2Main)), ("FooterTutorialPanel", typeof(FooterTutorialMain)),
					("MiniDramaBase", typeof(MiniDramaBaseMain)), ("MiniDramaBase/MiniDramaScriptWork", typeof(MiniDramaScriptWork)), ("UIPanel/HomeScheduleBase", typeof(HomeScheduleCtrl)));
				// the footer tutorial's end goes to Home, which then shows its UI; the schedule button opens the schedule
				Transform main = ((HomeController)c).sceneMain;
				main.Find("FooterTutorialPanel").GetComponent<FooterTutorialMain>().onFinished = new EventDelegate(main.GetComponent<HomeBaseMain>(), "OnFinishedFooterTutorial");
				EventDelegate.Add(main.Find("UIPanel/RightAnchor/BoxBtnBase/ScheduleBtn").GetComponent<UIButton>().onClick, main.Find("UIPanel/HomeScheduleBase").GetComponent<HomeScheduleCtrl>().Open);
				// its hint, on Home's own page, hidden until Home shows it
				MiniTutorialCtrl hint = main.Find("MiniTutorial").GetComponent<MiniTutorialCtrl>();
				hint.startType = MiniTutorialCtrl.TYPE.HOME;
				hint.gameObject.SetActive(false);
				// the banners' menu is the scene's
				HomeBannerBaseMain banner = ((HomeController)c).sceneMain.Find("UIPanel/BannerBase").GetComponent<HomeBannerBaseMain>();
				UnityEngine.Object.Destroy(banner.menuCommonDisp.gameObject);
				banner.menuCommonDisp = ((HomeController)c).sceneMain.Find("MenuCommonDispPanel/MenuCommonDisp").GetComponent<MenuCommonDisp>();
			}),
			("SelRhythm", typeof(Rhythm.SelMusicalManager), c =>
			{
				Download(GameObject.Find("DownloadDisp").GetComponent<DownloadDispMain>(), c, "StartDownload", "FinishDownload", null, null);
				// its hint, hidden until the controller sets one up, kept for the next
				MiniTutorialCtrl hint = ((Rhythm.SelMusicalManager)c).m_miniTutorialCtrl;
				hint.isOnEnableSetting = hint.isAutoDestruct = false;
				hint.gameObject.SetActive(false);
			}),
			("Rhythm", typeof(Rhythm.RhythmController), c =>
			{
				Lanes();
				// the tension bonus roulette's icon, turned by its tween (at rest)
				GameObject.Find("rhythm_tensionbonus_anim").transform.Find("main/base1/icon").gameObject.AddComponent<TweenScale>().enabled = false;
				// the start effect's voices: the leader's on its picture, the friend's two on the picture's effect
				Transform picture = GameObject.Find("UI Root/GameGui").transform.Find("rhythm_start_skill/rhythm_start_skill_l/base/cala");
				picture.gameObject.AddComponent<AdxSoundPlay>();
				for (int i = 0; i < 2; i++) picture.Find("cala_eff").gameObject.AddComponent<AdxSoundPlay>();
				GameObject.Find("UI Root/TapFallThrough").GetComponent<TapFallThrough>();   // a press on no button: the result's "tap" waits for it
				GameObject.Find("TipsGui").transform.Find("PanelTips").gameObject.SetActive(false);   // the tip after the song, hidden until then
			}),
			("RhythmTest", typeof(Rhythm.RhythmTestController), c =>
			{
				// Its popups' items (rank, part, CPK count; the skill effect's in the option dialog), each at its first,
				// the song group's input shown on its label, the combo borders' labels.
				Popup(c.transform, "PanelPopup0/PopupMenu", "EASY", "NORMAL", "HARD", "EXPERT", "MASTER");
				Popup(c.transform, "PanelPopup1/PopupMenu", "A", "B", "C");
				Popup(c.transform, "PanelPopup2/PopupMenu", "1", "2", "3");
				Popup(c.transform, "DialogPanelSimple2/Dialog/ContainerOption/PopupMenuSkill", "SET_01", "SET_03", "SET_02", "SET_06", "SET_08", "SET_09");
				c.transform.Find("MusicalIdInfo").GetComponent<UIInput>().label = c.transform.Find("MusicalIdInfo/Label").GetComponent<UILabel>();
				for (int i = 1; i <= 4; i++)
					c.transform.Find("ComboList/Combo" + i + "/EditBase/Label").GetComponent<UILabel>().text = Rhythm.RhythmTestData.GetInstance().comboBorder[i - 1].ToString();
			}),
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
			("GoodsShop", typeof(GoodsShopController), c => ShopList(((GoodsShopController)c).m_goodsBase, typeof(GoodsShopMainBaseMain))),
			("ItemShop", typeof(ItemShopController), c => ShopList(((ItemShopController)c).m_itemBase, typeof(ItemShopMainBaseMain))),
			("ShopAllTop", typeof(ShopAllTopController), null),
			("CharaProfile", typeof(CharaProfileController), null),
			("Backstage", typeof(BackstageController), c =>
			{
				// Its three doors, each with its room number, light, animation and effect, their clicks going to the
				// panel's door handler; shut (colliders off) until the panel opens them.
				Panels(c, ("", typeof(BackstageBaseMain)));
				BackstageBaseMain main = ((SceneCtrlBase)c).sceneMain.GetComponent<BackstageBaseMain>();
				for (int door = 0; door < 3; door++)
				{
					Transform button = main.transform.Find("MainPanel/BackstageMain/Door_" + door);
					button.GetComponent<BoxCollider>().enabled = false;
					Parts<UISprite>(button, "LightOff_" + door, "Num_" + door);
					EventDelegate.Add(button.GetComponent<UIButton>().onClick, main.OnClickDoor);
				}
			}),
			("GiftMain", typeof(GiftMainController), null),
			("ItemSelect", typeof(ItemSelectController), null),
			("RewardQuest", typeof(RewardQuestController), c =>   // its main part, hidden until the controller has the quest
			{
				Transform main = ((RewardQuestController)c).m_sceneBase;
				main.gameObject.SetActive(false);
				main.GetComponent<RewardQuestBaseMain>();
			}),
			("EventAllTop", typeof(EventAllTopController), c =>
			{
				Panels(c, ("", typeof(EventAllTopBase)));
				Panels(c, false, ("TypeScoreBase", typeof(TypeScoreBase)), ("TypeDramaBase", typeof(TypeDramaBase)));
				// the score top's parts: its points, its next point reward with the event's bingo button, its place
				Transform score = ((SceneCtrlBase)c).sceneMain.Find("TypeScoreBase");
				Parts(score, "TotalEvPtBase/NumTotalEvPtLabel", "TotalEvPtBase/IconEvItemTex", "TotalEvPtBase/NumTotalEvItemLabel", "RankingBaseSpr", "RankingBaseSpr/NumRankingLabel",
					"RankingBtn", "TargetEvPtBase", "TargetEvPtBase/TargetEvPtBaseSpr/NumTargetEvPtLabel", "TargetEvPtBase/TargetEvPtBaseSpr/RewardTex", "TargetEvPtBase/TargetEvPtBaseSpr/RewardNameLabel",
					"TargetEvPtBase/TargetEvPtBaseSpr/RewardNumLabel", "TargetEvPtBase/TargetEvPtBaseSpr/CompleteBaseSpr", "RewardInfoTex", "StartMusicBase", "MenuCheckRewardBtn");
				score.Find("TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo").GetComponent<BingoButtonCtrl>().type = BingoCardInfo.BINGO_CARD_TYPE.EVENT;
				// the story top's parts: the same on its top panel, and its select panel's scrolling list of the story's chapters
				Transform drama = ((SceneCtrlBase)c).sceneMain.Find("TypeDramaBase");
				Parts(drama, "TopPanel", "TopPanel/TotalEvPtBase/NumTotalEvPtLabel", "TopPanel/RankingBaseSpr", "TopPanel/RankingBaseSpr/NumRankingLabel", "TopPanel/RankingBtn",
					"TopPanel/TargetEvPtBase", "TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/NumTargetEvPtLabel", "TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/RewardTex",
					"TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/RewardNameLabel", "TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/RewardNumLabel", "TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/CompleteBaseSpr",
					"TopPanel/RewardInfoTex", "TopPanel/NextDramaBase/NameNextDramaLabel", "TopPanel/NextDramaBase/NumNextDramaEvPtLabel", "TopPanel/ClearBaseSpr", "TopPanel/StartDramaBase",
					"TopPanel/MenuCheckRewardBtn", "SelectPanel", "SelectPanel/NumAllClearLabel", "SelectPanel/ScrollPanel", "SelectPanel/AllowBtnL", "SelectPanel/AllowBtnR");
				drama.Find("SelectPanel/ScrollPanel").GetComponent<UIScrollView>();
				drama.Find("TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo").GetComponent<BingoButtonCtrl>().type = BingoCardInfo.BINGO_CARD_TYPE.EVENT;
				Parts(drama.Find("SelectPanel/ScrollPanel/CellBase"), "LineSpr", "UnknownBaseSpr", "UnknownBaseSpr/UnknownInfoLabel", "UnknownBaseSpr/UnknownTitleLabel",
					"UnknownBaseSpr/TitleDramaNameLabel", "UnknownBaseSpr/LockIconSpr", "DramaNameBase/DramaNameLabel", "OpenDramaBtn/OpenDramaBtnSpr", "OpenDramaBtn/OpenDramaBtnLabel",
					"OpenDramaBtn/OpenDramaBtnTitleLabel", "OpenDramaBtn/OpenDramaBtnSepalatorSpr", "OpenDramaBtn/NewIconSpr");
			}),
			("EventAllRanking", typeof(EventAllRankingController), c =>
			{
				// its panels, one shown for the ranking's mode; the score ranking's sort button and list, whose cell shows a player
				Panels(c, ("", typeof(EventAllRankingBase)), ("BgPanel", typeof(UIPanel)));
				Panels(c, false, ("DramaPtRankingPanel", typeof(DramaPtRankingMain)), ("ScorePtRankingPanel", typeof(ScorePtRankingMain)), ("CharaPtRankingPanel", typeof(CharaPtRankingMain)),
					("FavoritePtRankingPanel", typeof(FavoritePtRankingMain)), ("VotePtRankingPanel", typeof(VotePtRankingMain)));
				Transform score = ((SceneCtrlBase)c).sceneMain.Find("ScorePtRankingPanel");
				Parts(score, "InfoLabel", "SortModeBtn", "SortModeBtn/_Label");
				Parts(score.Find("ScrollListBuilder").GetComponent<ScrollListBuilder>().contents.transform, "BgSpr", "RankingSpr", "RankingLabel", "NameLabel", "RankNumLabel", "EvPtNumLabel",
					"IconTex", "IconTex/LoadingIcon", "OwnFrameSpr");
			}),
			("EventReward", typeof(EventRewardMainController), c =>   // its reward list, in the 2D UI beside the common menu
				GameObject.Find("UI Root (2D)").transform.Find("PanelEventReward").GetComponent<EventRewardController>()),
			("EventStoryView", typeof(EventStoryViewController), c => ((EventStoryViewController)c).m_sceneBase.gameObject.SetActive(false)),   // hidden until the controller shows it
			("PresentBox", typeof(PresentBoxSceneController), c => PresentBox((PresentBoxSceneController)c)),
			("FriendTheatre", typeof(FriendTheatreController), c =>   // its floor's visitor lines, as the theatre's
			{
				Panels(c, ("", typeof(FriendTheatreBaseMain)));
				FriendTheatreBaseMain main = ((SceneCtrlBase)c).sceneMain.GetComponent<FriendTheatreBaseMain>();
				main.visitorLines = VisitorLines(main.transform.Find("MenuPanel/TheaterMain/FloorObjects"));
			}),
			("BingoCardMain", typeof(BingoCardMainController), null),
			("CastTree", typeof(CastTreeController), c =>   // its dialog's reward (a frame with its name and picture)
			{
				Panels(c, ("", typeof(CastTreeBaseMain)));
				Parts(((SceneCtrlBase)c).dialogBuilder.transform, "DispItemBaseSpr", "DispItemBaseSpr/DispItemNameLabel", "DispItemBaseSpr/DispItemIconTex");
			}),
			("CastTreeMenu", typeof(CastTreeMenuController), c => Panels(c, ("", typeof(CastTreeMenuBaseMain)))),
			("CastTreeReward", typeof(CastTreeRewardController), c =>
			{
				Panels(c, ("", typeof(CastTreeRewardBaseMain)));
				Panels(c, false, ("RewardVoiceBasePanel", typeof(RewardVoiceBasePanelMain)), ("RewardSnapshotBasePanel", typeof(RewardSnapshotBasePanelMain)),
					("RewardLittleStoryBasePanel", typeof(RewardLittleStoryBasePanelMain)), ("RewardJacketBasePanel", typeof(RewardJacketBasePanelMain)),
					("RewardMiniDramaBasePanel", typeof(RewardMiniDramaBasePanelMain)));
			}),
			("Theatre", typeof(TheatreController), c =>
			{
				// Under its UI camera (TheaterMain finds it three up); its layout and backstage panels hidden until it
				// shows them, as its dialog and its common menu's menu and bingo dialogs; its floor's three visitor lines of
				// ten chairs, each chair with its visitor; the twelve interiors' textures; the layout's tabs.
				TheatreController t = (TheatreController)c;
				c.transform.parent = GameObject.Find("Camera").transform;
				foreach (string dialog in new[] { "CmnDialogPanel/CmnDialog", "MenuCommonDisp/MenuDialog", "MenuCommonDisp/BingoCheckDialog" })
					t.m_menuPanel.Find(dialog).gameObject.SetActive(false);
				t.m_menuPanel.Find("TheaterLayoutMain").gameObject.SetActive(false);
				t.m_menuPanel.Find("TheaterBackstageMain").gameObject.SetActive(false);
				t.m_menuPanel.Find("TheaterBackstageMain").GetComponent<BackstageMain>();
				TheaterMain floor = t.m_menuPanel.Find("TheaterMain").GetComponent<TheaterMain>();
				for (int place = 0; place < 12; place++) Parts<UITexture>(floor.transform, "Avator/Interior_" + place);
				floor.visitorLines = VisitorLines(floor.transform.Find("FloorObjects"));
			}),
			("Sample", typeof(SampleController), null),
			("SoundTest", typeof(SoundTestController), null),
			("WebCamTest", typeof(WebCamTestController), c => Panels(c, ("", typeof(WebCamTestBaseMain)))),
			("SocketTest", typeof(SocketTestController), c =>   // its dialog's parts; its receiver and sender off until one is picked
			{
				Panels(c, ("", typeof(SocketTestBaseMain)));
				Transform dialog = ((SceneCtrlBase)c).dialogBuilder.transform;   // (its frame from the dialog builder's own fill)
				Part(dialog, "MessageLabel", typeof(UILabel));
				Part(dialog, "InputLabel", typeof(UIInput));
				Parts<UIButtonCustom>(dialog, "ReceiveBtn", "SendBtn", "DecideBtn", "CancelBtn", "DecorateBtn");
				SocketServerMain server = ((SceneCtrlBase)c).sceneMain.GetComponent<SocketServerMain>();
				server.enabled = false;
				((SceneCtrlBase)c).sceneMain.GetComponent<SocketClientMain>().enabled = false;
				// the picture received is tapped to save it
				EventDelegate.Add(server.m_tapCollider.AddComponent<UIButton>().onClick, server.OnTapCollider);
				server.m_tapCollider.SetActive(false);
			}),
			("NetworkTest", typeof(NetworkTest), null),
			("PurchaseTest", typeof(PurchaseTest), null),
			("CaptureTex", typeof(CaptureTexController), c => Panels(c, ("", typeof(CaptureTexBaseMain)))),
			("EncryptionTest", typeof(EncryptionTestController), c => Panels(c, ("", typeof(EncryptionTestBaseMain)))),
			("TexEffectTest", typeof(TexEffectTestSceneController), c =>
			{
				Panels(c, ("", typeof(TexEffectTestBaseMain)));
				Parts<UITexture>(((SceneCtrlBase)c).sceneMain, "BgTex", "NoiseTex");   // the picture and the noise over it
			}),
			("TexDrawTest", typeof(TexDrawTestController), null),
			("MiniDramaTest", typeof(MiniDramaTestController), c =>   // its drama's script runner, which the drama player looks for
				Panels(c, ("", typeof(MiniDramaTestBaseMain)), ("MiniDramaBase", typeof(MiniDramaBaseMain)), ("MiniDramaBase/ScriptWork", typeof(MiniDramaScriptWork)))),
			("CardDetailDispTest", typeof(CardDetailDispTestController), c => Panels(c, ("", typeof(CardDetailDispTestBaseMain)))),
			("MenuCommonDispTest", typeof(MenuCommonDispTestController), c => Panels(c, ("", typeof(MenuCommonDispTestBaseMain)))),
			("ScrollListBuilder", typeof(ScrollListBuilderController), c => Panels(c, ("", typeof(ScrollListBuilderMain)))),
			("GachaTest", typeof(GachaTestController), c =>
			{
				// Its six popups (rarity, board, reveal type, spot, card count, paid or free), each at its first item.
				GachaTestController gacha = (GachaTestController)c;
				gacha.m_popupList = new UIPopupList[6];
				string[][] items = { new[] { "UR", "SR", "R", "N&R", "N", "Random" }, new[] { "Board-ON", "Board-OFF" }, new[] { "0", "1", "2" },
					new[] { "Spot-ON", "Spot-OFF" }, new[] { "1", "10" }, new[] { "Free", "Jewel" } };
				for (int i = 0; i < items.Length; i++)
					gacha.m_popupList[i] = Popup(c.transform, "Popups/Popup" + i, items[i]);
			}),
			("StorySceneTest", typeof(StorySceneTest), c => ((StorySceneTest)c).LoadAsset = (TextAsset)Resources.Load("Live2D/script_notfound")),   // its test script: the missing drama's
			("AssetbundleTest", typeof(AssetbundleTest), null),
			("Adv", typeof(AdvController), null),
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
				first = false;
				BootObjects();
				c.GetType().GetField("isTestLogin")?.SetValue(c, true);
				if (c is SceneCtrlBase) ((SceneCtrlBase)c).LoginServer = SceneCtrlBase.SERVER_IP.LOCAL;
			});
		}
		TellarelUnityGameActivity.Register();
		// Played first, another scene (the test login) finds Boot's objects, made before it (its own sound manager
		// would otherwise be the one) and started in a frame of their own (its test login calls the SDK's object).
		if (scene != "Boot")
		{
			BootObjects();
			Host.Step(0f);
		}
		Host.LoadScene(scene);
	}

	// A TutorialCast* scene: its start mode, and its base (TutorialCastSelectBaseMain) under its scene base, hidden
	// until the controller shows it, told its controller.
	static void CastSelect(MonoBehaviour c, TutorialCastSelectController.CAST_SELECT_MODE mode)
	{
		TutorialCastSelectController controller = (TutorialCastSelectController)c;
		controller.startMode = mode;
		controller.m_sceneBase.gameObject.SetActive(false);
		controller.m_sceneBase.gameObject.GetComponent<TutorialCastSelectBaseMain>().m_controller = controller;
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
			lane.GetComponent<Rhythm.RhythmPanelController>().PanelIndex = i;   // which lane its touches count for
		}
	}

	// The present box's panels under its sceneMain (PresentBoxMain shows the list panel): the list panel with its tabs,
	// labels and scroll list, whose cell holds a present's icon, labels, take button and tick; the parts of the scene's
	// dialog (the summary of what was taken).
	static void PresentBox(PresentBoxSceneController c)
	{
		Part(c.dialogBuilder.transform, "BtnBase", typeof(UIButtonCustom));   // (its frame, title, message and close from the dialog builder's own fill)
		foreach (string node in new[] { "BgPanel", "MenuCommonDispPanel", "CardNewbiePanel", "CardListPanel" }) c.sceneMain.Find(node);
		Transform panel = c.sceneMain.Find("PresentBoxListPanel");
		foreach (string tab in new[] { "PresentTab", "HistoryTab" })
		{
			Part(panel, tab + "/Background", typeof(UISprite));
			Part(panel, tab + "/Label", typeof(UILabel));
			Part(panel, tab, typeof(UIButton), typeof(TabSwitchAction));
		}
		Parts<UILabel>(panel, "ReceiveAreaLabel", "HelpLabel", "PresentBadgeLabel", "NoItemInfoLabel");
		Part(panel, "PresentBadgeSpr", typeof(UISprite));
		Part(panel, "ReceiveAreaBtn", typeof(UIPanel));
		Transform list = Part(panel, "ScrollListBuilderBase", typeof(UIPanel), typeof(UIScrollView));
		list.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 600f, 800f);
		list.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		ScrollListBuilder builder = list.GetComponent<ScrollListBuilder>();
		builder.listCellSize = new Vector2(600f, 150f);
		Transform cell = builder.contents.transform;
		Part(cell, "IconTex/LoadingIcon");
		Part(cell, "IconTex", typeof(UITexture));
		Parts<UILabel>(cell, "TitleLabel", "DetailLabel", "ReceiveLabel");
		Part(cell, "ReceiveBtn", typeof(UIButtonCustom));
		Part(cell, "CheckBoxBtn", typeof(UIButton));
		Part(cell, "CheckSpr", typeof(UISprite));
		panel.GetComponent<PresentBoxListMain>();
		c.sceneMain.GetComponent<PresentBoxMain>();
	}

	// A part of a scene at its path under parent, with its components.
	static Transform Part(Transform parent, string path, params Type[] components)
	{
		Transform t = parent.Find(path);
		foreach (Type type in components) t.GetComponent(type);
		return t;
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

	// A shop's list panel under its base (MainBase), which the controller shows once the shop's data are in; beside the
	// base, the card detail that the panel copies to show a banner's card, hidden.
	static void ShopList(Transform shop, Type panel)
	{
		shop.gameObject.SetActive(false);
		shop.Find("MainBase").gameObject.GetComponent(panel);
		shop.parent.Find("CardDetailDisp").gameObject.SetActive(false);
	}

	// Parts of a prefab that its code finds by name (ComponentCtrl), each with the component its name's end tells: a
	// label, a texture, a sprite, a button, a panel or else a base (SystemSearchObject).
	static void Parts(Transform at, params string[] paths)
	{
		foreach (string path in paths)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			at.Find(path).gameObject.GetComponent(name.EndsWith("Label") ? typeof(UILabel) : name.EndsWith("Tex") ? typeof(UITexture) : name.EndsWith("Spr") ? typeof(UISprite)
				: name.EndsWith("Btn") ? typeof(UIButtonCustom) : name.EndsWith("Panel") ? typeof(UIPanel) : typeof(SystemSearchObject));
		}
	}

	// A popup list at its place under t, with its items, at its first.
	static UIPopupList Popup(Transform t, string at, params string[] items)
	{
		UIPopupList popup = t.Find(at).GetComponent<UIPopupList>();
		popup.items.AddRange(items);
		popup.value = items[0];
		return popup;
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
