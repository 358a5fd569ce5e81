using UnityEngine;

/// <summary>
/// Receivers of CardMainController mode changes. onRequestAdvanced gets the previous and new mode,
/// and onRequestReturn gets the requested and current mode.
/// </summary>
public interface CardMainControllerInterface {

	/// <summary>
	/// モードが変わった時
	/// </summary>
	/// <param name="preMode">Pre mode.</param>
	/// <param name="mode">Mode.</param>
	void onRequestAdvanced( CardMainController.MODE preMode, CardMainController.MODE mode );

	/// <summary>
	/// モードが変わる時
	/// </summary>
	/// <param name="requestMode">Request mode.</param>
	/// <param name="mode">Mode.</param>
	void onRequestReturn( CardMainController.MODE requestMode, CardMainController.MODE mode );

	/// <summary>
	/// モードが終了した時
	/// </summary>
	/// <param name="mode">Mode.</param>
	void onRequestCompleted (CardMainController.MODE mode );

	/// <summary>
	/// すべてのモードが終了した時
	/// </summary>
	void onRequestFinished( CardMainController.MODE mode );
}
