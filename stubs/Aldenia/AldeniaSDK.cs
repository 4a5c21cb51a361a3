// Stands in for the publisher's SDK (AldeniaManager / AldeniaSDK): its log-flag service, network check and
// the Java bridge class of its old log path. Its answers come from the settings below, which the host sets.
using System.Net.NetworkInformation;
using UnityEngine;

public class AldeniaManager
{
    public static readonly AldeniaManager instance = new AldeniaManager();

    public AldeniaSDK aldeniaSDK = new AldeniaSDK();
}

public class AldeniaSDK
{
    public delegate void OnGetServiceData(string data);

    // Settings: which log API the SDK runs, what the log-flag service answers, whether the device is online.
    public bool newSDK;
    public string logFlagAnswer = "";
    public bool online = NetworkInterface.GetIsNetworkAvailable();

    public bool useNewSDK()
    {
        return newSDK;
    }

    public void initLogFlag(OnGetServiceData callback)
    {
        Debug.Log("AldeniaSDK.initLogFlag -> " + logFlagAnswer);
        callback(logFlagAnswer);
    }

    public object GetSDKJavaClass()
    {
        return new AndroidJavaClass("com.aldenia.sdk.AldeniaSDK");
    }

    public bool IsHaveInternet
    {
        get { return online; }
    }
}
