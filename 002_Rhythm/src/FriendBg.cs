/*
 * Owns the shared background, header tab buttons and return button of the friend screen. Awake
 * finds these children and the FriendController. Update restyles the header whenever the
 * controller's Mode differs from the last mode drawn. SetData opens the header and starts loading
 * the background texture, and it must run before GetIsReceivedAssets, which reads the callback
 * SetData creates. The return button opens on enable and closes with a tween that disables it when
 * finished.
 */
using UnityEngine;

public class FriendBg : MonoBehaviour {

	// 子クラス参照用
    private FriendController m_controller;

	// 戻るボタン用
	private GameObject	m_returnEff;	// 戻るエフェクト

	// BG・共通ヘッダー用
	private UITexture			m_bg;
	private TextureAssetCallBack		m_bgTex;
	private GameObject			m_BtnReturnObject;
	private GameObject			m_HeadObject;
	/// <summary>
	/// Mode last applied to the header, compared with the controller's Mode each frame.
	/// </summary>
	private FriendController.MODE		m_HeadMode;
	/// <summary>
	/// Indexed by FriendController.MODE value; index 0 (NO) is never touched, so each of these
	/// arrays needs at least MAX entries.
	/// </summary>
	public GameObject[]			m_HeadBtn;
	public UIWidget[]			m_HeadBtnColor;
	public UIWidget[]			m_HeadBtnTitleColor;
	public GameObject			m_ApprovalBadge;

	public FriendList			m_FriendList;
	//////////////////////////////////////////////////////////////////////
	void Awake() {
		m_controller = GameObject.Find("FriendController").GetSafeComponent<FriendController>();
		GameObject obj = null;

		obj = transform.FindChild("BtnReturnFrame").gameObject;
		m_BtnReturnObject = obj;
		m_returnEff = obj.transform.FindChild("BtnReturnEff").gameObject;
		m_returnEff.SetActive(false);

		obj = transform.FindChild("Bg").gameObject;
		m_bg = obj.GetSafeComponent<UITexture>();

		obj = transform.FindChild("Head").gameObject;
		m_HeadObject = obj;
		SetHeadStatus();
	}

	void OnEnable() {
		OpenBtnReturn();
	}

	void Start() {
	}

	void Update() {
		// ヘッダー更新監視
		if(m_HeadMode != m_controller.Mode){
			SetHeadStatus();
		}
	}

	/// <summary>
	/// BG・共通ヘッダー
	/// </summary>
	public void SetData() {
		if(m_HeadObject == null){
			gameObject.SetActive(true);
		}
		if(!m_HeadObject.activeSelf){
			UITweener openAni;
			openAni = m_HeadObject.GetSafeComponent<UITweener>();
			// Old finish handlers are cleared so none of them fires at the end of the opening
			// tween.
			openAni.onFinished.Clear();
			openAni.Play(true);
			openAni.ResetToBeginning();
			openAni.Play(true);
			m_HeadObject.SetActive(true);
		}
		m_bgTex = new TextureAssetCallBack(ref m_bg, 
										   "menu_bg_system",
										   null
										   );
		SetHeadStatus();
	}

	public void SetHeadStatus(){
		int index;
		m_HeadMode = m_controller.Mode;
		// Starting at 1 skips MODE.NO. The current mode's button loses its collider and is drawn
		// full white, while the others stay clickable and are dimmed to 0.6; with Mode NO, every
		// button is dimmed.
		for(index = 1; index < (int)FriendController.MODE.MAX; ++index){
			if(index == (int)m_controller.Mode){
				m_HeadBtn[index].collider.enabled = false;
				m_HeadBtnColor[index].color = new Color(1,1,1,1);
				m_HeadBtnTitleColor[index].color = new Color(1,1,1,1);
			}else{
				m_HeadBtn[index].collider.enabled = true;
				m_HeadBtnColor[index].color = new Color(0.6f,0.6f,0.6f,1);
				m_HeadBtnTitleColor[index].color = new Color(0.6f,0.6f,0.6f,1);
			}
		}
	}

	public void SetHeadBadge(){
		// Shows the badge only when the list holds at least one pending acceptance.
		if(m_FriendList.AcceptCount > 0){
			m_ApprovalBadge.SetActive(true);
		}else{
			m_ApprovalBadge.SetActive(false);
		}
	}

	public void OpenBtnReturn(){
		if(!m_BtnReturnObject.activeSelf){
			UITweener openAni;
			openAni = m_BtnReturnObject.GetSafeComponent<UITweener>();
			// Clearing here also drops the SetDisable handler that CloseBtnReturn adds, so
			// reopening does not disable the button again when the tween ends.
			openAni.onFinished.Clear();
			openAni.Play(true);
			openAni.ResetToBeginning();
			openAni.Play(true);
			m_BtnReturnObject.SetActive(true);
		}
	}

	public void CloseBtnReturn(){
		if(m_BtnReturnObject.activeSelf){
			UITweener closeAni;
			closeAni = m_BtnReturnObject.GetSafeComponent<UITweener>();
			closeAni.Play(false);
			closeAni.ResetToBeginning();
			closeAni.Play(false);
			// After the reverse tween ends, ActiveCtrl.SetDisable is called on the return button.
			EventDelegate myEv = new EventDelegate();
			myEv.Set(m_BtnReturnObject.GetSafeComponent<ActiveCtrl>(), "SetDisable");
			closeAni.onFinished.Add(myEv);
		}
	}

	public bool GetIsReceivedAssets ()
	{
		// m_bgTex is created only in SetData, so this is valid only after SetData has run.
		if( !m_bgTex.IsReady ) {
			return false;
		}
		return true;
	}

	public void SetEnableReturnEff( ) 
	{
		m_returnEff.SetActive(true);
	}
}
