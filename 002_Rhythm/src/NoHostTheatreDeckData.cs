/// <summary>
/// Returns one fixed theatre deck, built with four ids and twelve zeroed slots.
/// </summary>
public class NoHostTheatreDeckData : Singleton<NoHostTheatreDeckData>
{
	private TheatreDeckData DeckData = new TheatreDeckData(1001, 2001, 3001, 4001, new int[12]);

	public TheatreDeckData GetDeckData()
	{
		return this.DeckData;
	}
}
