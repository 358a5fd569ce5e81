/*
 * Shows a pop-up with up to two dropped presents, each with an image and a name, and reports which
 * of three buttons closed it. Awake builds PresentDrop slots from the Present_0 and Present_1
 * children and hides the dialog. OpenPresentDrop fills and places one slot per name and grows the
 * dialog in with a scale tween. Each button records its BTN_TYPE in m_pushBtnType and plays the
 * tween in reverse. Once the scale reaches zero, OnFinishedScale hides the slots and the dialog
 * and runs the callback stored for that button, if one was set.
 */
using UnityEngine;

/**
* @brief		プレゼントドロップダイアログ
*/
public class PresentDialogCtrl : MonoBehaviour
{
	#region 列挙型
	/**
	* @brief		ボタン列挙型
	*/
	public enum BTN_TYPE
	{
		/// <summary>
		/// Values count up from zero, so NEGATIVE is 1, GO_BACKSTAGE 2 and NONE 3. NONE has no case
		/// in OnFinishedScale, so it runs no callback.
		/// </summary>
		POSITIVE = 0,
		
		NEGATIVE,
		
		GO_BACKSTAGE,
		
		NONE,
	}
	#endregion

	#region メンバ変数
	/** @brief		プレゼントドロップ */
	private PresentDrop[]	m_presentDropList;
	/** @brief		スケール */
	private TweenScale		m_scale;
	/** @brief		ポジティブボタンコールバック */
	private EventDelegate	m_positiveCallback;
	/** @brief		ネガティブボタンコールバック */
	private EventDelegate	m_negativeCallback;
	/** @brief		戻るボタンコールバック */
	private EventDelegate	m_goBackstageCallback;
	/** @brief		ボタンタイプ */
	private BTN_TYPE		m_pushBtnType;
	#endregion

	#region プロパティ
	#endregion
	
	#region パブリックメソッド
	/**
	* @brief	初期化
	*/
	private void Awake()
	{
		// 最大数分作成しておく
		m_presentDropList = new PresentDrop[2];
		Transform present_drop = transform.SafeFind("PresentDrop");
		for(int i = 0; i < m_presentDropList.Length; i++)
		{
			m_presentDropList[i]		= new PresentDrop();
			// Slot i is the child Present_i, i.e. Present_0 and Present_1, and each one needs
			// Image and background/Name children.
			m_presentDropList[i].parent	= present_drop.SafeFind("Present_" + i.ToString());
			m_presentDropList[i].image	= m_presentDropList[i].parent.SafeFind("Image").GetSafeComponent<UITexture>();
			m_presentDropList[i].name	= m_presentDropList[i].parent.SafeFind("background/Name").GetSafeComponent<UILabel>();
		}
		UITexture title_tex = transform.SafeFind("TitleTex").GetSafeComponent<UITexture>();
		// The title texture is requested once here under a fixed asset name, not again on each
		// open.
		new TextureAssetCallBack(ref title_tex, "my_title_presentget", null);

		m_scale = transform.GetSafeComponent<TweenScale>();
		// Starts hidden, so the first OpenPresentDrop passes its activeSelf check.
		gameObject.SetActive(false);
	}

	/**
	* @brief	プレゼントダイアログを開く
	* @param	title_	タイトル
	* @param	msg_	メッセージ
	* @param	name_	プレゼント名称
	* @param	image_	プレゼント画像
	* @retval	true	表示した
	* @retval	false	表示できない
	*/
	public bool OpenPresentDrop(string title_, string msg_, string[] name_, string[] image_)
	{
		// A dialog that is already shown is left alone, and the call returns false.
		if(gameObject.activeSelf == true)
		{
			return false;
		}

		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.GET_PRESENT, false, false);
	
		// プレゼントドロップ情報を設定
		for(int i = 0; i < name_.Length; i++)
		{
			// name_ and image_ are read in step by index. image_ needs at least as many entries as
			// name_, and name_ may hold at most two, the slot count.
			new TextureAssetCallBack(ref m_presentDropList[i].image, image_[i], null);
			m_presentDropList[i].name.text = name_[i];

			// プレゼントオブジェクトを有効化
			m_presentDropList[i].parent.gameObject.SetActive(true);
		}
		
