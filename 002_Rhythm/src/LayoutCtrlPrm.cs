/*
 * Holds the working state of a theater layout editor: the selected tab, item and pending prices,
 * plus the UI widgets that preview stage, walls, floor, chairs and twelve interior slots. Setting
 * must run first to bind the parent LayoutMain and its LayoutLocalUserStatus and to allocate the
 * interior arrays. Preview methods start asset loads by creating TextureAssetCallBack or
 * VisitorAtlasAssetCallback objects, bound by ref to the target widget fields, with asset names
 * taken from the user status lists. RenewStatus applies a purchase to the player's currencies and
 * owned counts, and the info methods fill the labels for tgtData.
 */
using System.Collections.Generic;
using UnityEngine;

public class LayoutCtrlPrm
{
	public enum TAB_ID
	{
		STAGE,
		WALL,
		FLOOR,
		CHAIR,
		INTERIOR
	}

	/// <summary>
	/// Callbacks queued by SetTheaterAvatorDispAll and run once by
	/// OnFinishedSetTheaterAvatorDispAll.
	/// </summary>
	private List<EventDelegate> m_layoutCallback;

	private LayoutMain m_parent;

	private LayoutLocalUserStatus m_userStatus;

	public LayoutCtrlPrm.TAB_ID tab;

	public int idx;

	public int id;

	/// <summary>
	/// EP total of pending purchases. RenewAvatorPriceColor compares it plus tgtData.price against
	/// the player's emotional balance, and RenewStatus subtracts it.
	/// </summary>
	public int buyPriceEp;

	/// <summary>
	/// Jewel counterpart of buyPriceEp, subtracted from playerState.jewel in RenewStatus.
	/// </summary>
	public int buyPriceStone;

	public GameObject dummyFrame;

	public AvatarData tgtData;

	public UITexture stageTex;

	public TextureAssetCallBack stageTexCb;

	public UITexture wallTexL;

	public TextureAssetCallBack wallTexLCb;

	public UITexture wallTexR;

	public TextureAssetCallBack wallTexRCb;

	public UITexture floorTex;

	public TextureAssetCallBack floorTexCb;

	public GameObject chairPrefab;

	public VisitorAtlasAssetCallback chairPrefabCb;

	public UISprite[] chairSprite;

	public UITexture[] interiorTex;

	public TextureAssetCallBack[] interiorTexCb;

	public UITexture avatorTex;

	public TextureAssetCallBack avatorTexCb;

	public UILabel priceLabel;

	public UISprite priceIcon;

	public UILabel numLabel;

	public UILabel nameLabel;

	public UILabel nameShadowLabel;

	public UILabel seriesNameLabel;

	public UILabel seriesEffectLabel;

	public UILabel seriesEffectShadowLabel;

	public UILabel setEffectLabel;

	public UILabel setEffectShadowLabel;

	public UILabel setPlaceLabel;

	public UILabel setPlaceShadowLabel;

	/// <summary>
	/// Leaves the preview widget references unset and sizes interiorTex and interiorTexCb to 12
	/// slots indexed by placement id. The interior widgets are null after this and must be assigned
	/// before ChangeInteriorTexture runs, since it dereferences them.
	/// </summary>
	public void Setting(LayoutMain parent_)
	{
		this.m_layoutCallback = new List<EventDelegate>();
		this.m_parent = parent_;
		this.m_userStatus = parent_.m_userStatus;
		this.stageTex = null;
		this.wallTexL = null;
		this.wallTexR = null;
		this.floorTex = null;
		this.chairPrefab = null;
		this.chairSprite = null;
		this.interiorTex = new UITexture[12];
		for (int i = 0; i < 12; i++)
		{
			this.interiorTex[i] = null;
		}
		this.interiorTexCb = new TextureAssetCallBack[12];
	}

	/// <summary>
	/// Resets the selection to the stage tab and clears both pending prices; idx is left unchanged.
	/// </summary>
	public void Init()
	{
		this.tab = LayoutCtrlPrm.TAB_ID.STAGE;
		this.id = 0;
		this.buyPriceEp = 0;
		this.buyPriceStone = 0;
	}

	/// <summary>
	/// Hooked only to the floor load, the last load SetTheaterAvatorDispAll starts. Clearing the
	/// list afterwards makes each queued callback run once.
	/// </summary>
	private void OnFinishedSetTheaterAvatorDispAll(UITexture _tex)
	{
		for (int i = 0; i < this.m_layoutCallback.Count; i++)
		{
			this.m_layoutCallback[i].Execute();
		}
		this.m_layoutCallback.Clear();
	}

