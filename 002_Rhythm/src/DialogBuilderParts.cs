/*
 * Wraps one widget object, usually a clone made by DialogBuilder.CreateParts, and offers chainable
 * edits on it. Setting<T> records the widget's type name and registers its T component. The
 * methods that edit the object itself act only when that recorded name is UISprite, UILabel,
 * UITexture or UIButton, and otherwise do nothing. The Child variants pass a caller-given key to
 * the inherited lookups instead of the object's own name.
 */
using UnityEngine;

public class DialogBuilderParts : ComponentCtrl {

	string m_componentName;

	// セットアップ.
	public DialogBuilderParts Setting< T >() where T : MonoBehaviour {

		// Only the short type name is stored, and later checks compare it with literal strings, so
		// a T that subclasses UILabel would not match "UILabel".
		m_componentName = typeof( T ).Name;
		AddComponentHash< T >( Extensions.GetSafeComponent< T >( transform ) );

		return this;
	}

	// 子供の基本コンポーネントを検索して、ハッシュを作る.
	public DialogBuilderParts SettingChildComponent( bool includeInactive_=false ) {

		// This only logs a warning, and the search still runs.
		if (!gameObject.activeSelf) {
			Debug.LogWarning ("SettingChildComponent : Warning. parent gameObject active false.");
		}

		SearchBasicComponent ( includeInactive_ );

		return this;
	}

	// 子供のコンポーネントへのアクセス.
	// 他のパーツの子に関しては、アクセスできない.
	public T AccessComponent< T >() where T : MonoBehaviour  {
		// The lookup uses this object's own name, so only the part's own component can be reached
		// this way.
		return AccessComponent< T >( transform.name );
	}

	// 表示.
	public DialogBuilderParts Active( bool isActive_=true ) {
		transform.gameObject.SetActive( isActive_ );
		return this;
	}

	// 座標.
	public DialogBuilderParts SetPosition( Vector3 pos_ ) {
		transform.localPosition = pos_;
		return this;
	}

	// スケール.
	public DialogBuilderParts SetScale( Vector3 scl_ ) {
		transform.localScale = scl_;
		return this;
	}

	// スプライト 変更.
	public DialogBuilderParts ChangeSprite( string atlasSpriteName_, bool isFit_=true ) {

		if (m_componentName == "UISprite") {
			ChangeSprite (transform.name, atlasSpriteName_, isFit_);
		}

		return this;
	}
	public DialogBuilderParts ChangeChildSprite( string key_, string atlasSpriteName_, bool isFit_=true ) {
		ChangeSprite ( key_, atlasSpriteName_, isFit_ );
		return this;
	}

	// スプライト サイズ変更.
	public DialogBuilderParts ChangeSpriteSize( Vector2 size_ ) {
		// Unlike the other methods that edit the object itself, this one has no check on the
		// recorded type.
		ChangeSpriteSize( transform.name, size_ );
		return this;
	}

	// テキスト 変更.
	public DialogBuilderParts ChangeLabel( string text_ ) {
		if (m_componentName == "UILabel") {
			ChangeLabel (transform.name, text_);
		}
		return this;
	}

	// テキスト 変更 乗っ取り.
	public DialogBuilderParts ChangeLabel( string text_, Color color_, Color effectColor_ )  {
		if (m_componentName == "UILabel") {
			ChangeLabel (transform.name, text_, color_, effectColor_);
		}
		return this;
	}

	// テキスト サイズ 変更.
	public DialogBuilderParts ChangeLabelSize( int size_ ) {
		if (m_componentName == "UILabel") {
			ChangeLabelSize (transform.name, size_);
		}
		return this;
	}

	public DialogBuilderParts ChangeChildLabel( string key_, string text_ ) {
		ChangeLabel ( key_, text_ );
		return this;
	}

	// テクスチャ 変更.
	public DialogBuilderParts ChangeTexture( string assetName_, TextureAssetCallBack.CallBack cb_=null ) {

		if (m_componentName == "UITexture") {
			ChangeTexture ( transform.name, assetName_, cb_ );
		}
		return this;
	}
	public DialogBuilderParts ChangeChildTexture( string key_, string assetName_, TextureAssetCallBack.CallBack cb_=null ) {
		ChangeTexture ( key_, assetName_, cb_ );
		return this;
	}

	// ボタン イベント変更.
	public DialogBuilderParts ChangeButtonCallback( EventDelegate.Callback cb_ ) {

		if (m_componentName == "UIButton") {
			// EventDelegate.Set replaces all existing onClick handlers, while AddButtonCallback
			// below adds to them.
			EventDelegate.Set( AccessComponent< UIButton >( transform.name ).onClick, cb_ );
		}

		return this;
	}

	// ボタン イベント 追加.
	public DialogBuilderParts AddButtonCallback( EventDelegate.Callback cb_ ) {

		if (m_componentName == "UIButton") {
			EventDelegate.Add( AccessComponent< UIButton >( transform.name ).onClick, cb_ );
		}
		return this;
	}
}
