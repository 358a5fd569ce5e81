/*
 * Drives the bingo card check dialog. OnClickOpenBtn activates the object and restarts a step
 * machine in Update. Each step waits for running requests to finish; the steps fetch the active
 * card list, then request card data, then build the page and open the dialog through
 * CommonDialogCtrl. Each page lists one card's status rows, cloned from baseObj and stacked 60
 * units apart. OnClickNext destroys the current rows and moves on to the next card, wrapping back
 * to the first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// BINGOカード確認ダイアログ用
/// </summary>
public class MenuBingoCheckMain : MonoBehaviour
{
	// 連絡処理のステップ
	private enum STEP
	{
		/// <summary>
		/// Steps run in order CONNECT_0, CONNECT_1, OPEN, then stay at WAIT until OnClickOpenBtn
		/// resets the step to CONNECT_0.
		/// </summary>
		CONNECT_0,
		CONNECT_1,
		OPEN,
		WAIT
	}

	public GameObject baseObj;
	List<GameObject> m_panelObjList = null;                     // 生成したオブジェクトを管理

	/// <summary>
	/// Reused buffer of task names for the card data request, cleared before each use.
	/// </summary>
	private List<string> task_list = new List<string>();
	private System.Collections.ArrayList index_data_list = new System.Collections.ArrayList();

	private CommonDialogCtrl m_dlgCtrl;		// ダイアログ実行モジュール
	int m_pageNo;				// 何ページ目を表示しているか
	STEP m_step = STEP.CONNECT_0;		// 進捗ステータス

	/// <summary>
	/// ルールダイアログ開く
	/// </summary>
	public void OnClickOpenBtn()
	{
		this.gameObject.SetActive(true);

		m_pageNo = 0;

		m_dlgCtrl = this.transform.GetSafeComponent<CommonDialogCtrl>();
		m_step = STEP.CONNECT_0;
	}

	/// <summary>
	/// 次へボタンが押されたとき
	/// </summary>
	public void OnClickNext()
	{
		// 一旦終了して次に行く
		TermScrollList();
		// Wraps around: with 3 cards, page index 2 goes to (2+1)%3 = 0.
		m_pageNo = (m_pageNo+1)%Singleton<UserStatus>.GetInstance().bingoCardInfoList.Count;
		CreateScrollPanel();
	}


	/// <summary>
	/// ベースデータを元にスクロールパネルを生成する
	/// </summary>
	void CreateScrollPanel()
	{
		m_panelObjList = new List<GameObject>();             // 表示対象オブジェクト初期化

		// The page label is 1-based, so page index 0 of 3 cards reads "1/3".
		transform.SafeFind("DialogPanel/InfoDialogBase/InfoList/PageLabel").GetSafeComponent<UILabel>().text = "" + (m_pageNo+1) + "/" + Singleton<UserStatus>.GetInstance().bingoCardInfoList.Count;

		if (Singleton<UserStatus>.GetInstance().bingoCardInfoList.Count > 1)
		{
			transform.SafeFind("DialogPanel/InfoDialogBase/NextBtn").gameObject.SetActive(true);
		}
		else
		{
			transform.SafeFind("DialogPanel/InfoDialogBase/NextBtn").gameObject.SetActive(false);
		}

		int dispIndex = 0;
		// Rows are built only for the card whose index equals m_pageNo. bingoCardData is read with
		// the same index, so it must line up with bingoCardInfoList.
		for (int i = 0; i < Singleton<UserStatus>.GetInstance().bingoCardInfoList.Count; ++i)
		{
			//　カードが1枚のときはpageNoが0のはず
			if (m_pageNo != i)
			{
				continue;
			}
			BingoCardInfo info = Singleton<UserStatus>.GetInstance().bingoCardInfoList[i];
			BingoCardData cardData = Singleton<UserStatus>.GetInstance().BingoCardManager.bingoCardData[i];
			for (int j = 0; j < cardData.status_list.Count; ++j)
			{
				BingoCardData.BingoCardStatus status = cardData.status_list[j];

				// 表示ベースのオブジェクトをインスタンス化.
				GameObject obj = (GameObject)GameObject.Instantiate(baseObj);
				// Clones share baseObj's parent so they sit in the same list, and baseObj itself
				// stays the template.
				obj.transform.parent = baseObj.transform.parent;
				// 位置をずらす.
				obj.transform.localPosition = new Vector3(0.0f, dispIndex * (-60.0f), 0.0f);
				// スケールをリセットする.
				obj.transform.localScale = Vector3.one;

				// アクティブにする
				obj.gameObject.SetActive(true);

				UILabel label = obj.transform.SafeFind("FlavorPanel/FlavorLabel").GetSafeComponent<UILabel>();
				label.text = status.target;
				label.AssumeNaturalSize();
				// Text 500 or more wide is doubled with spacers and moved toward x = -width/2,
				// where the second copy begins, so the scroll looks continuous. Duration is 2
				// seconds per 340 units of width: a doubled width of 1000 gives about 5.9 seconds.
				if (label.width >= 500)
				{
					// 500以上長いときは、スクロールさせる.
					label.text = label.text + "　　" + label.text + "　　";
					label.AssumeNaturalSize();
					
					TweenPosition twp = label.transform.GetSafeComponent<TweenPosition>();
					twp.to = new Vector3(-label.width / 2,0,0);
					twp.duration = (label.width / 340.0f) * 2;
					twp.PlayForward();
				}
				obj.transform.SafeFind("StateLabel").GetSafeComponent<UILabel>().text = status.progress_str;

				// オブジェクトを画面上に表示するために参照を保持する.
				// 一括削除を行うため.
				m_panelObjList.Add(obj);

				dispIndex++;
			}
		}

		// 表示するカードが無い場合
		if (Singleton<UserStatus>.GetInstance().bingoCardInfoList.Count == 0)
		{
			// With no cards nothing was cloned, and hiding InfoList also hides the page label
			// inside it.
			transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").gameObject.SetActive(true);
			transform.SafeFind("DialogPanel/InfoDialogBase/InfoList").gameObject.SetActive(false);
		}
		else
		{
			transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").gameObject.SetActive(false);
			transform.SafeFind("DialogPanel/InfoDialogBase/InfoList").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// リストを綺麗にします、と☆
	/// </summary>
	void TermScrollList()
	{
		// 表示をするものを最初に削除しておく
		foreach (GameObject obj in m_panelObjList)
		{
			// The list is set to null afterwards, so each call must follow a CreateScrollPanel
			// that rebuilt it.
			GameObject.Destroy(obj);
		}
		m_panelObjList = null;
	}

	/// <summary>
	/// ダイアログが終了したときに被らを閉じるときに呼ぶ
	/// </summary>
	void OnClosedDialog()
	{
		// Passed as the close callback: removes the rows and returns to the first card for the
		// next opening.
		this.TermScrollList();
		m_pageNo = 0;
	}

	// Update is called once per frame
	void Update()
	{
		// リクエストのフラグないか、チェックしております。
		if (RequestManager.GetInstance().GetIsRequesting())
		{
			// Every step waits here until no request is in flight, so each request's results are
			// in place before the next step reads them.
			return;
		}

		switch (m_step)
		{
		case STEP.CONNECT_0:
			RequestManager.GetInstance().RequestgetActiveBingoCardList(false, false, true, true);
			m_step = STEP.CONNECT_1;
			break;
		// A non-null card list marks the list response as applied; until then, this step repeats
		// every frame.
		case STEP.CONNECT_1:
			// 一回表示の準備完了まで待つ
			if (Singleton<UserStatus>.GetInstance().bingoCardInfoList != null)
			{
				task_list.Clear();
				task_list.Add(BingoCardManager.REQUEST_TASK.REWARD_AND_UPDATE_INDEX.ToString());
				task_list.Add(BingoCardManager.REQUEST_TASK.BINGO_CARD_DATA.ToString());
				RequestManager.GetInstance().RequestGetBingoCardData(task_list, 0, index_data_list, false, true, true);
				m_step = STEP.OPEN;
			}
			break;

		case STEP.OPEN:
			CreateScrollPanel();

			// ダイアログを開きにかかる
			transform.SafeFind("DialogPanel").gameObject.SetActive(true);
			// OnClosedDialog is handed over so the rows are torn down when the dialog closes.
			m_dlgCtrl.Open(OnClosedDialog);
			m_step = STEP.WAIT;
			break;

		case STEP.WAIT:
			// Idle until OnClickOpenBtn resets the step.
			break;
		}
	}
}
