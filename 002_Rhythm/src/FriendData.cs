/// <summary>
/// Holds one friend entry: index, uid, name, message and an asset type, ID and count.
/// </summary>
public class FriendData {
	public int index;
	public ulong uid;
	public string name;
	public string msg;
    public int assetType;
	public int assetId;
	public int assetNum;
}
