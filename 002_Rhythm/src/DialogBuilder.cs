/*
 * Builds and drives a pop-up dialog made of NGUI widgets. Setting must run first: it calls the
 * inherited SearchBasicComponent and AppendComponent, prepares a TweenScale for opening, and
 * starts an empty list of cloned parts. Almost every method returns this, so calls can be chained.
 * Open plays the tween forward and, when it finishes, enables the child colliders and runs the
 * open callback. Close disables the colliders and plays the tween in reverse, then runs the close
 * callback. CleanClose does the same reverse and also destroys every part made by CreateParts.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogBuilder : SystemCtrlBase {

	TweenScale m_openTweener;

	EventDelegate m_openCallback;
	EventDelegate m_closeCallback;

	List< DialogBuilderParts > m_partsList;

	// セットアップ.
	public DialogBuilder Setting () {

		// 自身.
		SearchBasicComponent ();
		AppendComponent< DialogBuilderParts > ();

		// TweenSclae共通.
		m_openTweener = transform.GetComponent< TweenScale >();

		// An existing TweenScale keeps its own from, to and duration values, and only a newly
		// added one gets the zero-to-one scale over 0.1 seconds.
		if (m_openTweener == null) {
			m_openTweener = transform.gameObject.AddComponent< TweenScale >();
			m_openTweener.from = Vector3.zero;
			m_openTweener.to = Vector3.one;
			m_openTweener.duration = 0.1f;
		}

		m_partsList = new List< DialogBuilderParts > ();

		return this;
	}

	// 子孫の表示一括設定.
	public DialogBuilder PartsAllActive( bool isActive_ ) {
		// Only direct children are toggled, and deeper objects follow their parent's state without
		// changing their own flags.
		foreach( Transform child in transform ) {
			child.gameObject.SetActive( isActive_ );
		}
		return this;
	}

	// 表示設定.
	public DialogBuilder PartsActive( string objectName_, bool isActive_ ) {
		SetActiveObject( objectName_, isActive_ );
		return this;
	}

	public DialogBuilder PartsActive< T >( string objectName_,  bool isActive_ ) where T : MonoBehaviour {
		SetActiveObject< T >( objectName_, isActive_ );
		return this;
	}

	// 子孫以下のパーツを一括で削除.
	public DialogBuilder DestroyAllCreateParts() {

		// Createしたparts削除処理.
		List<DialogBuilderParts> removeParts = new List<DialogBuilderParts> ();

		// Parts are gathered into a second list and removed afterwards, because removing items
		// from m_partsList while enumerating it would throw.
		foreach (DialogBuilderParts key in m_partsList) {

			RemoveComponentHash< DialogBuilderParts >( key );
			Destroy (key.gameObject);
			removeParts.Add (key);
		}

		// Listの削除
		foreach (DialogBuilderParts key in removeParts) {
			m_partsList.Remove (key);
		}

		return this;
	}

	// オープン.
	public DialogBuilder Open( float delayTime_=0f ) {
		DispGuardMaskLayer( true, 0.5f, null );
		// OnFinishedOpen resets the delay to zero, so the delay given here applies to this opening
		// only.
		m_openTweener.delay = delayTime_;

		// EventDelegate.Set replaces any earlier finish handler, so the most recent call to Open,
		// Close or CleanClose decides which handler runs when the tween ends.
		EventDelegate.Set( m_openTweener.onFinished, OnFinishedOpen);

		m_openTweener.PlayForward();
		return this;		
	}

	// 開いているか?
	public bool IsOpen() {
		// The dialog counts as open whenever its scale differs from the tween's start value, so
		// this is already true while the opening animation runs and stays true until a close has
		// finished.
		return transform.localScale != m_openTweener.from;
	}

	// オープン時のイベント.
	void OnFinishedOpen() {
		EnableCollider( true );

		if (m_openCallback != null) {
			m_openCallback.Execute();		// イベント実行.
		}

		// The open callback runs only once and must be set again before the next Open.
		m_openCallback = null;
		m_openTweener.delay = 0f;
	}

	// 閉じる.
	public DialogBuilder Close() {

		EventDelegate.Set( m_openTweener.onFinished, OnFinishedClose);
		// Colliders are turned off at the start of closing, so the dialog's buttons cannot be
		// pressed during the reverse animation.
		EnableCollider( false );
		m_openTweener.PlayReverse();

		return this;
	}

	void EnableCollider( bool isEnable_ ) {
		BoxCollider[] cols = transform.GetComponentsInChildren< BoxCollider >();

		for( int i = 0; i < cols.Length; ++ i ) {
			cols[ i ].enabled = isEnable_;
		}
	}

	// きれいに閉じる 閉じた後は何もしない（削除も行う）.
	public DialogBuilder CleanClose() {

		// Unlike Close, this path leaves the colliders as they are.
		EventDelegate.Set( m_openTweener.onFinished, OnFinishedCleanClose);

		m_openTweener.PlayReverse();

		return this;
	}

	// クローズ時のイベント.
	void OnFinishedClose() {
		DispGuardMaskLayer( false, 0.5f, null );

		if (m_closeCallback != null) {
			m_closeCallback.Execute();		// イベント実行.
		}

		m_closeCallback = null;
	}

	// クリーンクローズ時のイベント.
	void OnFinishedCleanClose() {
		if (m_closeCallback != null) {
			m_closeCallback.Execute();		// イベント実行.
		}

		m_closeCallback = null;

		// Here the mask call comes after the callback, which is the opposite order to
		// OnFinishedClose.
		DispGuardMaskLayer( false, 0.5f, null );
		// 一緒に削除する.
		DestroyAllCreateParts();
	}

	// パーツ共通操作.
	// オープン完了時のコール.
	public DialogBuilder SetOpenCallback( EventDelegate.Callback cb_ ) {
		m_openCallback = new EventDelegate();
		// Only the target object and the method name are stored, so the callback must be an
		// instance method on a MonoBehaviour, because for any other target the cast gives null.
		m_openCallback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );		// コルーチンは動かないので注意.
		return this;
	}

	// クローズ完了時のコール.
	public DialogBuilder SetCloseCallback( EventDelegate.Callback cb_ ) {
		m_closeCallback = new EventDelegate();
		m_closeCallback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
		return this;
	}

	// 座標変更.
	public DialogBuilder ChangePos( string key_, Vector3 pos_ ) {
		AccessObject( key_ ).transform.localPosition = pos_;
		return this;
	}

	public DialogBuilder ChangePos< T >( string key_, Vector3 pos_ ) where T : MonoBehaviour  {
		AccessComponent< T >( key_ ).transform.localPosition = pos_;
		return this;
	}

	// スプライト 変更.
	public DialogBuilder ChangeSprite( string key_, string atlasSpriteName_, bool isFit_=true ) {
		base.ChangeSprite( key_, atlasSpriteName_, isFit_ );
		return this;
	}

	// スプライト サイズ変更.
	public DialogBuilder ChangeSpriteSize( string key_, Vector2 size_ ) {
		base.ChangeSpriteSize( key_, size_ );
		return this;
	}

	// テキスト 変更.
	public DialogBuilder ChangeLabel( string key_, string text_ ) {
		base.ChangeLabel( key_, text_ );
		return this;
	}

	// テキスト 変更 乗っ取り.
	public DialogBuilder ChangeLabel( string key_, string text_, Color color_, Color effectColor_ )  {
		base.ChangeLabel( key_, text_, color_, effectColor_ );
		return this;
	}

	// テクスチャ 変更.
	public DialogBuilder ChangeTexture( string key_, string assetName_, TextureAssetCallBack.CallBack cb_ = null ) {
		base.ChangeTexture( key_, assetName_, cb_ );
		return this;
	}

	// ボタンプリセット処理 変更. 押された時にコールバックを呼ぶ.
	public DialogBuilder ChangeButtonCallback( string key_, EventDelegate.Callback cb_ ) {
		base.ChangeButtonCallback( key_, cb_ );
		return this;
	}

	public DialogBuilder AddButtonCallback( string key_, EventDelegate.Callback cb_ ) {
		base.AddButtonCallback( key_, cb_ );
		return this;
	}

	public DialogBuilderParts CreateParts<T>( string baseObjName_, string createObjName_, bool isSettingChildComponent_=false ) where T : MonoBehaviour {

		// ベースから複製.
		GameObject baseObj = AccessComponent< T >( baseObjName_ ).gameObject;
		// The clone gets the base object's parent, a unit scale and the new name, and it is made
		// active even if the base object was hidden.
		GameObject newObj  = (GameObject)GameObject.Instantiate( baseObj );
		newObj.transform.parent = baseObj.transform.parent;
		newObj.transform.localScale = Vector3.one;
		newObj.transform.name = createObjName_;

		// The clone's DialogBuilderParts is registered in the inherited component hash and in
		// m_partsList, which are what AccessDialogParts and DestroyAllCreateParts use.
		DialogBuilderParts parts = newObj.AddComponent< DialogBuilderParts >();
		parts.Setting< T >();
		AddComponentHash< DialogBuilderParts >( parts );

		m_partsList.Add( parts );

		newObj.SetActive (true);

		// 追加したら、子供も作るかどうか.
		if (isSettingChildComponent_) {
			parts.SettingChildComponent (true);
		}

		return parts;
	}

	// パーツの取得.
	public DialogBuilderParts AccessDialogParts( string partsName_ ) {
		return AccessComponent< DialogBuilderParts >( partsName_ );
	}
}
