/*
 * Shows a dialog that lists the visitors stored on the user status, one scroll cell per entry, and
 * lets the player start a visit from a cell. Awake caches the child widgets and hides both the
 * dialog and a sibling guard mask. OpenMarkList copies the visitor list into m_markList, and the
 * cell callbacks and OnClickVisit then index that list by each cell's ContentsNo. With no entries,
 * only the none label shows and the scale tween starts at once; otherwise the builder's term
 * delegate starts it. Closing plays the tween in reverse, and OnFinishedScale tears the list down
 * once the scale reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

/**
* @brief		マーク図鑑ダイアログ
*/
public class MarkListDialogCtrl : MonoBehaviour
{
	#region 列挙型
	/**
	* @brief		ボタン列挙型
	*/
	public enum BTN_TYPE
	{
		/// <summary>
		/// Values count up from zero, so NEGATIVE is 1, GO_BACKSTAGE 2 and NONE 3.
		/// </summary>
		POSITIVE = 0,
		
		NEGATIVE,
		
		GO_BACKSTAGE,
		
		NONE,
	}
	#endregion

	#region メンバ変数
	/** @brief		スケール */
	private TweenScale	m_scale;
	/** @brief		ガードマスク */
	private Transform	m_guardMask;
	/** @brief		スクロールビュー */
	private ScrollListBuilder	m_scrollView;
	/** @brief		スクロールバー */
	private UIScrollBar	m_scrollBar;
	/** @brief		なしラベル */
	private UILabel		m_noneLabel;
	/** @brief		ボタンタイプ */
	private BTN_TYPE	m_pushBtnType;

	/** @brief		マークリスト */
	private List<MarkListData>	m_markList;
	#endregion

	#region プロパティ
	#endregion

	#region パブリックメソッド
	/**
	* @brief	初期化
	*/
	private void Awake()
	{
		// Each child is found by a fixed path under this object, so these paths must match the
		// hierarchy.
		m_scale = transform.GetSafeComponent<TweenScale>();
		m_scrollView = transform.SafeFind("ListMark/ScrollListBuilderBase").GetSafeComponent<ScrollListBuilder>();
		m_scrollBar = transform.SafeFind("ListMark/MarkScrollBar").GetSafeComponent<UIScrollBar>();
		m_noneLabel = transform.SafeFind("NoneLabel").GetSafeComponent<UILabel>();

		// マスク
		m_guardMask = transform.parent.Find("DialogGuardMask");
		// The dialog starts hidden, because OpenMarkList only opens it while activeSelf is false.
		gameObject.SetActive(false);
		// The guard mask is looked up on the parent with plain Find and may be absent, so each use
		// of it is null-checked.
		if(m_guardMask != null)
		{
			m_guardMask.gameObject.SetActive(false);
		}
	}

	/**
	* @brief	マーク図鑑ダイアログを開く
	* @retval	true	表示した
	* @retval	false	表示できない
	*/
	public bool OpenMarkList()
	{
		// An active dialog counts as already open, so a second call returns false without
		// rebuilding the list.
		if(gameObject.activeSelf == true)
		{
			return false;
		}

		// データ取得
		m_markList = new List<MarkListData>();
		// A null visitor collection leaves m_markList empty, which leads to the none-label branch
		// below.
		if(UserStatus.GetInstance().playerTheatreVisitor != null)
		{
			foreach(PlayerData.Friend data in UserStatus.GetInstance().playerTheatreVisitor)
			{
				m_markList.Add(new MarkListData(data));
			}
		}

		gameObject.SetActive(true);
		// This is the empty case: with zero visitors, only the none label is shown and the open
		// tween starts right here, since no cells will be built to start it.
		if(m_markList.Count <= 0)
		{
			// なし
			m_noneLabel.gameObject.SetActive(true);
			m_scrollBar.gameObject.SetActive(false);
			m_scrollView.gameObject.SetActive(false);
			m_scale.PlayForward();
		}
		else
		{
			m_noneLabel.gameObject.SetActive(false);
			m_scrollBar.gameObject.SetActive(true);
			m_scrollView.gameObject.SetActive(true);

			// Build gets the entry count. The init delegate fills the cells and the term delegate
			// plays the open tween, so in this branch the grow-in waits for the builder.
			m_scrollView.Build(m_markList.Count)
				.SetCellSettingInitDelegate(OnSettingInitScrollList)
				.SetCellSettingTermDelegate(OnSettingTermScrollList);
		}
		if(m_guardMask != null)
		{
			m_guardMask.gameObject.SetActive(true);
		}

		return true;
	}
	#endregion

