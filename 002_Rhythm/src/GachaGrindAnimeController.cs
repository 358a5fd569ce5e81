/*
 * Drives a page-turn reveal. Setting plays an intro clip and arms a two-step state machine in
 * Update; once the intro clip stops, Update freezes the turn clip at its start and enables touch.
 * OnPress and DragAction map the drag distance from the press point onto the clip's normalized
 * time. When the distance passes a threshold, the turn plays out, input is disabled and a fade
 * starts. SwichUnderPaper chooses between the slow clip mekuri01 (type 3) and mekuri02, so it must
 * run before the press; Update fires the finish callback once the clip has stopped and the fade
 * tween is idle.
 */
using UnityEngine;
using System.Collections;

public class GachaGrindAnimeController : MonoBehaviour {

	public delegate void CallbackFinish();

	public Animation m_playAnime;

	public BoxCollider m_colider;

	public GameObject m_infoAttention;

	public GameObject[] m_underPaper = new GameObject[4];
	public Transform m_underPaperBase;

	public SpriteRenderer m_boardSprite;

	public SpriteRenderer m_backGround;

	public SpriteRenderer m_topPaper;

	public GameObject m_gachaEffects;

	public GameObject m_binderEffects;

	public GameObject m_backGroundGray;

	public GameObject m_whiteOut;

	/// <summary>
	/// Set by SwichUnderPaper; selects mekuri01 and the slower distance curve in DragAction.
	/// </summary>
	private bool m_isSlowAnimation;

	/// <summary>
	/// Keeps the drag sound to one play per press; the release branch of OnPress clears it again.
	/// </summary>
	private bool m_isDecideSE;
	/// <summary>
	/// Set when the drag passes the finish threshold; from then on the hint stays hidden and Update
	/// watches for the clip to end.
	/// </summary>
	private bool m_isDecidePlay;
	/// <summary>
	/// Makes the finish callback fire only once per Setting.
	/// </summary>
	private bool m_isFinishPlay;

	private bool m_isDragging;

	private CallbackFinish m_callBackFinish;

	private TweenAlpha mFadeTweenAlpha;

	/// <summary>
	/// 0 leaves Update idle, 1 waits for the intro clip, and 2 handles dragging and completion.
	/// </summary>
	private int m_step;

	/// <summary>
	/// Base values added to the distance term in DragAction; half of each is the normalized time
	/// the clip jumps to on press (0.125 and 0.03125).
	/// </summary>
	private const float defaultPow = 0.25f;
	private const float defaultPow_slow = 0.0625f;
	private Vector3 startPos;

	// 初期設定
	public void Setting(CallbackFinish cb, TweenAlpha ta)
	{
		gameObject.SetActive(true);

		m_callBackFinish = cb;
		mFadeTweenAlpha = ta;

		// 変数のリセット
		m_isDecideSE = false;
		m_isDecidePlay = false;
		m_isFinishPlay = false;
		m_isDragging = false;

		//mekuri00アニメーションを再生までGO
		m_step = 1;
		m_playAnime.Play ("mekuri00");
		m_colider.enabled = false;
		m_gachaEffects.gameObject.SetActive (true);
	}

	// ------------------------------
	// mono function
	// ------------------------------
	void Awake () {
	}

	void Start () {
	}

	// 下敷き変更(0のときは下敷きなし)
	public void SwichUnderPaper( int type )
	{
		// youravazu変更のため種別検知
		m_isSlowAnimation = type == 3;

		// The children are looked up by the names paper0, paper1 and so on, once, while the first
		// slot is still empty.
		if(m_underPaper[0]==null)
		{
			for ( int i = 0; i < m_underPaper.Length; i++) {
				m_underPaper[i] = m_underPaperBase.FindChild("paper" + i.ToString()).gameObject;
			}
		}
		// Only the entry whose index equals type is shown; a type outside the array range hides
		// all of them.
		for ( int i = 0; i < m_underPaper.Length; i++) {
			m_underPaper[i].SetActive(type == i);
		}
	}

	// ガチャボード色
	public void SetBoardColor( Color32 col )
	{
		m_boardSprite.color = col;
	}
    
