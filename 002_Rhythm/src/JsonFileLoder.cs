/*
 * Loads a text file inside a coroutine, either through AdxFileManager or from the streaming assets
 * folder. It decodes the text as JSON with NewJSON, keeps the result in m_decodeData and passes it
 * to an optional callback.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections;
using Dorbetor;

public class JsonFileLoder
{
	public delegate void LoadFinishCallBack(object decodeData);

	public object m_decodeData;
	private string m_loadTextByCpk;

	private void CpkLoadFinish(string text)
	{
		m_loadTextByCpk = text;
	}

	public IEnumerator RequestLoadByCpk(string filePathName, LoadFinishCallBack callback = null)
	{
		m_loadTextByCpk = string.Empty;

		Debug.Log(filePathName + "=" + AdxFileManager.GetInstance().GetBinder().GetFileSize(filePathName));

		AdxFileManager.GetInstance().LoadTextFile(filePathName, CpkLoadFinish);

		// CpkLoadFinish ends this wait, which stops only once non-empty text has been stored.
		while (m_loadTextByCpk == string.Empty)
		{
			yield return null;
		}

		m_decodeData = Dorbetor.NewJSON.JsonDecode(m_loadTextByCpk);

		if (callback != null)
		{
			callback(m_decodeData);
		}
	}

	public IEnumerator RequestLoadByStreamingAssets(string filePathName, LoadFinishCallBack callback = null, bool isDecodeJson = true)
	{
		string data = string.Empty;
		string path = Application.streamingAssetsPath + "/" + filePathName;

		// Paths carrying a scheme are read through WWW, and plain file paths are read straight
		// from disk.
		if (path.Contains("://"))
		{
			var www = new WWW(path);
			yield return www;
			data = www.text;
		}
		else
		{
			var info = new FileInfo(path);
			using (var reader = new StreamReader(info.OpenRead()))
			{
				data = reader.ReadToEnd();
			}
		}

		// With isDecodeJson false, the raw text is kept instead.
		m_decodeData = isDecodeJson ? NewJSON.JsonDecode(data) : data;

		if (callback != null)
		{
			callback(m_decodeData);
		}
	}
}
