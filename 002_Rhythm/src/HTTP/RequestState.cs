/*
 * Progress states of an HTTP request, including a timeout outcome.
 */
namespace HTTP
{
	public enum RequestState
	{
		Waiting = 0,
		Reading = 1,
		Done = 2,
		Timeout = 3,
	}
}
