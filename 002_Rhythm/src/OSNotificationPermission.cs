/// <summary>
/// OS notification permission states: not yet decided, denied, or authorized.
/// </summary>
public enum OSNotificationPermission
{
	NotDetermined = 0,
	Denied = 1,
	Authorized = 2,
}
