/*
 * On click, turns on every object in the first array, then turns off every object in the second;
 * an object listed in both ends up off.
 */
using UnityEngine;

public class BtnOnClickSetActive : MonoBehaviour {

	public GameObject[] m_SetActiveObjects;
	public GameObject[] m_SetDeactiveObjects;

	public void OnClick()
	{
		foreach( GameObject go in m_SetActiveObjects ){
			go.SetActive(true);
		}

		foreach( GameObject go in m_SetDeactiveObjects ){
			go.SetActive(false);
		}
	}
}
