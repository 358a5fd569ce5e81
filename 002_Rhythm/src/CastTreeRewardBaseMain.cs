/*
 * Scene main for the cast tree reward screen. On Awake it takes the CastTreeRewardController,
 * creates the user data, activates the one reward panel that matches the controller's Type, and
 * starts a white guard fade-in. When the fade finishes, the controller switches on the menu's left
 * anchor, header and footer.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャスツリー報酬メインメニュー基底クラス
/// </summary>
public class CastTreeRewardBaseMain : SystemCtrlBase {
    // ビュー管理
    private CastTreeRewardController m_controller;

    // ユーザー情報
    private CastTreeUserData m_userData;
    public CastTreeUserData UserData { get { return m_userData; } }

    private void Awake() {

        // マネージャ取得
        m_controller = Controller<CastTreeRewardController>();

        // ユーザー情報を取得
        m_userData = new CastTreeUserData();
        m_userData.SetUserData( 0 );


        // Only the matching panel is activated; this code deactivates none of the others, and a
        // Type of NONE matches no case, so no panel is turned on.
        switch (m_controller.Type) {
            //ボイス
            case CastTreeRewardController.TYPE.VOICE:
                SettingVoicePanel();
                break;
            //設定資料
            case CastTreeRewardController.TYPE.SNAPSHOT:
                SettingSnapshotPanel();
                break;
            //リトルストーリー
            case CastTreeRewardController.TYPE.LITTLESTORY:
                SettingLittleStoryPanel();
                break;
            //ジャケット
            case CastTreeRewardController.TYPE.JACKET:
                SettingJacketPanel();
                break;
            //ドラマ
            case CastTreeRewardController.TYPE.OTHER:
                SettingMiniDramaPanel();
                break;
        }


        // フェードイン開始
        BeginGuardFadeIn( 0.5f, Color.white, OnFinishedFadeIn );
    }

    /// <summary>
    /// Callback of the 0.5 white fade-in started in Awake, so the menu frame appears only after the
    /// fade completes; the white matches the SetGuardFadeOut(Color.white) in the controller's
    /// OnInitScene.
    /// </summary>
    private void OnFinishedFadeIn() {
        m_controller.StartMenuCommonDisp( true );
    }

    /// <summary>
    /// 表示設定 ボイス
    /// </summary>
    private void SettingVoicePanel() {
        transform.SafeFind( "RewardVoiceBasePanel" ).gameObject.SetActive( true );

    }

    /// <summary>
    /// 表示設定 スナップショット
    /// </summary>
    private void SettingSnapshotPanel() {
        transform.SafeFind( "RewardSnapshotBasePanel" ).gameObject.SetActive( true );
    }

    /// <summary>
    /// 表示設定 小劇場
    /// </summary>
    private void SettingLittleStoryPanel() {
        transform.SafeFind( "RewardLittleStoryBasePanel" ).gameObject.SetActive( true );
    }

    /// <summary>
    /// 表示設定 ジャケット
    /// </summary>
    private void SettingJacketPanel() {
        transform.SafeFind( "RewardJacketBasePanel" ).gameObject.SetActive( true );
    }

    /// <summary>
    /// 表示設定 ドラマ
    /// </summary>
    private void SettingMiniDramaPanel() {
        transform.SafeFind( "RewardMiniDramaBasePanel" ).gameObject.SetActive( true );
    }
}
