using UnityEngine;

/// <summary>
/// ガチャのサムネイルのインターフェース
/// </summary>
public interface GachaThumbnailInterfaceV2 {

	/// <summary>
	/// ガチャのサムネイルのリンナップボタンを押した時のコールバック
	/// </summary>
	/// <param name="_index">インデックス</param>
	void OnPressGachaThumbnailLinenap( int _index );
	
	/// <summary>
	/// ガチャのサムネイルの詳細ボタンを押した時のコールバック
	/// </summary>
	/// <param name="_index">インデックス</param>
	void OnPressGachaThumbnailDetail( int _index );

	/// <summary>
	/// ガチャのステップアップボタンを押した時のウェブ表示
	/// </summary>
	/// <param name="_url">URL</param>
	void OnPressGachaThumbnailStepupInfoWeb( string _url );

	/// <summary>
	/// ガチャのBOXチェックボタンを押した時
	/// </summary>
	/// <param name="_index">インデックス</param>
	void OnPressGachaThumbnailBoxCheck( int _index );

	/// <summary>
	/// ガチャのBOXリセットボタンを押した時
	/// </summary>
	/// <param name="_index">インデックス</param>
	void OnPressGachaThumbnailBoxReset( int _index );
}
