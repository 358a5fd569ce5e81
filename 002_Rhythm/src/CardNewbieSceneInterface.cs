using UnityEngine;

/// <summary>
/// Implemented by scenes that react to a story starting and finishing.
/// </summary>
public interface CardNewbieSceneInterface {

	/// <summary>
	/// ストーリー開始時に呼ばれます
	/// </summary>
	void OnStorySceneStart();

	/// <summary>
	/// ストーリー終了時に呼ばれます
	/// </summary>
	void OnStorySceneFinish();
}
