/*
 * Holds references to the parts of one friend-selection panel. Its constructor finds each part by
 * a fixed path under the given root transform. Nothing is cached or refreshed later, so each
 * instance is bound to a single panel object. Callers reach the fields directly to set text and
 * sprites, to toggle the effect objects and to handle the button. The paths must match the prefab
 * hierarchy exactly.
 */
using UnityEngine;

internal class SelFriendPanel
{
	public UISprite m_SpriteBasePanel;

	public UILabel m_LabelFriendName;

	public UILabel m_LabelFriendRank;

	public UILabel m_LabelGetPoint;

	public UILabel m_LabelLeaderSkillFlavor;

	public UILabel m_LabelLeaderSkillName;

	public UISprite m_SpriteFriendIcon;

	public UISprite m_SpriteMainCharaPanel;

	public UILabel m_LabelMainCharaLevel;

	/// <summary>
	/// This field is a UITexture, not a UISprite, so callers assign a texture rather than a sprite
	/// name.
	/// </summary>
	public UITexture m_SpriteMainCharaIcon;

	public UILabel m_LabelMainCharaParaText;

	/// <summary>
	/// Despite its name, this is a UISprite rather than a label.
	/// </summary>
	public UISprite m_LabelMainCharaParaSprite;

	/// <summary>
	/// The three effect objects and m_LimitBreakBase are stored as GameObjects so that callers can
	/// turn them on and off with SetActive.
	/// </summary>
	public GameObject m_SpriteEffect;

	public GameObject m_SpriteEffect2;

	public GameObject m_SpriteEffect3;

	/// <summary>
	/// This is the root child ButtonFriend; every other part is found beneath it, mostly under
	/// SpriteBasePanel.
	/// </summary>
	public UIButtonCustom m_ButtonFriend;

	public UISprite m_SpriteGachaBase;

	public UILabel m_SpriteGachaLabelPlus;

	public UILabel m_SpriteGachaLabelNum;

	public GameObject m_LimitBreakBase;

	/// <summary>
	/// If a path is not found, FindChild returns null and the chained call throws, so a renamed
	/// prefab child breaks construction.
	/// </summary>
	public SelFriendPanel(Transform tr)
	{
		this.m_SpriteBasePanel = tr.FindChild("ButtonFriend/SpriteBasePanel").GetComponent<UISprite>();
		this.m_LabelFriendName = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelFriendName").GetComponent<UILabel>();
		this.m_LabelFriendRank = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelFriendRank").GetComponent<UILabel>();
		this.m_LabelGetPoint = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelGetPoint").GetComponent<UILabel>();
		this.m_LabelLeaderSkillFlavor = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelLeaderSkillFlavor").GetComponent<UILabel>();
		this.m_LabelLeaderSkillName = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelLeaderSkillName").GetComponent<UILabel>();
		this.m_SpriteFriendIcon = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteFriendIcon").GetComponent<UISprite>();
		this.m_SpriteMainCharaPanel = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel").GetComponent<UISprite>();
		this.m_LabelMainCharaLevel = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/LabelMainCharaLevel").GetComponent<UILabel>();
		this.m_LabelMainCharaParaText = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/LabelMainCharaParaText").GetComponent<UILabel>();
		this.m_LabelMainCharaParaSprite = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/LabelMainCharaParaSprite").GetComponent<UISprite>();
		this.m_SpriteMainCharaIcon = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteMainCharaIcon").GetComponent<UITexture>();
		this.m_SpriteEffect = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteEffect").gameObject;
		this.m_SpriteEffect2 = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteEffect02").gameObject;
		this.m_SpriteEffect3 = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteEffect03").gameObject;
		this.m_ButtonFriend = tr.FindChild("ButtonFriend").GetComponent<UIButtonCustom>();
		this.m_SpriteGachaBase = tr.FindChild("ButtonFriend/SpriteBasePanel/ContainerGacha/SpriteBase").GetComponent<UISprite>();
		this.m_SpriteGachaLabelPlus = tr.FindChild("ButtonFriend/SpriteBasePanel/ContainerGacha/SpriteBase/LabelPlus").GetComponent<UILabel>();
		this.m_SpriteGachaLabelNum = tr.FindChild("ButtonFriend/SpriteBasePanel/ContainerGacha/SpriteBase/LabelNum").GetComponent<UILabel>();
		this.m_LimitBreakBase = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/LimitBreakBase").gameObject;
	}
}
