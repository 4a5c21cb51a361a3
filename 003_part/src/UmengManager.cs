/*
 * Forwards app pause, resume and quit events to Umeng analytics, and keeps this object alive after
 * scene loads so the events are still reported.
 */
using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour {
    void Awake() {
        DontDestroyOnLoad(transform.gameObject);
    }

    void OnApplicationPause(bool isPause) {
        // Unity passes true when the app loses focus or goes to the background, and false when it
        // returns.
        if (isPause)
            Umeng.Analytics.onPause();
        else
            Umeng.Analytics.onResume();
    }

    void OnApplicationQuit() {
        Umeng.Analytics.onKillProcess();
    }
}
