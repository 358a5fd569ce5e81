using UnityEngine;

/// <summary>
/// While the primary button is held, any 2D collider under the pointer has CallHit invoked on its
/// CoinMain.
/// </summary>
public class DragHitCoin : MonoBehaviour
{
	private Camera m_uiCam;

	private bool m_isDrag;

	private CoinMain m_coin;

	private bool GetMouseButtonDown()
	{
		return Input.GetMouseButtonDown(0);
	}

	private bool GetMouseButtonUp()
	{
		return Input.GetMouseButtonUp(0);
	}

	private Vector3 GetMousePosition()
	{
		return Input.mousePosition;
	}

	private void Awake()
	{
		// The UI camera is expected on the grandparent transform. Without that camera, Update
		// fails when converting the pointer.
		this.m_uiCam = base.transform.parent.parent.GetComponent<Camera>();
	}

	private void Start()
	{
		this.m_isDrag = false;
	}

	private void Update()
	{
		// Down and up are checked in the same frame with down first, so a tap that both presses
		// and releases in one frame hits in that frame and then ends released.
		if (this.GetMouseButtonDown())
		{
			this.m_isDrag = true;
		}
		else if (this.GetMouseButtonUp())
		{
			this.m_isDrag = false;
		}
		if (!this.m_isDrag)
		{
			return;
		}
		this.m_isDrag = !this.GetMouseButtonUp();
		Vector2 vector = this.m_uiCam.ScreenToWorldPoint(this.GetMousePosition());
		Collider2D collider2D = Physics2D.OverlapPoint(vector);
		if (!collider2D)
		{
			return;
		}
		// The downward raycast from the same point returns the collider that is actually used.
		// OverlapPoint only gates whether anything is there.
		RaycastHit2D raycastHit2D = Physics2D.Raycast(vector, -Vector2.up);
		if (!raycastHit2D)
		{
			return;
		}
		GameObject gameObject = raycastHit2D.collider.gameObject;
		CoinMain component = gameObject.GetComponent<CoinMain>();
		// Every collider hit is assumed to carry CoinMain. Any other collider gives a null
		// component here.
		component.CallHit();
	}
}
