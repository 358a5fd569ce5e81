using UnityEngine;

/// <summary>
/// ガチャのインターフェース

/// </summary>
public interface GachaMainControllerInterface {

	/// <summary>
	/// モードが変わる時
	/// </summary>
	/// <param name="preMode">Pre mode.</param>
	/// <param name="mode">Mode.</param>
	void onRequestAdvanced( GachaMainController.MODE preMode, GachaMainController.MODE mode );
	
	/// <summary>
	/// モードが終了した時
	/// </summary>
	/// <param name="mode">Mode.</param>
	void onRequestCompleted ( GachaMainController.MODE mode );
	
	/// <summary>
	/// すべてのモードが終了した時
	/// </summary>
	void onRequestFinished( GachaMainController.MODE mode );

}
