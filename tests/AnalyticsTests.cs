// 002_part's log layer through LogSender and StepLoggerManager, as the larger program joins them: the run's
// values in GameDataManager/ItemManager, the publisher's SDK, the channel billing and the stats server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test and disposes it afterwards, so every test gets its own
/// run values and log capture, and Dispose restores the Application settings that were changed.
/// </summary>
public class AnalyticsTests : IDisposable
{
    readonly List<string> logs = new List<string>();
    /// <summary>
    /// Field initializers run before the constructor body, so these keep the platform and paths
    /// from before the constructor and Start change them; Dispose writes them back.
    /// </summary>
    readonly RuntimePlatform platform = Application.platform;
    readonly string dataPath = Application.dataPath;
    readonly string persistentDataPath = Application.persistentDataPath;
    /// <summary>
    /// One shared SDK object: the tests set its online flag and logFlagAnswer before a LogSender is
    /// started.
    /// </summary>
    readonly AldeniaSDK sdk = AldeniaManager.instance.aldeniaSDK;
    LogSender sender;

    public AnalyticsTests()
    {
        Engine.Reset();
        // Every logged message is kept in logs; the tests read the sent payloads back from these
        // lines rather than from the senders.
        Application.logMessageReceived += OnLog;
        // Each test gets a fresh temp directory, which Dispose deletes; the step-logger test also
        // builds its fake APK in it.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("analytics").FullName;
        sdk.online = true;
        // Empty by default; only InitLogTakesTheServiceFlags sets an answer before Start, and
        // there an empty answer passed to onGotInitLog leaves the flags as they were.
        sdk.logFlagAnswer = "";
        SDKManager.instance.SetSDK(SDKType.Baidu);
        GameDataManager.setCurrentIds(12, 40, 0, 77);
        // The asserts read the entries as id_count_level: "2_350_0" comes back as diamondNum 350,
        // and "12_1_3", "40_1_2", "31_2_1" and "77_1_5" give the levels 3, 2, 1 and 5 in the new
        // SDK's HeroID.
        ItemManager.instance.SetItemData("1_120_0,2_350_0,3_4_0,12_1_3,31_2_1,40_1_2,55_1_6,77_1_5");
        // Stored under G_DataType 0 to 10 in order; the play log reads some of them back, e.g.
        // 15800 as score, 87 as coinCollection and 1234.5 as distance 1234.
        object[] run = { 1, 31, "", 1002, 1, 3, 15800, 87, 1234.5, 17, 1 };
        for (int i = 0; i < run.Length; i++)
        {
            GameDataManager.setVal((G_DataType)i, run[i]);
        }
        // Comes back as itemCosts ["31_1"] in the play log.
        GameDataManager.setCostItem(31, 1);
        DynamicData.RunDistance = 0;
        // 95.4 s is sent as gameTime 95 in both SDK modes.
        DynamicData.RunTime = 95.4f;
        // The consume and payment logs send this 2400 as their distance, not the run's 1234.5.
        RankManager.instance.highestDistance = 2400;
        GameDataManager.HasEnterLevelMode = true;
        GameDataManager.CurrentGaming = true;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Application.platform = platform;
        Application.dataPath = dataPath;
        // Deletes the temp directory while persistentDataPath still names it, then puts the old
        // path back.
        Directory.Delete(Application.persistentDataPath, true);
        Application.persistentDataPath = persistentDataPath;
        // Clears the proxy that the step-logger test sets, so later WWW requests in this process
        // go direct again.
        Environment.SetEnvironmentVariable("WWW_PROXY", null);
        // Removes a StepLoggerManager left over from NewStepLogger before the engine is reset.
        StepLoggerManager steps = UnityEngine.Object.FindObjectOfType<StepLoggerManager>();
        if (steps)
        {
            UnityEngine.Object.DestroyImmediate(steps.gameObject);
        }
        Engine.Reset();
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        logs.Add(condition);
    }