	/// <summary>
	/// EventDelegate.Set replaces any queued callback with cb_ rather than adding to it. Interiors,
	/// stage, walls and chairs are started first, and the floor load is created last with the
	/// completion hook. As a result, cb_ follows the floor load only, not the other parts.
	/// </summary>
	public void SetTheaterAvatorDispAll(LayoutTheatreDeckData data_, EventDelegate.Callback cb_)
	{
		EventDelegate.Set(this.m_layoutCallback, cb_);
		for (int i = 0; i < data_.interiorId.Length; i++)
		{
			this.ChangeInteriorTexture(i, data_.interiorId[i]);
		}
		this.stageTexCb = new TextureAssetCallBack(ref this.stageTex, this.m_userStatus.stageList[data_.stageId].assetName, null);
		this.wallTexLCb = new TextureAssetCallBack(ref this.wallTexL, this.m_userStatus.wallList[data_.wallId].assetName + "_left", null);
		this.wallTexRCb = new TextureAssetCallBack(ref this.wallTexR, this.m_userStatus.wallList[data_.wallId].assetName + "_right", null);
		this.chairPrefabCb = new VisitorAtlasAssetCallback(ref this.chairSprite, this.m_userStatus.chairList[data_.chairId].assetName, null);
		this.m_parent.ChangeVisitorAtlas();
		this.floorTexCb = new TextureAssetCallBack(ref this.floorTex, this.m_userStatus.floorList[data_.floorId].assetName, new TextureAssetCallBack.CallBack(this.OnFinishedSetTheaterAvatorDispAll));
	}

	/// <summary>
	/// Previews tgtData on the current tab only, and a wall loads a _left and a _right texture from
	/// one asset name. The INTERIOR tab has no case, so nothing loads for it here.
	/// </summary>
	public void RenewTheaterAvatorDisp()
	{
		switch (this.tab)
		{
		case LayoutCtrlPrm.TAB_ID.STAGE:
			this.stageTexCb = new TextureAssetCallBack(ref this.stageTex, this.tgtData.assetName, null);
			return;
		case LayoutCtrlPrm.TAB_ID.WALL:
			this.wallTexLCb = new TextureAssetCallBack(ref this.wallTexL, this.tgtData.assetName + "_left", null);
			this.wallTexRCb = new TextureAssetCallBack(ref this.wallTexR, this.tgtData.assetName + "_right", null);
			return;
		case LayoutCtrlPrm.TAB_ID.FLOOR:
			this.floorTexCb = new TextureAssetCallBack(ref this.floorTex, this.tgtData.assetName, null);
			return;
		case LayoutCtrlPrm.TAB_ID.CHAIR:
			this.chairPrefabCb = new VisitorAtlasAssetCallback(ref this.chairSprite, this.tgtData.assetName, null);
			return;
		}
	}

	/// <summary>
	/// Deducts both pending prices from the player, then records each bought part. An id of -1
	/// means that part was not bought. A bought stage, wall, floor or chair has its num raised by
	/// one and clamped to 0..1, so buying it again keeps 1. Each interior entry adds the value at
	/// index i to interiorList[i].num, clamped to 0..8: a count of 7 plus 3 becomes 8.
	/// </summary>
	public void RenewStatus(LayoutMain.BuyAvator buy_)
	{
		Singleton<UserStatus>.GetInstance().playerState.emotional -= this.buyPriceEp;
		Singleton<UserStatus>.GetInstance().playerState.jewel -= this.buyPriceStone;
		if (buy_.stageId != -1)
		{
			this.m_userStatus.stageList[buy_.stageId].num = Mathf.Clamp(this.m_userStatus.stageList[buy_.stageId].num + 1, 0, 1);
		}
		if (buy_.wallId != -1)
		{
			this.m_userStatus.wallList[buy_.wallId].num = Mathf.Clamp(this.m_userStatus.wallList[buy_.wallId].num + 1, 0, 1);
		}
		if (buy_.floorId != -1)
		{
			this.m_userStatus.floorList[buy_.floorId].num = Mathf.Clamp(this.m_userStatus.floorList[buy_.floorId].num + 1, 0, 1);
		}
		if (buy_.chairId != -1)
		{
			this.m_userStatus.chairList[buy_.chairId].num = Mathf.Clamp(this.m_userStatus.chairList[buy_.chairId].num + 1, 0, 1);
		}
		for (int i = 0; i < buy_.interiorId.Length; i++)
		{
			if (buy_.interiorId[i] != -1)
			{
				this.m_userStatus.interiorList[i].num = Mathf.Clamp(this.m_userStatus.interiorList[i].num + buy_.interiorId[i], 0, 8);
			}
		}
	}

