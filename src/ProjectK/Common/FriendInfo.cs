/// <summary>
/// A Facebook friend (id, name)
/// </summary>
public class FriendInfo
{
    public string id;
    public string name;

    public FriendInfo(string id, string name)
    {
        this.id = id;
        this.name = name;
    }
}
