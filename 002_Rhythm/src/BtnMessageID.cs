/*
 * Forwards a button action to another object by invoking the method named FunctionName on
 * MessageNotify, passing the integer ID.
 */
using UnityEngine;

public class BtnMessageID : MonoBehaviour {

	public int ID = 0;
	public GameObject MessageNotify = null;
	public string FunctionName = "MessageID";

	public void SendMessageID()
	{
		MessageNotify.SendMessage(FunctionName, ID);
	}

	/// <summary>
	/// <c>SendMessageID()</c>と同じようなもんです、はい
	/// </summary>
	public void Send()
	{
		MessageNotify.SendMessage(FunctionName, ID);
	}

}
