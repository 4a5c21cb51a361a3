using System.Collections.Generic;
using UnityEngine;
using LitJson;

public static class FileUtil
{
    /// <summary>
    /// Reads the table Resources/Config/name.json, a JSON array of rows, into lst. onLoaded gets
    /// the list once read; logError false leaves reporting a missing table to the caller.
    /// </summary>
    public static void loadConfig<T>(string name, ref List<T> lst, System.Action<List<T>> onLoaded = null, bool logError = true)
    {
        TextAsset textAsset = Resources.Load<TextAsset>("Config/" + name);
        if (textAsset == null)
        {
            if (logError)
                Debug.LogError("找不到配置表: " + name);
            return;
        }
        lst = JsonMapper.ToObject<List<T>>(textAsset.text);
        if (onLoaded != null)
            onLoaded(lst);
    }
}
