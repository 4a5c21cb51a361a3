/// <summary>
/// Holds one cook config entry with a finished flag, and ImgPos pairs a UI Image with an in-use
/// flag.
/// </summary>
public class CookInfo
{
    public int id;
    public string name;
    public int cookType;
    public string spriteName;
    public string materialSpriteName;
    public bool isFinish = false;
}

public class ImgPos
{
    public UnityEngine.UI.Image img;
    public bool isUseing = false;

    public ImgPos(UnityEngine.UI.Image img, bool isUse=false)
    {
        this.img = img;
        isUseing = isUse;
    }
}
