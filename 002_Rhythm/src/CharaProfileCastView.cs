/*
 * Shows one cast member's Live2D profile panel on top of the cast list. OnEnable takes the cast's
 * ID and uses it to pick the name-plate colour and the name sprite. It then loads the model and
 * starts two coroutines: one fades the screen in once both the model and the background are ready,
 * and the other reveals the play button once animation can play. Pressing play lowers the BGM,
 * plays the profile animation and hides the button until animation is playable again. Closing
 * fades out, disposes the model, restores the volume and hands control back to the main list
 * panel.
 */
using UnityEngine;
using System.Collections;

public class CharaProfileCastView : MonoBehaviour {

	public CharaProfileController controller;
	public GameObject CharaProfileMain;	// キャストリスト画面のメインプレハブ

	public string ViewCast;	// Live2Dに見せたいキャストの名前（英語）

	public LAppModelTheatreBase l2dBase;	// Live2D再生するオブジェクト
	public GameObject CharaPlayBtn;			// ボイス再生前のタップ用ボタン
	public UITexture CharaBg;				// 背景
	public UISprite NamePlate;				// キャラ名の板
	public UISprite NameSprite;				// キャラ名
	public UISprite BtnPlate;				// ボタンに表示させる　プレイボタンの色付き板の画像

	//背景読み込みのコールバック
	TextureAdxCallBack m_bgTexAdxCb = null;

	//キャラ名の板の色リスト（キャラの順番に沿っていること）
	private Color32[] namePlateColorList = new Color32[]{
		new Color32(0xe5, 0x28, 0x4b, 0xff),//キャラ１色
		new Color32(0x32, 0x7f, 0xe8, 0xff),//キャラ２色
		new Color32(0x3f, 0xdb, 0xe1, 0xff),//キャラ３色
		new Color32(0xeb, 0xe0, 0x30, 0xff),//キャラ４色
		new Color32(0xfa, 0xaa, 0x1e, 0xff),//キャラ５色
		new Color32(0xc6, 0x50, 0xe3, 0xff),//キャラ６色
		new Color32(0x4f, 0xc5, 0x2a, 0xff),//キャラ７色
	};

	private string[] nameSpriteNameList = new string[]{
		"charaprof_name_kyo",
		"charaprof_name_iori",
		"charaprof_name_sousei",
		"charaprof_name_hinata",
		"charaprof_name_takuto",
		"charaprof_name_amane",
		"charaprof_name_subaru",
	};

	/// <summary>
	/// 戻る系ボタン
	/// </summary>
	public void OnClickCastViewOff(){
		// Teardown is deferred to OnFinishedFadeOutCastViewOff so nothing is switched off while
		// the screen is still visible.
		controller.GetFadeCtrl().Out( new EventDelegate.Callback(OnFinishedFadeOutCastViewOff), 0.0f );
	}
	
	private void OnFinishedFadeOutCastViewOff(){

		// Model cleanup and volume reset happen only when a model is loaded; the panel switching
		// below runs either way.
		if(l2dBase.GetModel() != null){
			// L2Dモデルの破棄
			l2dBase.ModelDispose();
			AssetbundleLoader.UnloadUnusedAssets();

			//BGM再生中でボリューム下げてたら戻す
			if( AdxSoundManager.GetInstance().CriAtomSourceBGM != null){
				AdxSoundManager.GetInstance().CriAtomSourceBGM.volume = 1.0f;
			}
			// Stopping by string name works only because both coroutines were started with
			// StartCoroutine(string) in OnEnable and OnClickPlayBtn.
			StopCoroutine ("WaitCanPlayProfAnimation");
			StopCoroutine( "StartWaitCanPlayProfAnimation" );
			CharaPlayBtn.SetActive(false);
			// This leaves the button inactive and untappable, the same end state that
			// ProfAnimPlayBtnOff reaches after its tween.
			CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = false;
		}

		// パネルの表示制御
		this.gameObject.SetActive(false);
		CharaProfileMain.SetActive(true);

		// コールバックでkeyboardBlock解除
		CharaProfileMain.GetSafeComponent<CharaProfileMainBaseMain>().OnFinishedFadeInCastView();

		// フェードイン　※投げっぱなし
		controller.GetFadeCtrl().In( null, 0.0f );
	}

