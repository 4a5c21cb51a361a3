/*
 * Main menu screen. It loads the menu sound group, restarts the main music whenever it is enabled,
 * and on the start button fades that music out, opens GameUI and hides MainsUI.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class MainUI : MonoBehaviour {
	// Use this for initialization
	void Start () {
        SoundManager.Instance.LoadScene("Menu");
        SoundManager.Instance.FadeIn("Menu", "MainBGM", 1, null);
    }

    void OnEnable()
    {
        // Stopping before FadeIn restarts the main theme from silence on every re-entry, such as
        // after GameUI.Close.
        SoundManager.Instance.Stop("Menu", "MainBGM");
        SoundManager.Instance.FadeIn("Menu", "MainBGM", 1, null);
    }

    IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();
        UIManager.instance.ShowPanel("GameUI");
        UIManager.instance.HidePanel("GameUI", false);
    }

    /// <summary>
    /// 开始游戏按钮
    /// </summary>
    public void OnClikStartBtn()
    {
        SoundManager.Instance.Play("Menu", "按钮");
        SoundManager.Instance.FadeOut("Menu", "MainBGM", 1, null);
        UIManager.instance.ShowPanel("GameUI");
        UIManager.instance.HidePanel("MainsUI", false);
    }

}
