/*
 * Captures the screen into a PNG file under the persistent data path and later loads that file
 * back into the showTex UI texture. Capture and ReadTex are coroutines. Each fills a SnapFileInfo,
 * hands it to a worker thread that runs saveSnapFile or loadSnapFile, and then yields until the
 * worker sets IsFinished. Both use the same file path, so ReadTex only shows something after a
 * capture has written the file. If the file is missing, ReadTex logs a message and leaves showTex
 * unchanged.
 */
using System.Collections;
using System.IO;
using System.Threading;
using UnityEngine;

public class CaptureTexBaseMain : SystemCtrlBase
{
	public UITexture		showTex;

    /// <summary>
    /// Shared between the coroutine and the worker thread; finish() is the worker's last step, so
    /// the coroutine reads bytes only after IsFinished flips.
    /// </summary>
    private class SnapFileInfo {
        public byte[] bytes;
        public string path;
        public bool IsFinished = false;
        public void finish() {
            IsFinished = true;
        }
    }

	private void saveSnapFile(object _obj) {
		SnapFileInfo _info = (SnapFileInfo)_obj;
        File.WriteAllBytes(_info.path, _info.bytes);
		_info.finish();
	}
	private void loadSnapFile(object _obj) {
		SnapFileInfo _info = (SnapFileInfo)_obj;
		// With no file, bytes stays null, but finish() still runs so the waiting coroutine resumes
		// and hits its own Exists check.
		if (File.Exists(_info.path)) {
			_info.bytes = File.ReadAllBytes(_info.path);
		}
		_info.finish();
	}
	

	private void Awake()
	{
		BeginGuardFadeIn(0.5f, Color.white);
	}

    public void OnClickScreenShot(){
        StartCoroutine(Capture());
    }
    
	private IEnumerator Capture() {
		yield return new WaitForEndOfFrame();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		string filePath = Application.persistentDataPath + "/captureTex.png";

		// Removing the previous file first means the Exists check after the write reflects this
		// capture, not an older one.
		File.Delete(filePath);

        // ReadPixels copies the current render target, so it must come after this end-of-frame
        // wait, once the frame has been drawn.
        yield return new WaitForEndOfFrame();

        Texture2D _tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        _tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        _tex.Apply();
        SnapFileInfo _info = new SnapFileInfo();
        _info.bytes = _tex.EncodeToPNG();
        _info.path = filePath;
		var thread = new Thread(new ParameterizedThreadStart(saveSnapFile));
		thread.Start(_info);
		// A zero-second wait resumes on a later frame, keeping the main thread free while the
		// worker writes.
		while (!_info.IsFinished) {
			yield return new WaitForSeconds(0.0f);
		}

		yield return new WaitForEndOfFrame();

		bool isFileComplete = File.Exists(filePath) ? true : false;

		if(!isFileComplete)
		{
			Debug.Log("cant find snapshot file");
			yield break;
		}
    }
    public void OnClickRead(){
        StartCoroutine(ReadTex());
    }
    
	private IEnumerator ReadTex() {
		yield return new WaitForEndOfFrame();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		string filePath = Application.persistentDataPath + "/captureTex.png";

        yield return new WaitForEndOfFrame();

        SnapFileInfo _info = new SnapFileInfo();
        _info.path = filePath;
		var thread = new Thread(new ParameterizedThreadStart(loadSnapFile));
		thread.Start(_info);
		while (!_info.IsFinished) {
			yield return new WaitForSeconds(0.0f);
		}

		yield return new WaitForEndOfFrame();

		bool isFileComplete = File.Exists(filePath) ? true : false;

		if(!isFileComplete)
		{
			Debug.Log("cant find snapshot file");
			yield break;
		}

        // LoadImage resizes the texture to the PNG's own dimensions, so the screen-sized
        // constructor arguments are only initial values.
        Texture2D _tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        _tex.LoadImage(_info.bytes);
        _tex.Apply();
        showTex.mainTexture = _tex;
    }
}
