/*
 * Shows one difficulty star in the song description; SetState picks its state, rank and size, and
 * Update repaints its color every frame from that state.
 */
using UnityEngine;

/// <summary>
/// 楽曲説明の難易度の星.
/// </summary>
public class SelRhythmLevelIcon : MonoBehaviour
{
	public enum State
	{
		Off,
		OnSmall,
		OnBig,
	}

	public TweenColor parentTween;

	/// <summary>
	/// Unlit stars are white at half alpha.
	/// </summary>
	private static readonly Color32 offStarColor = new Color32(255, 255, 255, 128);
	private UISprite mSprite;
	private State mState;

	private MusicalData.Rank mRank = MusicalData.Rank.EASY;

	private void Awake()
	{
		mSprite = transform.GetSafeComponent<UISprite>();
	}

	private void Update()
	{
		switch (mState)
		{
		case State.Off:
			mSprite.color = offStarColor;
			break;

		case State.OnSmall:
			mSprite.color = mRank.ToColor();
			break;

		// Big stars copy parentTween's current color every frame, so parentTween must be assigned
		// for this state.
		case State.OnBig:
			mSprite.color = parentTween.value;
			break;
		}
	}

	/// <summary>
	/// 状態設定.
	/// </summary>
	/// <param name="_state">状態.</param>
	/// <param name="_rank">ランク.</param>
	public void SetState(State _state, MusicalData.Rank _rank)
	{
		mState = _state;
		mRank = _rank;

		// Big stars are 26 by 24; small and unlit stars are 20 by 18.
		if (_state == State.OnBig)
		{
			mSprite.width = 26;
			mSprite.height = 24;
		}
		else
		{
			mSprite.width = 20;
			mSprite.height = 18;
		}
	}
}
