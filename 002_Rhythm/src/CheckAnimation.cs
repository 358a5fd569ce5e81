/*
 * Plays the clips named in animationOrderList in order, starting each one when the previous stops,
 * then disables itself after the last one.
 */
using UnityEngine;

public class CheckAnimation : MonoBehaviour {

	public string[] animationOrderList = null;

	private int m_idx;

	// Use this for initialization
	void Start () {
		// Start reads index 0, so the list needs at least one name.
		m_idx = 0;
		GetComponent<Animation>().clip = animation[animationOrderList[m_idx]].clip;
		GetComponent<Animation>().Play();
	}
	
	// Update is called once per frame
	void Update () {
		if (!GetComponent<Animation>().isPlaying){
			m_idx++;
			if (m_idx >= animationOrderList.Length){
				enabled = false;
			} else {
				GetComponent<Animation>().clip = animation[animationOrderList[m_idx]].clip;
				GetComponent<Animation>().Play();
			}
		}
	}
}
