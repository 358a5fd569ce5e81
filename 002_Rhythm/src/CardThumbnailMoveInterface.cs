using UnityEngine;

/// <summary>
/// Press passes the GameObject and the other handlers pass card data. Edge, drag and release also
/// pass a position.
/// </summary>
public interface CardThumbnailMoveInterface {


	/// <summary>
	/// 対象がPressされた時に呼ばれる
	/// </summary>
	void onPressCardThumbnailMove( int _idx, GameObject _obj );
	
	/// <summary>
	/// 画面上部にどちらかに移動しようとした時の処理
	/// </summary>
	void onEdgeCardThumbnailMove( int _idx, CardData _data, Vector3 _pos );

	/// <summary>
	/// 対象をドラッグ中に呼ばれる
	/// </summary>
	void onDragCardThumbnailMove( int _idx, CardData _data, Vector3 _pos );
	
	/// <summary>
	/// 対象をリリースした時に呼ばれる
	/// </summary>
	void onReleaseCardThumbnailMove( int _idx, CardData _data, Vector3 _pos );

	/// <summary>
	/// 対象が移動し終わったら呼ぶ
	/// </summary>
	void onFinishCardThumnailMove( int _idx, CardData _data );
}