	#region プライベートメソッド
	/**
	* @brief	リストアイテムの初期設定
	*/
	private bool OnSettingInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		// Each cell's ContentsNo is its index into m_markList, so the list must stay the one built
		// in OpenMarkList for as long as cells exist.
		foreach(ScrollListBuilderObject obj in cellList_)
		{
			obj.Contents.AppendComponent<UIButtonCustom>();
			// リストの内容、つまりインデックスが入っている
			int drawIdx = obj.ContentsNo;

			// リスト毎のデータ
			MarkListData data = m_markList[drawIdx];

			// 値を変えたい場合はここに追記
			obj.Contents.ChangeTexture("IconTex", data.friendData.iconS, new TextureAssetCallBack.CallBack(OnFinishedLoadTex));
			obj.Contents.SetActiveObject<UISprite>("IconFriend", data.friendData.friend);

			// メッセージ長さチェック
			string message = data.friendData.message;
			// Messages of 14 or more characters are cut to their first 13 and get an ellipsis. A
			// 20-character message becomes 13 characters plus the ellipsis, 14 in all; a
			// 13-character message is left as it is.
			if(message != null && message.Length >= 14)
			{
				message = message.Remove(13);
				message += "…";
			}

			obj.Contents.ChangeLabel("LabelMsg", message);
			obj.Contents.ChangeLabel("LabelName", data.friendData.name);
			obj.Contents.ChangeLabel("LabelRank", "Rank:" + data.friendData.level.ToString());
			// Visit button clicks go to OnClickVisit with this cell object, which reads ContentsNo
			// again to pick the entry.
			obj.AttachOnClickDelegate(obj.Contents.AccessComponent<UIButtonCustom>("VisitBtn").onClick, OnClickVisit);
		}

		return true;
	}

	/**
	* @brief	リストアイテムの終了設定
	*/
	private bool OnSettingTermScrollList(List<ScrollListBuilderObject> cellList_)
	{
		// This is where the non-empty dialog starts growing in, once the builder calls its term
		// delegate.
		m_scale.PlayForward();

		return true;
	}

	/**
	* @brief	テクスチャの読み込み完了
	*/
	public void OnFinishedLoadTex(UITexture tex_)
	{
		// Runs when a cell's icon texture finishes loading and hides the LoadingIcon child under
		// that texture, so each icon texture needs such a child.
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
	}

	/**
	* @brief	ダイアログ終了関数
	*/
	private void dlgTerm()
	{
		
	}

	/**
	* @brief	ダイアログ終了
	*/
	public void OnFinishedScale()
	{
		// This handler also fires when the open tween ends. Only a scale of exactly zero, reached
		// by the reverse play from OnClickBtnCancel, counts as closed.
		if(transform.localScale == Vector3.zero)
		{
			// 設定削除
			dlgTerm();

			// スクロール削除
			m_scrollView.DestroyTargetObject();

			// The tween is disabled and the object hidden, so the next OpenMarkList passes its
			// activeSelf check.
			m_scale.enabled = false;
			gameObject.SetActive(false);

			// Hands control back to the theatre controller by setting its mode to RETURN_MARKLIST.
			Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode = TheatreController.THEATER_MODE.RETURN_MARKLIST;

			// マスク
			if(m_guardMask != null)
			{
				m_guardMask.gameObject.SetActive(false);
			}
		}
	}

	/**
	* @brief		キャンセルボタン押下時
	*/
	public void OnClickBtnCancel()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_02", AdxSoundManager.CueSheetType.COMMON_SE);
		// This only starts the shrink; teardown waits for OnFinishedScale.
		m_scale.PlayReverse();
	}

	/**
	* @brief		訪問
	*/
	public void OnClickVisit(ScrollListBuilderObject obj_)
	{
		// リストの内容、つまりインデックスが入っている
		int drawIdx = obj_.ContentsNo;

		// Theather
		TheatreController.FriendTheaterData data = new TheatreController.FriendTheaterData();
		// drawIdx indexes the list captured at open time, and only the friend data is passed on
		// inside a new FriendTheaterData.
		data.friendData = m_markList[drawIdx].friendData;
		Singleton<TheaterComponent>.GetInstance().theatreCtrl.OnClickVisit(data);
	}
	#endregion

	#region クラス
	/// <summary>
	/// Wraps one visitor entry; the cells and the visit handler read only friendData.
	/// </summary>
	private class MarkListData
	{
		public PlayerData.Friend	friendData;
	
		/**
		* @brief		コンストラクタ
		*/
		public MarkListData(PlayerData.Friend friend_)
		{
			friendData = friend_;
		}
	}
	#endregion
}
