/*
 * Lets an implementer receive the integer id of an animation clip once that clip has finished.
 */
using UnityEngine;

public interface AnimationCallbackInterface {

	/// <summary>
	/// アニメーションクリップが終了した時に呼ばれる
	/// </summary>
	void OnAnimationClipFinish( int _animId );
}
