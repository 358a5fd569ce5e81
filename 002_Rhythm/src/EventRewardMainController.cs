/*
 * Sets up the reward list scene. It loads the common window and text resources, configures the
 * shared menu display with a background, title and return button, and starts the home BGM. On
 * every frame it shows the connection indicator only while RequestManager reports a pending
 * request.
 */
using Rhythm;
using UnityEngine;

public class EventRewardMainController : MonoBehaviour
{
    private MenuCommonDisp m_menuCommonDisp;
    private GameObject m_goConnect;

    private void Awake()
    {
        CommonWindow.GetInstance().Load();
        TextResourceManager.GetInstance().Load();

        SelMusicalManager.SettingByNohost();

        this.m_menuCommonDisp = GameObject.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
        m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");
        // The return handler is bound by its method name as a string, so renaming
        // OnClickRetrunButton breaks the return button.
        m_menuCommonDisp.SetReturnDelegate(this, "OnClickRetrunButton");

        Transform ui_root = GameObject.Find("UI Root (2D)").transform;
        Transform ind = Utility.FindChild(ui_root, "Indicator");
        this.m_goConnect = ind.SafeFind("IndConnect").gameObject;
        // The indicator starts hidden; SetDispConnect toggles it from then on.
        this.m_goConnect.SetActive(false);

        AdxSoundManager.GetInstance().PlayBgm("bgm_home01");
        m_menuCommonDisp.Init(true, false, false, true);
        m_menuCommonDisp.InitTitle(true, "獎勵一覧", true);
    }

    private void Update()
    {
        this.SetDispConnect();
    }

    public void OnClickRetrunButton()
    {
        m_menuCommonDisp.FadeToLoadPrevLevel();
    }

    private void SetDispConnect()
    {
        if (RequestManager.GetInstance().GetIsRequesting())
        {
            // The active state is checked first, so SetActive is called only when visibility
            // actually changes.
            if (!this.m_goConnect.activeSelf) {
                this.m_goConnect.SetActive(true); 
            }
        }
        else
        {
            if (this.m_goConnect.activeSelf) { 
                this.m_goConnect.SetActive(false); 
            }
        }
    }
}
