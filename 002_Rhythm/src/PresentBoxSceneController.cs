/*
 * Drives the present-box scene through SceneCtrlBase hook overrides. The boot request step asks
 * for the player's basic and state data and for card, skill, leader-skill and skill-term master
 * records. Scene init sets up the shared dialog builder and caches the common header and its
 * footer. The scene request step fetches present-box entries, their count and log, plus card,
 * pictorial and deck lists. Once those finish, the scene main starts and the footer shows; each
 * frame then only ticks YmCmnLib, and the return button fades back to the menu level.
 */
using UnityEngine;

public class PresentBoxSceneController : SceneCtrlBase {

	private MenuCommonDisp m_menuCommonDisp;
	private TweenPositionDisp m_footer;

	public PresentBoxSceneController(){
		
	}
	
  protected override void OnInitBoot()
  {
	
  }

	protected override void OnRequestBoot()
	{
		RequestManager.GetInstance().RequestPlayerBasic(false, true, true);
		RequestManager.GetInstance().RequestPlayerState(false, true, true, true);
		MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
		MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
		MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
		MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
		MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);
		MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
		MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
		MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);
	}
	
	protected override void OnFinishedRequestBoot()
	{
		
	}
	
	// シーン初期化
	protected override void OnInitScene()
	{
		this.SetGuardFadeOut(Color.white);
		Boot.DebugInit(false);
		
		//ダイアログ共通で使うもの
		this.DialogBuilder().Setting();
		this.DialogBuilder().AppendComponent<UIButtonCustom>();
		this.DialogBuilder().PartsAllActive(false);
		
		//共通ﾍｯﾀﾞｰ
		this.m_menuCommonDisp = sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		// The footer is searched under the header found on the line above, so both lookups must
		// succeed here; OnFinishedRequestScene relies on m_footer already being set.
		this.m_footer = this.m_menuCommonDisp.transform.SafeFind("Footer").GetSafeComponent<TweenPositionDisp>();
	
	}
	
	// シーンリクエスト
	protected override void OnRequestScene()
	{
		// プレゼントボックスリストからデータあるだけ取ってくる
		RequestManager.GetInstance().RequestGetPresentBoxList(0, 200, true, true, true);
		RequestManager.GetInstance().RequestGetPresentBoxListNum(true, true, true);
		// Called with the same 0 and 200 arguments as the list request two lines up.
		RequestManager.GetInstance().RequestGetPresentBoxLog(0, 200, true, true, true);
		// カード逆引き用のリストを取ってくる
		RequestManager.GetInstance().RequestCardList(false, true, true);
		// これまでに入手したカードリストを取ってくる(ここの情報から未取得の画像をDLする)
		RequestManager.GetInstance().RequestCardPictorial(true, true, true);
		// デッキリストもよっとく
		RequestManager.GetInstance().RequestGetDeckList(false, true, true);
	}
	
	// リクエスト終わり
	protected override void OnFinishedRequestScene()
	{
		// ステータスUI管理者を起動
		StartSceneMain();
		// Shown only after every request made in OnRequestScene has finished.
		m_footer.Disp(true);
	}
	
	// 更新
	protected override bool OnUpdateScene()
	{
		YmCmnLib.GetInstance().Update();
		return false;	// 終了時はtrue
	}
	
	// ---------------------------------------------
	// 戻るボタン(これ以降ここに書く。Resources/WindowsのUIButtonCustomのボタンいじること)
	public void OnClickReturn()
	{
		// Leaving goes through the cached header's fade, so it depends on OnInitScene having run.
		this.m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
	}
}
