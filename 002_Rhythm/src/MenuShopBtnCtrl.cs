/*
 * Switches the shop button between usable and disabled: the collider and UIButton follow the flag,
 * and the GraySpr overlay shows only when disabled.
 */
using UnityEngine;

public class MenuShopBtnCtrl : MonoBehaviour
{
	public void SetActive(bool isActive_)
	{
		if (isActive_)
		{
			base.transform.GetComponent<BoxCollider>().enabled = true;
			base.transform.GetComponent<UIButton>().enabled = true;
			base.transform.SafeFind("GraySpr").gameObject.SetActive(false);
		}
		else
		{
			base.transform.GetComponent<BoxCollider>().enabled = false;
			base.transform.GetComponent<UIButton>().enabled = false;
			base.transform.SafeFind("GraySpr").gameObject.SetActive(true);
		}
	}
}
