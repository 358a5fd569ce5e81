/*
 * Draws a debug overlay with current and peak heap in MB, frame rate, and a revision text loaded
 * from Resources. Its GetScreenFitGUIMatrix maps a 1136x640 GUI layout onto any screen and is
 * shared by the other debug GUIs.
 */
using UnityEngine;

// Debug表示用
public class DevGUI : MonoBehaviour {
	
	private const float INTERVAL = 0.5f; // 更新インターバル
	private float oldTime;
	private int frame;
	private float frameRate;
	private string revision;
    private float max_size;

    public static Matrix4x4 GetScreenFitGUIMatrix()
    {
        float defaultWidth = 640f;
        float defaultHeight = 1136f;

        // For 1024x768 the ratio is about 1.33, so the layout scales by 1024/1136≈0.901 and is
        // centred with top≈95.5; for 1920x1080 it scales by 1.6875 with left≈1.5.
        if (Screen.height * defaultHeight / (Screen.width * defaultWidth) > 1.0f)
        {
            float scale = Screen.width / defaultHeight;
            float window_top = (Screen.height - defaultWidth * scale) / 2.0f;
            Matrix4x4 m = Matrix4x4.TRS(new Vector3(0f, window_top, 0f), Quaternion.identity, new Vector3(scale, scale, 1f));

            return m;
        }
        else
        {
            float scale = Screen.height / defaultWidth;
            float window_left = (Screen.width - defaultHeight * scale) / 2.0f;
            Matrix4x4 m = Matrix4x4.TRS(new Vector3(window_left, 0f, 0f), Quaternion.identity, new Vector3(scale, scale, 1f));

            return m;
        }
    }

	void Start () {
		oldTime = Time.realtimeSinceStartup;
		
		TextAsset ta = Resources.Load ("revision") as TextAsset;
		if (ta != null) {
			revision = ta.text;
		}
	}
	
	void Update () {
		frame++;
		
		float fTime = Time.realtimeSinceStartup - oldTime;
		
		if (fTime >= INTERVAL) {
			// Frames counted over at least 0.5 s give the rate, e.g. 30 frames in 0.5 s gives 60.
			frameRate = frame / fTime;
			oldTime = Time.realtimeSinceStartup;
			frame = 0;
		}
	}
	
	void OnGUI() {
        GUI.matrix = GetScreenFitGUIMatrix();

		GUIStyle style = new GUIStyle( GUI.skin.button );
        style.fontSize = 18;

        float size = (float)Profiler.usedHeapSize;
        size /= 1048576.0f;
        // max_size holds the peak since this component started and is never lowered.
        if (size > max_size)
        {
            max_size = size;
        }
        string text = string.Format("{0:f3}MB   {1:f2}f\n{2:f3}MB max", size, frameRate, max_size);
        if( GUI.Button(new Rect(936, 540, 200, 50), text, style) )
        {
        }
		
		if (revision != null) {
			string rev_text = string.Format("SVN {0}", revision );
		    GUI.Label(new Rect(10, 610, 180, 30), rev_text);
		}
	}
}
