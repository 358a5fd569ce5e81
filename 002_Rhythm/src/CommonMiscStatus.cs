/*
 * Gives other code one singleton entry point for the card detail panel. Awake finds the
 * MenuCommonMiscStatus component under Camera/SystemPanel and caches it in a static field, and
 * SetData passes card data to that component.
 */
using UnityEngine;
using Dorbetor;

public class CommonMiscStatus : MonoSingleton<CommonMiscStatus>
{
    static MenuCommonMiscStatus mMenuCommonMiscStatus = null;

    void Awake()
    {
        base.Awake();
        Scene.DontDestroyOnLoad(this.gameObject);

        if (mMenuCommonMiscStatus == null)
        {
            GameObject systemPanel = GameObject.Find ("Camera/SystemPanel");
            mMenuCommonMiscStatus = systemPanel.transform.Find("MenuCommonMiscStatus").GetComponent<MenuCommonMiscStatus>();
        }
    }

    public void SetData(CardData cardData)
    {
        mMenuCommonMiscStatus.SetData(cardData);
    }
}
