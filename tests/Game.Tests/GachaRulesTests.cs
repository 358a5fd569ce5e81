// Gacha: the checks GachaMain runs on a draw button before it asks the server (GachaData.GachaButtonData.CheckGachaExec)
// — the paid or all-jewel balance, tickets, the draw limit, the end time, room for the cards — and the friend gacha's
// free draws.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Err = GachaData.ERROR_TYPE;

/// <summary>
/// xUnit runs each test on a new instance and calls Dispose after it, so the static singletons this
/// class fills never outlive one test.
/// </summary>
public class GachaRulesTests : System.IDisposable
{
	public void Dispose() { Singleton<UserStatus>.Destroy(); Singleton<MasterStatus>.Destroy(); }   // leave no test data to other tests

	static UserStatus Player(int jewel, int jewelBuy, int cardRoom)
	{
		// Both singletons are destroyed before they are filled, so each test starts from fresh
		// instances even if an earlier one failed before Dispose.
		Singleton<UserStatus>.Destroy();
		Singleton<MasterStatus>.Destroy();
		// The present box limit of 100 is what LIMIT_BOX measures against: with presentBoxListNum
		// 95 it leaves 5 slots, which with the empty stock's 10 makes 15 draws fit and 16 fail.
		Singleton<MasterStatus>.GetInstance().SetUserDataSystem(new MasterData.UserDataSystem { id = 1, present_limit = 100, active_flg = true });
		UserStatus us = Singleton<UserStatus>.GetInstance();
		// The tests set end times relative to now(), not this fixed value, so they hold however
		// now() combines these two fields.
		us.playerBasic = new PlayerData.Basic { serverTimeNow = 1600000000, localTime = (int)Time.realtimeSinceStartup };
		us.playerState = new PlayerData.State { jewel = jewel, jewelBuy = jewelBuy, cardMax = cardRoom };
		us.cardStock = new List<CardData>();
		// Five tickets of asset 3001, the asset the ticket buttons name, set the ticket limit the
		// draw counts are tested against.
		us.itemStock = new List<ItemData> { new ItemData { mstId = 3001, type = ItemData.TYPE.GACHA_TICKET, num = 5 } };
		return us;
	}

	/// <summary>
	/// canPlayCounts -1 passes the press check, as each NONE result shows; setting it to 0 trips
	/// LIMIT_NUMBER. A cost below costDefault 50 makes the button read as a sale.
	/// </summary>
	static GachaData.GachaButtonData Button(int asset, int cost, int draws = 1)
	{
		return new GachaData.GachaButtonData
		{
			assetID = asset, type = (int)AssetData.TYPE.ITEM, cost = cost, costDefault = 50, drawCounts = draws,
			canPlayCounts = -1, gachaKind = GachaData.Kind.Normal, gachaName = "g",
		};
	}

	static Err Check(GachaData.GachaButtonData b)
	{
		var result = new GachaData.CheckResultData();
		// The returned bool must agree with errType, so each case checks both that the draw is
		// stopped and why.
		bool ok = b.CheckGachaExec(b.GetConditionType(), ref result);
		Assert.Equal(ok, result.errType == Err.NONE);
		return result.errType;
	}

	[Fact]
	public void PaidButtonsCountOnlyPaidJewelsTheOthersAllJewels()
	{
		Player(jewel: 100, jewelBuy: 40, cardRoom: 10);
		// Asset 1001 counts only jewelBuy (40 < 50 fails), while 1002 counts all jewels (100 >= 50
		// passes, 150 > 100 fails).
		Assert.Equal(Err.SHORTAGE_TOLL_JEWEL, Check(Button(1001, 50)));
		Assert.Equal(Err.NONE, Check(Button(1002, 50)));
		Assert.Equal(Err.NONE, Check(Button(1001, 40)));   // a sale price
		Assert.Equal(GachaData.CONDITIONTYPE.SALE, Button(1001, 40).GetConditionType());
		Assert.Equal(Err.SHORTAGE_JEWEL, Check(Button(1002, 150)));
	}

