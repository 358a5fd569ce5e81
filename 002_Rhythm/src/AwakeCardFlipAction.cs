/*
 * Flips a card by driving its x scale from cardScaleMin to cardScaleMax with the attached
 * TweenParam's value. All child UITextures are tinted backColor while the x scale is negative and
 * frontColor otherwise. OnFinishedTween sets the final value 1 when the tween ends.
 */
using UnityEngine;



public class AwakeCardFlipAction : MonoBehaviour {
    private UITexture[] m_texList;
    private float m_scaleLength;
    private TweenParam m_tweenParam;

    public float cardScaleMin = -0.13f;
    public float cardScaleMax = 0.71f;

    public Color backColor = Color.black;
    public Color frontColor = Color.white;

    void Awake() {
        if( m_tweenParam == null ) {
            m_tweenParam = GetComponent<TweenParam>();
            EventDelegate.Add( m_tweenParam.onFinished, OnFinishedTween );
        }
        m_texList = GetComponentsInChildren<UITexture>();
        m_scaleLength = cardScaleMax - cardScaleMin;
    }

    public void OnFinishedTween() {
        RenewScale( 1.0f );
    }

    private void RenewScale( float value_ ) {
        // With the default scales, value 0.5 gives x = -0.13 + 0.84 × 0.5 = 0.29, so the front
        // colour is used. Value 0.1 gives -0.046, so the back colour is used.
        var scale = new Vector3( cardScaleMin + m_scaleLength * value_, cardScaleMax, 1.0f );
        transform.localScale = scale;

        if( 0f > scale.x ) {
            foreach( var tex in m_texList ) {
                tex.color = backColor;
            }
        } else {
            foreach( var tex in m_texList ) {
                tex.color = frontColor;
            }
        }
    }

    void Update() {
        if( !m_tweenParam.enabled )
            return;
        RenewScale( m_tweenParam.value.x );
    }
}