    /// <summary>A LogSender initialized with the SDK in that mode; the new SDK's log class exists on Android only.</summary>
    void Start(bool newSDK)
    {
        sdk.newSDK = newSDK;
        Application.platform = newSDK ? RuntimePlatform.Android : platform;
        sender = new GameObject("LogSender").AddComponent<LogSender>();
        // By the time Initialize returns, logsFlag holds the flags from sdk.logFlagAnswer, which
        // InitLogTakesTheServiceFlags checks right after Start.
        sender.Initialize();
    }

    /// <summary>The fields of the last log printed with that prefix, or null.</summary>
    JsonData Sent(string prefix)
    {
        // FindLast, so repeated sends in one test are read newest first; earlier lines stay in
        // logs for Count.
        string line = logs.FindLast(l => l.StartsWith(prefix));
        return line == null ? null : JsonMapper.ToObject(line.Substring(prefix.Length));
    }

    int Count(string prefix)
    {
        return logs.FindAll(l => l.StartsWith(prefix)).Count;
    }

    [Fact]
    public void PlayLogCarriesTheRunInBothSdkModes()
    {
        Start(false);
        sender.sendPlayLog(true);
        JsonData log = Sent("sendPlayLog:");
        Assert.Equal("12_31_40_0_77", (string)log["HeroID"]);
        // Traced from the setup: distance 1234 is 1234.5 cut down, gameTime 95 is RunTime 95.4,
        // diamondNum 350 is item 2's count and deadRoadName "1002" is the stored 1002 as a string.
        Assert.Equal(new object[] { 1, 15800, 3, 87, 1234, "1002", 1, 350, 1, 95, 1, 17 }, new object[] { (int)log["logid"], (int)log["score"],
            (int)log["gameStar"], (int)log["coinCollection"], (int)log["distance"], (string)log["deadRoadName"], (int)log["revieveCount"],
            (int)log["diamondNum"], (int)log["result"], (int)log["gameTime"], (int)log["gamemode"], (int)log["path"] });
        Assert.Equal("[\"31_1\"]", (string)log["itemCosts"]);
        Assert.Equal("1_120_0,2_350_0,3_4_0,12_1_3,31_2_1,40_1_2,55_1_6,77_1_5", (string)log["items"]);
        Assert.Equal(SystemInfo.deviceModel, (string)log["device"]);
        // 12 is the length of "sendPlayLog:", so this is the bare JSON, which must also reach the
        // Java addRechargeLogT call.
        string json = logs.FindLast(l => l.StartsWith("sendPlayLog:")).Substring(12);
        Assert.Contains("[Java] com.aldenia.sdk.AldeniaSDK.addRechargeLogT(\"" + json + "\", \"\")", logs);

        // New SDK: HeroID role_lv_pet_lv_revival_lv_rider_lv_gamemode, the snowboard taking the empty rider slot.
        Start(true);
        // RunDistance, not the stored 1234.5, feeds setDeathDistance: 532.7 is sent as 532.
        DynamicData.RunDistance = 532.7f;
        sender.sendPlayLog(false);
        log = Sent("sendLog : ");
        // Each level is the third field of that item's entry: 12 gives 3, 40 gives 2, 31 gives 1
        // and 77 gives 5.
        Assert.Equal("12_3_40_2_31_1_77_5_1", (string)log["setDeathHeroId"]);
        Assert.Equal(new[] { 532, 1002, 0, 95, 17 }, new[] { (int)log["setDeathDistance"], (int)log["setDeathRoadName"], (int)log["setDeathResult"],
            (int)log["setDeathGameTime"], (int)log["setDeathPath"] });
        Assert.Contains("[Java] com.joym.gamecenter.sdk.offline.api.LogAPI.sendLogT(1, \"OnSendLogResult\")", logs);

        // With a rider, the rider keeps its slot.
        GameDataManager.setCurrentIds(12, 40, 55, 77);
        sender.SendDebugLog(true, 5);
        log = Sent("sendLog : ");
        // 55_6 stands where 77_5 stood; level 6 is the third field of "55_1_6".
        Assert.Equal("12_3_40_2_31_1_55_6_1", (string)log["setClickHeroId"]);
        Assert.Equal(103, (int)log["setClickPage"]);
    }

