/*
 * Debug buttons for rhythm play that set static flags on RhythmController and RhythmTestData for
 * other code to act on.
 */
using UnityEngine;

// Debug表示用
public class DevGUIMusic : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    void OnGUI()
    {
        GUI.matrix = DevGUI.GetScreenFitGUIMatrix();

        if (GUI.Button(new Rect(20, 100, 200, 100), "Auto Play"))
        {
            Rhythm.RhythmController.change_auto_play = true;
        }
        if (GUI.Button(new Rect(20, 300, 200, 100), "End Play"))
        {
            Rhythm.RhythmController.change_end_play = true;
        }
        if (GUI.Button(new Rect(20, 500, 200, 100), "Musical Debug Disp"))
        {
            // This button only ever sets the flag to true, while the dummy jacket button below
            // toggles its flag.
            Rhythm.RhythmTestData.GetInstance().isDebugDisp = true;
        }
        if (GUI.Button(new Rect(320, 100, 200, 100), "Musical Dummy Jacket&Bg"))
        {
            Rhythm.RhythmTestData.GetInstance().isDummyJacketAndBg = !Rhythm.RhythmTestData.GetInstance().isDummyJacketAndBg;
        }
    }
}