	// グレード別の演出
	public void SetGachaGrade( GachaEffectData.GachaGrade _grade )
	{
		string effectPath = "DORVELIO/GachaMain/GachaEffect/";

		// Everything is reset first so repeated calls don't stack effects; the gray background is
		// shown by default and only the blue grade hides it again.
		foreach(Transform trs in m_gachaEffects.transform) {
			trs.gameObject.SetActive(false);
		}
		m_binderEffects.gameObject.SetActive(false);
		m_whiteOut.gameObject.SetActive(false);
        
		Sprite graySprite = m_backGround.GetComponent<SpriteRenderer>().sprite;
		new SpriteAssetCallBack(ref graySprite, "gacha_bg_gray", OnLoadBackGroundGrayAssetBundleComplete);
		m_backGroundGray.gameObject.SetActive(true);

		// Red adds the white-out, and yellow adds both the binder effect and the white-out; a
		// grade not listed keeps only the gray background.
		switch( _grade )
		{
		case GachaEffectData.GachaGrade.GG_BLUE:
			Sprite blueSprite = m_backGround.GetComponent<SpriteRenderer>().sprite;
			new SpriteAssetCallBack(ref blueSprite, "gacha_bg_blue", OnLoadBackGroundAssetBundleComplete);
			m_topPaper.sprite = Resources.Load<Sprite>(effectPath + "mekuri_mekuri");
			m_gachaEffects.transform.FindChild("eff_gacha_board1").gameObject.SetActive(true);
			m_backGroundGray.gameObject.SetActive(false);
			break;
		case GachaEffectData.GachaGrade.GG_RED:
			Sprite redSprite = m_backGround.GetComponent<SpriteRenderer>().sprite;
			new SpriteAssetCallBack(ref redSprite, "gacha_bg_red", OnLoadBackGroundAssetBundleComplete);
			m_topPaper.sprite = Resources.Load<Sprite>(effectPath + "mekuri_mekuri2");
			m_gachaEffects.transform.FindChild("eff_gacha_board2").gameObject.SetActive(true);
			m_whiteOut.gameObject.SetActive(true);
			break;
        case GachaEffectData.GachaGrade.GG_YELLOW:
			Sprite yellowSprite = m_backGround.GetComponent<SpriteRenderer>().sprite;
			new SpriteAssetCallBack(ref yellowSprite, "gacha_bg_yellow", OnLoadBackGroundAssetBundleComplete);
			m_topPaper.sprite = Resources.Load<Sprite>(effectPath + "mekuri_mekuri3");
			m_gachaEffects.transform.FindChild("eff_gacha_board3").gameObject.SetActive(true);
			m_binderEffects.gameObject.SetActive(true);
			m_whiteOut.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// ガチャ背景Grayアセットバンドル読み込み完了時
	/// </summary>
	/// <param name="_sprite">_sprite.</param>
	public void OnLoadBackGroundGrayAssetBundleComplete( Sprite _sprite )
	{
		this.m_backGroundGray.GetComponent<SpriteRenderer>().sprite = _sprite;
	}

	/// <summary>
	/// ガチャ背景アセットバンドル読み込み完了時
	/// </summary>
	/// <param name="_sprite">_sprite.</param>
	public void OnLoadBackGroundAssetBundleComplete( Sprite _sprite )
	{
		m_backGround.GetComponent<SpriteRenderer>().sprite = _sprite;
	}

	void Update ()
	{
		switch(m_step)
		{
		case 1://初期待機
			if(m_playAnime.isPlaying == false)
			{
				//mekuriアニメーションの再生
				m_step = 2;
				// The turn clip is started but frozen at time 0 with speed 0, so only DragAction
				// moves it.
				string pathAnime = GetAnimationPath(m_isSlowAnimation);
				m_playAnime.Play (pathAnime);
				m_playAnime[pathAnime].time = 0;
				m_playAnime[pathAnime].speed = 0;
				m_colider.enabled = true;
				m_infoAttention.SetActive (true);
				m_infoAttention.transform.FindChild ("SpriteFinger").GetComponent<TweenPosition>().ResetToBeginning();
			}
			break;
		case 2:
			if(m_isDragging == true)
			{
				DragAction();
			}
			
			string path = GetAnimationPath(m_isSlowAnimation);
			// The hint shows only while the turn is undecided and the clip sits at its very start,
			// for example after a released drag has rewound fully.
			bool isInit = m_isDecidePlay == false && m_playAnime [path].time == 0.0f;
			if(isInit)
			{
				if (m_infoAttention.activeSelf == false) {
					//開始時は表示しない
					m_infoAttention.SetActive (true);
					m_infoAttention.transform.FindChild ("SpriteFinger").GetComponent<TweenPosition>().ResetToBeginning();
				}
			}
			else
			{
				m_infoAttention.SetActive (false);
			}
			
			// めくり演出が終了しているかチェック
			if (m_isDecidePlay && !m_isFinishPlay && !m_playAnime.isPlaying)
			{
				// When a fade tween was passed in, completion also waits until that tween has
				// disabled itself.
				if (mFadeTweenAlpha == null || !mFadeTweenAlpha.enabled) {
					m_isFinishPlay = true;
					if (m_callBackFinish != null) {
						m_callBackFinish ();
					}
				}
			}
			break;
		}
	}

	// タッチイベント
	public void OnPress( bool isDown )
	{
		// This also blocks the release branch after a finished turn, so the finished clip is not
		// rewound.
		if(m_colider.enabled == false)
		{
			return;
		}
		
		if ( isDown == true )
		{
			//めくりアニメーションを開始
			string path = GetAnimationPath(m_isSlowAnimation);
			m_playAnime.Play (path);
			m_playAnime[path].speed = 0;

			//スタート位置をセット
			startPos = GetMousePosition();

			m_isDragging = true;

			// These are half the base values in DragAction, so the first drag frame at zero
			// distance stays on the same frame.
			if ( m_isSlowAnimation == true )
			{
				m_playAnime[path].normalizedTime = 0.03125f;
			}
			else
			{
				m_playAnime[path].normalizedTime = 0.125f;
			}

			// SEを再生する
			if( m_isDecideSE == false )
			{
				m_isDecideSE = true;
				AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_52" );
			}
		}
		else
		{
			//ドラッグ無効
			m_isDragging = false;

			// アニメを開始しない方向に戻す
			m_isDecideSE = false;

			// アニメを巻き戻しする
			m_playAnime["mekuri01"].speed = -1.0f;
			m_playAnime["mekuri02"].speed = -1.0f;
		}
	}

	/// <summary>
	/// めくったときの動き
	/// </summary>
	private void DragAction()
	{
		if(m_colider.enabled == false)
		{
			return;
		}

		//現在の座標を取得
		Vector3 nowPos = GetMousePosition();

		//最低右を見てなければ動かない
		if ( (nowPos.x - startPos.x) < -10 )
		{
			return;
		}

		if (  (nowPos.y - startPos.y) < -10 )
		{
			return;
		}

		//めくり演出
		float resutlPow = ((nowPos - startPos).magnitude)/200 + defaultPow;

		//youravazu演出
		float resutlPow_slow = ((nowPos - startPos).magnitude)/300 + defaultPow_slow;

		//めくり終了(youravazu演出)
		if(resutlPow_slow > 0.2f && m_isSlowAnimation == true)
		{
			m_binderEffects.gameObject.SetActive (false);
			m_gachaEffects.gameObject.SetActive (false);
			m_colider.enabled = false;
			m_isDecidePlay = true;
			m_playAnime["mekuri01"].speed = 1.0f;
			StartCoroutine("DelayWhiteOut");
		}
		//めくり終了(通常演出)
		else if( resutlPow > 1)
		{
			m_binderEffects.gameObject.SetActive (false);
			m_gachaEffects.gameObject.SetActive (false);
			m_colider.enabled = false;
			m_isDecidePlay = true;
			m_playAnime["mekuri02"].speed = 1.0f;
			
			// SEを再生する
			AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_48" );

			// フェードイン開始
			GachaAnimeBase.SetTweenAlphaFadeStart(mFadeTweenAlpha, 0.4f);
		}
		else
		{
			//アニメーションの制御
			string path = GetAnimationPath(m_isSlowAnimation);
			// Halving makes the scrubbed range run from 0.125 to 0.5 normalized time for the
			// normal clip and from 0.03125 to 0.1 for the slow one; a 100-unit normal drag sits at
			// 0.375.
			m_playAnime[path].normalizedTime = (m_isSlowAnimation ? resutlPow_slow : resutlPow)*0.5f;
			m_playAnime[path].speed = 0;

			// SEを再生する
			if( m_isDecideSE == false )
			{
				m_isDecideSE = true;
				AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_52" );
			}
		}
	}

	// めくり終了演出時にEFを再生する
	private IEnumerator DelayWhiteOut()
	{
		// youravazuが収束するまで待った後に再生
		yield return new WaitForSeconds (0.6f);
		// Counted from the finishing drag frame, the sound plays at 0.6 s, the fade starts at 2.29
		// s and the second sound plays at 2.49 s.
		AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_48" );

		yield return new WaitForSeconds (1.69f);
		GachaAnimeBase.SetTweenAlphaFadeStart(mFadeTweenAlpha, 0.5f);

		yield return new WaitForSeconds (0.2f);
		AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_48" );

		yield break;
	}

	// マウス位置を取得
	private Vector3 GetMousePosition()
	{
		// Maps pixels of the first camera into a 1136×640 logical space centred on the screen; on
		// a 2272×1280 view, pixel (2272, 640) becomes (568, 0).
		float dLogicalWidth = 1136.0f;//論理スクリーンサイズ
		float dLogicalHeight = 640.0f;
		//現在のスクリーン解像度取得
		float dRealWindowWidth = Camera.allCameras == null ? dLogicalWidth : Camera.allCameras[0].pixelWidth;
		float dRealWindowHeight = Camera.allCameras == null ? dLogicalHeight : Camera.allCameras[0].pixelHeight;
		//論理スクリーンサイズと現在の解像度との比率
		float dRatioWidth = dLogicalWidth / dRealWindowWidth;
		float dRatioHeight = dLogicalHeight / dRealWindowHeight;
		//マウスポジション　中心（0,0)
		return new Vector3 ( (Input.mousePosition.x - dRealWindowWidth / 2.0f) * dRatioWidth ,
		                    (Input.mousePosition.y - dRealWindowHeight / 2.0f) * dRatioHeight , 
		                    0.0f);
	}

	private string GetAnimationPath( bool _isSlow = false ) 
	{
		return _isSlow ? "mekuri01" : "mekuri02";
	}
}
