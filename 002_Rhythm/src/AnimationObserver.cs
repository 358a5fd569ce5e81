/*
 * Wraps an Animation so a caller can start a clip and attach a callback. Sound-effect playback
 * through the shared sound manager can be muted per object.
 */
using UnityEngine;

public class AnimationObserver : MonoBehaviour
{
	public delegate void Predicate(Animation anm);
	public Animation m_animation;
	public bool m_muteSE;
	private Predicate m_predicate;

	private void Awake()
	{
		// This overwrites any Animation assigned in the inspector with the one on this GameObject.
		m_animation = GetComponent<Animation>();
	}

	public void PlayAnimation(string name, Predicate p)
	{
		m_predicate = p;
		m_animation.Play(name);
	}
	
	/// <summary>
	/// Runs the callback from the latest PlayAnimation, passing the Animation. The callback is kept
	/// afterwards, so repeated calls run it again.
	/// </summary>
	public void FunctionByEditor()
	{
		if(m_predicate != null)
			m_predicate(m_animation);
	}

	public void PlaySE( string cueName )
	{
		if( !m_muteSE ) AdxSoundManager.GetInstance( true ).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, cueName, false );
	}
}
