/// <summary>
/// Shows a card's character art in one of two child UITextures chosen by rarity, and slides this
/// object horizontally. Setting must run before the other members: it caches the TweenPosition that
/// TweenMoveLR drives and stores the card that GetTex switches on. N and R cards load the stand
/// picture into "CharaStandTex", and SR and UR cards load the background picture into "CharaBgTex".
/// Both children start hidden, and only the one that was requested is shown again by its load
/// callback.
/// </summary>
public class HomeCharaTexBaseMain : SystemCtrlBase
{
	CardData			m_dispCardData			= null;

	TweenPosition		m_tweenPos				= null;


	/// <summary>
	/// 初期化します。
	/// </summary>
	public void Setting( CardData target_ )
	{
		m_tweenPos = this.transform.GetSafeComponent<TweenPosition>();
		
		// ここで読み込む
		UITexture standTex	= this.transform.SafeFind( "CharaStandTex" ).GetSafeComponent<UITexture>();
		UITexture bgTex 	= this.transform.SafeFind( "CharaBgTex" ).GetSafeComponent<UITexture>();

		// Both children are hidden here so that the one the switch does not pick stays hidden, and
		// the picked one appears only when its load finishes.
		standTex.gameObject.SetActive( false );
		bgTex.gameObject.SetActive( false );

		m_dispCardData = target_;

		switch( m_dispCardData.rarity )
		{
		case CardData.RARITY.N:
		case CardData.RARITY.R:
			// The texture stays disabled while loading, and OnFinishedLoadStand turns it back on
			// together with its GameObject.
			standTex.enabled = false;
			TextureAssetCallBack textureBG = new TextureAssetCallBack( ref standTex, m_dispCardData.fileCutinByShowType, OnFinishedLoadStand );
			break;
		case CardData.RARITY.SR:
		case CardData.RARITY.UR:
			bgTex.enabled = false;
			TextureAssetCallBack textureStand = new TextureAssetCallBack( ref bgTex, m_dispCardData.fileIconBGByShowType, OnFinishedLoadBg );
			break;
		}
	}

	/// <summary>
	/// 画像を返却
	/// </summary>
	/// <returns>The tex.</returns>
	public UITexture GetTex()
	{
		switch( m_dispCardData.rarity )
		{
		case CardData.RARITY.N:
		case CardData.RARITY.R:
			return this.transform.SafeFind( "CharaStandTex" ).GetSafeComponent<UITexture>();
		case CardData.RARITY.SR:
		case CardData.RARITY.UR:
			return this.transform.SafeFind( "CharaBgTex" ).GetSafeComponent<UITexture>();
		}

		// Reached for any rarity other than N, R, SR or UR, and then a new UITexture is returned
		// instead of either child.
		UnityEngine.Debug.LogError( "unknown Rarity." );
		return new UITexture();
	}
	
	void OnFinishedLoadStand( UITexture tex_ )
	{
		tex_.gameObject.SetActive( true );
		tex_.enabled = true;
	}
	
	void OnFinishedLoadBg( UITexture tex_ )
	{
		tex_.gameObject.SetActive( true );
		tex_.enabled = true;
	}
	
	public void TweenMoveLR( float from_, float to_, EventDelegate.Callback cb_ = null )
	{
		m_tweenPos.ResetToBeginning();
		// Only X is tweened, while Y keeps the current local height and Z is set to 0, so
		// TweenMoveLR(0, 200) moves from (0, y, 0) to (200, y, 0).
		m_tweenPos.from = new UnityEngine.Vector3( from_, this.transform.localPosition.y, 0 );
		m_tweenPos.to = new UnityEngine.Vector3( to_, this.transform.localPosition.y , 0 );
	
		// Clearing first drops a callback left by an earlier call, so when cb_ is null nothing
		// runs when the tween finishes.
		m_tweenPos.onFinished.Clear();
		
		if( cb_ != null ) 
		{
			EventDelegate.Set( m_tweenPos.onFinished, cb_ );
		}
		
		m_tweenPos.PlayForward();
	}

}
