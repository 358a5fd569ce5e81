/// <summary>
/// Loads the leader card's art into "CharaStandTex" for N and R rarity or into "CharaBgTex" for SR
/// and UR, using fileCutin and fileIconBG rather than the show-type variants. Once the load
/// finishes, the callback activates that child's GameObject. Other rarities load nothing.
/// </summary>
public class HomeCharaTexMngr : SystemCtrlBase
{
	CardData			m_leaderCardData		= null;

	/// <summary>
	/// 初期化します。
	/// </summary>
	public void Setting()
	{
		m_leaderCardData = Singleton< DORVELIOCmnLib >.GetInstance().GetLeaderCardData();

		switch( m_leaderCardData.rarity )
		{
		case CardData.RARITY.N:
		case CardData.RARITY.R:
			UITexture standTex = this.transform.SafeFind("CharaStandTex").GetSafeComponent<UITexture>();
			TextureAssetCallBack textureBG = new TextureAssetCallBack( ref standTex, m_leaderCardData.fileCutin, OnFinishedLoadStand ); 
			break;
		case CardData.RARITY.SR:
		case CardData.RARITY.UR:
			UITexture bgTex = this.transform.SafeFind("CharaBgTex").GetSafeComponent<UITexture>();
			TextureAssetCallBack textureStand = new TextureAssetCallBack( ref bgTex, m_leaderCardData.fileIconBG, OnFinishedLoadBg );
			break;
		}
	}

	void OnFinishedLoadStand( UITexture tex_ )
	{
		// Only the GameObject is activated here, and the UITexture's enabled flag is left
		// unchanged.
		tex_.gameObject.SetActive( true );
	}
	
	void OnFinishedLoadBg( UITexture tex_ )
	{
		tex_.gameObject.SetActive( true );
	}
}