    [Fact]
    public void ConsumeAndPaymentLogsCarryTheSavedIntentAndWarnOnAReusedOne()
    {
        Start(false);
        Engine.Step(1f);
        // The following logs carry this saved intent: 40, 2 and 5 reappear in HeroID, 40 as itemId
        // and 5 as the payment log's level.
        LogSender.SaveIntentPayInfo(PayReason.Upgrade_Role, 40, 2, 5, PayPos.宠物界面, "vip");
        sender.sendConsumeLog(20, 2);
        JsonData log = Sent("sendConsumeLog:");
        // After the intent's 40_2_5 come the stored road 1002 and the "vip" tag.
        Assert.Equal("4_40_2_5_1_1002_vip", (string)log["HeroID"]);
        Assert.Equal(new[] { 2, 40, 2400, 20, 4, 1 }, new[] { (int)log["logid"], (int)log["itemId"], (int)log["distance"], (int)log["diamondNum"],
            (int)log["path"], (int)log["gamemode"] });

        // The billing answers unpaid (the fail branch sends nothing); the payment log still goes out.
        sender.sendPaymentLog(2);
        // sendPaymentLog(2) has Baidu billing pay 6, and the payment log then sends money 6.0.
        Assert.Contains("Baidu pay(6, 66, 66钻石, 1) -> unpaid", logs);
        log = Sent("sendPaymentLog:");
        Assert.Equal("4_40_2_5_1_1002_vip", (string)log["HeroID"]);
        Assert.Equal(new object[] { 3, 2, 6.0, 5, 4, 2400 }, new object[] { (int)log["logid"], (int)log["chargeId"], (double)log["money"],
            (int)log["level"], (int)log["path"], (int)log["distance"] });
        // An unknown charge id logs an exception instead of a payment log, so the count stays at
        // one.
        sender.sendPaymentLog(99);
        Assert.Equal(1, Count("sendPaymentLog:"));
        Assert.Contains(logs, l => l.StartsWith("sendPaymentLog Exception"));

        // A send more than 0.1 s later on the same saved intent is warned about; a new intent is not.
        string warning = "Current log-info equal with last";
        Engine.Step(0.2f);
        sender.sendConsumeLog(20, 2);
        Assert.Equal(1, logs.FindAll(l => l.StartsWith(warning)).Count);
        LogSender.SaveIntentPayInfo(PayReason.Buy, 41, 1, 5, PayPos.宠物界面, "vip");
        Engine.Step(0.2f);
        sender.sendConsumeLog(20, 2);
        Assert.Equal(1, logs.FindAll(l => l.StartsWith(warning)).Count);

        Start(true);
        // Without a tag, the new SDK's setConsumeHeroId is shorter: "4_40_2_0_0_1" carries neither
        // level 5, road 1002 nor a tag.
        LogSender.SaveIntentPayInfo(PayReason.Upgrade_Role, 40, 2, 5, PayPos.宠物界面);
        sender.sendConsumeLog(20, 2);
        log = Sent("sendLog : ");
        Assert.Equal("4_40_2_0_0_1", (string)log["setConsumeHeroId"]);
        Assert.Equal(new[] { 2, 40, 20, 4 }, new[] { (int)log["setConsumeCardNum"], (int)log["setConsumeItemId"], (int)log["setConsumeDiamondNum"],
            (int)log["setConsumePath"] });
    }

    [Fact]
    public void MaxLevelAndCurLevelFollowTheRun()
    {
        Start(true);
        LogSender.SaveIntentPayInfo(PayReason.Buy, 40, 1, 0, PayPos.商店界面);
        List<int[]> sent = new List<int[]>();
        Action send = () =>
        {
            sender.sendConsumeLog(5, 2);
            JsonData log = Sent("sendLog : ");
            sent.Add(new[] { (int)log["setConsumeMaxLevel"], (int)log["setConsumeDistance"] });
        };
        send();
        GameDataManager.HasEnterLevelMode = false;
        GameDataManager.CurrentGaming = false;
        send();
        ItemManager.instance.SetItemData("2_350_0,12_1_3,40_1_2");
        send();
        // Expected (maxLevel, distance) pairs: 5 and the stored 1002 while in level mode and
        // gaming; 0 and -9999 once both flags are off; -1 and -9999 after the item data shrinks to
        // three entries.
        Assert.Equal(new[] { new[] { 5, 1002 }, new[] { 0, -9999 }, new[] { -1, -9999 } }, sent);
    }

