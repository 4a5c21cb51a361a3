using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows and hides the panels under the Canvas by name. A panel not yet under the Canvas is made
/// from the prefab of that name the first time it is shown.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public Transform canvas;
    public List<GameObject> panelPrefabs = new List<GameObject>();

    private Dictionary<string, GameObject> panelDic = new Dictionary<string, GameObject>();

    void Awake()
    {
        instance = this;
    }

    public void ShowPanel(string panelName)
    {
        GameObject panel = GetPanel(panelName);
        if (panel == null)
        {
            GameObject prefab = panelPrefabs.Find(p => p.name == panelName);
            if (prefab == null)
            {
                Debug.LogError("找不到面板: " + panelName);
                return;
            }
            panel = Instantiate(prefab, canvas, false);
            panel.name = panelName;
            panelDic[panelName] = panel;
        }
        panel.transform.SetAsLastSibling();
        panel.SetActive(true);
    }

    /// <summary>
    /// isDestroy true (the default) destroys the panel, so its next showing starts afresh; false only hides it.
    /// </summary>
    public void HidePanel(string panelName, bool isDestroy = true)
    {
        GameObject panel = GetPanel(panelName);
        if (panel == null)
            return;
        if (isDestroy)
        {
            panelDic.Remove(panelName);
            Destroy(panel);
        }
        else
        {
            panel.SetActive(false);
        }
    }

    private GameObject GetPanel(string panelName)
    {
        GameObject panel;
        if (panelDic.TryGetValue(panelName, out panel) && panel != null)
            return panel;
        // A panel the scene already holds under the Canvas is used as it is.
        Transform trans = canvas.Find(panelName);
        if (trans == null)
            return null;
        panelDic[panelName] = trans.gameObject;
        return trans.gameObject;
    }
}
