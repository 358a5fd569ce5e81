/*
 * Fakes a spin about Y by setting local scale x to the cosine of an angle that grows by spd times
 * YmCmnLib's count value each frame. Begin saves the scale and End restores it.
 */
using UnityEngine;

public class ScaleRotation : MonoBehaviour
{
    public float spd;

    private Vector3 m_defScale;
    private float f;

    public void Begin()
    {
        m_defScale = transform.localScale;
        f = 0f;
        enabled = true;
    }

    public void End()
    {
        transform.localScale = m_defScale;
        f = 0f;
        enabled = false;
    }

	void Update ()
    {
        Vector3 pos = transform.localScale;

        f += spd * Singleton<YmCmnLib>.GetInstance().GetCountValue();
        
        pos.x = Mathf.Cos(f);
        transform.localScale = pos;
	}
}
