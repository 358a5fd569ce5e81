/*
 * Shows one character, picture or background on a UI slot with slide-and-fade transitions, using
 * two textures. The show texture holds the current image. The hide texture gets a copy of it and
 * plays the exit while a new image loads and enters. SetShow starts an asynchronous load whose
 * callback starts the entrance tweens, and SetHide copies the image across and starts the exit
 * tweens. m_isAct stays true from either call until the position tween's finish callback clears
 * it, so callers can poll it to wait for a transition.
 */
using UnityEngine;
using Dorbetor;

public class AdvChara : MenuBase {
	private Vector3			m_showPos;		// 表示位置
	private Vector3			m_hidePos;		// 退場位置
	private int				m_showDepth;	// 表示させるためのデプス値
	private int				m_hideDepth;	// 消える最中のデプス値
	private UITexture		m_showTex;
	private UITexture		m_hideTex;
	private AssetCallBackBase m_cb = null;	// アセットコールバック
	private float			m_animTime = 0.5f;
	private bool			m_isShow;		// 表示中
	private bool			m_isAct;		// アクション中
	private TweenPosition	m_showPosAnim;		// 登場アニメ
	private TweenAlpha		m_showAlphaAnim;	// 表示アルファアニメ
	private TweenPosition	m_hidePosAnim;		// 退場アニメ
	private TweenAlpha		m_hideAlphaAnim;	// 退場アルファアニメ
	/// <summary>
	/// Grey tint for a shown character that is not the current speaker; SetEnable(false) applies
	/// it.
	/// </summary>
	private readonly Color DISABLE_COLOR = new Color(0.49f, 0.49f, 0.49f, 1.0f);
	/// <summary>
	/// While a character is in front, the show texture gets depth 51 and the hide texture 50, so an
	/// incoming image draws over the outgoing copy.
	/// </summary>
	private readonly int ENABLE_DEPTH = 50;

	// プロパティ
	public bool isAct{
		get { return m_isAct; }
	}
//---------------------------
// ステート
//---------------------------
	// 初期化。MenuBase初期化前に一度だけコール
	void		Awake()
	{
		m_showTex = m_showTex = transform.SafeFind("ShowTex").GetSafeComponent<UITexture>();
		m_hideTex = m_hideTex = transform.SafeFind("HideTex").GetSafeComponent<UITexture>();
		m_showPos = m_showTex.transform.localPosition;
		m_hidePos = m_showPos;
		// The off-screen point is the shown point with x doubled, e.g. x 200 gives 400; a texture
		// placed at x 0 would enter and exit without moving sideways.
		m_hidePos.x *= 2.0f; 
		// The scene's own depths are kept so that SetEnable(false) can restore them.
		m_showDepth = m_showTex.depth;
		m_hideDepth = m_hideTex.depth;
	}

	// 初期化
	void		OnEnable()
	{
		m_showTex.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		m_hideTex.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}

	// Use this for initialization
	void		Start()
	{
		OnEnable();
	}

	// 更新
	void		Update()
	{
	}

//---------------------------
// public
//---------------------------
	// キャラの表示処理
	public void SetShow(string _asset, bool _isRev, bool _isEnable = true, float _time = 0.5f)
	{
		Log.i("Adv: Show " + this.gameObject.name);

		// 読み込み中にshowが呼ばれたら現在のものを隠して新しく呼びなおし
		if(m_isShow) {
			// Asking again for the texture already shown only brings it to the front, without
			// replaying the transition.
			if(m_showTex.mainTexture && m_showTex.mainTexture.name.CompareTo(_asset) == 0) {
				SetEnable(true);
				return;
			}
			// With _isShow true the old image animates out on the hide texture while m_isShow
			// stays set.
			SetHide(_time, true);
		}

		// テクスチャ生成
		m_cb = new TextureAssetCallBack(ref m_showTex, _asset, SetShowCb);
		m_showTex.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

		// テクスチャひっくり返し
		if(_isRev) {
			m_showTex.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
		}else{
			m_showTex.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}

		// 手前表示フラグ
		if(_isEnable) {
			m_showTex.depth = ENABLE_DEPTH + 1;
			m_hideTex.depth = ENABLE_DEPTH;
		}

		m_animTime = _time;
		m_isAct = true;
		m_isShow = true;
	}
	// 表示用テクスチャ読み込み完了
	public void SetShowCb(UITexture _tex)
	{
		Log.i("Adv: ShowCb " + this.gameObject.name);
		// アニメ生成
		SetBeginAnim();
		// アニメ終了コールバック
		EventDelegate.Set(m_showPosAnim.onFinished, OnFinishTween);
	}

