/*
 * Base effect component; its Play does nothing and isPlaying returns false unless a subclass
 * overrides them.
 */
using UnityEngine;

/// <summary>
/// エフェクト再生用の基底コンポーネント
/// </summary>
public class EffectWrapper : MonoBehaviour {

	public virtual void Play(bool isRefresh = false)
	{
	}
	
	public virtual bool isPlaying{
		get{
			return false;
		}
	}
}
