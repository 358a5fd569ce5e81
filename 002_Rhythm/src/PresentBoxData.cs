/// <summary>
/// Holds one present box entry: its id, STATUS, asset, message, receive flag, and create and update
/// dates as strings.
/// </summary>
public class PresentBoxData
{
    public enum STATUS
    {
        DEFAULT,
        USED,
        POP,
        MAX
    }

    public ulong id;

    public STATUS status;

    public AssetData.Asset asset;

    public string message;

    public bool isReceive;

    public string updateDate;

    public string createDate;
}
