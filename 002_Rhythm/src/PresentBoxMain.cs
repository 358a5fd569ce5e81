/*
 * Switches between the present box screen's panel groups and starts on the present list. Each
 * known key shows one fixed group and hides the others, and any other key goes to the base class.
 */
using UnityEngine;

public class PresentBoxMain : SystemTreeCtrlBase
{
    void Awake()
    {
        // The tree must be set up before ActiveNode can switch its nodes.
        SettingTree();
        ActiveNode("PresentBoxListPanel", true);
    }
    /// <summary>
    /// For the three known keys, isActive_ and value_ are not read and their group is always shown.
    /// Other keys are passed to the base without value_, and this object is returned.
    /// </summary>
    public override SystemTreeCtrlBase ActiveNode(string key_, bool isActive_, object value_ = null)
    {
        switch (key_)
        {
            case "PresentBoxListPanel":
                ActiveNodeObject("BgPanel", true);
                ActiveNodeObject("MenuCommonDispPanel", true);
                ActiveNodeObject("PresentBoxListPanel", true);
                ActiveNodeObject("CardNewbiePanel", false);
                ActiveNodeObject("CardListPanel", false);
                return AccessNode("PresentBoxListPanel");
            case "CardNewbiePanel":
                // The story panel hides even the background and the common menu.
                ActiveNodeObject("BgPanel", false);
                ActiveNodeObject("MenuCommonDispPanel", false);
                ActiveNodeObject("PresentBoxListPanel", false);
                ActiveNodeObject("CardNewbiePanel", true);
                ActiveNodeObject("CardListPanel", false);
                return AccessNode("CardNewbiePanel");
            case "CardListPanel":
                // The card list keeps the background but hides the common menu.
                ActiveNodeObject("BgPanel", true);
                ActiveNodeObject("MenuCommonDispPanel", false);
                ActiveNodeObject("PresentBoxListPanel", false);
                ActiveNodeObject("CardNewbiePanel", false);
                ActiveNodeObject("CardListPanel", true);
                return AccessNode("CardListPanel");
        }
        base.ActiveNode(key_, isActive_);
        return this;
    }
}
