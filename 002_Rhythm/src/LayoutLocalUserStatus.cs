/*
 * Builds the layout editor's view of owned theater items from either the player's own or the
 * friend's lists in UserStatus. The list fields hold the same List objects as UserStatus, so the
 * flag changes at the end of Load also change the entries held there.
 */
using System.Collections.Generic;
using UnityEngine;

public class LayoutLocalUserStatus
{
	public LayoutTheatreDeckData theatreDeck;

	public List<AvatarData> stageList;

	public List<AvatarData> floorList;

	public List<AvatarData> wallList;

	public List<AvatarData> chairList;

	public List<AvatarData> interiorList;

	public List<AvatarSeriesData> seriesDataList;

	public void Load(bool isFriend_)
	{
		// theatreDeck is always a new object. It is filled from UserStatus only when a deck exists
		// and otherwise keeps LayoutTheatreDeckData's defaults.
		this.theatreDeck = new LayoutTheatreDeckData();
		if (Singleton<UserStatus>.GetInstance().theatreDeck != null)
		{
			this.theatreDeck.Setting(Singleton<UserStatus>.GetInstance().theatreDeck, isFriend_);
		}
		if (!isFriend_)
		{
			this.stageList = Singleton<UserStatus>.GetInstance().stageList;
		}
		else
		{
			this.stageList = Singleton<UserStatus>.GetInstance().friendStageList;
		}
		// A missing list becomes a one-entry list with a placeholder asset name, so lookups at
		// index 0 still resolve. The same fallback follows for floor, wall, chair and interior.
		if (this.stageList == null)
		{
			this.stageList = new List<AvatarData>();
			AvatarData item = new AvatarData
			{
				assetName = "dummy_a_1001"
			};
			this.stageList.Add(item);
		}
		if (!isFriend_)
		{
			this.floorList = Singleton<UserStatus>.GetInstance().floorList;
		}
		else
		{
			this.floorList = Singleton<UserStatus>.GetInstance().friendFloorList;
		}
		if (this.floorList == null)
		{
			this.floorList = new List<AvatarData>();
			AvatarData item2 = new AvatarData
			{
				assetName = "dummy_a_3001"
			};
			this.floorList.Add(item2);
		}
		if (!isFriend_)
		{
			this.wallList = Singleton<UserStatus>.GetInstance().wallList;
		}
		else
		{
			this.wallList = Singleton<UserStatus>.GetInstance().friendWallList;
		}
		if (this.wallList == null)
		{
			this.wallList = new List<AvatarData>();
			AvatarData item3 = new AvatarData
			{
				assetName = "dummy_a_2001"
			};
			this.wallList.Add(item3);
		}
		if (!isFriend_)
		{
			this.chairList = Singleton<UserStatus>.GetInstance().chairList;
		}
		else
		{
			this.chairList = Singleton<UserStatus>.GetInstance().friendChairList;
		}
		if (this.chairList == null)
		{
			this.chairList = new List<AvatarData>();
			AvatarData item4 = new AvatarData
			{
				assetName = "dummy_a_4001"
			};
			this.chairList.Add(item4);
		}
		if (!isFriend_)
		{
			this.interiorList = Singleton<UserStatus>.GetInstance().interiorList;
		}
		else
		{
			this.interiorList = Singleton<UserStatus>.GetInstance().friendInteriorList;
		}
		if (this.interiorList == null)
		{
			this.interiorList = new List<AvatarData>();
			AvatarData item5 = new AvatarData
			{
				assetName = "dummy_a_5001"
			};
			this.interiorList.Add(item5);
		}
		// seriesDataList gets no fallback and may stay null.
		this.seriesDataList = Singleton<UserStatus>.GetInstance().seriesDataList;
		// isBuy is taken from isOpen before isOpen changes, so an item closed on entry becomes
		// buyable. Then an item with no unlockText is marked open. Example: isOpen false with
		// unlockText null ends with isBuy true and isOpen true.
		foreach (AvatarData current in this.stageList)
		{
			current.isBuy = !current.isOpen;
			if (current.unlockText == null)
			{
				current.isOpen = true;
			}
		}
		foreach (AvatarData current2 in this.wallList)
		{
			current2.isBuy = !current2.isOpen;
			if (current2.unlockText == null)
			{
				current2.isOpen = true;
			}
		}
		foreach (AvatarData current3 in this.floorList)
		{
			current3.isBuy = !current3.isOpen;
			if (current3.unlockText == null)
			{
				current3.isOpen = true;
			}
		}
		foreach (AvatarData current4 in this.chairList)
		{
			current4.isBuy = !current4.isOpen;
			if (current4.unlockText == null)
			{
				current4.isOpen = true;
			}
		}
		foreach (AvatarData current5 in this.interiorList)
		{
			current5.isBuy = !current5.isOpen;
			if (current5.unlockText == null)
			{
				current5.isOpen = true;
			}
		}
	}
}