    [Fact]
    public void InitLogTakesTheServiceFlags()
    {
        FieldInfo flags = typeof(LogSender).GetField("logsFlag", BindingFlags.NonPublic | BindingFlags.Instance);
        sdk.logFlagAnswer = "{\"status\":1,\"data\":[1,0,1]}";
        Start(false);
        Assert.Equal(new[] { 1, 0, 1 }, flags.GetValue(sender));
        sender.onGotInitLog("");
        Assert.Equal(new[] { 1, 0, 1 }, flags.GetValue(sender));
        // A non-numeric entry: the expected flags read 0 for it and also for the entry after it,
        // though that one was 1.
        sender.onGotInitLog("{\"status\":1,\"data\":[1,\"x\",1]}");
        Assert.Equal(new[] { 1, 0, 0 }, flags.GetValue(sender));
    }

    [Fact]
    public void OnlyLoggedAppleAndDiamondConsumptionIsSent()
    {
        Start(false);
        LogSender.SaveIntentPayInfo(PayReason.Buy, 40, 1, 0, PayPos.商店界面);
        List<int> sent = new List<int>();
        // Only the first two events lead to a consume log, a diamond or apple loss with both
        // isConsume and needSendLog set; the others lack needSendLog, are a gain, or concern
        // another item.
        foreach (ItemCountChangeEvent e in new[] {
            new ItemCountChangeEvent { itemId = ItemID.DIAMOND, nums = -20, isConsume = true, needSendLog = true },
            new ItemCountChangeEvent { itemId = ItemID.APPLE, nums = -3, isConsume = true, needSendLog = true },
            new ItemCountChangeEvent { itemId = ItemID.DIAMOND, nums = -5, isConsume = true, needSendLog = false },
            new ItemCountChangeEvent { itemId = ItemID.DIAMOND, nums = 50, isConsume = false, needSendLog = true },
            new ItemCountChangeEvent { itemId = ItemID.无尽之路, nums = -1, isConsume = true, needSendLog = true } })
        {
            int before = Count("sendConsumeLog:");
            GameEventDispatcher.dispatchEvent(this, e);
            if (Count("sendConsumeLog:") > before)
            {
                sent.Add((int)Sent("sendConsumeLog:")["diamondNum"]);
            }
        }
        Assert.Equal(new[] { 20, 3 }, sent);
        // itemId is the saved intent's 40, not the item in the event.
        Assert.Equal(40, (int)Sent("sendConsumeLog:")["itemId"]);

        // A destroyed LogSender no longer listens.
        UnityEngine.Object.DestroyImmediate(sender.gameObject);
        GameEventDispatcher.dispatchEvent(this, new ItemCountChangeEvent { itemId = ItemID.DIAMOND, nums = -20, isConsume = true, needSendLog = true });
        // Still two: the event sent after DestroyImmediate produced no log.
        Assert.Equal(2, Count("sendConsumeLog:"));
    }

    [Fact]
    public void GameStartIsSentAsClick999WithTheLevel()
    {
        // With this value at 0, HeroID's second field reads -1 where the play log had 31.
        GameDataManager.setVal(G_DataType.关卡中, 0);
        Start(false);
        GameEventDispatcher.dispatchEvent(this, new G_StartGameEvent { curLevelId = 1005 });
        JsonData log = Sent("SendDebugLog:");
        Assert.Equal("12_-1_40_0_77", (string)log["HeroID"]);
        // param carries curLevelId 1005 as a string.
        Assert.Equal(new object[] { 7, 104, 999, "1005" }, new object[] { (int)log["logid"], (int)log["page"], (int)log["id"], (string)log["param"] });
    }

    [Fact]
    public void OnlyAPaidResultSendsThePaymentLog()
    {
        Start(false);
        SDKManager.instance.sdkInstance.pay(6, 66, "66钻石", 7);
        Assert.Null(Sent("sendPaymentLog:"));
        // After PayNext the same pay goes through and one payment log is sent, with chargeId 2,
        // the id that led to pay(6, 66, ...) in the consume test.
        ChannelSDK.PayNext();
        SDKManager.instance.sdkInstance.pay(6, 66, "66钻石", 7);
        JsonData log = Sent("sendPaymentLog:");
        Assert.Equal(2, (int)log["chargeId"]);
        Assert.Equal(1, Count("sendPaymentLog:"));
    }

