using UnityEngine;
using System.Collections.Generic;
using static MasterData;

/// <summary>
/// opened cpk version for this gameobject lifetime and dispose
/// </summary>
public class CpkSceneBindManager : MonoBehaviour
{
	/// <summary>
	///max bind for acb sound and video
	/// </summary>
	public int BindLimitNum = 20;

	/// <summary>
	/// opened cpk list
	/// </summary>
	List<CpkVersion> m_bindCpkList = new List<CpkVersion>();

	/// <summary>
	/// bind cpk version with prefix first charactor
	/// </summary>
	/// <param name="prefix">bind row № prefix</param>
	public void RequestBind(string prefix)
	{
		// Only rows valid at the player's current time are returned for the prefix.
		var timeNow = UserStatus.GetInstance().playerBasic.now();

		List<CpkVersion> cpkList = MasterStatus.GetInstance().GetCpkFileVersionListByPrefixNameFast( prefix, timeNow );

		foreach (var cpk in cpkList) {
			// BindCpkFile is called for every row, even one already bound. The list below keeps
			// each file name only once.
			var instance = AdxFileManager.GetInstance (true);
			instance.BindCpkFile (cpk.cpk_file_name, cpk.priority);
			int index = m_bindCpkList.FindIndex( (item) => item.cpk_file_name == cpk.cpk_file_name );
			if (index >= 0) 
			{
				m_bindCpkList.RemoveAt (index);
			}
			m_bindCpkList.Add (cpk);
		}
		// unbind cpk avoid limit
		if (m_bindCpkList.Count > BindLimitNum) {
			while (m_bindCpkList.Count > BindLimitNum) {
				var instance = AdxFileManager.GetInstance (true);
				instance.UnblindCpk (m_bindCpkList[0].cpk_file_name);
				m_bindCpkList.RemoveAt (0);
			}
		}
	}

	/// <summary>
	/// Determines whether this instance is bind cpk file all.
	/// cpk mother bind done, and video file bind done
	/// </summary>
	/// <returns></returns>
	public bool IsBindCpkFileAll()
	{
		bool isDone = AdxFileManager.GetInstance ().IsBindCpkFileAll ();
		return isDone;
	}

	/// <summary>
	/// unbind cpk mother and movie file
	/// </summary>
	public void UnbindCpk()
	{
		// Runs only when GetInstance(false) returns a manager. Clearing the list makes a second
		// call, such as the one from OnDestroy, do nothing.
		if ( m_bindCpkList != null && AdxFileManager.GetInstance(false) != null) {
			foreach (var cpk in m_bindCpkList) {
				var instance = AdxFileManager.GetInstance (true);
				instance.UnblindCpk (cpk.cpk_file_name);
			}
			m_bindCpkList.Clear ();
		}
	}

	void OnDestroy()
	{
		UnbindCpk ();
	}
}
