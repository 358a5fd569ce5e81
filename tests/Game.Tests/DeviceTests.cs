// The rules the taps of every job rest on: which object a line of the Player's standard input reaches, and a press
// reported as Unity reports a touch.
using UnityEngine;
using Xunit;

public class DeviceTests
{
	sealed class Handler : MonoBehaviour
	{
		public int calls;
		public int number;
		public void OnClickThing() { calls++; }
		void PressCount(int n) { number = n; }
	}

	static Handler Make(string path, bool shown = true)
	{
		Transform parent = null;
		foreach (string name in path.Split('/'))
		{
			Transform t = parent == null ? GameObject.Find(name)?.transform : parent.Find(name);
			if (t == null) { t = new GameObject(name).transform; t.parent = parent; }
			parent = t;
		}
		parent.gameObject.SetActive(shown);
		return parent.gameObject.AddComponent<Handler>();
	}

	[Fact]
	public void ALineReachesTheNamedShownObjectOnlyAndItsHandlerWhateverItsAccess()
	{
		Frames.Reset();
		Handler a = Make("Root/A/Button"), b = Make("Root/B/Button"), hidden = Make("Root/C/Button", false);

		Device.Line("OnClickThing");   // every shown object with it
		Assert.Equal((1, 1, 0), (a.calls, b.calls, hidden.calls));
		Device.Line("@B/Button OnClickThing");   // the one named, as the button pressed
		Assert.Equal(b.gameObject, UICamera.hoveredObject);
		Device.Line("@C/Button OnClickThing");   // hidden: not pressed
		Device.Line("@Button OnClickThing");   // two shown there: none without #N
		Assert.Equal((1, 2, 0), (a.calls, b.calls, hidden.calls));
		Device.Line("@Button#0 PressCount 7");   // a private handler, its argument as its parameter's type
		Assert.Equal(7, a.number);
	}

	[Fact]
	public void APressIsBeganOnItsFrameAndEndedOnALaterOneAtTheObjectsPoint()
	{
		Frames.Reset();
		Handler lane = Make("Lane");
		lane.transform.position = new Vector3(2f, 1f, 0f);
		new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>().orthographic = true;
		Host.Step();
		Device.Line("press Lane");
		Device.Line("release");   // in the same frame: the lift is seen on the next
		Assert.Equal(TouchPhase.Began, Input.GetTouch(0).phase);
		Vector3 world = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
		Assert.Equal((2f, 1f), (Mathf.Round(world.x * 100f) / 100f, Mathf.Round(world.y * 100f) / 100f));
		Host.Step();
		Assert.True(Input.GetMouseButtonUp(0));
		Host.Step();
		Assert.Equal(0, Input.touchCount);
	}
}
