//-----------------------------------------------------------------------------------
//　エクストラアクションビヘイビア
//
//-----------------------------------------------------------------------------------
using UnityEngine;
using System;
using DorviTra = YmCmnLib;

/// <summary>
/// Settings for one ExtraAction: workType selects the motion, and the other fields are read only by
/// the motions that use them.
/// </summary>
[Serializable()]
public class ExtraActionParam
{
    /// <summary>
    /// 種類
    /// </summary>
    public enum WORK_TYPE
    {
        /// <summary>
        /// コイン取得時回転
        /// </summary>
        SCALE_ROTATION,

        /// <summary>
        /// プレゼント取得時・ボーナスコイン獲得時　反転
        /// </summary>
        SCALE_FLIP,

        /// <summary>
        /// 花火演出時骨格アニメーション揺らぎ
        /// </summary>
        QUAKE,

        /// <summary>
        /// 花火演出時骨格アニメーションディスプレイ外・画面入り切り
        /// </summary>
        DISP_BOUNDING,

        /// <summary>
        /// 放物線（花火演出時・果実落下時）
        /// </summary>
        PARABOLIC_MOTION,

        /// <summary>
        /// 花火演出時骨格アニメーション喜び
        /// </summary>
        ANIM_SMILE,


        /// <summary>
        /// 花火演出時骨格アニメーションアイドル
        /// </summary>
        ANIM_IDLE,

        /// <summary>
        /// 花火演出時骨格アニメーションくるくる回す
        /// </summary>
        ANIM_SPIN,

        /// <summary>
        // 移動エフェクト 再生
        /// </summary>
        MOVE_EFFECT_ON,

        /// <summary>
        /// 移動エフェクト 停止
        /// </summary>
        MOVE_EFFECT_OFF,

        /// <summary>
        /// プレゼント落下とBOUND
        /// </summary>
        DROP_PRESENT,
    }

    /// <summary>
    /// frame is the length in count units, num the number of bounces, timming the particle
    /// interval, and callbacks the message names sent when the action finishes.
    /// </summary>
    public WORK_TYPE workType;
    public bool isScaleRotation;
    public bool isOwnPosParticle;
    public Vector3 tgtPos;
    public Vector3 addPos;
    public float spd;
    public float coefficient = 1.0f;
    public int frame;
    public int num;
    public float timming;
    public string[] callbacks;
}


/// <summary>
/// Runs one visitor effect chosen by m_Param.workType: Start records the starting state, and Update
/// advances it by the shared count value. Most motions finish by sending OnActionFinish, disabling
/// themselves and then sending each callback name.
/// </summary>
public class ExtraAction : MonoBehaviour
{


	/// <summary>
	/// GRAVITY and DT are used only in the PARABOLIC_MOTION start speed; their product, -0.49, is
	/// the per-unit fall that Update applies.
	/// </summary>
	private const float GRAVITY = -9.8f;
    private const float DT = 0.05f;

    //抽象クラスにしてみたが、引数を返す関数でエラーが出るのでやめ
    public ExtraActionParam m_Param;


    int m_visitorId = -1;
    VisitorMain m_visitorMain;


    Vector3 m_Pos;
    Vector3 m_WorkPos;
    Vector3 m_To;
    Vector3 m_Move;
    Vector3 m_Scale;
    float m_Rad;
    bool m_isRev;
    float m_Count;
	/// <summary>
	/// 演出回数
	/// </summary>
    int m_Num;
    
    
	const float kBound = 1.0f;
    /// <summary>
    /// Twelve bounce targets around the screen edge, in order: indexes 0–2 along the top, 3–5 on
    /// the right, 6–8 along the bottom and 9–11 on the left.
    /// </summary>
    static Vector3[] m_tblBoundTgtPos = { 
					  new Vector3(-kBound * 320.0f, 478.0f, 0.0f),
                      new Vector3(0.0f, 478.0f, 0.0f),
                      new Vector3(kBound * 320.0f, 478.0f, 0.0f),
                      new Vector3(638.0f, 300.0f, 0.0f),
                      new Vector3(638.0f, 0.0f, 0.0f),
                      new Vector3(638.0f, -200.0f, 0.0f),
                      new Vector3(kBound * 320.0f, -563.0f, 0.0f),
                      new Vector3(0.0f, -563.0f, 0.0f),
                      new Vector3(-kBound * 320.0f, -563.0f, 0.0f),
                      new Vector3(-638.0f, -200.0f, 0.0f),
                      new Vector3(-638.0f, 0.0f, 0.0f),
                      new Vector3(-638.0f, 300.0f, 0.0f)};
	/// <summary>
	/// Boundでのみ使う
	/// </summary>
    int m_Idx;
    /// <summary>
    /// 花火演出時、退避用depth
    /// </summary>
    int m_depth;

