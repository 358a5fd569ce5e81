/*
 * Plays bursts from a fixed pool of sprite objects: EmissionUsePool switches on every inactive
 * pool object and restarts its tweens, and Update hides each active object once none of its tweens
 * is still enabled.
 */
using UnityEngine;

//====================================================================================
// NGUI のスプライトを使ったパーティクル
//------------------------------------------------------------------------------------
// EmissionUsePool でプールの空いているオブジェクトを全て出し、トゥイーンを最初から再生する。
// 出したものはトゥイーンが全て終わると消える。
//====================================================================================
public class NGUIParticle : MonoBehaviour
{
	public GameObject[] pool;

	public void EmissionUsePool()
	{
		foreach ( GameObject _obj in pool )
		{
			// Objects still showing from an earlier burst are skipped, not restarted.
			if ( _obj.activeSelf )
			{
				continue;
			}
			_obj.SetActive( true );
			foreach ( UITweener _tween in _obj.GetComponentsInChildren<UITweener>( true ) )
			{
				// Resetting the factor before PlayForward makes a finished tween run again from
				// the start.
				_tween.tweenFactor = 0.0f;
				_tween.PlayForward();
			}
		}
	}

	private void Update()
	{
		foreach ( GameObject _obj in pool )
		{
			if ( _obj.activeSelf && IsPlay( _obj ) == false )
			{
				_obj.SetActive( false );
			}
		}
	}

	private bool IsPlay( GameObject obj_ )
	{
		foreach ( UITweener _tween in obj_.GetComponentsInChildren<UITweener>( true ) )
		{
			// An enabled tweener counts as still playing, including ones on inactive children.
			if ( _tween.enabled )
			{
				return true;
			}
		}
		return false;
	}
}
