/*
 * Shows how the analytics calls are used: Start sets up the analytics library with an app key and
 * channel and turns on logging. Two on-screen buttons pass one level name to GA.StartLevel and
 * GA.FinishLevel.
 */
using UnityEngine;
using Umeng;

public class Example : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Analytics.StartWithAppKeyAndChannelId("app key", "App Store");
        Analytics.SetLogEnabled(true);
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(150, 100, 500, 100), "StartLevel"))
        {
            GA.StartLevel("your level name");
        }
        if (GUI.Button(new Rect(150, 300, 500, 100), "FinishLevel"))
        {
            GA.FinishLevel("your level name");
        }
    }
}
