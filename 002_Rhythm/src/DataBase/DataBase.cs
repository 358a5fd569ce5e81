/*
 * Status enums for the outcome of a data request and for a connection check.
 */
namespace DataBase
{
	public enum State
	{
		Working = 0,
		Success = 1,
		ConnectionError = 2,
		JsonPurseError = 3,
	}

	public enum WWWSTATE
	{
		Checking = 0,
		Connect = 1,
		Disconnect = 2,
		NULLDATA = 3,
	}
}
