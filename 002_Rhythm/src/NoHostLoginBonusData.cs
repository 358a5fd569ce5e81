/*
 * Assembles three login bonus records, in the order continuous, beginner and birthday. Each
 * record's rewards come from a fixed array held on the instance. Every call to GetData creates new
 * LoginBonusInfo objects, copies the matching reward array into a fresh item list, and attaches
 * the matching completion reward. The continuous and birthday records draw a random character id
 * on each call, so repeated calls can return different ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NoHostLoginBonusData : Singleton<NoHostLoginBonusData>
{
	/// <summary>
	/// There are seven rewards, and the continuous record copies them into its item list in this
	/// order.
	/// </summary>
	private AssetData.Asset[] continuousBonusList = new AssetData.Asset[]
	{
		new AssetData.Asset(0, AssetData.TYPE.MONEY, 0, 1, "夢石"),
		new AssetData.Asset(0, AssetData.TYPE.LOVELY, 0, 10, "戀愛 pt"),
		new AssetData.Asset(0, AssetData.TYPE.EMOTIONAL, 0, 200, "EP"),
		new AssetData.Asset(0, AssetData.TYPE.GACHA, 0, 500, "轉蛋 pt"),
		new AssetData.Asset(0, AssetData.TYPE.MONEY, 0, 1, "夢石"),
		new AssetData.Asset(0, AssetData.TYPE.EMOTIONAL, 0, 500, "EP"),
		new AssetData.Asset(0, AssetData.TYPE.GACHA, 0, 1000, "轉蛋 pt")
	};

	/// <summary>
	/// This single reward becomes the continuous record's completeBonus, kept apart from its item
	/// list.
	/// </summary>
	private AssetData.Asset continuousCompleteBonus = new AssetData.Asset(0, AssetData.TYPE.CARD, 29004, 1, string.Empty);

	private AssetData.Asset[] eventBonusList = new AssetData.Asset[]
	{
		new AssetData.Asset(0, AssetData.TYPE.MONEY, 0, 1, "夢石"),
		new AssetData.Asset(0, AssetData.TYPE.EMOTIONAL, 0, 500, "EP"),
		new AssetData.Asset(0, AssetData.TYPE.MONEY, 0, 1, "夢石"),
		new AssetData.Asset(0, AssetData.TYPE.LOVELY, 0, 10, "戀愛 pt"),
		new AssetData.Asset(0, AssetData.TYPE.MONEY, 0, 1, "夢石"),
		new AssetData.Asset(0, AssetData.TYPE.EMOTIONAL, 0, 1000, "EP"),
		new AssetData.Asset(0, AssetData.TYPE.MONEY, 0, 1, "夢石")
	};

	private AssetData.Asset eventCompleteBonus = new AssetData.Asset(0, AssetData.TYPE.CARD, 39004, 1, string.Empty);

	/// <summary>
	/// There are only two entries here, and the birthday record gets no completion reward.
	/// </summary>
	private AssetData.Asset[] birthdayBonusList = new AssetData.Asset[]
	{
		new AssetData.Asset(0, AssetData.TYPE.LOVELY, 0, 100, "戀愛 pt"),
		new AssetData.Asset(0, AssetData.TYPE.CARD, 39004, 1, "UR鈴木喪歩男")
	};

	public List<PlayerData.LoginBonusInfo> GetData()
	{
		List<PlayerData.LoginBonusInfo> list = new List<PlayerData.LoginBonusInfo>();
		PlayerData.LoginBonusInfo loginBonusInfo = new PlayerData.LoginBonusInfo();
		loginBonusInfo.bonusType = PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS;
		// Random.Range with int arguments excludes the upper bound, so this yields an id from 1 to
		// 7.
		loginBonusInfo.charaId = UnityEngine.Random.Range(1, 8);
		loginBonusInfo.getIdx = 1;
		// Bracketed six-digit hex tags switch the text colour. Unlike the character data strings,
		// the \n here is a real newline.
		loginBonusInfo.text = "[000000]今天的登入獎勵是[FF0000]戀愛度10 pt[000000]喔。\n嗯～下個登入獎勵好像是[FF0000]EP 10 pt[000000]呢。";
		loginBonusInfo.itemList = new List<AssetData.Asset>();
		for (int i = 0; i < this.continuousBonusList.Length; i++)
		{
			// Entries are added one at a time into a list owned by this record, so changing the
			// list does not resize the array.
			loginBonusInfo.itemList.Add(this.continuousBonusList[i]);
		}
		loginBonusInfo.completeBonus = this.continuousCompleteBonus;
		list.Add(loginBonusInfo);
		PlayerData.LoginBonusInfo loginBonusInfo2 = new PlayerData.LoginBonusInfo();
		loginBonusInfo2.bonusType = PlayerData.LOGIN_BONUS_TYPE.BEGINER;
		// This record uses character id 0, unlike the random 1 to 7 of the other two records.
		loginBonusInfo2.charaId = 0;
		loginBonusInfo2.getIdx = 1;
		loginBonusInfo2.text = "距離新手聲援登入獎勵活動結束還有[FF0000]30[FFFFFF]天。\n下次可以獲得[FF0000]夢石1個[FFFFFF]喔！";
		loginBonusInfo2.itemList = new List<AssetData.Asset>();
		for (int j = 0; j < this.eventBonusList.Length; j++)
		{
			loginBonusInfo2.itemList.Add(this.eventBonusList[j]);
		}
		loginBonusInfo2.completeBonus = this.eventCompleteBonus;
		list.Add(loginBonusInfo2);
		PlayerData.LoginBonusInfo item = new PlayerData.LoginBonusInfo
		{
			bonusType = PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY,
			charaId = UnityEngine.Random.Range(1, 8),
			getIdx = 0,
			text = "今天是鈴木喪歩男的生日！為了慶祝，今天登入的\n你可以獲得[FF0000]戀愛度10 pt[FFFFFF]和[FF0000]UR鈴木喪歩男[FFFFFF]！",
			itemList = new List<AssetData.Asset>()
		};
		for (int k = 0; k < this.birthdayBonusList.Length; k++)
		{
			item.itemList.Add(this.birthdayBonusList[k]);
		}
		// The birthday record's completeBonus is null, so consumers must handle a record without a
		// completion reward.
		item.completeBonus = null;
		list.Add(item);
		return list;
	}
}
