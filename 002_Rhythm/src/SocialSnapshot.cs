/*
 * Captures the screen to a PNG and shares it with text through SocialConnector, switching
 * configured objects and running delegates before the capture, after it and at the end.
 * OnClickSnapAndPost starts the SnapAndPost coroutine, which waits several frames, reads the
 * frame, writes the file on a worker thread and polls a flag until the write is done. SetText
 * picks the share text from master data for the current time and TextType.
 */
#define USE_TWITTER0
#define USE_FACEBOOK
using UnityEngine;
using System.Collections;
using System.IO;
using System.Threading;

public class SocialSnapshot : MonoBehaviour
{
	/// <summary>
	/// Carries the PNG bytes and path to the worker thread; IsFinished is set by that thread and
	/// polled by the coroutine.
	/// </summary>
	private class SnapFileInfo
	{
		public byte[] bytes;
		public string path;
		public bool IsFinished;
		
		public SnapFileInfo()
		{
			IsFinished = false;
		}
		
		public void finish()
		{
			IsFinished = true;
		}
	}
	
	public enum TEXTTYPE
	{
		NONE = 0,
		DEFAULT = 1,
		GACHA,
		RESULT,
		THEATRE,
		PROFILE,
		ARCAM,
	}
	
	public string PostText;
	public string UrlTextIOS;
	public string UrlTextAndroid;
	
	public TEXTTYPE TextType = TEXTTYPE.DEFAULT;
	
	[Tooltip("画撮前にEnable(画撮に足したいものとか)")]
	[SerializeField]
	public GameObject[] PreSnapEnable;
	[Tooltip("画撮前にDisable(画撮から外したいものとか)")]
	[SerializeField]
	public GameObject[] PreSnapDisable;
	[Tooltip("画撮前に実行")]
	[SerializeField]
	public EventDelegate[] PreSnapDelegate;
	
	[Tooltip("画撮後にEnable(画面マスクとか)")]
	[SerializeField]
	public GameObject[] PostSnapEnable;
	[Tooltip("画撮後にDisable")]
	[SerializeField]
	public GameObject[] PostSnapDisable;
	[Tooltip("画撮跡に実行")]
	[SerializeField]
	public EventDelegate[] PostSnapDelegate;
	
	[Tooltip("処理最後にEnable")]
	[SerializeField]
	public GameObject[] FinishSnapEnable;
	[Tooltip("処理最後にDisable")]
	[SerializeField]
	public GameObject[] FinishSnapDisable;
	[Tooltip("処理最後に実行")]
	[SerializeField]
	public EventDelegate[] FinishSnapDelegate;
	
	public void OnClickSnapAndPost()
	{
		StartCoroutine(SnapAndPost());
	}
	
	/// <summary>
	/// Thread entry point; it runs off the main thread and touches only the file system and the
	/// info object.
	/// </summary>
	void saveSnapFile(object _obj)
	{
		SnapFileInfo _info = (SnapFileInfo)_obj;
		File.WriteAllBytes(_info.path, _info.bytes);
		_info.finish();
	}

	//渡されたsocial_snapshot_nameに従ってpost,urlを取得する 上書きだったらそっち優先
	void SetText(out string _post,out string _url)
	{
		// Text comes from master data for the current time and TextType, then from the DEFAULT
		// type, then from the PostText and UrlTextAndroid fields; the URL is taken from the
		// Android text in every case.
		int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
		MasterData.SnsCommentMst mst = Singleton<MasterStatus>.GetInstance().GetSocialConnectorText (now,(int)TextType);
		if (mst == null && TextType != TEXTTYPE.DEFAULT) {
			//なければデフォルトを使う
			mst = Singleton<MasterStatus>.GetInstance ().GetSocialConnectorText (now,(int)TEXTTYPE.DEFAULT);
		}
		if (mst != null) {
			_post = mst.common_text;
			_url = mst.android_text;
		} else {
			//それでもなければ設定値を使う
			_post = PostText;
			_url = UrlTextAndroid;
		}
	}
	
	IEnumerator SnapAndPost()
	{	
		//直前
		foreach(GameObject _go in PreSnapEnable)
		{
			_go.SetActive(true);
		}
		foreach(GameObject _go in PreSnapDisable)
		{
			_go.SetActive(false);
		}
		foreach(EventDelegate _ed in PreSnapDelegate)
		{
			_ed.Execute();
		}
		
		
		// Several end-of-frame waits let the objects toggled above and the delegates' changes be
		// drawn before the capture.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		string filePath = Application.persistentDataPath +"/snap.png";
		// Any earlier snapshot is deleted so the existence check below sees only this capture's
		// file.
		File.Delete(filePath);
		
		// ReadPixels runs after WaitForEndOfFrame so it reads the fully rendered frame.
		yield return new WaitForEndOfFrame();
		Texture2D _tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		_tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
		_tex.Apply();
		
		SnapFileInfo _info = new SnapFileInfo();
		//file作成
		_info.bytes = _tex.EncodeToPNG();
		_info.path = filePath; //source file (uncompresed)
		
		Thread thread = new Thread (saveSnapFile);
		thread.Start (_info);
		// Yields once per frame until the worker sets IsFinished.
		while (_info.IsFinished == false) {
			yield return new WaitForSeconds(0);
		}
		yield return new WaitForEndOfFrame();
		
		foreach(GameObject _go in PostSnapEnable)
		{
			_go.SetActive(true);
		}
		foreach(GameObject _go in PostSnapDisable)
		{
			_go.SetActive(false);
		}
		foreach(EventDelegate _ed in PostSnapDelegate)
		{
			_ed.Execute();
		}
		
		// If the file is missing, the finish steps still run but nothing is shared.
		bool isFileComplete = File.Exists(filePath);
		if (!isFileComplete)
		{
			Debug.Log("cant find snapshot file");
			//終わり
			foreach(GameObject _go in FinishSnapEnable)
			{
				_go.SetActive(true);
			}
			foreach(GameObject _go in FinishSnapDisable)
			{
				_go.SetActive(false);
			}
			foreach(EventDelegate _ed in FinishSnapDelegate)
			{
				_ed.Execute();
			}
			yield break;
		}
		
		string _post;
		string _url;
		SetText(out _post,out _url);
		SocialConnector.Share(_post, _url, filePath);
		
		//終わり
		foreach(GameObject _go in FinishSnapEnable)
		{
			_go.SetActive(true);
		}
		foreach(GameObject _go in FinishSnapDisable)
		{
			_go.SetActive(false);
		}
		foreach(EventDelegate _ed in FinishSnapDelegate)
		{
			_ed.Execute();
		}
		
		
	}
}
