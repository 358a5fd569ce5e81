/*
 * Drives one shared system dialog with a title, a message and zero, one or two buttons with
 * callbacks. GetInstance finds the first controller in the scene and keeps its root across scene
 * loads; other copies destroy themselves in Awake. Open activates the root and hands
 * CloseDialogDelegate to SystemDialogBase, which calls it once the close tween ends; that handler
 * hides the root and runs the callback chosen by the clicked button's name. Because Open clears
 * both callbacks, SetBtn has to be called after Open.
 */
using UnityEngine;
using System.Collections;

public class SystemDialogController : MonoBehaviour
{
    public SystemDialogBase m_DialogCtrl;
    public UILabel m_DialogTitleLabel;
    public UILabel m_DialogMsgLabel;
    public GameObject m_DecideBtn;
    public UILabel m_DecideBtnLabel;
    public GameObject m_Decide1Btn;
    public UILabel m_Decide1BtnLabel;
    public GameObject m_Decide2Btn;
    public UILabel m_Decide2BtnLabel;

    public delegate void CallBack();
    private CallBack m_btn1CallBack;
    private CallBack m_btn2CallBack;

    private static SystemDialogController m_instance = null;
    public static SystemDialogController GetInstance()
    {
        if (m_instance == null)
        {
            System.Type type = typeof(SystemDialogController);
            m_instance = (SystemDialogController)FindObjectOfType(type);
            if (m_instance != null)
            {
                // The whole root hierarchy is kept, not just this object, since Awake and Open
                // toggle the root.
                DontDestroyOnLoad(m_instance.transform.root.gameObject);
            }
        }
        return m_instance;
    }

    protected bool CheckInstance()
    {
        if (this == GetInstance())
        {
            return true;
        }
        Destroy(gameObject);
        return false;
    }

    private bool m_bActiveDialog = false;
    private void Awake()
    {
        if (!CheckInstance())
        {
            return;
        }
        m_bActiveDialog = false;
        // Starts hidden until Open is called.
        transform.root.gameObject.SetActive(false);
    }

    public void Open(string _title = "", string _msg = "")
    {
        m_bActiveDialog = true;
        transform.root.gameObject.SetActive(true);
        m_DialogCtrl.Open(CloseDialogDelegate);
        m_DialogTitleLabel.text = _title;
        // Escaped "\n" text and the [CR], [cr], [BR] and [br] markers become line breaks, so
        // "A[br]B" shows on two lines.
        m_DialogMsgLabel.text = _msg.Replace("\\n", "\n").Replace("[CR]", "\n").Replace("[cr]", "\n").Replace("[BR]", "\n").Replace("[br]", "\n");
        m_btn1CallBack = null;
        m_btn2CallBack = null;
    }
    /// <summary>
    /// Reopens with the current texts and callbacks unchanged.
    /// </summary>
    public void ReOpen()
    {
        m_bActiveDialog = true;
        transform.root.gameObject.SetActive(true);
        m_DialogCtrl.Open(CloseDialogDelegate);
    }

    /// <summary>
    /// Hides at once, without the close tween and without running any callback.
    /// </summary>
    public void CancelClose()
    {
        transform.root.gameObject.SetActive(false);
        m_bActiveDialog = false;
    }

    // ボタンが無い場合はnull
    // OnClickにm_btn1CallBack,m_btn2CallBackを設定
    public void SetBtn(string _btn1Name = null, CallBack _btn1CallBack = null, string _btn2Name = null, CallBack _btn2CallBack = null)
    {
        m_btn1CallBack = _btn1CallBack;
        m_btn2CallBack = _btn2CallBack;

        // A second name selects the two-button layout, one name alone shows the single DecideBtn,
        // and no names hide all three buttons.
        if (_btn2Name != null)
        {
            // 2択（OK/Cancel）
            // コールバック設定
            m_DecideBtn.SetActive(false);
            m_Decide1Btn.SetActive(true);
            m_Decide1BtnLabel.text = _btn1Name;
            m_Decide2Btn.SetActive(true);
            m_Decide2BtnLabel.text = _btn2Name;
        }
        else if (_btn1Name != null)
        {
            // 1択
            // コールバック設定
            m_DecideBtn.SetActive(true);
            m_DecideBtnLabel.text = _btn1Name;
            m_Decide1Btn.SetActive(false);
            m_Decide2Btn.SetActive(false);
        }
        else
        {
            m_DecideBtn.SetActive(false);
            m_Decide1Btn.SetActive(false);
            m_Decide2Btn.SetActive(false);
            // ボタンなし
        }
    }

    public void CloseDialogDelegate()
    {
        transform.root.gameObject.SetActive(false);
        m_bActiveDialog = false;
        string clickName = m_DialogCtrl.GetClickBtnName();
        // DecideBtn, Decide1Btn and CloseBtn run the first callback and Decide2Btn runs the
        // second; any other name, or no recorded name, runs nothing.
        switch (clickName)
        {
            case "DecideBtn":
			case "Decide1Btn":
                {
                    if (m_btn1CallBack != null)
                    {
                        m_btn1CallBack();
                    }
                }
                break;

            case "Decide2Btn":
                {
                    if (m_btn2CallBack != null)
                    {
                        m_btn2CallBack();
                    }
                }
                break;

            case "CloseBtn":
                {
                    if (m_btn1CallBack != null)
                    {
                        m_btn1CallBack();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The returned coroutine runs on the caller's MonoBehaviour and ends on the first frame the
    /// dialog is no longer active, so another coroutine can yield on it to wait for the dialog to
    /// close.
    /// </summary>
    public YieldInstruction WaitForActive(MonoBehaviour mb)
    {
        return mb.StartCoroutine(CheckIsActive());
    }

    private IEnumerator CheckIsActive()
    {
        while (IsActiveDialog())
        {
            yield return null;
        }
    }

    public bool IsActiveDialog()
    {
        return m_bActiveDialog;
    }
}
