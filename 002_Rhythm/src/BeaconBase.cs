/*
 * Shows a beacon dialog and mirrors the beacon plugin's count into a label each frame while it
 * runs. Opening the dialog starts the plugin and sets the active flag. When the dialog closes,
 * whichever button was pressed, BeaconEnd disposes the plugin and clears the flag.
 */
using UnityEngine;

public class BeaconBase : MonoBehaviour {

	public CommonDialogCtrl m_beaconDialog;
	public BeaconPlugin m_beaconPlugin;

	public UILabel m_beaconCountLabel;

	public SDCharaCtrl m_dialogChara;
	private bool m_bBeaconActive = false;

	protected void Awake()
	{
		gameObject.SetActive(false);
	}

	public void OnClickBeaconOpen()
	{
		m_beaconPlugin.Init();
		m_beaconPlugin.StartBeacon();
		m_bBeaconActive = true;

		m_beaconDialog.Open(OnClosedBeaconDialogCallback);
		
		m_dialogChara.ChangeIdolModel(8, false);
	}

	public void BeaconEnd()
	{
		m_beaconPlugin.Dispose();
		m_bBeaconActive = false;
	}

	public void OnClosedBeaconDialogCallback()
	{
		string btnName = m_beaconDialog.GetClickBtnName();

		switch (btnName)
		{
			case "DecideBtn":
				break;
			case "CloseBtn":
				break;
			default:
				break;
		}

		BeaconEnd();
	}

	void Update()
	{
		// The flag stops Update from reading the count once BeaconEnd has disposed the plugin.
		if (m_bBeaconActive)
		{
			m_beaconCountLabel.text = m_beaconPlugin.BeaconCount.ToString();
		}
	}
}