	/// <summary>
	/// パネルを表示
	/// </summary>
	void OnEnable () {

		// コールバック作る
		if(m_bgTexAdxCb == null){
			// The background callback is created on the first enable only and kept afterwards;
			// StartWaitCanPlayProfAnimation polls its IsReady, so it must exist before that
			// coroutine starts.
			m_bgTexAdxCb = new TextureAdxCallBack( ref CharaBg, "drama_bg_butai1", "drama/BG/drama_bg_butai1.jpg" );
		}
		
		//※指定キャラによってキャラ名の板画像と色を変える
		int playCharaID = StorySceneView.GetCharaID (ViewCast);
		// Cast IDs start at 1 and index both seven-entry lists as ID − 1, so ID 3 takes the third
		// colour and the third sprite name; the ID must be between 1 and 7.
		NamePlate.color = namePlateColorList [playCharaID-1];
		NameSprite.spriteName = nameSpriteNameList [playCharaID-1];
		UISpriteData namespritedata = NameSprite.GetAtlasSprite ();
		// The sprite is sized to its atlas entry's native width and height, so names of different
		// lengths are not stretched to one box.
		NameSprite.width = namespritedata.width;
		NameSprite.height = namespritedata.height;
		BtnPlate.color = namePlateColorList [playCharaID - 1];

		l2dBase.SetModel( ViewCast );
		// Waiters left from a previous open are stopped before restarting, so only one of each
		// polls the new model. The button is hidden first so that it reappears only when
		// WaitCanPlayProfAnimation completes.
		StopCoroutine( "StartWaitCanPlayProfAnimation" );
		StopCoroutine ("WaitCanPlayProfAnimation");
		ProfAnimPlayBtnOff();
		StartCoroutine( "StartWaitCanPlayProfAnimation" );
		StartCoroutine ("WaitCanPlayProfAnimation");
	}

	/// <summary>
	/// プレイボタンを押したときのイベント
	/// </summary>
	public void OnClickPlayBtn(){

		// Taps while the animation is not yet playable do nothing.
		if(l2dBase.CanPlayProfAnimation()){

			//BGM再生中だったら 音量落とす
			if( AdxSoundManager.GetInstance().CriAtomSourceBGM != null){
				// The BGM is lowered to 0.6 during playback; WaitCanPlayProfAnimation sets it back
				// to 1.0 once animation is playable again.
				AdxSoundManager.GetInstance().CriAtomSourceBGM.volume = 0.6f;
			}
			l2dBase.PlayProfAnimation();
			// The waiter is restarted so the button hiding and the later volume restore count from
			// this playback.
			StopCoroutine ("WaitCanPlayProfAnimation");
			ProfAnimPlayBtnOff();
			StartCoroutine( "WaitCanPlayProfAnimation" );

		}

	}

	/// <summary>
	/// モデルとテクスチャが読み込めたら描画開始
	/// </summary>
	/// <returns>The can play prof animation.</returns>
	public IEnumerator StartWaitCanPlayProfAnimation()
	{
		// Polls once per frame until the model can animate and the background texture is ready;
		// only then is the screen faded in.
		while (l2dBase.CanPlayProfAnimation() == false || m_bgTexAdxCb.IsReady == false )
		{
			yield return null;
		}

		controller.GetFadeCtrl().In( null, 0.0f );
	}

	/// <summary>
	/// アニメーション再生可能になるのを待って、「音量戻す」と「playボタン表示」
	/// </summary>
	/// <returns>The can play prof animation.</returns>
	public IEnumerator WaitCanPlayProfAnimation()
	{
		// Same polling as above, but it waits on the model alone, because this also runs after
		// each playback when the background is already loaded.
		while (l2dBase.CanPlayProfAnimation() == false)
		{
			yield return null;
		}

		//BGM再生中でボリューム下げてたら戻す
		if( AdxSoundManager.GetInstance().CriAtomSourceBGM != null){
			AdxSoundManager.GetInstance().CriAtomSourceBGM.volume = 1.0f;
		}
		ProfAnimPlayBtnOn();
	}

	/// <summary>
	/// 再生ボタン表示
	/// </summary>
	private void ProfAnimPlayBtnOn()
	{
		CharaPlayBtn.SetActive(true);
		TweenAlpha tweenAlpha = CharaPlayBtn.GetComponent<TweenAlpha>();
		tweenAlpha.onFinished.Clear();
		// Playing forward, resetting and playing forward again makes the fade always restart from
		// the tween's start alpha, even if a reverse tween was still running.
		tweenAlpha.PlayForward();
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		EventDelegate evd = new EventDelegate();
		evd.Set( this, "ProfAnimPlayBtnOnFinish" );
		// onFinished was cleared above and this delegate is added as one-shot, so the collider is
		// enabled once, only after the fade-in completes.
		EventDelegate.Add( tweenAlpha.onFinished, evd, true );
	}
	
	public void ProfAnimPlayBtnOnFinish()
	{
		// NGUI用当たり判定をONに
		CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = true;
	}
	
	/// <summary>
	/// 再生ボタン非表示
	/// </summary>
	private void ProfAnimPlayBtnOff()
	{
		// NGUI用当たり判定をOFFに
		CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = false;
		// The collider goes off at once so the button cannot be tapped while fading; the object
		// itself is deactivated only when the reverse tween finishes.
		TweenAlpha tweenAlpha = CharaPlayBtn.GetSafeComponent<TweenAlpha>();
		tweenAlpha.onFinished.Clear();
		tweenAlpha.PlayReverse();
		EventDelegate evd = new EventDelegate();
		evd.Set( this, "ProfAnimPlayBtnOffFinish" );
		EventDelegate.Add( tweenAlpha.onFinished, evd, true );
	}
	
	public void ProfAnimPlayBtnOffFinish()
	{
		// パネル非表示
		CharaPlayBtn.SetActive(false);
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
