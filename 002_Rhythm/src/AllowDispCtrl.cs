using UnityEngine;

/// <summary>
/// An arrow (allow) shown beside a screen part: LayoutMain shows and hides its object, and the card
/// list turns the menu's info arrow on with Allow.
/// </summary>
public class AllowDispCtrl : MonoBehaviour
{
	public void Allow(bool isDisp_)
	{
		gameObject.SetActive(isDisp_);
	}
}
