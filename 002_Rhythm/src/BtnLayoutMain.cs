/*
 * Shows or hides the ButtonImage/NewIcon badge from the isNewAvatar flag on UserStatus, once at
 * Start and again whenever RenewBadge is called.
 */
using UnityEngine;

public class BtnLayoutMain : MonoBehaviour
{

    void Start()
    {
        RenewBadge();
    }

    public void RenewBadge()
    {
        if (UserStatus.GetInstance().isNewAvatar)
        {
            transform.SafeFind("ButtonImage/NewIcon").gameObject.SetActive(true);
        }
        else {
            transform.SafeFind("ButtonImage/NewIcon").gameObject.SetActive(false);
        }
    }
}