	// 指定キャラの登場アニメ
	private void SetBeginAnim()
	{
		SetTweenPosition(
			m_showTex.gameObject, ref m_showPosAnim, m_hidePos, m_showPos,
			m_animTime, UITweener.Method.EaseIn);
		// The fade runs 0.05 s shorter than the slide, e.g. 0.45 s for 0.5 s, so it is fully
		// opaque before the slide ends.
		SetTweenAlpha(
			m_showTex.gameObject, ref m_showAlphaAnim, 0.0f, 1.0f,
			m_animTime - 0.05f, UITweener.Method.EaseIn);
	}
	// 指定キャラの退場アニメ
	private void SetEndAnim()
	{
		SetTweenPosition(
			m_hideTex.gameObject, ref m_hidePosAnim, m_showPos, m_hidePos,
			m_animTime, UITweener.Method.EaseIn);
		SetTweenAlpha(
			m_hideTex.gameObject, ref m_hideAlphaAnim, 1.0f, 0.0f,
			m_animTime - 0.05f, UITweener.Method.EaseIn);
	}

	// キャラが表示していれば隠す
	// _isShow: trueならcurのアニメを停止しない、falseなら退場アニメをする
	public void SetHide(float _time = 0.5f, bool _isShow = false)
	{
		// Does nothing on a slot that is not showing, so hiding twice has no further effect.
		if(!m_isShow) { return; }
		m_animTime = _time;

		// アセット
		m_isShow = _isShow;
		// The hide texture takes over the texture, flip and colour, so the exit animates exactly
		// what was on screen.
		m_hideTex.mainTexture	= m_showTex.mainTexture;
		m_hideTex.transform.localScale = m_showTex.transform.localScale;
		m_hideTex.color			= m_showTex.color;
		if(!_isShow) {
			m_showTex.color	= new Color(1.0f, 1.0f, 1.0f, 0.0f);
		}

		// アニメ
		SetEndAnim();
		m_isAct = true;
		EventDelegate.Set(m_hidePosAnim.onFinished, OnFinishTween);
	}

	// 有効/無効
	public void SetEnable(bool _isEnable)
	{
		if(!m_isShow) { return; }

		if(_isEnable) {
 			m_showTex.color		= new Color(1.0f, 1.0f, 1.0f, 1.0f);
			m_showTex.depth		= ENABLE_DEPTH + 1;
			m_hideTex.depth		= ENABLE_DEPTH;
		}else{
			m_showTex.color		= DISABLE_COLOR;
			m_showTex.depth		= m_showDepth;
			m_hideTex.depth		= m_hideDepth;
		}
	}

	// キャラを震わせる
	public void SetShake()
	{
		if(!m_isShow) { return; }
		// Plays a named clip on this object's legacy Animation component.
		this.animation.Play("AdvCharaShake");
	}
	public void SetShakeV()
	{
		if(!m_isShow) { return; }
		this.animation.Play("AdvCharaShakeV");
	}
	public void SetShakeH()
	{
		if(!m_isShow) { return; }
		this.animation.Play("AdvCharaShakeH");
	}

//---------------------------
// コールバック
//---------------------------
	// アニメ終了
	public void OnFinishTween()
	{
		m_isAct = false;
	}
}
