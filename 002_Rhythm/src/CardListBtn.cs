/*
 * Switches a dialog button between a dimmed OFF look and a lit ON look. ON picks a blue or red
 * sprite by Type and replays DecideAnim's colour and scale tweens. kMode starts as NONE, and Start
 * sets OFF only if no mode was set earlier.
 */
using UnityEngine;

public class CardListBtn : MonoBehaviour 
{
	public enum MODE
	{
		NONE,
		OFF,
		ON,
	}
	public enum TYPE
	{
		OK,
		NG,
	};
	public UISprite		BtnImg;
	public GameObject	DecideAnim;
	public UILabel		BtnLabel;
	public TYPE			Type;
	MODE				kMode;

	void Awake()
	{
	}

	// 初期処理
	void Start()
	{
		if( kMode == MODE.NONE ) { SetMode(MODE.OFF); }
	}
	void Update()
	{
	}

	public void SetMode( MODE _mode )
	{
		// Repeating the current mode does nothing, so the tweens are not restarted.
		if( kMode == _mode ) { return; }
		switch( _mode )
		{
		case MODE.ON:
			DecideAnim.SetActive(true);
			ChangeSprite(BtnImg, (Type==TYPE.OK) ? "cmn_win_button_blue" : "cmn_win_button_red" );

			TweenColor c = DecideAnim.GetSafeComponent<TweenColor>();
			TweenScale s = DecideAnim.GetSafeComponent<TweenScale>();
			c.ResetToBeginning();
			c.PlayForward();
			s.ResetToBeginning();
			s.PlayForward();
			BtnLabel.color = Color.white;
			break;
		case MODE.OFF:
		// NONE falls here too: it shows the OFF look but is stored as NONE.
		default:
			DecideAnim.SetActive(false);
			ChangeSprite(BtnImg, "layout_button_black" );
			BtnLabel.color = new Color32(197,197,197,255);
			break;
		}
		kMode = _mode;
	}

	/// <summary>
	/// Spriteを切り替えます
	/// </summary>
	void ChangeSprite(UISprite spr_, string name_)
	{
		spr_.spriteName = name_;
	}

}
