/*
 * When clicked, calls the method named FunctionName on OnClickNotify, passing ID.
 */
using UnityEngine;

public class BtnMessageOnClickID : MonoBehaviour {

	public int ID = 0;
	public GameObject OnClickNotify = null;
	public string FunctionName = "OnClickID";

	public void OnClick()
	{
		OnClickNotify.SendMessage(FunctionName, ID);
	}

}
