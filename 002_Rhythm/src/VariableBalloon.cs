/*
 * Every frame, sizes a balloon to its label. Text longer than LONG_TEXTNUM characters uses the
 * long width and position; other text uses the short ones.
 */
using UnityEngine;

public class VariableBalloon : MonoBehaviour {
	public int LONG_TEXTNUM  = 6;//ワードを何文字以上とするか
	public int LONG_WIDTH    = 290;
	public int SHORT_WIDTH   = 138;
	public int BALLOON_MARGIN= 10;//左右を含むwidth
	
	public int LONG_POSITION = 30; //表示位置
	public int SHORT_POSITION= 0;  //表示位置
	
	public UILabel m_label;
	public UISprite m_sprite;
	public TweenPosition m_tweenPosition;

	void Start () {
	}
	
	void Update () {
		int len = m_label.text.Length;
		// With the defaults, a 7-character text gets label and sprite widths of 290 and 300 at x
		// 30. A 6-character text gets widths of 138 and 148 at x 0.
		if (len > LONG_TEXTNUM) {
			m_label.width = LONG_WIDTH;
			m_sprite.width = LONG_WIDTH + BALLOON_MARGIN;
			m_tweenPosition.from.x = LONG_POSITION;
			m_tweenPosition.to.x   = LONG_POSITION;
		} else {
			m_label.width = SHORT_WIDTH;
			m_sprite.width = SHORT_WIDTH + BALLOON_MARGIN;
			m_tweenPosition.from.x = SHORT_POSITION;
			m_tweenPosition.to.x   = SHORT_POSITION;
		}
	}
}
