/*
 * Runs a text-entry dialog for one profile field chosen by ProfilePlaneBaseMain.INPUT_MODE.
 * Setting fills the title, counter and input with the given default and scales the dialog in, and
 * OnChangeInput keeps the counter current. Decide restores the default for blank input, strips
 * characters missing from the label's bitmap font, trims to the mode's limit and runs the NG-word
 * check. A hit opens an error dialog that resets the field; otherwise the dialog scales out. When
 * the scale reaches zero the object hides and the stored callback runs, with the outcome in
 * inputResult.
 */
using UnityEngine;

public class ProfileInputCtrl : MonoBehaviour {

	// 文言
	private string[] _titleName = {"變更USER名字", "變更主角名字", "變更訊息", "變更外出訊息", "變更感謝訊息"};
	/// <summary>
	/// Per-mode title texts and character limits are both indexed by (int)INPUT_MODE, so the modes
	/// must map to 0 to 4.
	/// </summary>
	private int[] _fontRimit = {8, 8, 60, 20, 20};

	//--------------------------------------------------------
	private TweenScale m_dialogTween;
	
	// 入力箇所
	private UILabel m_titleLabel;
	private UILabel m_fontNumLabel;
	private UILabel m_inputLabel;
	private UIInput m_inputText;
	private ProfilePlaneBaseMain.INPUT_MODE m_inputMode;
	
	//--------------------------------------------------------
	// コールバック
	private EventDelegate m_callback;
	
	//--------------------------------------------------------
	public string inputResult;
	
	public void Setting(ProfilePlaneBaseMain.INPUT_MODE inputMode_, string defaultString_, EventDelegate.Callback cb_)
	{
		this.m_inputMode = inputMode_;

		if(this.m_dialogTween == null){
			this.m_dialogTween = this.transform.SafeFind("InputDialog").GetSafeComponent<TweenScale>();
			this.m_titleLabel = this.m_dialogTween.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
			this.m_fontNumLabel = this.m_dialogTween.transform.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
			this.m_inputText = this.m_dialogTween.transform.SafeFind("InputLabel").GetSafeComponent<UIInput>();
			this.m_inputLabel = this.m_inputText.transform.SafeFind("Label").GetSafeComponent<UILabel>();

			// The callback and all lookups are set only on the first call; later calls reuse the
			// first cb_.
			this.m_callback = new EventDelegate();
			this.m_callback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);

			this.m_errorDlg = this.transform.SafeFind("ErrorDialog").GetSafeComponent<CommonDialogCtrl>();
		}


		//--------------------------------------------------------
		// 結果セット
		this.inputResult = defaultString_;

		// 表示演出
		this.m_titleLabel.text			= this._titleName[(int)inputMode_];
		this.m_inputLabel.text			= defaultString_;
		this.m_inputText.value			= defaultString_;
		// The counter shows current length over the limit; for example, five characters in a
		// 60-limit mode shows "5/60".
		this.m_fontNumLabel.text		= this.m_inputLabel.text.Length.ToString() + "/" + this._fontRimit[(int)inputMode_].ToString();

		//--------------------------------------------------------
		this.m_inputText.characterLimit = 0;
		// With the input's own limit switched off (0), length is enforced only by the truncation
		// in OnSubmitInput and OnClickDecide.
		this.m_inputText.onReturnKey	= UIInput.OnReturnKey.Submit;

		// m_default is what blank input and a rejected NG word fall back to.
		this.m_default = defaultString_;
		this.m_inputText.defaultText	= m_default;

		this.gameObject.SetActive(true);
		this.m_dialogTween.ResetToBeginning();
		this.m_dialogTween.PlayForward();

