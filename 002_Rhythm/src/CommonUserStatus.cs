/*
 * Gives other code one singleton entry point for the user profile panel. Awake finds the
 * MenuCommonUserStatus component under Camera/SystemPanel and caches it in a static field, and
 * SetData passes status data to that component.
 */
using UnityEngine;
using Dorbetor;

public class CommonUserStatus : MonoSingleton<CommonUserStatus>
{
    static MenuCommonUserStatus mMenuCommonUserStatus = null;

    void Awake()
    {
        base.Awake();
        Scene.DontDestroyOnLoad(this.gameObject);

        if (mMenuCommonUserStatus == null)
        {
            GameObject systemPanel = GameObject.Find ("Camera/SystemPanel");
            mMenuCommonUserStatus = systemPanel.transform.Find("MenuCommonUserStatus").GetComponent<MenuCommonUserStatus>();
        }
    }

    public void SetData(UserStatus status)
    {
        mMenuCommonUserStatus.SetData(status);
    }
}
