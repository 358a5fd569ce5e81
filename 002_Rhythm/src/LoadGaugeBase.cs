/*
 * Smooths the progress bar toward the target value each frame, writes that value as a percentage
 * label, and shows the download label only while loading and below full.
 */
using UnityEngine;

public class LoadGaugeBase : MonoBehaviour
{
    public bool isLoading = false;
    public AnimProgressbar m_Progressbar;
    public UILabel m_labelPersent;
    public GameObject m_labelDownload;

    [Range(0.0f, 1.0f)]
    public float value = 1.0f;
    private float	view_value;

    void Start () {
        view_value = 0.0f;
    }

    void Update()
    {
        //現在値が連続でアニメーションできる範囲値ならそのまま加算して値を出力する
        float rate = value - view_value;
        // E.g. at 0.016 s per frame the threshold is 0.0016 and each frame closes 16% of a larger
        // gap; smaller gaps or a falling value snap straight to value.
        if (rate > 0.01f * Time.deltaTime * 10) {
            view_value = Mathf.Lerp(view_value, value, Time.deltaTime * 10);
        } else {
            view_value = value;
        }

        if (view_value > 1.0f) {
            view_value = 1.0f;
        }
        m_Progressbar.value = view_value;
        m_labelPersent.text = ((100 * view_value).ToString ("f2") + "%");

        if (view_value >= 1 || !isLoading) {
            if (m_labelDownload.activeSelf) {
                m_labelDownload.SetActive (false);
            }
        } else {
            if (!m_labelDownload.activeSelf) {
                m_labelDownload.SetActive (true);
            }
        }
    }
}
