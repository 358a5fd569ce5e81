/*
 * Runs a scripted backstage tutorial as a per-frame state machine in Update. Setting must be
 * called first: it wires the message window, points the theatre's touch checker at OnClickText,
 * and loads the five messages. Taps either complete the text being typed or move to CHECK_NEXT,
 * which uses the number of messages shown so far to choose the next step. After the second
 * message, a door-knock step is handed to BackstageMain with an arrow pointing at it; after the
 * fifth message, an enter step is handed over. The machine polls the parent's GetTutorialStep
 * until each step ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialBackstageMain : MonoBehaviour
{
    private BackstageMain m_parentMain;

    //test用
    string[] testMessage = new string[]
    {
        "[chara:1][face:2][black]這裡是能跟我們七個主要角色互動的[red]休息室[black]喔。[wait:30][br][black]現在就為你說明休息室的使用方法！[wait:30][br]",
        "[chara:1][face:1][black]在休息室贈送[red]探訪禮物[black]就可以提升[red]張力[black]。[wait:30][br][black]試著敲敲門看看誰會出來吧。[wait:30][br]",
        "[chara:1][face:1][black]敲門後[red]七名角色的其中之一[black]會來應門！[wait:30][br][red]再點一次相同的地方[black]他就會讓你進房間囉。[wait:30][br]",
        "[chara:1][face:1][black]基本上休息室[red]1日只能進去5次[black]，[wait:30][br][black]這次就不算了。[wait:30][br]",
        "[chara:1][face:1][black]敲敲看其他門，可以確認有誰在，[wait:30][br][black]這次就選伊織試試看吧！[wait:30][br]",
    };

    private enum MESSAGE_STEP
    {
        START,
        INFO_SUB,
        INFO_BACKSTAGE_0,
        INFO_BACKSTAGE_1,
        INFO_IDOL,
        FINISH
    }

    /// <summary>
    /// Position of the arrow for the door step; it pairs by index with attentionRotateList, which
    /// sets the z rotation in degrees.
    /// </summary>
    Vector3[] attentionPosList = new Vector3[]
    {
        new Vector3(-126, 208, 0)
    };

    float[] attentionRotateList = new float[]
    {
        270

    };

    private enum TUTORIAL_STEP
    {
        START,
        MSG_SHOW,
        MSG_WAIT,
        CHECK_NEXT,
        WAIT_TO_MSG_SHOW,
        ATTENTION_DOOR,
        PLAY_WAIT_KNOCK,
        PLAY_WAIT_IN,
        FINISH
    }

    TUTORIAL_STEP m_step = TUTORIAL_STEP.START;
    List<string> m_tutorialMessage;
    CharaMsgWndCtrl m_charaMsgWndCtrl;
    /// <summary>
    /// Number of messages already opened; CHECK_NEXT branches on this value, not on the step enum.
    /// </summary>
    int m_messageCount;
    CheckTouch m_checkTouch;
    Transform m_attentionArrow;

    /// <summary>
    /// Seconds left in WAIT_TO_MSG_SHOW, reduced by Time.deltaTime each frame.
    /// </summary>
    float m_wait;

    /// <summary>
    /// Must run before Update does any real work, because ShowMessage uses the window, the touch
    /// checker and the message list set here.
    /// </summary>
    public void Setting(BackstageMain parent_)
    {
        m_parentMain = parent_;

        Transform tutorialBase = transform.SafeFind("Tutorial");
        tutorialBase.gameObject.SetActive(true);
        m_tutorialMessage = new List<string>();

        m_charaMsgWndCtrl = tutorialBase.SafeFind("CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
        m_charaMsgWndCtrl.SetDispFinishCallback(new EventDelegate.Callback(OnDispFinishedText));

        m_checkTouch = Singleton<TheaterComponent>.GetInstance().theatreCtrl.GetCheckTouchCtrl();
        // EventDelegate.Set replaces any callbacks already on the checker, so taps go only to this
        // tutorial.
        EventDelegate.Set(m_checkTouch.GetDelegate(), new EventDelegate.Callback(OnClickText));

        m_attentionArrow = tutorialBase.SafeFind("AttentionArrow");

        for (int i = 0; i < testMessage.Length; i++)
        {
            m_tutorialMessage.Add(testMessage[i]);
        }
        m_messageCount = 0;
    }

    public void OnClickText()
    {
        // A tap during typing shows the whole text and switches the touch checker back on, as
        // ShowMessage does; a tap after typing has finished advances the flow.
        if (!m_charaMsgWndCtrl.IsDispFinished())
        {
            m_charaMsgWndCtrl.SetDispAllMes();
            m_checkTouch.enabled = true;
        }
        else
        {
            m_step = TUTORIAL_STEP.CHECK_NEXT;
        }
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE);
    }

    /// <summary>
    /// Registered as the window's display-finished callback; it does nothing, so the flow advances
    /// only on taps.
    /// </summary>
    public void OnDispFinishedText()
    {

    }

    public void OnClickSkip()
    {
        // Marks the tutorial controller as finished and parks this machine in FINISH, which does
        // nothing.
        Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.SceneMode = TutorialTheatreController.SCENE_MODE.FINISH;
        m_step = TUTORIAL_STEP.FINISH;
    }

    private void SetAttentionArrow(Vector3 pos_, float rotate_)
    {
        ShowAttentionArrow(true);
        m_attentionArrow.localPosition = pos_;
        m_attentionArrow.eulerAngles = new Vector3(0, 0, rotate_);
    }

    private void ShowAttentionArrow(bool flag_)
    {
        m_attentionArrow.gameObject.SetActive(flag_);
    }

    private bool ShowMessage()
    {
        // When the list is used up, the step stays MSG_SHOW and this returns false on every frame.
        if (m_messageCount >= m_tutorialMessage.Count)
        {
            return false;
        }

        m_charaMsgWndCtrl.Open(m_tutorialMessage[m_messageCount]);
        m_messageCount++;
        m_checkTouch.enabled = true;
        m_step = TUTORIAL_STEP.MSG_WAIT;

        return true;
    }

    void Update()
    {
        switch (m_step)
        {
            case TUTORIAL_STEP.START:
                m_step = TUTORIAL_STEP.MSG_SHOW;
                break;
            case TUTORIAL_STEP.MSG_SHOW:
                ShowMessage();
                break;
            case TUTORIAL_STEP.MSG_WAIT:
                break;
            case TUTORIAL_STEP.CHECK_NEXT:
                // Example: after message 1 the count is 1 and the default case shows message 2. A
                // tap then finds 2 and starts the door step. After the knock, messages 3 and 4
                // follow through the default case, and the tap after message 5 finds 5 and starts
                // the enter step.
                switch(m_messageCount)
                {
                    // No message has been shown, so the step stays CHECK_NEXT.
                    case 0:
                        break;
                    case 2:
                        m_step = TUTORIAL_STEP.ATTENTION_DOOR;
                        break;
                    case 5:
                        m_parentMain.TutorialSettingIn();
                        m_step = TUTORIAL_STEP.PLAY_WAIT_IN;
                        break;
                    default:
                        m_step = TUTORIAL_STEP.MSG_SHOW;
                        break;
                }
                break;
            case TUTORIAL_STEP.WAIT_TO_MSG_SHOW:
                m_wait -= Time.deltaTime;
                if(m_wait <= 0)
                {
                    m_step = TUTORIAL_STEP.MSG_SHOW;
                }
                break;
            case TUTORIAL_STEP.ATTENTION_DOOR:
                // Runs for one frame only: it places the arrow, plays the cue, starts the parent's
                // knock step and moves straight to waiting.
                SetAttentionArrow(attentionPosList[0], attentionRotateList[0]);
                Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE);
                m_parentMain.TutorialSettingKnock();
                m_step = TUTORIAL_STEP.PLAY_WAIT_KNOCK;
                break;
            case TUTORIAL_STEP.PLAY_WAIT_KNOCK:
                if (m_parentMain.GetTutorialStep() == BackstageMain.TUTORIAL_STEP.END_KNOCK)
                {
                    // Waits one second after the knock ends before showing message 3.
                    m_wait = 1;
                    ShowAttentionArrow(false);
                    m_step = TUTORIAL_STEP.WAIT_TO_MSG_SHOW;
                }
                break;
            case TUTORIAL_STEP.PLAY_WAIT_IN:
                // The tutorial ends when the parent reports that the enter step is done; the
                // message window is closed at this point.
                if (m_parentMain.GetTutorialStep() == BackstageMain.TUTORIAL_STEP.END_IN)
                {
                    m_charaMsgWndCtrl.Close();
                    m_step = TUTORIAL_STEP.FINISH;
                }
                break;
            case TUTORIAL_STEP.FINISH:
                break;
        }
    }

}
