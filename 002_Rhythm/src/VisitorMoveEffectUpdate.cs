//-----------------------------------------------------------------------------------
//　移動エフェクト：有効な間、お客さんの位置にパーティクルを出す
//
//-----------------------------------------------------------------------------------
using UnityEngine;

public class VisitorMoveEffectUpdate : MonoBehaviour
{
    /// <summary>
    /// パーティクルを出す間隔（60fps のカウント単位）
    /// </summary>
    public float timming = 3.0f;

    NGUIParticlePool m_Particle;
    float m_timmingCount;

    void OnEnable()
    {
        m_timmingCount = 0.0f;
    }

    void Update()
    {
        if (m_Particle == null)
        {
            // The same particle layer the extra actions use, two levels up from the visitor.
            m_Particle = transform.parent.parent.FindChild("EffectParticle").GetComponent<NGUIParticlePool>();
        }
        m_timmingCount += Singleton<YmCmnLib>.GetInstance().GetCountValue();
        if (m_timmingCount >= timming)
        {
            m_timmingCount -= timming;
            m_Particle.Disp(transform.localPosition, 0.5f, 0.5f, -1, false);
        }
    }
}
