/*
 * Wraps an Android Java singleton for a Unity scene: Start obtains the instance with the
 * configured keys and debug flag, invokes its create method, then flags the component initialised.
 * Every public call method logs its own name and forwards one string-named call to that instance,
 * so each needs Start to have run first, since plugin stays null until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class TellarelPlugin : MonoBehaviour {

    public bool isShowDebugLog = false;

    public string gameId = "YOUR_GAME_ID";
    public string gameKey = "YOUR_GAME_KEY";
    public string publicKey = "YOUR_PUBLIC_KEY";

    public string serverId = "1";
    public string testSession = "YOUR_TEST_SESSION";

    private bool m_isInit = false;

    private AndroidJavaObject plugin = null;

    private void Start()
    {
        Initialize();
    }

    public bool isInit
    {
        get
        {
            return m_isInit;
        }
    }

    private void Initialize()
    {
        var jc = new AndroidJavaClass("com.tellarel.UnityGameActivity");
        // Arguments are positional and must match the Java getInstance signature in order and
        // type.
        plugin = jc.CallStatic<AndroidJavaObject>("getInstance", new object[]{
            gameId, gameKey, publicKey, isShowDebugLog});

        callonCreate();
        // Set only after create returns, so a throw during setup leaves isInit false.
        m_isInit = true;
    }

    public void callonCreate()
    {
        Debug.Log("callonCreate");

        plugin.Call("create");
    }

    public void callonLanding(bool isShowGuest)
    {
        Debug.Log("callonLanding");
        plugin.Call("landing");
    }

    public void callonLogin()
    {
        Debug.Log("callonLogin");
        plugin.Call("login");
    }

    public void callonPurchase(string productId, string account, string toAccount, string serverId, string extra)
    {
        Debug.Log("callonPurchase");
        // Arguments are reordered with a fixed false inserted second; serverId here is the
        // parameter, which hides the field of the same name.
        plugin.Call("purchase", account, false, toAccount, serverId, productId, extra);
    }

    public void callonBinding()
    {
        Debug.Log("callonBinding");
        plugin.Call("binding");
    }

    /// <summary>
    /// Without an argument, the default account string is sent.
    /// </summary>
    public void callonShowShortcut(string account = "demo_account")
    {
        Debug.Log("callonShowShortcut");
        plugin.Call("showshortcut", account);
    }

    public void callonCloseShortcut()
    {
        Debug.Log("callonCloseShortcut");
        plugin.Call("closeshortcut");
    }

    public void callonLoginGoogleGames()
    {
        Debug.Log("callonLoginGoogleGames");
        plugin.Call("logingooglegames");
    }

    public void callonLogoutGoogleGames()
    {
        Debug.Log("callonLogoutGoogleGames");
        plugin.Call("logoutgooglegames");
    }

    public void callonOpenLeaderboard()
    {
        Debug.Log("callonOpenLeaderboard");
        plugin.Call("openleaderboard", "YOUR_LEADERBOARD_ID");
    }

    public void callonOpenAchievement()
    {
        Debug.Log("callonOpenAchievement");
        plugin.Call("openachievement");
    }

    public void callonLogout()
    {
        Debug.Log("callonLogout");
        plugin.Call("logout");
    }

    /// <summary>
    /// Always reports false, whatever calls have been made.
    /// </summary>
    public bool isPurchaing()
    {
        return false;
    }
}
