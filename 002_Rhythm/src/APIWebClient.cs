/// <summary>
/// Settings of the game's API calls.
/// </summary>
public class APIWebClient
{
	/// <summary>
	/// Seconds a call may take (the same as RequestManager's own default).
	/// </summary>
	public const float DEFAULT_TIMEOUT = 15.0f;
}
