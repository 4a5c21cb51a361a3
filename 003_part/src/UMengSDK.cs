/*
 * Starts Umeng analytics once, using the appKey and channelName set in the inspector, and keeps
 * this object alive across scene loads.
 */
using UnityEngine;
using Umeng;

public class UMengSDK : MonoBehaviour {

    public string appKey;

    public string channelName;

    void Start() {
        DontDestroyOnLoad(gameObject);

        Umeng.Analytics.StartWithAppKeyAndChannelId(appKey, channelName);
    }

    void Update() {

    }
}
