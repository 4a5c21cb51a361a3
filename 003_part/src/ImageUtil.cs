using UnityEngine;
using UnityEngine.UI;

public static class ImageUtil
{
    /// <summary>
    /// Loads the sprite of that name from Resources/Sprites.
    /// </summary>
    public static void SetSprite(this Image img, string spriteName)
    {
        img.sprite = Resources.Load<Sprite>("Sprites/" + spriteName);
        if (img.sprite == null)
        {
            Debug.LogError("找不到图片: " + spriteName);
        }
    }
}
