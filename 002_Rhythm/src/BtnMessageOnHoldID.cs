/*
 * Tells a short press from a hold. OnPress starts a timer, and Update advances it each frame and
 * sends the hold message once it passes HoldTime. On release, the click message is sent if no hold
 * has fired. Dragging, enabling or starting clears the press state, so an old timer cannot fire.
 */
using UnityEngine;

public class BtnMessageOnHoldID : MonoBehaviour {

	/// <summary>
	/// ID is set in the inspector and sent to receivers so they can tell buttons apart.
	/// </summary>
	[SerializeField]
	private int ID = -1;
	public GameObject OnClickNotify = null;
	public bool isEnableClick = true;
	public string ClickFunctionName = "OnClickID";
	public GameObject OnHoldNotify = null;
	public bool isEnableHold = true;
	public string HoldFunctionName = "OnHoldID";
	public float HoldTime = 0.8f;

	private float PressTimer;
	private bool PressFlag;

	public void OnPress(bool isDown)
	{
		if( isDown ){
			PressFlag = true;
			PressTimer = 0;
		}else if( PressFlag ){
			// Reached only on release while the press is still live; a hold found here was not yet
			// caught by Update.
			if( PressTimer > HoldTime && isEnableHold ){
				OnHoldNotify.SendMessage(HoldFunctionName, ID);
			}else if( isEnableClick ) {
				OnClickNotify.SendMessage(ClickFunctionName, ID);
			}
			PressFlag = false;
			PressTimer = 0;
		}
	}

	void OnDrag()
	{
		PressFlag = false;
		PressTimer = 0;
	}

	void Start()
	{
		PressFlag = false;
		PressTimer = 0;	
	}

	void OnEnable()
	{
		PressFlag = false;
		PressTimer = 0;
	}

	void Update()
	{
		if( PressFlag ){
			PressTimer += Time.deltaTime;
			if( PressTimer > HoldTime && isEnableHold ) {
				OnHoldNotify.SendMessage(HoldFunctionName, ID);
				// Clearing PressFlag makes the later release do nothing, so a hold never also
				// counts as a click.
				PressFlag = false;
				PressTimer = 0;
			}
		}
	}
}