	/// <summary>
	/// placeId_ picks the widget and a suffix: slot 0 gets _left, slots 1 and 2 _center, slot 3
	/// _right, and any higher slot the bare name. Example: base asset x at slot 3 loads x_right. An
	/// interiorId_ of -1 empties the slot by loading the blank texture from Resources and disabling
	/// the widget.
	/// </summary>
	public void ChangeInteriorTexture(int placeId_, int interiorId_)
	{
		if (interiorId_ != -1)
		{
			this.interiorTex[placeId_].enabled = true;
			string assetName = this.m_userStatus.interiorList[interiorId_].assetName;
			switch (placeId_)
			{
			case 0:
				assetName += "_left";
				break;
			case 1:
				assetName += "_center";
				break;
			case 2:
				assetName += "_center";
				break;
			case 3:
				assetName += "_right";
				break;
			}
			this.interiorTexCb[placeId_] = new TextureAssetCallBack(ref this.interiorTex[placeId_], assetName, null);
		}
		else
		{
			this.interiorTex[placeId_].mainTexture = (Resources.Load("ARPG/Menu/card_blank_transparency") as Texture);
			this.interiorTex[placeId_].enabled = false;
		}
	}

	/// <summary>
	/// Undoes a preview on the current tab by reloading that part from oldState_. The interior tab
	/// re-applies every slot, which also empties slots whose id is -1.
	/// </summary>
	public void ResetTheaterAvatorDisp(LayoutTheatreDeckData oldState_)
	{
		switch (this.tab)
		{
		case LayoutCtrlPrm.TAB_ID.STAGE:
		{
			AvatarData avatarData = this.m_userStatus.stageList[oldState_.stageId];
			this.stageTexCb = new TextureAssetCallBack(ref this.stageTex, avatarData.assetName, null);
			break;
		}
		case LayoutCtrlPrm.TAB_ID.WALL:
		{
			AvatarData avatarData = this.m_userStatus.wallList[oldState_.wallId];
			this.wallTexLCb = new TextureAssetCallBack(ref this.wallTexL, avatarData.assetName + "_left", null);
			this.wallTexRCb = new TextureAssetCallBack(ref this.wallTexR, avatarData.assetName + "_right", null);
			break;
		}
		case LayoutCtrlPrm.TAB_ID.FLOOR:
		{
			AvatarData avatarData = this.m_userStatus.floorList[oldState_.floorId];
			this.floorTexCb = new TextureAssetCallBack(ref this.floorTex, avatarData.assetName, null);
			break;
		}
		case LayoutCtrlPrm.TAB_ID.CHAIR:
		{
			AvatarData avatarData = this.m_userStatus.chairList[oldState_.chairId];
			this.chairPrefabCb = new VisitorAtlasAssetCallback(ref this.chairSprite, avatarData.assetName, null);
			break;
		}
		case LayoutCtrlPrm.TAB_ID.INTERIOR:
			for (int i = 0; i < oldState_.interiorId.Length; i++)
			{
				this.ChangeInteriorTexture(i, oldState_.interiorId[i]);
			}
			break;
		}
	}

