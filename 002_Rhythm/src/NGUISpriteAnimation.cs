/*
 * Plays named frame sequences on this object's UISprite: PlayAnimation finds the entry, shows its
 * first frame and starts the clock, and Update picks each frame from elapsed time multiplied by
 * frameRate. The callback runs once, when time first passes the last frame, and is then cleared.
 */
using UnityEngine;

//====================================================================================
// UISprite のコマ送りアニメーション
//------------------------------------------------------------------------------------
// animList の名前で再生する。ループしないアニメーションは最後のコマで止まり、
// コールバックを一度呼ぶ。
//====================================================================================
public class NGUISpriteAnimation : MonoBehaviour
{
	[System.Serializable]
	public class Anim
	{
		public string name;
		public string[] spriteList;		// コマのスプライト名
		public float frameRate = 10.0f;	// 1 秒のコマ数
		public bool isLoop = false;
	}

	public Anim[] animList;

	private UISprite m_sprite;
	private Anim m_anim;
	private float m_time;
	private bool m_isPlay = false;
	private EventDelegate.Callback m_callback;

	//====================================================================================
	// 再生（同じアニメーションを再生中なら isStrong_ の時だけ最初からやり直す）
	//====================================================================================
	public void PlayAnimation( string name_, EventDelegate.Callback callback_, bool isStrong_ )
	{
		// Asking again for the running animation only swaps the callback, so playback keeps its
		// current frame.
		if ( isStrong_ == false && m_isPlay && m_anim != null && m_anim.name == name_ )
		{
			m_callback = callback_;
			return;
		}

		m_anim = null;
		foreach ( Anim _anim in animList )
		{
			if ( _anim.name == name_ )
			{
				m_anim = _anim;
				break;
			}
		}
		// An unknown name or an empty sprite list stops any playing animation and leaves the
		// sprite on its current frame.
		if ( m_anim == null || m_anim.spriteList.Length == 0 )
		{
			Debug.LogWarning( "NGUISpriteAnimation : unknown animation -> " + name_ );
			m_isPlay = false;
			return;
		}

		if ( m_sprite == null )
		{
			m_sprite = transform.GetSafeComponent<UISprite>();
		}
		m_callback = callback_;
		m_time = 0.0f;
		m_isPlay = true;
		m_sprite.spriteName = m_anim.spriteList[0];
	}

	public void PlayAnimationStrong( string name_, EventDelegate.Callback callback_ = null )
	{
		PlayAnimation( name_, callback_, true );
	}

	private void Update()
	{
		if ( m_isPlay == false )
		{
			return;
		}

		m_time += Time.deltaTime;
		int _frameNum = m_anim.spriteList.Length;
		// At frameRate 10 and 0.25 s this is frame 2; with three frames, a looping animation at
		// 0.35 s gets 3, which wraps to frame 0.
		int _frame = (int)( m_time * m_anim.frameRate );
		bool _isEnd = ( _frame >= _frameNum );
		if ( _isEnd )
		{
			if ( m_anim.isLoop )
			{
				_frame %= _frameNum;
			}
			else
			{
				_frame = _frameNum - 1;
				m_isPlay = false;
			}
		}
		m_sprite.spriteName = m_anim.spriteList[_frame];

		// A loop calls back at the end of its first round.
		if ( _isEnd && m_callback != null )
		{
			// The callback is cleared before it runs, so a callback that starts a new animation
			// with its own callback keeps that new one.
			EventDelegate.Callback _callback = m_callback;
			m_callback = null;
			_callback();
		}
	}
}
