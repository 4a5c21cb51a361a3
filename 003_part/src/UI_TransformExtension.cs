using UnityEngine;

public static class UI_TransformExtension
{
    /// <summary>
    /// Destroys every child at once, so childCount is 0 right after.
    /// </summary>
    public static void DeleteAllChild(this Transform trans)
    {
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            Object.DestroyImmediate(trans.GetChild(i).gameObject);
        }
    }
}
