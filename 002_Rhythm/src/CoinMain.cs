/*
 * On a hit, stops the coin's movement tween and collider, enables its get action, then tells the
 * parent's JumpAction to jump.
 */
using UnityEngine;

/// <summary>
/// コイン演出のメインクラス
/// </summary>
public class CoinMain : MonoBehaviour {

	/// <summary>
	/// ヒット演出開始合図
	/// </summary>
	public void CallHit()
	{
		//アクションコンポーネント取得
		var tPos = GetComponent<TweenPosition>();
		tPos.enabled = false;
		GetComponent<BoxCollider2D>().enabled = false;
		var getAction = GetComponent<CoinGetAction>();
		getAction.enabled = true;
		transform.parent.GetComponent<JumpAction>().CallJump();
	}
}
