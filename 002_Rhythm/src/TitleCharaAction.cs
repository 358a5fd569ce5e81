/*
 * Clicking the body restarts its jump tween and shows the balloon, replaying the balloon's tween
 * from the start.
 */
using UnityEngine;

public class TitleCharaAction : MonoBehaviour
{
    public GameObject baloonObj;
    public TweenPosition bodyJumpTw;

    public void OnClickBody()
    {
        bodyJumpTw.ResetToBeginning();
        bodyJumpTw.PlayForward();
        baloonObj.SetActive(true);
        UITweener tw = baloonObj.GetSafeComponent<UITweener>();
        tw.ResetToBeginning();
        tw.PlayForward();
    }
}
