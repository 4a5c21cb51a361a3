/// <summary>
/// One row of the snack config: container type 1–3, portions needed, and underscore-joined state
/// sprite names.
/// </summary>
public class SnackInfo
{
    public int itemId;
    public string name = string.Empty;
    public int container;
    public int count;
    public string stateSpriteName = string.Empty;
}
