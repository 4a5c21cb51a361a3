/*
 * Routes panel switches through a shared static panel name. Show stores the name, crossfades to
 * counter music for CounterUI and opens the panel. The instance ShowPanel later reopens that
 * stored panel, picks its music and hides the loading panel.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class LoadingUI : MonoBehaviour
{
    /// <summary>
    /// Shared between the static Show and the instance ShowPanel, so the last Show call decides
    /// which panel ShowPanel opens.
    /// </summary>
    public static string showPnaelName;

    public List<GameObject> objLst = new List<GameObject>();

    public static void Show(string panelName)
    {
        showPnaelName = panelName;
        if (showPnaelName == "CounterUI")
        {
            SoundManager.Instance.FadeOut("Menu", "GameBGM", 1, null);
            SoundManager.Instance.FadeIn("Menu", "CounterBGM", 1, null);
        }
        UIManager.instance.ShowPanel(showPnaelName);
    }

    void Start()
    {
    }

    private void OnEnable()
    {
    }

    private void PlayObjAnim(GameObject obj)
    {
        obj.GetComponent<DOTweenAnimation>().DORestart(true);
    }
   

    public void ShowPanel()
    {
        UIManager.instance.ShowPanel(showPnaelName);
        if (showPnaelName != "GameUI" && showPnaelName != "CounterUI")
        {
            SoundManager.Instance.FadeIn("Menu", "UIBGM", 1, null);
        }
        if (showPnaelName == "CounterUI")
        {
            SoundManager.Instance.FadeIn("Menu", "CounterBGM", 1, null);
        }
        UIManager.instance.HidePanel("LoadingUI");
    }
}
