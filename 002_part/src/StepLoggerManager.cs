/*
 * Reports each numbered progress step to a remote stats endpoint once per app version, from a
 * single component kept across scene loads. Awake loads the cached version, app id, channel id and
 * device id from PlayerPrefs. If any of these is missing, it starts ReadConfig to pull the ids
 * from a file packed in the APK and, on Android, asks the platform for the versionCode and device
 * id. SendStep filters out steps already confirmed or still in flight, and Send posts the rest as
 * a form. On a successful reply, SaveStepSaved writes a PlayerPrefs flag that IsStepSend checks on
 * later calls.
 */
using System.Collections;
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.IO;

public class StepLoggerManager : MonoBehaviour
{
    private static StepLoggerManager _instance;
    /// <summary>
    /// Returns the component already in the scene if there is one; otherwise it creates a
    /// GameObject kept across scene loads and adds the component to it. Awake also assigns
    /// _instance when a component starts.
    /// </summary>
    public static StepLoggerManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = FindObjectOfType<StepLoggerManager>();
                if(_instance == null)
                {
                    GameObject go = new GameObject("StepLoggerManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<StepLoggerManager>();
                }
            }
            return _instance;
        }
    }

    private static object lockObj = new object();

    /// <summary>
    /// Tries cha.chg inside the APK first, reached through a jar:file URL built on
    /// Application.dataPath, and falls back to ltsdk_res/config.txt only if that load reports an
    /// error; isChangdu records which file was loaded, because the two use different key names for
    /// the app id and channel id.
    /// </summary>
    private IEnumerator ReadConfig()
    {
        lock(lockObj)
        {
            bool isChangdu = true;
            WWW www = new WWW("jar:file://" + Application.dataPath + "!/assets/cha.chg");
            yield return www;
            if(string.IsNullOrEmpty(www.error) == false)
            {
                www = new WWW("jar:file://" + Application.dataPath + "!/assets/ltsdk_res/config.txt");
                isChangdu = false;
                yield return www;
            }
            if(string.IsNullOrEmpty(www.error))
            {
                StreamReader sr = null;
                MemoryStream ms = null;
                // Any read error is swallowed, and fields set by earlier lines keep their values.
                try
                {
                    ms = new MemoryStream(www.bytes);
                    sr = new StreamReader(ms);
                    string line = "";
                    while((line = sr.ReadLine()) != null)
                    {
                        if(!string.IsNullOrEmpty(line))
                        {
                            if(isChangdu)
                            {
                                // Lines are key=value; backslashes are stripped and the text after
                                // the first '=' is taken up to any next '=', so gameId=123 sets
                                // appId to 123, while a line with no '=' leaves the field
                                // unchanged. Matching is by prefix, so any key beginning with the
                                // name also counts.
                                if(line.StartsWith("gameId"))
                                {
                                    line = line.Replace("\\", "");
                                    string[] arr = line.Split(new char[]{'='});
                                    if(arr.Length > 1)
                                    {
                                        appId = arr[1];
                                    }
                                }
                                else if(line.StartsWith("channelId"))
                                {
                                    line = line.Replace("\\", "");
                                    string[] arr = line.Split(new char[]{'='});
                                    if(arr.Length > 1)
                                    {
                                        channelId = arr[1];
                                    }
                                }
                            }
                            else
                            {
                                if(line.StartsWith("lt_appid"))
                                {
                                    line = line.Replace("\\", "");
                                    string[] arr = line.Split(new char[]{'='});
                                    if(arr.Length > 1)
                                    {
                                        appId = arr[1];
                                    }
                                }
                                else if(line.StartsWith("lt_channelid"))
                                {
                                    line = line.Replace("\\", "");
                                    string[] arr = line.Split(new char[]{'='});
                                    if(arr.Length > 1)
                                    {
                                        channelId = arr[1];
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    if(ms != null)
                    {
                        ms.Close();
                    }
                    if(sr != null)
                    {
                        sr.Close();
                    }
                }
            }
        }
    }


    /// <summary>
    /// version, appId, channelId and imei form the identity sent with every step, and version is
    /// also part of each step's saved flag key.
    /// </summary>
    private int version = 0;
    public string appId = "-1";
    public bool printSendData = false;
    private string channelId = "0";
    private string imei = "";
    private List<int> sendingSteps = new List<int>();
    void Awake () 
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);
        string str = PlayerPrefs.GetString("version", "0");
        int.TryParse(str, out version);
        appId = PlayerPrefs.GetString("appId", "");
        channelId = PlayerPrefs.GetString("channelId", "");
        imei = PlayerPrefs.GetString("imei", "");
        // A version of 0 or below, including a stored value that fails to parse, or any empty id
        // triggers a refresh; ReadConfig runs asynchronously, so steps sent before it finishes
        // carry whatever appId and channelId held at that moment.
        if(version <= 0 || string.IsNullOrEmpty(channelId) || string.IsNullOrEmpty(imei) || string.IsNullOrEmpty(appId))
        {
            StartCoroutine(ReadConfig());
            try{
                // On other platforms only ReadConfig runs, and version keeps the value loaded from
                // PlayerPrefs.
                if(Application.platform == RuntimePlatform.Android)
                { 
                    using(AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        using(AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            AndroidJavaObject PackageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                            if(PackageManager != null)
                            {
                                string packname = currentActivity.Call<string>("getPackageName");
                                version = PackageManager.Call<AndroidJavaObject>("getPackageInfo", packname, 0).Get<int>("versionCode");
                            }

                            AndroidJavaObject telephonyManager = currentActivity.Call<AndroidJavaObject>("getSystemService", "phone");
                            if(telephonyManager != null)
                            {
                                // getDeviceId can return null or throw; the fallback below covers
                                // both.
                                try
                                {
                                    imei = telephonyManager.Call<string>("getDeviceId");
                                }
                                catch(System.Exception e)
                                {
                                    Debug.LogError("get deviceId error:" + e.Message);
                                }
                            }

                            if(string.IsNullOrEmpty(imei))
                            {
                                imei = SystemInfo.deviceUniqueIdentifier;
                            }

                        }
                    }
                }
            }
            catch(System.Exception e)
            {
                // An exception here, such as from getPackageInfo, skips the remaining lookups, so
                // imei keeps its PlayerPrefs value, which may be empty.
                Debug.LogError("get versionCode error:" + e.Message);
            }
        }
    }
	
    public void SendStep(int step)
    {
        if(!IsStepSend(step) && !sendingSteps.Contains(step))
        {
            // A step stays in sendingSteps until its reply arrives, so a second call made before
            // then does not send it again.
            sendingSteps.Add(step);
            StartCoroutine(Send(step));
        }
    }

    private IEnumerator Send(int step)
    {
        lock(lockObj)
        {
            // The form carries the cached identity, the step number as type, and the device model
            // and memory size read at send time.
            WWWForm from = new WWWForm();
            from.AddField("versionCode", version);
            from.AddField("app_id", appId);
            from.AddField("channel_id", channelId);
            from.AddField("imei", imei);
            from.AddField("type", step);
            from.AddField("mobile", SystemInfo.deviceModel);
            from.AddField("ram", SystemInfo.systemMemorySize);
            WWW www = new WWW("http://stats.example:8100/game/addInitLog",from);
            yield return www;
            // The step leaves the in-flight list whether or not the request failed, so a later
            // SendStep call can retry a failed step; only a reply without error marks it as sent.
            sendingSteps.Remove(step);
            if(string.IsNullOrEmpty(www.error))
            {
                SaveStepSaved(step);
                if(printSendData)
                {
                    Debug.LogError(step + "=>" + www.text);
                }
            }
        }
    }

    void SaveStepSaved(int step)
    {
        // The key separates step and version with '_', so step 1 at version 23 ("Step_Logger_1_23")
        // and step 12 at version 3 ("Step_Logger_12_3") keep separate flags.
        PlayerPrefs.SetInt("Step_Logger_" + step + "_" + version, 1);
        PlayerPrefs.Save();
    }

    bool IsStepSend(int step)
    {
        // A missing key reads as 0, so a step counts as sent only after SaveStepSaved ran for the
        // current version; once versionCode changes, every step is reported again.
        return PlayerPrefs.GetInt("Step_Logger_" + step + "_" + version, 0) == 1;
    }
}
