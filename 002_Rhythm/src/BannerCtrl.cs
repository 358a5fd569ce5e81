/*
 * Builds a sliding strip of banners from the user's banner list and sends a banner tap to a scene
 * load or a popup. Setting must run first, because it fills the list, tween and badge label that
 * the other methods read. It clones a template frame for each entry and names each clone with its
 * list index, which OnClickBanner reads back from the tapped button. It then sizes the clip panel
 * and the slide tween to the banner count. While the strip is closed and holds more than one
 * banner, a tap opens the strip instead of navigating.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バナーの開閉クラス
/// </summary>
public class BannerCtrl : MonoBehaviour
{
    private UIPanel m_bannerBase = null;
    private GameObject m_bannerFrame = null;

    private TweenPosition m_openTween = null;
    private float m_posY;
    private bool m_openFlag = false;
    /// <summary>
    /// Cached in Setting and indexed by OnClickBanner with the number parsed from a clone's name.
    /// </summary>
    private List<PlayerData.BannerInfo> m_infoList = null;	// バナー情報リスト

    /// <summary>
    /// Stays null unless a reward quest banner exists; with several, the last one's label is kept.
    /// </summary>
    private UILabel m_badgeLabel = null;	// バッジカウント表記

    /// <summary>
    /// 起動設定
    /// </summary>
    public void Setting()
    {
        m_infoList = Singleton<UserStatus>.GetInstance().bannerList;
        if ( m_infoList.Count <= 0 )
        {
            // With no banners the object is hidden and nothing below runs, so the tween and panel
            // references stay unset.
            transform.gameObject.SetActive (false);	// 非表示
            return;
        }
        
        // Component lookups happen only on the first call, and m_posY keeps the original local y
        // used as the tween's target height.
        if ( m_bannerBase == null )
        {
            // 生成する際に使用する参照コンポーネント類
            m_bannerBase = transform.SafeFind("BannerFrameBase").GetSafeComponent<UIPanel>();
            m_bannerFrame = m_bannerBase.transform.SafeFind("BannerFrame").gameObject;
            
            // タブを開くための、オープンタブ参照
            m_openTween = transform.GetSafeComponent<TweenPosition>();
            m_posY = transform.localPosition.y;
        }
        
        // 登録された数のバナーを登録していく
        int i = 0;
        foreach ( var info in m_infoList )
        {
            // The frame template is cloned and left in place; each clone is activated below.
            GameObject bannerObj = (GameObject)Object.Instantiate( m_bannerFrame );
            bannerObj.transform.parent = m_bannerBase.transform;
            // The "banner_<index>" format is parsed at the tap, so renaming clones breaks routing:
            // "banner_2" maps back to list entry 2.
            bannerObj.name = "banner_" + i.ToString();
            // Banners sit 320 apart starting at -320: index 0 at -320, 1 at 0, 2 at 320, 3 at 640.
            bannerObj.transform.localPosition = new Vector3( -320f + ( i * 320f ) , 0f , 0f );
            bannerObj.transform.localScale = Vector3.one;
            bannerObj.gameObject.SetActive (true);

            // テクスチャの差し替え
            UITexture texture = bannerObj.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
			// Texture loading is handed to a TextureAssetCallBack built from the clone's texture
			// and the entry's asset name; the object is not kept.
			new TextureAssetCallBack( ref texture, info.assetName );
            
            if ( info.scene_id == (int)PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST )
            {
                // リワードクエストバナーならバッジカウント表記を取得しておく
                m_badgeLabel = bannerObj.transform.SafeFind("Badge/Label").GetSafeComponent<UILabel>();
            }

            i++;
        }
        
        // バッジ表示の更新をしておく
        RenewRewardQuestBadge();

        // 展開最大位置調整
        float value2 = 0f;
        if ( m_infoList.Count > 1 )
        {
            // With more than one banner the closed and open positions shift 40 left.
            value2 = -40f;
        }
        // The closed x is 409 with one banner and 369 with several, and the current position is
        // set to match the tween's start.
        m_openTween.transform.localPosition = new Vector3( 409f + value2, 0f, 0f );
        m_openTween.from = new Vector3( 409f + value2, 0f, 0f );

        // The counter now equals the list count. Clip width is 320 per visible banner plus 8 (968,
        // 648, 328), capped at three banners. Above three it widens by 40 to 1008 and the clip
        // centre moves by 20 to match.
        if( 3 < i )
        {
            m_openTween.to = new Vector3( -231f + value2, m_posY, 0f);
            m_bannerBase.clipOffset = new Vector2( Mathf.Abs( value2 / 2f ), 0f );
            m_bannerBase.SetRect( 0f, 0f, ( 968f + Mathf.Abs( value2 ) ), 175f );
        }
        else if( 3 == i )
        {
            // The clip centre 0 sits on the middle of banners at -320, 0 and 320.
            m_openTween.to = new Vector3( -231f , m_posY , 0f );
            m_bannerBase.clipOffset = new Vector2( 0f, 0f );
            m_bannerBase.SetRect( 0f, 0f, 968f, 175f );
        }
        else if ( 2 == i )
        {
            m_openTween.to = new Vector3( 89f , m_posY , 0f );
            // A centre of -160 lies midway between the two banners at -320 and 0, and the open x
            // is 320 right of the three-banner case.
            m_bannerBase.clipOffset = new Vector2( -160f, 0f );
            m_bannerBase.SetRect( 0f, 0f, 648f, 175f );
        }
        else
        {
            // One banner: the clip centres on the banner at -320, and from and to share x = 409,
            // so opening only moves y from 0 to m_posY.
            m_openTween.to = new Vector3( 409f , m_posY , 0f );
            m_bannerBase.clipOffset = new Vector2( -320f, 0f );
            m_bannerBase.SetRect( 0f, 0f, 328f, 175f );
        }
        // Starts closed, matching the position set above.
        m_openFlag = false;
    }

    /// <summary>
    /// バッジカウント表記の更新
    /// </summary>
    public void RenewRewardQuestBadge()
    {
        if ( m_badgeLabel == null )
        {
            return;
        }

        // １つも受け取ってない目標数をカウント
        RewardQuestData data = Singleton<UserStatus>.GetInstance().rewardQuestData;
        int cnt = 0;
        for( int i = 0; i < data.status_list.Count; i++ )
        {
            RewardQuestData.RewardQuestStatus status = data.status_list[i];
            // Counts goals that are cleared but whose reward is not yet claimed.
            if ( status.is_clear == true && status.is_get == false )
            {
                cnt++;
            }
        }

        // 表記に反映
        m_badgeLabel.text = cnt.ToString();
        // The count is written even when it is zero, but then the label's parent badge is hidden.
        if ( cnt > 0 )
        {
            m_badgeLabel.transform.parent.gameObject.SetActive(true);
        }else{
            m_badgeLabel.transform.parent.gameObject.SetActive(false);
        }
    }
    

    /// <summary>
    /// 開閉タブ押下
    /// </summary>
    public void OnClickOpen()
    {
        // SE
        MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_BANNER_SLIDE , false , false );
        if ( m_openFlag == false )
        {
            m_openTween.PlayForward();
            // The flag flips at once, not when the tween finishes, so a second tap mid-slide plays
            // the tween back.
            m_openFlag = true;
        }else{
            m_openTween.PlayReverse();
            m_openFlag = false;
        }
    }
    
    /// <summary>
    /// バナー押下
    /// </summary>
    public void OnClickBanner()
    {
        // 次のシーンへ遷移できる状況で無ければリターン
        if ( Singleton<TheaterComponent>.GetInstance().theatreCtrl != null && Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode < TheatreController.THEATER_MODE.MAIN )
        {
            // Taps are ignored while the theater mode is earlier than MAIN; the check is skipped
            // when there is no theater controller.
            return;
        }

        // バナー展開中もしくは一本の時は処理せずに展開
        if ( m_openFlag == true || m_infoList.Count == 1 )
        {
            // UIButton.current is the banner being tapped. A single banner is handled here without
            // opening the strip first.
            int no = int.Parse( UIButton.current.transform.name.Split("_"[0])[1] );

            // SE
            Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03",AdxSoundManager.CueSheetType.COMMON_SE,false);

            // Scene ids not listed below fall to default and do nothing.
            switch ( (PlayerData.BannerInfo.SCENE_ID)m_infoList[ no ].scene_id )
            {
            case PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST:
                Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.REWARD_QUEST);
                break;

            case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:
                // Equivalent to enabled or in follow time. Config types other than the three
                // listed do nothing.
                if ( EventDataAccessor.Common.isEventEnable == true || ( EventDataAccessor.Common.isEventEnable == false && EventDataAccessor.Common.isFollowTime == true ) )
                {
                    switch ( EventDataAccessor.Common.configType )
                    {
                    case EventDataAccessor.ConfigType.SCORE:
                        Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE);
                        break;
                    case EventDataAccessor.ConfigType.DRAMA:
                        Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA);
                        break;
                    case EventDataAccessor.ConfigType.THEATER:
                        Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS);
                        break;
                    }
                }
                break;

            case PlayerData.BannerInfo.SCENE_ID.GACHA:
                Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
                break;
            case PlayerData.BannerInfo.SCENE_ID.NEWS:
                // News and event notification popups receive the entry's info_mst_id instead of
                // loading a scene.
                Singleton<TheaterComponent>.GetInstance().theatreCtrl.OpenNews( null , m_infoList[ no ].info_mst_id );
                break;
            case PlayerData.BannerInfo.SCENE_ID.EVENT_NOTIFICATION:
                Singleton<TheaterComponent>.GetInstance().theatreCtrl.OpenEventNotification( null , m_infoList[ no ].info_mst_id );
                break;
                
            default:
                break;
            }
        }else{
            // Closed with several banners: the tap slides the strip open.
            OnClickOpen();
        }
    }
}
