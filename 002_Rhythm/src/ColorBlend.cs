/*
 * Cycles a SpriteRenderer's color with coroutines that Update starts. After enable it runs
 * BlendOut first, moving from to_color to from_color and then waiting delay seconds. BlendOut then
 * hands off to BlendIn. The fading flag stops Update from starting a second coroutine while one is
 * running. When loop is off, the finished flag blocks any further blend, so only the first
 * BlendOut runs.
 */
using UnityEngine;
using System.Collections;


public class ColorBlend : MonoBehaviour
{
	public SpriteRenderer	m_spriteRenderer = null;
	public Color			to_color;
	public Color			from_color;
	public float			duration		= 0.5f;
	public float			delay			= 0.5f;
	public bool 			loop			= false;

	BLENDTYPE		fadeType;
	bool			fading = false;
	bool			finished = false;

	// ブレンドタイプ
	enum BLENDTYPE
	{
		BLEND_IN	= 0,
		BLEND_OUT	= 1,
	}

	void OnEnable()
	{
		fadeType = BLENDTYPE.BLEND_OUT;
		fading = false;
		finished = false;
	}

	void Update ()
	{
		if( loop || (!loop && ! finished) )
		{
			if (fadeType == BLENDTYPE.BLEND_IN && !fading)
			{
				StartCoroutine ("BlendIn");
			} 
			else if (fadeType == BLENDTYPE.BLEND_OUT && !fading)
			{
				StartCoroutine ("BlendOut");
			}
		}
	}
	
	// 透明度からブレンド
	IEnumerator BlendIn()
	{
		fading = true;
		finished = false;
		// Progress i/duration stays below 1. With duration 0.5 and frames of 0.2 seconds, t runs
		// 0, 0.4, 0.8. A duration of 0 or less writes no color.
		for (float i = 0; i < duration; i += Time.deltaTime)
		{
			m_spriteRenderer.color = Color.Lerp (from_color, to_color, i/duration);
			yield return null;
		}
		fading = false;
		finished = true;
		fadeType = BLENDTYPE.BLEND_OUT;
	}
	
	// ブレンドから透明度
	IEnumerator BlendOut()
	{
		fading = true;
		finished = false;
		for (float i = 0; i < duration; i += Time.deltaTime)
		{
			m_spriteRenderer.color = Color.Lerp (to_color, from_color, i/duration);
			yield return null;
		}
		// fading stays true through this pause, so Update cannot start BlendIn early.
		yield return new WaitForSeconds(delay);
		fading = false;
		finished = true;
		fadeType = BLENDTYPE.BLEND_IN;
	}
}