		// プレゼントの位置をずらす
		switch(name_.Length)
		{
		// One present sits centred at x 0, and two sit at x -120 and 120, all at y 25. Any other
		// count leaves the slots where they were.
		case 1:
			m_presentDropList[0].parent.localPosition = new Vector3(0.0f, 25.0f, 0.0f);
			break;
		case 2:
			m_presentDropList[0].parent.localPosition = new Vector3(-120.0f, 25.0f, 0.0f);
			m_presentDropList[1].parent.localPosition = new Vector3(120.0f, 25.0f, 0.0f);
			break;
		}
		
		m_scale.PlayForward();
		gameObject.SetActive(true);

		return true;
	}
	
	/**
	* @brief		ポジティブボタンコールバック設定
	*/
	public void SetPositiveCallback(EventDelegate.Callback positiveCallback_)
	{
		// Only the target, cast to MonoBehaviour, and the method name are stored, so the callback
		// must be an instance method on a MonoBehaviour.
		m_positiveCallback = new EventDelegate();
		m_positiveCallback.Set(positiveCallback_.Target as MonoBehaviour, positiveCallback_.Method.Name);
	}

	/**
	* @brief		ネガティブボタンコールバック設定
	*/
	public void SetNegativeCallback(EventDelegate.Callback negativeCallback_)
	{
		m_negativeCallback = new EventDelegate();
		m_negativeCallback.Set(negativeCallback_.Target as MonoBehaviour, negativeCallback_.Method.Name);
	}

	/**
	* @brief		戻るボタンコールバック設定
	*/
	public void SetGoBackstageCallback(EventDelegate.Callback cb_)
	{
		m_goBackstageCallback = new EventDelegate();
		m_goBackstageCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}

	/**
	* @brief		ボタン：決定押下時
	*/
	public void OnClickBtnDecide()
	{
		// The shrink starts and the button type is recorded. OnFinishedScale reads the type when
		// the scale reaches zero, so another click before then overwrites the choice.
		m_scale.PlayReverse();
		m_pushBtnType = BTN_TYPE.POSITIVE;
	}

	/**
	* @brief		ボタン：もどる押下時
	*/
	public void OnClickBtnCancel()
	{
		m_scale.PlayReverse();
		m_pushBtnType = BTN_TYPE.NEGATIVE;
	}
	
	/**
	* @brief		ボタン：戻る押下時
	*/
	public void OnClickGoBackstage()
	{
		m_scale.PlayReverse();
		m_pushBtnType = BTN_TYPE.GO_BACKSTAGE;
	}
	#endregion

	#region プライベートメソッド
	/**
	* @brief		ダイアログ出力終了関数
	*/
	private void dlgTerm()
	{
		// プレゼントオブジェクトを非表示化
		for(int i = 0; i < m_presentDropList.Length; i++)
		{
			// Every slot is hidden, not only the ones used, so the next open shows only the slots
			// it activates.
			m_presentDropList[i].parent.gameObject.SetActive(false);
		}
	}

	/**
	* @brief		ダイアログ終了
	*/
	public void OnFinishedScale()
	{
		// The same finish handler also sees the open tween end; only a zero scale means the dialog
		// has closed.
		if(transform.localScale == Vector3.zero)
		{
			// 設定削除
			dlgTerm();

			m_scale.enabled = false;
			// The dialog is hidden before the callback runs, so a callback can call
			// OpenPresentDrop again and pass its activeSelf check.
			gameObject.SetActive(false);
			
			// The recorded button type picks the callback, and a callback that was never set is
			// skipped.
			switch(m_pushBtnType)
			{
			case BTN_TYPE.POSITIVE:
				if(m_positiveCallback != null)
				{
					m_positiveCallback.Execute();
				}
				break;
				
			case BTN_TYPE.NEGATIVE:
				if(m_negativeCallback != null)
				{
					m_negativeCallback.Execute();
				}
				break;
				
			case BTN_TYPE.GO_BACKSTAGE:
				if(m_goBackstageCallback != null)
				{
					m_goBackstageCallback.Execute();
				}
				break;
			}
		}
	}
	#endregion

	#region クラス
	/**
	* @brief		プレゼントドロップ
	*/
	private class PresentDrop
	{
		/// <summary>
		/// Holds one slot's root transform, whose position and active state OpenPresentDrop sets,
		/// plus the slot's image and name widgets.
		/// </summary>
		public Transform parent;
		public UITexture image;
		public UILabel name;
	}
	#endregion
}
