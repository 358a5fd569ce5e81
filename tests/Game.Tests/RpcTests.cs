// A server reply, X_OR-encoded with the shipped key, decodes through Ralnezo.Rpc into the game's classes.
using System.Collections.Generic;
using System.Text;
using Ralnezo;
using Xunit;

/// <summary>
/// Each test builds a server reply with Reply and passes it to Rpc, then checks the decoded data
/// and err. The replies cover a card list with quoted numbers and an unknown key, an error object
/// with null data, and a CmnAccount whose int err is first absent and then present.
/// </summary>
public class RpcTests
{
	static byte[] Reply(string json)
	{
		// The JSON is encoded with the same mode the Rpc constructor is given, then turned into
		// UTF-8 bytes.
		return Encoding.UTF8.GetBytes(Security.encrypt(Security.Mode.X_OR, json));
	}

	[Fact]
	public void ReplyDecodesIntoGameClasses()
	{
		// Quoted values such as "7", "9000000001" and "3" are expected to land in numeric and enum
		// fields, and the extra noSuchField key must not stop decoding.
		var cards = new Rpc<List<CardData>, RequestManager.ErrorResponse>(Security.Mode.X_OR, Reply(
			"{\"data\":[{\"uid\":\"7\",\"dataId\":\"9000000001\",\"rarity\":\"3\",\"attribute\":2,\"cvName\":12," +
			"\"skill\":[{\"level\":\"2\",\"value\":\"1.5\",\"type\":\"1\"}],\"noSuchField\":[1,2]}],\"err\":null}"));
		CardData card = Assert.Single(cards.data);
		Assert.Equal(7, card.uid);
		Assert.Equal(9000000001UL, card.dataId);
		Assert.Equal(CardData.RARITY.SR, card.rarity);
		Assert.Equal(CardData.ATTRIBUTE.DANCE, card.attribute);
		Assert.Equal("12", card.cvName);
		Assert.Equal(2, card.skill[0].level);
		Assert.Equal(1.5, card.skill[0].value);
		Assert.Equal(SkillEffectType.SET_01, card.skill[0].type);
		Assert.NotNull(card.leaderSkill);   // a missing key keeps the field's own default
		Assert.Null(cards.err);

		// RequestManager's error object, and CmnAccount's numeric err with its private key fields.
		var refused = new Rpc<PlayerData.Basic, RequestManager.ErrorResponse>(Security.Mode.X_OR, Reply(
			"{\"data\":null,\"err\":{\"code\":\"1004\",\"type\":3,\"title\":\"t\",\"msg\":\"m\"}}"));
		Assert.Null(refused.data);
		Assert.Equal(1004, refused.err.code);
		Assert.Equal((int)RequestManager.ErrorResponse.TYPE.REBOOT, refused.err.type);

		var account = new Rpc<CmnAccount, int>(Security.Mode.X_OR, Reply("{\"data\":{\"mL\":{\"uuid\":\"u1\"},\"mS\":{\"sid\":\"s1\"}}}"));
		Assert.Equal("u1", account.data.login_key.uuid);
		Assert.Equal("s1", account.data.session_key.sid);
		// With no err key in the reply, the int stays at its default 0.
		Assert.Equal(0, account.err);
		Assert.Equal(1, new Rpc<CmnAccount, int>(Security.Mode.X_OR, Reply("{\"data\":null,\"err\":1}")).err);
	}
}