	/// <summary>
	/// Restores the saved deck in m_userStatus.theatreDeck, reloading only the parts whose ids
	/// differ from cloneState_. Example: if only wallId differs, just the two wall textures load.
	/// </summary>
	public void ResetAllTheaterAvatorDisp(LayoutTheatreDeckData cloneState_)
	{
		LayoutTheatreDeckData theatreDeck = this.m_userStatus.theatreDeck;
		if (theatreDeck.stageId != cloneState_.stageId)
		{
			this.stageTexCb = new TextureAssetCallBack(ref this.stageTex, this.m_userStatus.stageList[theatreDeck.stageId].assetName, null);
		}
		if (theatreDeck.wallId != cloneState_.wallId)
		{
			this.wallTexLCb = new TextureAssetCallBack(ref this.wallTexL, this.m_userStatus.wallList[theatreDeck.wallId].assetName + "_left", null);
			this.wallTexRCb = new TextureAssetCallBack(ref this.wallTexR, this.m_userStatus.wallList[theatreDeck.wallId].assetName + "_right", null);
		}
		if (theatreDeck.floorId != cloneState_.floorId)
		{
			this.floorTexCb = new TextureAssetCallBack(ref this.floorTex, this.m_userStatus.floorList[theatreDeck.floorId].assetName, null);
		}
		if (theatreDeck.chairId != cloneState_.chairId)
		{
			this.chairPrefabCb = new VisitorAtlasAssetCallback(ref this.chairSprite, this.m_userStatus.chairList[theatreDeck.chairId].assetName, null);
		}
		for (int i = 0; i < theatreDeck.interiorId.Length; i++)
		{
			if (theatreDeck.interiorId[i] != cloneState_.interiorId[i])
			{
				int num = theatreDeck.interiorId[i];
				// The -1 branch does the same as the empty-slot path in ChangeInteriorTexture.
				if (num != -1)
				{
					this.ChangeInteriorTexture(i, num);
				}
				else
				{
					this.interiorTex[i].mainTexture = (Resources.Load("ARPG/Menu/card_blank_transparency") as Texture);
					this.interiorTex[i].enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Loads the item's icon from icon_ plus its asset name, then picks the price display. An item
	/// with isBuy false gets fixed text and the EP icon. Otherwise the sign of price picks the
	/// currency: zero or more is EP and is colored by affordability, while a negative price is
	/// jewels shown as its absolute value, so -300 displays 300 with the jewel icon.
	/// </summary>
	public void RenewAvatorInfoDisp()
	{
		this.avatorTexCb = new TextureAssetCallBack(ref this.avatorTex, "icon_" + this.tgtData.assetName, null);
		if (!this.tgtData.isBuy)
		{
			this.priceLabel.color = Color.white;
			this.priceLabel.text = "非賣品";
			this.priceIcon.spriteName = "layout_icon_ep";
			// Resizes the icon to the atlas sprite's own size after its sprite name changes.
			UISpriteData atlasSprite = this.priceIcon.GetAtlasSprite();
			this.priceIcon.width = atlasSprite.width;
			this.priceIcon.height = atlasSprite.height;
		}
		else if (this.tgtData.price >= 0)
		{
			this.priceLabel.text = this.tgtData.price.ToString();
			this.RenewAvatorPriceColor();
			this.priceIcon.spriteName = "layout_icon_ep";
			UISpriteData atlasSprite2 = this.priceIcon.GetAtlasSprite();
			this.priceIcon.width = atlasSprite2.width;
			this.priceIcon.height = atlasSprite2.height;
		}
		else
		{
			this.priceLabel.text = Mathf.Abs(this.tgtData.price).ToString();
			this.priceIcon.spriteName = "layout_icon_jewel";
			UISpriteData atlasSprite3 = this.priceIcon.GetAtlasSprite();
			this.priceIcon.width = atlasSprite3.width;
			this.priceIcon.height = atlasSprite3.height;
		}
		this.nameLabel.text = this.tgtData.name;
		this.numLabel.text = "持有數： " + this.tgtData.num.ToString();
		// skillName decides whether skillText is shown or the no-effect text is used.
		if (this.tgtData.skillName != null)
		{
			this.setEffectLabel.text = "設置效果：" + this.tgtData.skillText;
		}
		else
		{
			this.setEffectLabel.text = "設置效果：無";
		}
		if (this.tgtData.seriesName != null)
		{
			this.seriesNameLabel.text = "系列：" + this.tgtData.seriesName;
			this.seriesEffectLabel.text = this.tgtData.seriesText;
		}
		else
		{
			this.seriesNameLabel.text = "系列：無";
			this.seriesEffectLabel.text = "無";
		}
	}

	/// <summary>
	/// Turns red when pending EP plus this item's price exceeds the player's emotional balance.
	/// Example: pending 200 and price 150 against a balance of 300 give 350 &gt; 300, so red; an
	/// exact match stays white.
	/// </summary>
	public void RenewAvatorPriceColor()
	{
		this.priceLabel.color = Color.white;
		if (this.buyPriceEp + this.tgtData.price > Singleton<UserStatus>.GetInstance().playerState.emotional)
		{
			this.priceLabel.color = Color.red;
		}
	}
}