    /// <summary>Frames until step's post is answered (true) or ms pass (false).</summary>
    bool Send(StepLoggerManager steps, int step, int ms)
    {
        // Answers show up as "<step>=>" log lines, which depend on printSendData being set by
        // NewStepLogger.
        int before = Count(step + "=>");
        steps.SendStep(step);
        Stopwatch wait = Stopwatch.StartNew();
        while (Count(step + "=>") == before && wait.ElapsedMilliseconds < ms)
        {
            // Each frame lets the poster check its WWW, and the short sleep gives the HTTP task
            // time to run; a failed post adds no such line, so the loop then ends at ms.
            Engine.Frame();
            Thread.Sleep(5);
        }
        return Count(step + "=>") > before;
    }

    /// <summary>A new StepLoggerManager at that version, with an APK holding one channel file.</summary>
    StepLoggerManager NewStepLogger(string version, string entry, string text)
    {
        // Only one StepLoggerManager is kept: the old one is destroyed before its replacement is
        // made.
        StepLoggerManager old = UnityEngine.Object.FindObjectOfType<StepLoggerManager>();
        if (old)
        {
            UnityEngine.Object.DestroyImmediate(old.gameObject);
        }
        // dataPath names a zip in the temp directory holding the given entry; the version is part
        // of the file name, so each call makes a new file.
        Application.dataPath = Path.Combine(Application.persistentDataPath, "game" + version + ".apk");
        using (ZipArchive zip = ZipFile.Open(Application.dataPath, ZipArchiveMode.Create))
        using (StreamWriter w = new StreamWriter(zip.CreateEntry(entry).Open()))
        {
            w.Write(text);
        }
        PlayerPrefs.SetString("version", version);
        StepLoggerManager steps = new GameObject("StepLoggerManager").AddComponent<StepLoggerManager>();
        steps.printSendData = true;
        // appId is checked right after this step, so by then the manager must have read the
        // channel file from the APK.
        Engine.Step(0.1f);
        return steps;
    }

    [Fact]
    public void StepsPostOncePerStepAndVersionWithTheApkChannel()
    {
        using (StatsServer server = new StatsServer())
        {
            // The C# literal holds gameId=12\34; the expected appId 1234 drops the backslash.
            StepLoggerManager steps = NewStepLogger("3", "assets/cha.chg", "gameId=12\\34\nchannelId=7\n");
            Assert.Equal("1234", steps.appId);
            using (StatsServer gone = new StatsServer())
            {
                // The proxy names a StatsServer that is already disposed, so the first post of
                // step 12 is expected to go unanswered and not count as done.
                Environment.SetEnvironmentVariable("WWW_PROXY", gone.Url);
            }
            Assert.False(Send(steps, 12, 1000));
            Environment.SetEnvironmentVariable("WWW_PROXY", server.Url);
            Assert.True(Send(steps, 12, 5000));
            // Same step and same version: no new post, so the server holds exactly one.
            Assert.False(Send(steps, 12, 300));
            Dictionary<string, string> post = Assert.Single(server.Posts);
            Assert.Equal(new[] { "3", "1234", "7", "12", SystemInfo.deviceModel }, new[] { post["versionCode"], post["app_id"], post["channel_id"],
                post["type"], post["mobile"] });

            // A new version with the other channel file: each step posts again, step 1 included.
            steps = NewStepLogger("23", "assets/ltsdk_res/config.txt", "lt_appid=55\nlt_channelid=9\n");
            Assert.True(Send(steps, 1, 5000));
            Assert.True(Send(steps, 12, 5000));
            post = server.Posts[1];
            Assert.Equal(new[] { "23", "55", "9", "1" }, new[] { post["versionCode"], post["app_id"], post["channel_id"], post["type"] });
            // Three posts in all: step 12 at version 3, then steps 1 and 12 at version 23.
            Assert.Equal(3, server.Posts.Count);
        }
    }
}
