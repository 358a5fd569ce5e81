/*
 * Controls one tappable star item. Setting picks a texture name by FRUIT_TYPE, shows a placeholder
 * texture, turns the collider off and starts an asset load. The load callback finds the item's
 * tweeners, starts its pop animation and enables tapping. DispSprite shows or hides the item
 * through a group-3 alpha tween and toggles the collider with it. CallHit disables tapping, starts
 * the FruitGetAction from the tap point and creates an effect at the item's position.
 * IsExecGetAction reports whether that action is still working.
 */
using UnityEngine;

public class FruitMain : MonoBehaviour
{
	public enum FRUIT_TYPE
	{
		TYPE_CMN,
		TYPE_RARE,
		TYPE_HIGH_RARE,
		TYPE_AP,
		TYPE_EVENT,
	}
	public const int BEAR_FRUIT_TIME_CMN = 3;

	private UITexture m_tex	= null;
	private FruitGetAction m_fruitGetAction = null;
	private TweenAlpha m_dispTa = null;
	private BoxCollider2D m_collider;
	private FRUIT_TYPE m_fruitType = FRUIT_TYPE.TYPE_CMN;

	public FRUIT_TYPE FruitType {
		get {
			return m_fruitType;
		}
	}

	public void Setting( FRUIT_TYPE type_ )
	{
		// The texture component is fetched once and reused on later Setting calls.
		if ( m_tex == null ) {
			m_tex = this.transform.GetSafeComponent< UITexture >();
		}
		m_fruitType = type_;
		string resourceName = string.Empty;
		switch( m_fruitType ) {
			case FRUIT_TYPE.TYPE_CMN:
				resourceName = "theatre_star_common";
				break;
			case FRUIT_TYPE.TYPE_RARE:
				resourceName = "theatre_star_rare";
				break;
			case FRUIT_TYPE.TYPE_HIGH_RARE:
				resourceName = "theatre_star_event";
				break;
			case FRUIT_TYPE.TYPE_AP:
				resourceName = "theatre_star_ap";
				break;
			case FRUIT_TYPE.TYPE_EVENT:
				resourceName = "theatre_star_eitem";
				break;
		}
		m_collider = this.GetComponent<BoxCollider2D>();
		// The collider stays off until the asset load callback, so the placeholder cannot be
		// tapped.
		m_collider.enabled = false;
		// When the grandparent is mirrored on x, the texture is flipped horizontally, but only if
		// no flip is set yet.
		if( this.transform.parent.parent.localScale.x < 0 && m_tex.flip == UIBasicSprite.Flip.Nothing ){
			m_tex.flip = UIBasicSprite.Flip.Horizontally;
		}
		m_tex.mainTexture = (Texture)Resources.Load("DORVELIO/Common/Effect/dot_clear");
		// Created only to start the load; OnFinishedLoadStarAsset is passed as its callback.
		new TextureAssetCallBack(	ref m_tex,
									resourceName,
									new TextureAssetCallBack.CallBack( OnFinishedLoadStarAsset ) );
	}

	private void OnFinishedLoadStarAsset( UITexture tex_ )
	{
		UITweener[] uiTws = this.GetComponents<UITweener>();
		for ( int i = 0; i < uiTws.Length; ++i ) {
			// The first group-3 tween is kept as the alpha used by DispSprite, so DispSprite
			// should not be called before this callback has run.
			if ( uiTws[i].tweenGroup == 3 ) {		//表示制御用
				if ( m_dispTa == null ) {
					m_dispTa = (TweenAlpha)uiTws[i];
				}
			}
			else if ( uiTws[i].tweenGroup == 4 ) {	//再生アニメ
				// Group-4 tweens restart from the beginning on every load.
				uiTws[i].ResetToBeginning();
				uiTws[i].PlayForward();
			}
		}
		m_collider.enabled = true;
	}

	public void OnFinishedPopAction()
	{
	}

	public void DispSprite( bool flag_ )
	{
		if ( flag_ ) {
			// Showing plays the alpha tween in reverse and hiding plays it forward, with the
			// collider following.
			m_dispTa.PlayReverse();
			m_collider.enabled = true;
		}
		else {
			m_dispTa.PlayForward();
			m_collider.enabled = false;
		}
	}

	public bool IsExecGetAction()
	{
		if ( m_fruitGetAction == null ) {
			m_fruitGetAction = this.transform.GetSafeComponent< FruitGetAction >();
		}

		if ( !m_fruitGetAction.IsWorking() )	return false;
		return true;
	}

	public void CallHit( Vector2 tap_ )
	{
		// The collider is turned off first so the same item cannot be hit twice.
		this.GetComponent< BoxCollider2D >().enabled = false;

		//演出
		if ( m_fruitGetAction == null ) {
			m_fruitGetAction = this.transform.GetSafeComponent< FruitGetAction >();
		}
		m_fruitGetAction.Begin( tap_ );
		Singleton< TheaterComponent >.GetInstance().effectFruitStarCtrl.
			Create( this.transform.parent, 0, this.transform.localPosition, true );
	}
}