    NGUIParticlePool m_Particle;
    float m_timmingCount;


    DropBoxUpdate m_presentBox;


    void Start()
    {
        if (m_visitorMain == null)
        {
            // The object name is "<prefix>_<index>"; the visitor is the VisitorMain on this object.
            m_visitorId = int.Parse(name.Split('_')[1]);
            m_visitorMain = GetComponent<VisitorMain>();
        }

        switch (m_Param.workType)
        {
            case ExtraActionParam.WORK_TYPE.SCALE_ROTATION:
                m_Scale = transform.localScale;
                break;
            case ExtraActionParam.WORK_TYPE.SCALE_FLIP:
                m_Scale = transform.localScale;
                // A box that starts mirrored begins at π and turns backward, so in both cases the
                // flip ends at the opposite sign.
                if (m_Scale.x < 0.0f)
                {
                    m_Rad = 3.14f;
                    m_isRev = true;
                }
                break;
            case ExtraActionParam.WORK_TYPE.QUAKE:
                m_Pos = transform.localPosition;
                break;
            case ExtraActionParam.WORK_TYPE.DISP_BOUNDING:
                m_Pos = transform.localPosition;
                m_Scale = transform.localScale;
                m_WorkPos = m_Pos;
                m_Idx = UnityEngine.Random.Range(0, m_tblBoundTgtPos.Length);
                m_To = m_tblBoundTgtPos[m_Idx];
                m_Move = (m_To - m_WorkPos).normalized;
                m_Num = 0;
                // LookRotation on (x, 0, y) gives a yaw of atan2(x, y) in degrees, and negating it
                // as a z rotation points the sprite along its travel. Moving right (1,0) gives yaw
                // 90 and z -90.
                float rot = Quaternion.LookRotation(new Vector3(m_Move.x, 0.0f, m_Move.y)).eulerAngles.y;
                transform.eulerAngles = new Vector3(0.0f, 0.0f, -rot);

                UISprite sprite = GetComponent<UISprite>();
                // The original depth is saved so the bounce-end step can restore it after the
                // raise of 800.
                m_depth = sprite.depth;
				// 演出中により手前に出す
                sprite.depth += 20 * 40;
				// エフェクトレイヤーのコンポーネント取得＆取得オブジェクトがアクティブであることを確認すること　シーン最初のフレームでNull戻りのためエラー発生する場合がある
                m_Particle = transform.parent.parent.FindChild("EffectParticle").GetComponent<NGUIParticlePool>();

                break;
            case ExtraActionParam.WORK_TYPE.PARABOLIC_MOTION:
                m_Pos = transform.localPosition;
                float tmpFrame = (float)m_Param.frame;
                // The horizontal speed covers the distance in frame units. The vertical speed,
                // solved in coefficient-scaled space, lands on tgtPos.y after frame units of -0.49
                // gravity. For example, frame 20 and a rise of 100 give (100 + 98) / 20 = 9.9.
                m_Move.x = (m_Param.tgtPos.x - m_Pos.x) / tmpFrame;
                float tmpPosY = m_Param.tgtPos.y * m_Param.coefficient - m_Pos.y * m_Param.coefficient;
                m_Move.y = (tmpPosY - 0.5f * tmpFrame * tmpFrame * GRAVITY * DT) / tmpFrame;
                break;
            case ExtraActionParam.WORK_TYPE.ANIM_SMILE:
                m_visitorMain.PlayAnimationStrong(VisitorMain.VISITOR_ANIM.GET, OnFinishedAnimation);
                break;
            case ExtraActionParam.WORK_TYPE.ANIM_IDLE:
                m_visitorMain.PlayAnimationStrong(VisitorMain.VISITOR_ANIM.IDLE, OnFinishedAnimation);
                break;
            case ExtraActionParam.WORK_TYPE.ANIM_SPIN:
                // No finish callback is passed for the spin animation, so this action does not
                // send OnActionFinish from here.
                m_visitorMain.PlayAnimationStrong(VisitorMain.VISITOR_ANIM.IDOL_ACTION_MAX);
                break;
            case ExtraActionParam.WORK_TYPE.MOVE_EFFECT_ON:               
                transform.GetSafeComponent<VisitorMoveEffectUpdate>().enabled = true;
                break;
            case ExtraActionParam.WORK_TYPE.MOVE_EFFECT_OFF:
                transform.GetSafeComponent<VisitorMoveEffectUpdate>().enabled = false;
                // This work type finishes inside Start and never updates.
                transform.SendMessage("OnActionFinish");
                enabled = false;
                break;
            case ExtraActionParam.WORK_TYPE.DROP_PRESENT:
                if (m_presentBox == null)
                {
                    m_presentBox = transform.SafeFind("PresentBox").GetSafeComponent<DropBoxUpdate>();
                }
                // The box is activated and set up here; Update then finishes the action once the
                // box deactivates itself.
                m_presentBox.gameObject.SetActive(true);
                m_presentBox.Setting();
                m_presentBox.enabled = true;
                break;
        }

        if (m_Param.isScaleRotation)
        {
            // Scale rotation can be layered on any work type, so the base scale is captured again
            // after the work-type setup.
            m_Scale = transform.localScale;
        }
    }

