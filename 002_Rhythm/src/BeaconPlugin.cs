using UnityEngine;

/// <summary>
/// Bridge to the native beacon scanner. The scanner reports the number of beacons in range with
/// UnitySendMessage(object name, "OnBeaconCount", count).
/// </summary>
public class BeaconPlugin : MonoBehaviour
{
	private const string JAVA_CLASS_NAME = "com.example.app.BeaconPlugin";

	private AndroidJavaObject m_plugin = null;

	private int m_beaconCount = 0;

	public int BeaconCount
	{
		get { return m_beaconCount; }
	}

	public void Init()
	{
		if (m_plugin != null)
		{
			return;
		}
		AndroidJavaClass jc = new AndroidJavaClass(JAVA_CLASS_NAME);
		m_plugin = jc.CallStatic<AndroidJavaObject>("getInstance", gameObject.name);
	}

	public void StartBeacon()
	{
		m_beaconCount = 0;
		m_plugin.Call("startBeacon");
	}

	public void Dispose()
	{
		if (m_plugin == null)
		{
			return;
		}
		m_plugin.Call("stopBeacon");
		m_plugin = null;
		m_beaconCount = 0;
	}

	/// <summary>
	/// Called by the native scanner.
	/// </summary>
	public void OnBeaconCount(string count_)
	{
		int count;
		if (int.TryParse(count_, out count))
		{
			m_beaconCount = count;
		}
	}
}