	[Fact]
	public void TicketsLimitsEndTimeAndCardRoomStopADraw()
	{
		UserStatus us = Player(jewel: 1000, jewelBuy: 1000, cardRoom: 10);
		Assert.Equal(GachaData.CONDITIONTYPE.TICKET, Button(3001, 1).GetConditionType());
		Assert.Equal(Err.NONE, Check(Button(3001, 1, 5)));
		// At cost 1 a draw, 5 draws use the 5 tickets exactly and 6 need one more.
		Assert.Equal(Err.SHORTAGE_TICKET, Check(Button(3001, 1, 6)));

		var used = Button(1002, 50);
		used.canPlayCounts = 0;
		Assert.Equal(Err.LIMIT_NUMBER, Check(used));

		var ended = Button(1002, 50);
		ended.endTime = (ulong)(us.playerBasic.now() - 10);
		Assert.Equal(Err.LIMIT_TIME, Check(ended));
		ended.endTime = (ulong)(us.playerBasic.now() + 100);
		Assert.Equal(Err.NONE, Check(ended));

		us.presentBoxListNum = 95;   // drawn cards beyond the stock's room go to the present box: 10 + 5 fit
		Assert.Equal(Err.NONE, Check(Button(1002, 50, 15)));
		Assert.Equal(Err.LIMIT_BOX, Check(Button(1002, 50, 16)));
		var friend = Button(0, 0, 11);   // the friend gacha's free draw: its cards need room in the stock itself
		friend.type = (int)AssetData.TYPE.GACHA;
		Assert.Equal(Err.LIMIT_CARD, Check(friend));
		friend.drawCounts = 10;
		Assert.Equal(Err.NONE, Check(friend));
	}

	[Fact]
	public void FriendGachaFreeDrawsAreThePointsOverTheCostCappedByCardRoomAndTen()
	{
		UserStatus us = Player(0, 0, cardRoom: 4);
		var friend = new GachaData { type_v2 = (int)GachaData.V2Type.Friend, buttonList = new List<GachaData.GachaButtonData> { new GachaData.GachaButtonData { cost = 100 } } };
		us.playerState.gacha = 250;
		// With cost 100, 250 points give 2 draws; 2500 give 25, cut to the empty stock's room of
		// 4, and at cardMax 30 cut to 10. A non-friend gacha gives 0.
		Assert.Equal(2, us.CalcGachaPlayNumByFree(friend));
		us.playerState.gacha = 2500;
		Assert.Equal(4, us.CalcGachaPlayNumByFree(friend));
		us.playerState.cardMax = 30;
		Assert.Equal(10, us.CalcGachaPlayNumByFree(friend));
		friend.type_v2 = (int)GachaData.V2Type.Recommended;
		Assert.Equal(0, us.CalcGachaPlayNumByFree(friend));
	}

	[Fact]
	public void BoxGachaShowsTheWholeBoxAndEachRaritysStockAndADrawNeedsThatManyLeft()
	{
		Player(jewel: 1000, jewelBuy: 0, cardRoom: 50);
		var box = new GachaData
		{
			gachaID = 9, kind = (int)GachaData.Kind.Box, gachaName = "box", buttonList = new List<GachaData.GachaButtonData> { Button(1002, 50, 10) },
			boxInfoData = new GachaData.BoxInfoData
			{
				remainNow = 12,
				remainList = new List<GachaData.BoxRemainInfo>
				{
					new GachaData.BoxRemainInfo { rarity = CardData.RARITY.SR, now = 0, max = 3 },
					new GachaData.BoxRemainInfo { rarity = CardData.RARITY.N, now = 12, max = 50 },
				},
			},
		};
		// RARITY.NO gives the box's remainNow; a listed rarity gives now/max, red when now is 0;
		// an unlisted rarity gives an empty string.
		Assert.Equal("12", box.GetRemainText(CardData.RARITY.NO));   // the thumbnail's "left in the box"
		Assert.Equal("[000000]12/50", box.GetRemainText(CardData.RARITY.N));
		Assert.Equal("[ff0000]0/3", box.GetRemainText(CardData.RARITY.SR));
		Assert.Equal(string.Empty, box.GetRemainText(CardData.RARITY.UR));

		// InitParam copies the gacha's id, kind and remainNow onto each button, and the button
		// checks read remainBox from there. A ten-draw passes with 12 left, fails with 5, and with
		// 0 asks for a reset instead.
		box.InitParam();
		GachaData.GachaButtonData ten = box.buttonList[0];
		Assert.Equal(new object[] { 9, GachaData.Kind.Box, 12 }, new object[] { ten.gachaID, ten.gachaKind, ten.remainBox });
		Assert.Equal(Err.NONE, Check(ten));
		box.boxInfoData.remainNow = 5;
		box.InitParam();
		Assert.Equal(Err.LIMIT_REMAIN_BOX, Check(ten));
		box.boxInfoData.remainNow = 0;
		box.InitParam();
		Assert.Equal(Err.LIMIT_REMAIN_RESET_BOX, Check(ten));
		Assert.Equal("[ff0000]0", box.GetRemainText(CardData.RARITY.NO));
	}
}