    public void OnFinishedAnimation()
    {
        transform.SendMessage("OnActionFinish");
        enabled = false;
    }

    public ExtraActionParam GetParam()
    {
        return m_Param;
    }

    public ExtraAction Clone()
    {
        ExtraAction p = new ExtraAction();
        p.m_Param = new ExtraActionParam();
        p.m_Param.workType = m_Param.workType;
        p.m_Param.isScaleRotation = m_Param.isScaleRotation;
        p.m_Param.isOwnPosParticle = m_Param.isOwnPosParticle;
        p.m_Param.tgtPos = m_Param.tgtPos;
        p.m_Param.addPos = m_Param.addPos;
        p.m_Param.spd = m_Param.spd;
        p.m_Param.coefficient = m_Param.coefficient;
        p.m_Param.frame = m_Param.frame;
        p.m_Param.num = m_Param.num;
        p.m_Param.timming = m_Param.timming;
        // The callbacks array is copied element by element, so the clone never shares it;
        // callbacks must not be null.
        p.m_Param.callbacks = new string[m_Param.callbacks.Length];
        for (int i = 0; i < m_Param.callbacks.Length; ++i)
        {
            p.m_Param.callbacks[i] = m_Param.callbacks[i];
        }

        return p;
    }

    public void Copy(ExtraActionParam base_)
    {
        m_Param = new ExtraActionParam();
        m_Param.workType = base_.workType;
        m_Param.isScaleRotation = base_.isScaleRotation;
        m_Param.isOwnPosParticle = base_.isOwnPosParticle;
        m_Param.tgtPos = base_.tgtPos;
        m_Param.addPos = base_.addPos;
        m_Param.spd = base_.spd;
        m_Param.coefficient = base_.coefficient;
        m_Param.frame = base_.frame;
        m_Param.num = base_.num;
        m_Param.timming = base_.timming;
        m_Param.callbacks = new string[base_.callbacks.Length];
        for (int i = 0; i < base_.callbacks.Length; ++i)
        {
            m_Param.callbacks[i] = base_.callbacks[i];
        }
    }

    /// <summary>
    /// Adds this frame's count value and reports true once the total reaches m_Param.frame; the
    /// caller must reset m_Count to start a new leg.
    /// </summary>
    bool CountUpdate()
    {
        m_Count += Singleton<DorviTra>.GetInstance().GetCountValue();
        if (m_Count >= m_Param.frame)
        {
            return true;
        }
        return false;
    }

    float GetDeltaTimeSpd()
    {
        return m_Param.spd * Singleton<DorviTra>.GetInstance().GetCountValue();
    }

