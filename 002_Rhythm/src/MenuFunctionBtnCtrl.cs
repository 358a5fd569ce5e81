/*
 * Drives the row of scene buttons. It highlights the button for the current scene and switches
 * badge markers on over single buttons. Awake caches one UISprite per button in an array indexed
 * by the SCENE_ID value. ChangeActive sets every sprite to its off state before turning the
 * selected one on. Badge transforms live under a sibling BadgePanel and are looked up on the first
 * DispBadge call. Change and PreviewSet share prevScene, so one step of scene history can be
 * undone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuFunctionBtnCtrl : MonoBehaviour
{
    /// <summary>
    /// HOME through THEATRE (0 to 6) double as indexes into sprList and badgeList; MAX equals that
    /// count of 7, and NONE means no button is highlighted.
    /// </summary>
    public enum SCENE_ID
    {
        HOME,
        CAST,
        DRAMA,
        MUSICAL,
        GACHA,
        MENU,
        THEATRE,
        MAX,
        NONE
    }
    private enum MODE
    {
        WAIT,
        REQUEST,
        REQUEST_WAIT,
    }
    public bool isNoBadgeCheck;
    public MenuFunctionBtnCtrl.SCENE_ID thisScene;
    private MenuFunctionBtnCtrl.SCENE_ID prevScene;
    private UISprite[] sprList;
    private Transform[] badgeList;
    private MenuFunctionBtnCtrl.MODE m_mode;
    private bool m_isWaitRequest;

    private void Awake()
    {
        // Seven slots, one per SCENE_ID from HOME to THEATRE; each case fills the slot matching
        // its enum value, whatever order the case labels appear in.
        this.sprList = new UISprite[7];
        for (int i = 0; i < 7; i++)
        {
            switch ((MenuFunctionBtnCtrl.SCENE_ID)i)
            {
                case MenuFunctionBtnCtrl.SCENE_ID.HOME:
                    this.sprList[i] = base.transform.SafeFind("BtnHome").GetSafeComponent<UISprite>();
                    break;
                case MenuFunctionBtnCtrl.SCENE_ID.THEATRE:
                    this.sprList[i] = base.transform.SafeFind("BtnTheatre").GetSafeComponent<UISprite>();
                    break;
                case MenuFunctionBtnCtrl.SCENE_ID.CAST:
                    this.sprList[i] = base.transform.SafeFind("BtnDeck").GetSafeComponent<UISprite>();
                    break;
                case MenuFunctionBtnCtrl.SCENE_ID.MUSICAL:
                    this.sprList[i] = base.transform.SafeFind("BtnMusic").GetSafeComponent<UISprite>();
                    break;
                case MenuFunctionBtnCtrl.SCENE_ID.DRAMA:
                    this.sprList[i] = base.transform.SafeFind("BtnStory").GetSafeComponent<UISprite>();
                    break;
                case MenuFunctionBtnCtrl.SCENE_ID.GACHA:
                    this.sprList[i] = base.transform.SafeFind("BtnGacha").GetSafeComponent<UISprite>();
                    break;
                case MenuFunctionBtnCtrl.SCENE_ID.MENU:
                    this.sprList[i] = base.transform.SafeFind("BtnMenu").GetSafeComponent<UISprite>();
                    break;
            }
        }
        // Applies the inspector-chosen scene as the first highlight; thisScene must be NONE or
        // below MAX, since any other value indexes past the seven slots.
        this.ChangeActive(this.thisScene);
        this.m_mode = MenuFunctionBtnCtrl.MODE.WAIT;
    }

    public void CheckBadgeDCTCollection()
    {
        if (this.isNoBadgeCheck)
        {
            return;
        }
        // Badges are only switched on here; a false result leaves the badges as they already are.
        bool flag = CastTreeMenuBaseMain.CheckBadgeDCTCollection();
        if (!flag)
        {
            return;
        }
        this.DispBadge(MenuFunctionBtnCtrl.SCENE_ID.MENU, true);
        // The same condition also marks the cast-tree entry in the MenuDialog found two levels up
        // the hierarchy, so that object must exist there.
        base.transform.parent.parent.SafeFind("MenuDialog").GetSafeComponent<MenuDialogCtrl>().DispBadge(MenuDialogBaseCtrl.MENU_ID.CAST_TREE, true);
    }

    public void CheckBadgeCastAwake()
    {
        if (Singleton<UserStatus>.GetInstance().cardStock == null)
        {
            return;
        }
        // Counts owned cards per master id: each card adds one to its mstId entry, e.g. three
        // cards with mstId 5 give dictionary[5] == 3.
        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        foreach (CardData current in Singleton<UserStatus>.GetInstance().cardStock)
        {
            int num = 0;
            if (!dictionary.ContainsKey(current.mstId))
            {
                num++;
                dictionary.Add(current.mstId, num);
            }
            else
            {
                num = dictionary[current.mstId];
                num++;
                dictionary[current.mstId] = num;
            }
        }
        bool flag = false;
        foreach (int num2 in dictionary.Keys)
        {
            // A master qualifies when it is held more than once, is not yet awakened (awake == 0)
            // and its awakened form has totalNum 0; e.g. two copies of mstId 5 whose awakeAfterId
            // entry has totalNum 0 set the flag. Missing pictorial entries are logged and skipped.
            if (dictionary[num2] > 1)
            {
                CardData cardPictorial = Singleton<UserStatus>.GetInstance().GetCardPictorial(num2);
                if (cardPictorial == null)
                {
                    Debug.Log("pictional data not found. : " + num2);
                }
                else
                {
                    if (cardPictorial.awake == 0)
                    {
                        CardData cardPictorial2 = Singleton<UserStatus>.GetInstance().GetCardPictorial(cardPictorial.awakeAfterId);
                        if (cardPictorial2 == null)
                        {
                            Debug.Log("awake pictional data not found. : " + cardPictorial.awakeAfterId);
                        }
                        else
                        {
                            if (cardPictorial2.totalNum == 0)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        if (!flag)
        {
            return;
        }
        this.DispBadge(MenuFunctionBtnCtrl.SCENE_ID.CAST, true);
    }

    private void SettingBadgeSprList()
    {
        // BadgePanel is a sibling under the parent, not a child of this object, and mirrors the
        // button names with a Badge child under each.
        Transform transform = base.transform.parent.SafeFind("BadgePanel");
        this.badgeList = new Transform[7];
        for (int i = 0; i < 7; i++)
        {
            switch ((MenuFunctionBtnCtrl.SCENE_ID)i)
            {
                case MenuFunctionBtnCtrl.SCENE_ID.HOME:
                    this.badgeList[i] = transform.SafeFind("BtnHome/Badge");
                    break;
                case MenuFunctionBtnCtrl.SCENE_ID.CAST:
                    this.badgeList[i] = transform.SafeFind("BtnDeck/Badge");
                    break;
                case MenuFunctionBtnCtrl.SCENE_ID.DRAMA:
                    this.badgeList[i] = transform.SafeFind("BtnStory/Badge");
                    break;
                case MenuFunctionBtnCtrl.SCENE_ID.MUSICAL:
                    this.badgeList[i] = transform.SafeFind("BtnMusic/Badge");
                    break;
                case MenuFunctionBtnCtrl.SCENE_ID.GACHA:
                    this.badgeList[i] = transform.SafeFind("BtnGacha/Badge");
                    break;
                case MenuFunctionBtnCtrl.SCENE_ID.MENU:
                    this.badgeList[i] = transform.SafeFind("BtnMenu/Badge");
                    break;
                // THEATRE gets no badge, so its slot stays null.
                case MenuFunctionBtnCtrl.SCENE_ID.THEATRE:
                    break;
            }
        }
    }

    public void DispBadge(MenuFunctionBtnCtrl.SCENE_ID id_, bool flag_)
    {
        if (this.badgeList == null)
        {
            this.SettingBadgeSprList();
        }
        // id_ is used directly as an index, so only HOME through MENU have a badge to toggle.
        this.badgeList[(int)id_].gameObject.SetActive(flag_);
    }

    private void ChangeActive(MenuFunctionBtnCtrl.SCENE_ID id_)
    {
        // Returns without effect when called before Awake has built sprList.
        if (this.sprList == null)
        {
            return;
        }
        for (int i = 0; i < 7; i++)
        {
            // Sprite names need at least three underscore-separated parts; the first three are
            // kept and the state suffix is replaced, e.g. a_b_c_on becomes a_b_c_off, and any
            // further parts are dropped.
            string[] array = this.sprList[i].spriteName.Split(new char[]
            {
                '_'
            });
            this.sprList[i].spriteName = array[0] + "_" + array[1] + "_" + array[2] + "_off";
            // Width and height are copied from the atlas frame now named, so each state is drawn
            // at its own size.
            UISpriteData atlasSprite = this.sprList[i].GetAtlasSprite();
            this.sprList[i].width = atlasSprite.width;
            this.sprList[i].height = atlasSprite.height;
            Vector3 localPosition = this.sprList[i].gameObject.transform.localPosition;
            // Off buttons sit 3 units lower; the selected one is raised back to y = 0 below.
            localPosition.y = -3f;
            this.sprList[i].gameObject.transform.localPosition = localPosition;
        }
        // NONE leaves every button in the off state.
        if (id_ == MenuFunctionBtnCtrl.SCENE_ID.NONE)
        {
            return;
        }
        UISprite uISprite = null;
        uISprite = this.sprList[(int)id_];
        string[] array2 = uISprite.spriteName.Split(new char[]
        {
            '_'
        });
        uISprite.spriteName = array2[0] + "_" + array2[1] + "_" + array2[2] + "_on";
        UISpriteData atlasSprite2 = uISprite.GetAtlasSprite();
        uISprite.width = atlasSprite2.width;
        uISprite.height = atlasSprite2.height;
        Vector3 localPosition2 = uISprite.gameObject.transform.localPosition;
        localPosition2.y = 0f;
        uISprite.gameObject.transform.localPosition = localPosition2;
    }
    public void Change(MenuFunctionBtnCtrl.SCENE_ID id_)
    {
        // Only one step is remembered: each Change overwrites prevScene.
        this.prevScene = this.thisScene;
        this.thisScene = id_;
        this.ChangeActive(this.thisScene);
    }
    public void PreviewSet()
    {
        // Restores the scene before the last Change and sets prevScene to NONE, so a second call
        // with no Change in between leaves no button highlighted.
        this.thisScene = this.prevScene;
        this.ChangeActive(this.thisScene);
        this.prevScene = MenuFunctionBtnCtrl.SCENE_ID.NONE;
    }
}