		// Re-arms the decide and cancel buttons for this opening.
		this.isBtnClick = false;
	}

	public void OnSubmitInput()
	{
		// Text longer than the mode's limit is cut to its first limit characters when the input is
		// submitted.
		if(this.m_inputText.value.Length > this._fontRimit[(int)this.m_inputMode]){
			this.m_inputText.value = this.m_inputText.value.Substring(0, this._fontRimit[(int)this.m_inputMode]);
			this.m_fontNumLabel.text		= this.m_inputLabel.text.Length.ToString() + "/" + this._fontRimit[(int)this.m_inputMode].ToString();
		}
	}

	public void OnChangeInput()
	{
		this.m_fontNumLabel.text		= this.m_inputText.value.Length.ToString() + "/" + this._fontRimit[(int)this.m_inputMode].ToString();
	}
	
	public void OnFinishedScale(){
		// Also called after the scale-in; only a fully shrunk dialog hides itself and fires the
		// callback.
		if(this.m_dialogTween.value == Vector3.zero){
			this.gameObject.SetActive(false);
			this.m_callback.Execute();
		}
	}

	//------------------------------------------------------------------
	// NGワードに関する
	private bool isBtnClick = false;
	private string m_default;
	private CommonDialogCtrl m_errorDlg;
	public void OnClickDecide()
	{
		// One press is allowed per opening: the flag is cleared only by Setting or by closing the
		// NG-word error dialog.
		if(this.isBtnClick){
			return;
		}

		//--　　　　入力がない場合は初期値におきかえる--//
		string chkStr = this.m_inputText.value;
		chkStr = chkStr.Replace(" ", string.Empty);	// 半角スペース排除
		chkStr = chkStr.Replace("　", string.Empty);	// 全角スペース排除
		// Input made only of half- or full-width spaces counts as empty and is replaced by the
		// default.
		if(chkStr.Length == 0){
			this.m_inputText.defaultText	= this.m_default;
			this.m_inputText.value			= this.m_default;
			this.m_inputText.label.text		= this.m_default;
			this.m_inputLabel.text          = this.m_default;
		}

		// 登録されていない文字列カット
		this.m_inputText.value = UnregisteredFontChecker.cutStringUnregisteredFont(this.m_inputText.value, this.m_inputText.label.bitmapFont, true, false);
		// Characters that the label's bitmap font lacks are removed before the length check and
		// the NG check.
		this.m_inputText.label.text = this.m_inputText.value;
		this.m_inputLabel.text		= this.m_inputText.value;

		if(this.m_inputText.value.Length > this._fontRimit[(int)this.m_inputMode]){
			this.m_inputText.value = this.m_inputText.value.Substring(0, this._fontRimit[(int)this.m_inputMode]);
			this.m_fontNumLabel.text		= this.m_inputLabel.text.Length.ToString() + "/" + this._fontRimit[(int)this.m_inputMode].ToString();
		}

		//--　　　　入力結果にNGワードがないかチェックする--//
		this.inputResult                   		= this.m_inputLabel.text;

		// Spaces are removed only from the copy passed to the NG check; inputResult keeps them.
		chkStr = this.inputResult;
		chkStr = chkStr.Replace(" ", string.Empty);	// 半角スペース排除
		chkStr = chkStr.Replace("　", string.Empty);	// 全角スペース排除

		string ngResult;
		MasterData.NgWord.TYPE checkType;
		// Name fields are checked against the NAME word list, and the other fields use NONE.
		if((this.m_inputMode == ProfilePlaneBaseMain.INPUT_MODE.CHARA_NAME) || (this.m_inputMode == ProfilePlaneBaseMain.INPUT_MODE.NAME)){
			checkType = MasterData.NgWord.TYPE.NAME;
		}
		else{
			checkType = MasterData.NgWord.TYPE.NONE;
		}

		if(MasterStatus.GetInstance().CheckNgWord(checkType, chkStr, out ngResult)){
			// NGだった(非表示にして、エラー文字を表示する)
			this.m_errorDlg.transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>().text = "[535353]" + ngResult + "[-]";
			// The message is wrapped in an NGUI colour tag, and the error dialog's close handler
			// resets the field to the default.
			this.m_errorDlg.Open(this.OnClosedErrorDialogCallback);
		}
		else{
			// 表示演出
			this.m_dialogTween.PlayReverse();
		}

		// Set on both paths, so further clicks are ignored while the error dialog is up or the
		// dialog is closing.
		this.isBtnClick = true;
	}

	//------------------------------------------------------------------
	// NGワードに関する
	private void OnClosedErrorDialogCallback()
	{
		// 標準に戻す
		this.m_inputText.defaultText	= this.m_default;
		this.m_inputText.value			= this.m_default;
		this.m_inputText.label.text		= this.m_default;
		this.m_inputLabel.text			= this.m_default;
		this.inputResult				= this.m_default;

		// Decide or Cancel can be pressed again only after the error is dismissed.
		this.isBtnClick = false;
	}
	
	public void OnClickCancel()
	{
		if(this.isBtnClick){
			return;
		}

		// Cancel closes without touching inputResult, which at this point still holds the default.
		this.m_dialogTween.PlayReverse();

		this.isBtnClick = true;
	}
}