    void Update()
    {
        // The x scale follows cos of an angle that grows without end, giving a continuous coin
        // spin with no finish of its own.
        if (m_Param.workType == ExtraActionParam.WORK_TYPE.SCALE_ROTATION || m_Param.isScaleRotation)
        {
            Vector3 tmpScale = m_Scale;
            tmpScale.x = Mathf.Cos(m_Rad);
            transform.localScale = tmpScale;
            m_Rad += GetDeltaTimeSpd();
        }

        switch (m_Param.workType)
        {
            case ExtraActionParam.WORK_TYPE.SCALE_FLIP:
                if (!m_isRev)
                {
                    m_Rad += GetDeltaTimeSpd();
                }
                else
                {
                    m_Rad -= GetDeltaTimeSpd();
                }

                Vector3 tmpScale = m_Scale;
                tmpScale.x = Mathf.Cos(m_Rad);
                transform.localScale = tmpScale;

                // The flip ends when the angle leaves the range between 0 and 3.14, in whichever
                // direction it is turning.
                if (m_Rad >= 3.14f || m_Rad <= 0.0f)
                {
                    transform.SendMessage("OnActionFinish");
                    enabled = false;
                    if (m_Param.callbacks.Length > 0)
                    {
                        for (int i = 0; i < m_Param.callbacks.Length; ++i)
                        {
                            transform.SendMessage(m_Param.callbacks[i]);
                        }
                    }
                }
                break;
            case ExtraActionParam.WORK_TYPE.QUAKE:
                Vector3 cPos = m_Pos;
                cPos += m_Param.addPos * Mathf.Sin(m_Rad);
                transform.localPosition = cPos;
                // Wrapping at 3.14 keeps sin non-negative, so the shake offsets only along +addPos
                // and falls back to the rest position.
                m_Rad = (m_Rad + GetDeltaTimeSpd()) % 3.14f;

                if (CountUpdate())
                {
                    transform.localPosition = m_Pos;
                    transform.SendMessage("OnActionFinish");
                    enabled = false;
                    if (m_Param.callbacks.Length > 0)
                    {
                        for (int i = 0; i < m_Param.callbacks.Length; ++i)
                        {
                            transform.SendMessage(m_Param.callbacks[i]);
                        }
                    }
                }
                break;
            case ExtraActionParam.WORK_TYPE.DISP_BOUNDING:
                // Bounce movement is spd times the unit direction per frame and is not scaled by
                // the count value; only the leg length uses the count.
                Vector3 mV = transform.localPosition + m_Move * m_Param.spd;

                transform.localPosition = mV;

                if (CountUpdate())
                {
                    m_Num++;
                    if (m_Num < m_Param.num)
                    {
                        transform.localPosition = m_tblBoundTgtPos[m_Idx];

                        m_Count = 0.0f;
                        // k = p + U(q ~ r)
                        int tmpIdx = (m_Idx + UnityEngine.Random.Range(4, 9)) % 12;
                        Debug.Log(m_Idx.ToString() + " > " + tmpIdx.ToString());
                        m_Idx = tmpIdx;

                        m_To = m_tblBoundTgtPos[m_Idx];
                        m_Move = (m_To - m_WorkPos).normalized;
                        float rot = Quaternion.LookRotation(new Vector3(m_Move.x, 0.0f, m_Move.y)).eulerAngles.y;
                        transform.eulerAngles = new Vector3(0.0f, 0.0f, -rot);
                    }
                    else
                    {
                        // バウンド終了
                        transform.GetComponent<UISprite>().depth = m_depth;
                        // At the end, the sprite is parked 1024 units above its start and its
                        // rotation is cleared.
                        transform.localPosition = m_Pos + Vector3.up * 1024.0f;
                        transform.eulerAngles = Vector3.zero;
                        transform.SendMessage("OnActionFinish");
                        enabled = false;
                        if (m_Param.callbacks.Length > 0)
                        {
                            for (int i = 0; i < m_Param.callbacks.Length; ++i)
                            {
                                transform.SendMessage(m_Param.callbacks[i]);
                            }
                        }
                    }
                }
                break;
            case ExtraActionParam.WORK_TYPE.PARABOLIC_MOTION:
                Vector3 tmpMove = m_Move * Singleton<DorviTra>.GetInstance().GetCountValue();//アセット単位の移動量
                // Both the stored speed and this frame's step get the gravity term, so the step
                // falls faster than the stored speed alone would give.
                m_Move.y += -0.49f * Singleton<DorviTra>.GetInstance().GetCountValue();
                tmpMove.y += -0.49f * Singleton<DorviTra>.GetInstance().GetCountValue();

                Vector3 tmpPos = transform.localPosition;//ローカル位置
                tmpPos.x += tmpMove.x;//ローカル位置XにアセットXの移動量を足す
                // 本来左右だけに傾ける補正値
                tmpPos.y *= m_Param.coefficient;//Y位置を比率分小さくする
                tmpPos.y += tmpMove.y;//小さな位置にアセット単位の移動量を足す
                tmpPos.y /= m_Param.coefficient;//足しこんだYを比率分大きくする
                transform.localPosition = tmpPos;

                if (CountUpdate())
                {
                    transform.localPosition = m_Pos + Vector3.up * 1024.0f;
                    transform.SendMessage("OnActionFinish");
                    enabled = false;
                    if (m_Param.callbacks.Length > 0)
                    {
                        for (int i = 0; i < m_Param.callbacks.Length; ++i)
                        {
                            transform.SendMessage(m_Param.callbacks[i]);
                        }
                    }
                }
                break;

            case ExtraActionParam.WORK_TYPE.DROP_PRESENT:
                // The action ends once DropBoxUpdate.OnFinishedFade has deactivated the box.
                if (!m_presentBox.gameObject.activeSelf)
                {
                    transform.SendMessage("OnActionFinish");
                    enabled = false;
                }
                break;
		}

        if (m_Param.isOwnPosParticle)
        {
            m_timmingCount += Singleton<DorviTra>.GetInstance().GetCountValue();
            if (m_timmingCount >= m_Param.timming)
            {
                // Subtracting the interval keeps any extra count, so particles stay evenly spaced
                // even when the count value varies.
                m_timmingCount -= m_Param.timming;
                m_Particle.Disp(transform.localPosition, 0.5f, 0.5f, -1, false);
            }
        }
    }
}
