/*
 * Shows queued character messages for the rhythm selection tutorial and advances them on taps.
 * RequestMeaage picks a fixed sequence from the testMessage table by pattern number, opens the
 * first message at once and queues the rest. Each tap in Update does one of three things: it
 * finishes the text being revealed, opens the next queued message while switching emphasis sprites
 * for certain messages, or closes the window when the queue is empty. isMsgWindowActive lets
 * callers see whether a sequence is still open.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rhythm
{
  /// <summary>
  /// リズムゲーセレクトのチュートリアル表示
  /// </summary>
  public class SelRhythmTutorialContoroller : MonoBehaviour
  {
    // キャラメッセージウィンドウ管理
    private CharaMsgWndCtrl m_charaMsgWndCtrl;

    /// <summary>
    /// True from RequestMeaage until a tap finds the queue empty. Update reads taps only while it
    /// is true.
    /// </summary>
    private bool m_isOpen;

    // 表示待ちのメッセージ
    private List<string> m_dispMsgList = new List<string>();

    // テスト用(仮チュートリアル)
    private static readonly string[] testMessage = new string[]
    {
      "[chara:4][face:1][black]鏘～！這裡可以選擇現在能玩的[red]曲目[black]和[red]難易度[black]喔。[wait:30][br]",//0,
      "[chara:2][face:1][black]………！？喂，陽向…[wait:30][br][black]負責說明的人怎麼跟難易度一起切換了…[wait:30][br]",//1,
      "[chara:2][face:2][black]…算了，接下來由我接手吧。[wait:30][br]",//2,
      "[chara:2][face:1][black]累積經驗之後，就能挑戰比HARD更高的難度，[wait:30][br][black]不過你還是個新人。先從EASY開始比較恰當。[wait:30][br]",//3,

      "[chara:2][face:1][black]曲目分成三部分[red]「PartA」「PartB」「PartC」[black]，以及可以[wait:30][br][black]一次玩整首曲目的[red]「Full」[black]，總共四種選擇。[wait:30][br]",//4,

      "[chara:2][face:1][black]完成PartA之後開始B，完成B後可開啟C。[wait:30][br][red]按A，B，C的順序PLAY，[black]最後則是集大成的[red]Full[black]挑戰。[wait:30][br]",//5,

      "[chara:2][face:2][black]呼…機會難得，不如實際演出音樂劇試試看吧。[wait:30][br][black]首先先從PartA試水溫吧。先選A看看。[wait:30][br]",//6,
      "[chara:6][face:1][black]歡迎。[wait:30][br][black]接下來由我指引你。[wait:30][br]",//7,
      "[chara:6][face:1][black]首先，先選擇能幫助音樂劇進行的來賓吧！[wait:30][br][black]來賓可以[red]提升隊伍的能力[black]喔。[wait:30][br]",//8,
      "[chara:6][face:1][black]接下來要選擇演出音樂劇的隊伍成員。[wait:30][br][black]這次我先替你準備安排好的隊伍了。[wait:30][br]",//9,

      "[chara:6][face:1][black]曲目有不同的[red]屬性[black]，把跟曲目[red]同屬性的演員[black][wait:30][br][red]安排到隊伍裡[black]，就會提高演技喔！[wait:30][br]",//10,

      "[chara:6][face:1][black]那麼，點選[red]開演[black]試著演出音樂劇吧。[wait:30][br]",//11,

      "[chara:6][face:1][black]PLAY的時候[red]需要AP[black]…[wait:30][br]",//12,
      "[chara:6][face:2][black]這次看在你那麼可愛的份上，就不扣AP囉。呵呵！[wait:30][br]",//13,

      "[chara:1][face:1][black]這個叫做[red]張力獎勵[black]，有許多諸如[wait:30][br][red]提高SCORE[black]等，在音樂劇能大大派上用場的功能喔！[wait:30][br]",//14,

      "[chara:1][face:1][black]張力獎勵可透過[red]休息室贈送探訪禮物[black]時獲得。[wait:30][br][green]儲存足夠的張力 pt [black]後就能使用囉。[wait:30][br]",//15,

      "[chara:1][face:2][black]本來每次使用都會[red]消耗一個♪[black]的，這次就給你特別服務吧！[wait:30][br][black]那麼，把開關打開試試看吧！[wait:30][br]",//16,

      "[chara:1][face:2][black]像這樣子，使用時記得要[red]打開開關[black]再點選[red]開演[black]喔。[wait:30][br][black]這樣就準備OK了！那麼，Let's PLAY♪[wait:30][br]",//17,

      "[chara:2][face:1][black]一開始就挑戰[red]「Full」[black]也可以，[wait:30][black]如果沒什麼自信的話先從[br][red]「PartA ～ C」[black]練習看看也不錯。選你喜歡的玩法吧。[wait:30][br] ",//18,

      "[chara:4][face:1][black]難易度可以從這裡確認。現在的難易度是[red]EASY[black]…[wait:30][br][black]來試試看改變難易度吧！點選[red]難易度按鍵[black]吧☆[wait:30][br]",//19,
      "[chara:4][face:1][black]現在選到的是「CALL HEAVEN!!」呢。[wait:30][br]",//20,

      "[chara:2][face:1][black]就像你看到的，難易度會按照[br][red]「EASY」「NORMAL」「HARD」[black]的順序切換。[wait:30][br]",//21,
    };

    /// <summary>
    /// チュートリアル強調用の画像リスト
    /// </summary>
    public GameObject[] m_emphasisSprite;

    public MaskLayerCtrl m_maskLayerCtrl;

    /// <summary>
    /// The last pattern passed to RequestMeaage. Pattern 6 keeps the window from being closed when
    /// its queue runs out.
    /// </summary>
    int    m_pattern;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
      // Looks up the message window and emphasis sprites under a scene object named TutorialGui.
      // If that object is absent, Find returns null and Awake throws.
      Transform trRoot = GameObject.Find("TutorialGui").transform;
      m_charaMsgWndCtrl = trRoot.FindChild("CharacterMessageWindow").GetComponent<CharaMsgWndCtrl>();

      // The registered callback is empty, so finishing a message triggers nothing here; only taps
      // in Update advance the sequence.
      m_charaMsgWndCtrl.SetDispFinishCallback(OnDispFinishedText);

      // Replaces any array assigned in the Inspector with ten objects named SpriteEmphasis0 to
      // SpriteEmphasis9.
      m_emphasisSprite = new GameObject[10];

      for (int i = 0; i < m_emphasisSprite.Length; i++)
      {
        m_emphasisSprite[i] = trRoot.FindChild("SpriteEmphasis" + i.ToString()).gameObject;
      }
    }

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {

    }

    public bool isMsgWindowActive
    {
      get{ return m_isOpen; }
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
      if (m_isOpen)
      {
        // GetMouseButtonDown(0) is true only on the frame the press begins, so each tap advances
        // at most one step.
        bool isTouch = Input.GetMouseButtonDown(0);
        if( isTouch )
        {
          AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
          // メッセージが表示中なら
          if (!m_charaMsgWndCtrl.IsDispFinished())
          {
            // A tap during the reveal only completes the current text; the next tap moves on.
            m_charaMsgWndCtrl.SetDispAllMes();
          }
          // メッセージの表示を終えているなら次のメッセージを表示
          else if (m_dispMsgList.Count > 0)
          {
            // Sprites are chosen by comparing the next string with table entries: sprite 4 goes
            // with message 10, 5 with 5, 8 with 19 and 9 with 20, and each is switched off for
            // other messages. Only messages opened by a tap are checked. In pattern 5, the first
            // tap shows message 20 with sprite 9 on, and the second shows 19 with sprite 8 on and
            // 9 off.
            m_emphasisSprite[4].SetActive(m_dispMsgList[0] == testMessage[10]);
            m_emphasisSprite[5].SetActive(m_dispMsgList[0] == testMessage[5]);
            m_emphasisSprite[8].SetActive(m_dispMsgList[0] == testMessage[19]);
            m_emphasisSprite[9].SetActive(m_dispMsgList[0] == testMessage[20]);

            m_charaMsgWndCtrl.Open(m_dispMsgList[0]);
            // Remove deletes the first equal string, which is element 0, so this works as a
            // dequeue.
            m_dispMsgList.Remove(m_dispMsgList[0]);
          }
          // メッセージを表示し終えて、次のメッセージもないときはウィンドウを閉じる
          else
          {
            m_isOpen = false;
            // For pattern 6 the window is not closed here, although m_isOpen still becomes false.
            if( m_pattern != 6 )
              m_charaMsgWndCtrl.Close();
          }
        }
      }

      // The window object stays active while the sequence is open or while the window's own isAct
      // is true, and is hidden otherwise.
      m_charaMsgWndCtrl.gameObject.SetActive(m_isOpen || m_charaMsgWndCtrl.isAct);
    }

    /// <summary>
    /// 表示がOKトリガー (用いてない)
    /// </summary>
    private void OnDispFinishedText()
    {

    }

    /// <summary>
    /// メッセージのリクエスト
    /// </summary>
    /// <param name="pattern"></param>
    public void RequestMeaage(int pattern)
    {
      m_pattern = pattern;

      // A new request drops any messages still queued from an earlier one.
      m_dispMsgList.Clear();
      switch (pattern)
      {
        case 0:
          // Pattern 0 queues message 4, then 18 when the user's musical data has an entry with ID
          // 100111 flagged isDispNew (otherwise 5), then 6.
          m_dispMsgList.Add(testMessage[4]);  // パートの説明
          // 一回再生してない場合
          if (Singleton<UserStatus>.GetInstance().musicalGameDataList != null &&
              Singleton<UserStatus>.GetInstance().musicalGameDataList.Find(
                      (MusicalGameData item) => { return item.mm_mstID == 100111 && item.isDispNew; }) != null)
          {
            m_dispMsgList.Add(testMessage[18]);  // 好きなパートを選んでね
          }
          // 一回再生した場合
          else
          {
            m_dispMsgList.Add(testMessage[5]);  // パートの順番の説明
          }
          m_dispMsgList.Add(testMessage[6]);  // PartAを選んで！
          break;

        case 1:
          m_dispMsgList.Add(testMessage[7]);  // 案内役の挨拶
          m_dispMsgList.Add(testMessage[8]);  // ゲストの説明
          break;

        case 2:
          m_dispMsgList.Add(testMessage[9]);  // 編成の説明
          m_dispMsgList.Add(testMessage[10]);  // 属性の説明
          m_dispMsgList.Add(testMessage[11]);  // 開演ボタンの説明
          m_dispMsgList.Add(testMessage[12]);  // AP消費の説明
          m_dispMsgList.Add(testMessage[13]);  // 今回はAP消費なし
          break;

        case 3:
          m_dispMsgList.Add(testMessage[14]);  // テンションボーナスの説明
          m_dispMsgList.Add(testMessage[15]);  // テンションボーナスの入手方法説明
          m_dispMsgList.Add(testMessage[16]);  // スイッチを入れてね
          break;

        case 4:
          m_dispMsgList.Add(testMessage[17]);  // 開演の説明
          break;

        case 5:
          m_dispMsgList.Add(testMessage[0]);  // 曲と難易度の選択説明
          m_dispMsgList.Add(testMessage[20]);  // 選択中の曲
          m_dispMsgList.Add(testMessage[19]);  // 难易度を変えてみてね
          break;

        case 6:
          m_dispMsgList.Add(testMessage[1]);  // 説明役の交代
          m_dispMsgList.Add(testMessage[2]);  // 説明の引き継ぎ
          m_dispMsgList.Add(testMessage[21]);  // 难易度说明二
          m_dispMsgList.Add(testMessage[3]);    // 上位難易度の説明
          break;
      }

      // For patterns outside 0 to 6 nothing is queued, and m_isOpen and the window are left as
      // they were.
      if (m_dispMsgList.Count > 0)
      {
        m_isOpen = true;
        // The first message opens at once without a tap; the rest wait in the queue for Update.
        m_charaMsgWndCtrl.Open(m_dispMsgList[0]);
        m_dispMsgList.Remove(m_dispMsgList[0]);
      }
    }
  }
}
