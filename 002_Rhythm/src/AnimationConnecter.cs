/*
 * Plays every animation clip on this object's Animation once, in sequence. OnEnable collects the
 * clip names, and Update starts the next clip whenever nothing is playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationConnecter : MonoBehaviour
{
	private int currentIndex = 0;
	private List<string> nameList = new List<string>();
	
	private void OnEnable()
	{
		currentIndex = 0;
		nameList.Clear();
		foreach( AnimationState state in animation )
		{
			nameList.Add( state.name );
		}
	}
	
	private void Update()
	{
		// The index only goes up, so the sequence stops after the last clip until the object is
		// re-enabled.
		if( !animation.isPlaying && currentIndex < nameList.Count )
		{
			animation.Play( nameList[currentIndex] );
			currentIndex ++;
		}
	}
}
