using UnityEngine;

/// <summary>
/// Colour effects of the theatre avatar. Its parts are grouped A, B and C by the tweenGroup (1, 2,
/// 3) of their TweenColor; group C darkens with the dark filter while fruit is being collected.
/// </summary>
public class AvatorEffectMain : MonoBehaviour
{
	private const int TWEEN_GROUP_C = 3;

	public void ExecColorDarkGrpC(bool isDark_)
	{
		foreach (TweenColor tween in base.GetComponentsInChildren<TweenColor>(true))
		{
			if (tween.tweenGroup != TWEEN_GROUP_C)
			{
				continue;
			}
			if (isDark_)
			{
				tween.PlayForward();
			}
			else
			{
				tween.PlayReverse();
			}
		}
	}
}
