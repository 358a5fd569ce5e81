// Master rows in {k, v} form become MasterData rows through MasterManager's own decoding, and a
// sync downloads only the tables whose revision changed.
using Ralnezo;
using Xunit;
using static MasterManager;

public class MasterManagerTests
{
	/// <summary>
	/// Stores a table's rows under the prefs key ending in its MASTER_TYPE number, wrapped as
	/// {"data": kv} and passed through Security.encrypt in X_OR mode, so MasterManager reads them
	/// as its client-side copy instead of downloading.
	/// </summary>
	static void Cached(MASTER_TYPE type, string kv)
	{
		PreviewLabs.PlayerPrefs.SetString("MasterRecodeInClientValues_" + (int)type, Security.encrypt(Security.Mode.X_OR, "{\"data\":" + kv + "}"));
	}

	[Fact]
	public void VersionMasterThenTableDecode()
	{
		Frames.Reset();
		// Each version row names a table and its revision; the card_mst row, id 10000 at revision
		// 5, is the one read back and checked below.
		Cached(MASTER_TYPE.VERSION_MASTER, "{\"k\":[\"id\",\"name\",\"revision\"],\"v\":[[\"1\",\"version\",\"3\"],[\"10000\",\"card_mst\",\"5\"]]}");
		Cached(MASTER_TYPE.CARD_MST, "{\"k\":[\"card_mst_id\",\"name\",\"rarity\"],\"v\":[[\"1001\",\"Aoi\",\"3\"],[\"1002\",\"Mei\",\"1\"]]}");
		Cached(MASTER_TYPE.SERIES_MST, "{\"k\":[\"series_mst_id\"],\"v\":[]}");
		MasterManager mm = MonoSingleton<MasterManager>.GetInstance();
		MasterStatus status = Singleton<MasterStatus>.GetInstance();

		mm.RequestOrderMstVersionMaster();
		var card = (MasterData.VersionMaster)status.versionMasterList["10000"];
		Assert.Equal("card_mst", card.name);
		Assert.Equal(5, card.revision);
		Assert.False(card.IsNotUpdate);   // never downloaded: revision 0 here

		// Passing the card_mst version row with the request lets the manager record its revision,
		// which GetDownloadRevision then returns under the table name followed by the row id,
		// "card_mst10000".
		mm.RequestMasterRecode(MASTER_TYPE.CARD_MST, false, card);
		mm.RequestMasterRecode(MASTER_TYPE.SERIES_MST);   // no rows: an empty table, not a fault
		Assert.Equal("Aoi", status.GetCardMst(1001).name);
		Assert.Equal(3, status.GetCardMst(1001).rarity);
		Assert.Equal(1, status.GetCardMst(1002).rarity);
		Assert.Equal(5, mm.GetDownloadRevision("card_mst10000"));
		// Both tables came from the prefs copy, so no request is left open afterwards.
		Assert.False(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(true));
	}

	[Fact]
	public void SecondSyncWithTheSameRevisionsDownloadsOnlyTheVersionMaster()
	{
		// from marks the server log length, so Calls counts only the lines written after it.
		int from = GameServerProcess.Lines().Length;
		TitleTests.PlayerAt(PlayerData.TutorialMainID.NONE);
		Assert.True(GameServerProcess.Calls("common/get_master_recode", from).Length > 2);
		int cards = Singleton<MasterStatus>.GetInstance().GetCardMstList.Count;
		Assert.NotEqual(0, cards);

		from = GameServerProcess.Lines().Length;
		GameServerProcess.NextRun();
		Assert.True(GameServerProcess.StepToTitle());
		// The second start logs exactly one get_master_recode call, the one holding "(master 1,";
		// with unchanged revisions no other table is fetched.
		Assert.Contains("(master 1,", Assert.Single(GameServerProcess.Calls("common/get_master_recode", from)));
		Assert.Equal(cards, Singleton<MasterStatus>.GetInstance().GetCardMstList.Count);   // from the cache
	}
}
