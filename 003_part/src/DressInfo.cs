/// <summary>
/// Config record for one dresser item, grouped by the dressType integer.
/// </summary>
public class DressInfo
{
    public int Id;
    public int itemId;
    public string name;
    public string spriteName;
    public string dressSpriteName;
    public string dragSpriteName;

    public int dressType;
}
