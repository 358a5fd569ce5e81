/// <summary>
/// Search panel of the friend screen.
/// </summary>
public class FriendSearchMain : MenuPanelBase {
}
