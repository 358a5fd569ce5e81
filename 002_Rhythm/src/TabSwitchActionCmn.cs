/*
 * Animates a tab button between off, on and disabled looks using TweenPosition components indexed
 * by tweenGroup. Turning on plays tween 0 forward, and OnFinishedDown then shows the on sprite and
 * plays tween 1 forward. Turning off plays tween 1 in reverse, and OnFinishedUp then shows the off
 * sprite and plays tween 0 in reverse.
 */
using UnityEngine;

public class TabSwitchActionCmn : MonoBehaviour
{
    public bool SwitchFlag
    {
        get { return m_switch; }
    }
    public bool DisableFlag
    {
        get { return m_disable; }
    }

    private bool m_switch = false;
    private bool m_disable = false;
    private TweenPosition[] m_action = null;

    private UISprite m_sprite = null;
    private UILabel m_label = null;

    private void Awake()
    {
		TweenPosition[] tween = GetComponents<TweenPosition>();
		m_action = new TweenPosition[ tween.Length];
		foreach( TweenPosition tp in tween)
		{
			// tweenGroup values must run from 0 to count-1 with no repeats, or this index goes out
			// of range or leaves a slot null; Switch needs groups 0 and 1.
			m_action[tp.tweenGroup] = tp;
		}
	        m_sprite = transform.SafeFind("Background").GetComponent<UISprite>();
        m_label = transform.SafeFind("Label").GetComponent<UILabel>();
        SetSpriteOff();
    }
    private void SetSpriteOff()
    {
        m_sprite.spriteName = "cmn_tab_off";
        m_label.color = new Color( 1.0f, 0.84313726f, 1.0f);
    }
    private void SetSpriteOn()
    {
        m_sprite.spriteName = "cmn_tab_on";
        m_label.color = new Color( 0.96078431f, 0.68235296f, 0.21176471f);
    }
    private void SetSpriteDisable()
    {
        m_sprite.spriteName = "cmn_tab_disable";
        m_label.color = new Color( 0.78431374f, 0.78431374f, 0.78431374f);
    }

    public void SetLabelText( string _str)
    {
        m_label.text = _str;
    }

    public void Switch()
    {
        m_switch = !m_switch;
        if (m_switch)
        {
            m_action[0].PlayForward();
        }
        else
        {
            m_action[1].PlayReverse();
        }
    }

    public void SwitchOff()
    {
		// Ignored while disabled or already off, unlike Switch, which always toggles.
		if( m_disable) return;
        if( m_switch == false) return;
        Switch();
    }
    public void SwitchOn()
    {
		if( m_disable) return;
        if( m_switch) return;
        Switch();
    }
    /// <summary>
    /// Blocks clicks by turning the collider off and moves the tab to local y 207 without tweening;
    /// m_switch is cleared so a later DisableOff starts from off.
    /// </summary>
    public void DisableOn()
    {
        m_disable = true;
        m_switch = false;
        collider.enabled = false;
        Vector3 tPos = gameObject.transform.localPosition;
        gameObject.transform.localPosition = new Vector3( tPos.x, 207.0f, tPos.z);
        SetSpriteDisable();
    }
    public void DisableOff()
    {
        m_disable = false;
        m_switch = false;
        collider.enabled = true;
        m_action[0].PlayReverse();
        SetSpriteOff();
    }

    // 各トゥイーンの有効化無効化は呼び出し側で行う
    public void OnFinishedDown()
    {
        if (m_switch)
        {
            SetSpriteOn();
            m_action[1].PlayForward();
        }
    }
    public void OnFinishedUp()
    {
        if (!m_switch)
        {
            SetSpriteOff();
            m_action[0].PlayReverse();
        }
    }
}
