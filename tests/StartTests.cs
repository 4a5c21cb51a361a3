/*
 * Tests the menu, the shop aisle, the task list, the checkout and the gate panel of the built
 * scene, along with the FPS overlay and the analytics reports. Each test begins from a scene built
 * in the constructor, after the analytics report list has been cleared. The tests drive the scene
 * by tapping paths and stepping time, then check visibility, sprites, logged sounds and saved
 * values. OpenShop sets the tutorial flag before starting, so the shop opens with or without the
 * day-1 overlay. FinishDayAndGoToCounter marks every task done and reloads the shop with a seeded
 * random state, which fixes the price the counter draws.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Umeng;
using Xunit;

/// <summary>
/// The scene the start builds, driven by taps, drags and frames: the menu, the shop, the checkout and the next day,
/// the gate panel, the FPS overlay and the Umeng reports.
/// </summary>
public class StartTests : SceneTest
{
    public StartTests()
    {
        // Reports are cleared before Build, so those raised while the scene builds and runs its
        // first half second are kept for the analytics test.
        Analytics.Reports.Clear();
        Scene.Build();
        Engine.Step(0.5f);
    }

    static Transform Content
    {
        // Looked up on each read, because the left and right buttons move this content.
        get { return Engine.Find("Canvas/GameUI/Shop/Content").transform; }
    }

    /// <summary>Start from the menu, then the day's list flies into the task list (the day-1 tutorial only when asked
    /// for: its overlay blocks the shop).</summary>
    void OpenShop(bool tutorial = false)
    {
        // The saved flag is 0 to show the tutorial and 1 to skip it, and it has to be set before
        // the start tap.
        PlayerUtils.Save("IsToturial", tutorial ? 0 : 1);
        Tap("Canvas/MainsUI/StartBtn", 5);
    }

    [Fact]
    public void MenuMusicThenStartShowsTheDayAndItsListFlyingIn()
    {
        // The menu music was logged during the constructor's build and its half-second step.
        Assert.Contains("♪ MainBGM", log);
        Tap("Canvas/MainsUI/StartBtn", 1.2f);
        Assert.True(Shown("Canvas/GameUI"));
        Assert.False(Shown("Canvas/MainsUI"));
        Assert.Contains("♪ GameBGM", log);
        Assert.Equal("第1天", Engine.Find("Canvas/GameUI/Tips").GetComponentInChildren<Text>().text);
        Transform show = Engine.Find("Canvas/GameUI/TaskShow/Content").transform;
        // The day's list shows 10 items, the first an apple sprite, while the menu is still
        // hidden.
        Assert.Equal(10, show.childCount);
        Assert.Equal("apple", show.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.False(Shown("Canvas/GameUI/Menu"));
        Engine.Step(3);
        Assert.False(Shown("Canvas/GameUI/TaskShow"));
        Assert.True(Shown("Canvas/GameUI/Menu"));
        // Need and SuccessGet are each logged exactly once, in that order.
        Assert.Equal(new[] { "♪ Need", "♪ SuccessGet" }, log.Where(l => l == "♪ Need" || l == "♪ SuccessGet").ToArray());
        Transform list = Engine.Find("Canvas/GameUI/TaskScroll/Viewport/Content").transform;
        Assert.Equal(10, list.childCount);
        // The tenth row's first child shows the lipstick, the last of day 1's ten items.
        Assert.Equal("lipstick", list.GetChild(9).GetChild(0).GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void AisleStepsLeftAndRightWithinItsBounds()
    {
        OpenShop();
        Tap("Canvas/GameUI/Menu/LeftBtn", 1.1f);
        // Each left step subtracts 400; seven taps would give -2800, but the content stops at
        // -2330, the left bound.
        Assert.Equal(-400, Content.localPosition.x, 1);
        for (int i = 0; i < 6; i++)
        {
            Tap("Canvas/GameUI/Menu/LeftBtn", 1.1f);
        }
        Assert.Equal(-2330, Content.localPosition.x, 1);
        Tap("Canvas/GameUI/Menu/RightBtn", 1.1f);
        // One right step from the bound adds 400 (-2330 + 400 = -1930); six more would reach 470,
        // but the content stops at 0.
        Assert.Equal(-1930, Content.localPosition.x, 1);
        for (int i = 0; i < 6; i++)
        {
            Tap("Canvas/GameUI/Menu/RightBtn", 1.1f);
        }
        Assert.Equal(0, Content.localPosition.x, 1);
    }

    [Fact]
    public void TaskListScrollsDownARowAndBackUp()
    {
        OpenShop();
        Transform list = Engine.Find("Canvas/GameUI/TaskScroll/Viewport/Content").transform;
        Tap("Canvas/GameUI/DownBtn", 0.6f);
        Tap("Canvas/GameUI/DownBtn", 0.6f);
        // Each down tap moves the list by 90, so two taps give 180; the up taps step back to 90,
        // then to 0, where a third tap holds.
        Assert.Equal(180, list.localPosition.y, 1);
        Tap("Canvas/GameUI/UpBtn", 0.6f);
        Assert.Equal(90, list.localPosition.y, 1);
        Tap("Canvas/GameUI/UpBtn", 0.6f);
        Tap("Canvas/GameUI/UpBtn", 0.6f);
        Assert.Equal(0, list.localPosition.y, 1);

        // The bottom bound counts rows of 90 (cell and spacing): the ten rows go down to 8 of them, then back to 7.
        for (int i = 0; i < 8; i++)
        {
            Tap("Canvas/GameUI/DownBtn", 0.6f);
        }
        Assert.Equal(720, list.localPosition.y, 1);
        Tap("Canvas/GameUI/DownBtn", 0.6f);
        // A down tap at the bottom bound of 720 leaves the list at 630.
        Assert.Equal(630, list.localPosition.y, 1);
    }

    [Fact]
    public void FirstDayTutorialFingerTakesTheAisleToTheCommodityShelf()
    {
        OpenShop(true);
        Assert.True(Shown("Canvas/GameUI/Tutorial/Finger"));
        Tap("Canvas/GameUI/Tutorial/Finger", 1.5f);
        Assert.Contains("♪ Cup", log);
        // The finger's tap logs Cup, moves the aisle to -920 and asks the loading panel for
        // CommodityUI; the shop is hidden and the tutorial object is no longer found.
        Assert.Equal(-920, Content.localPosition.x, 1);
        Assert.Equal("CommodityUI", LoadingUI.showPnaelName);
        Assert.False(Shown("Canvas/GameUI"));
        Assert.Null(Engine.Find("Canvas/GameUI/Tutorial"));
    }

    [Fact]
    public void CloseReturnsToTheMenuAndStartShowsTheShopAgain()
    {
        OpenShop();
        // Task 100 is finished before closing, so that the assertion below shows the close clears
        // it.
        TaskManager.Instance.FinishSubTask(100);
        Tap("Canvas/GameUI/Menu/CloseBtn");
        Assert.True(Shown("Canvas/MainsUI"));
        Assert.False(Shown("Canvas/GameUI"));
        Assert.False(TaskManager.Instance.IsFinish(100));
        OpenShop();
        // The game music plays again on the second start; the menu shows, TaskShow is hidden and
        // the task list again holds 10 items.
        Assert.Equal(2, log.Count(l => l == "♪ GameBGM"));
        Assert.True(Shown("Canvas/GameUI/Menu"));
        Assert.False(Shown("Canvas/GameUI/TaskShow"));
        Assert.Equal(10, Engine.Find("Canvas/GameUI/TaskScroll/Viewport/Content").transform.childCount);
    }

    /// <summary>Back from a shelf with every task of the day done: the aisle goes to the counter. The seed picks
    /// the counter's draw of change due (1: change, 3: none).</summary>
    void FinishDayAndGoToCounter(int seed = 1)
    {
        OpenShop();
        foreach (SubTaskItem task in TaskManager.Instance.curTaskLst)
        {
            TaskManager.Instance.FinishSubTask(task.id);
        }
        // The shop is hidden and shown again through the loading panel, as when coming back from a
        // shelf; the seed is set just before, so the counter's random draw is fixed.
        UIManager.instance.HidePanel("GameUI", false);
        Random.InitState(seed);
        LoadingUI.Show("GameUI");
        Engine.Step(2.5f);
        // After 2.5 s the aisle is at -242, and 0.6 s more complete the move to the counter.
        Assert.Equal(-242, Content.localPosition.x, 1);
        Engine.Step(0.6f);
    }

    [Fact]
    public void ShopWithEveryTaskDoneMovesToTheCounter()
    {
        FinishDayAndGoToCounter();
        Assert.Contains("♪ AllBought", log);
        Assert.False(Shown("Canvas/GameUI"));
        Assert.True(Shown("Canvas/CounterUI"));
        Assert.Contains("♪ CounterBGM", log);
        Engine.Step(0.2f);
        // Day 1's ten goods are placed on the counter.
        Assert.Equal(10, Engine.Find("Canvas/CounterUI/Goods").transform.childCount);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CheckoutScansPaysTakesChangeWhenDueAndBeginsTheNextDay(bool change)
    {
        FinishDayAndGoToCounter(change ? 1 : 3);
        Engine.Step(0.2f);
        CounterUI counter = CounterUI.Instance;
        List<int> cash = new List<int>();
        for (int i = 0; i < 10; i++)
        {
            Tap("Canvas/CounterUI/Goods/CheckItem(Clone)[" + i + "]/Good");
            for (int f = 0; f < 300 && counter.checkItemCount <= i; f++)
            {
                Engine.Frame();
            }
            Assert.Equal(i + 1, counter.checkItemCount);
            // Records the running cash total after each scanned good.
            cash.Add(counter.cash);
        }
        Assert.Contains("♪ CheckScan", log);
        int price = counter.price;
        Assert.Equal(change, counter.isNeedChange);
        Assert.Equal(change ? 55 : 50, price);
        // The totals must start above zero, rise strictly with each scan and end at the price.
        Assert.True(cash[0] > 0 && cash.Zip(cash.Skip(1), (a, b) => a < b).All(up => up) && cash[9] == price);
        // The price is shown as two digit sprites: 55 gives num5B and num5B, and 50 gives num5B
        // and num0B.
        Assert.Equal("num" + price / 10 + "B", Sprite("Canvas/CounterUI/Price1"));
        Assert.Equal("num" + price % 10 + "B", Sprite("Canvas/CounterUI/Price2"));

        Engine.Step(1.2f);
        Assert.True(Shown("Canvas/CounterUI/Roles/RoleBody"));
        Assert.Contains("♪ pay", log);
        List<string> bills = new List<string>();
        for (int s = 0; s < 4; s++)
        {
            // The top bill of each stack first, as a player takes them.
            string slot = "Canvas/CounterUI/Money/Slot" + s;
            for (int b = Engine.Find(slot).transform.childCount - 1; b >= 0; b--)
            {
                bills.Add(slot + "/Money(Clone)[" + b + "]");
            }
        }
        // The bills collected from the four slots must number exactly moneyCount.
        Assert.Equal(counter.moneyCount, bills.Count);
        Vector3 to = Camera.main.WorldToScreenPoint(counter.setMoneyTrans.position);
        // The first bill is dragged onto the pay target, and the rest are tapped.
        Assert.True(Engine.Drag(bills[0], to.x, to.y));
        // The slot of the bill taken is drawn over the other slots.
        Assert.Equal("Slot0", Go("Canvas/CounterUI/Money").transform.Cast<Transform>().Last(t => t.name.StartsWith("Slot")).name);
        foreach (string bill in bills.Skip(1))
        {
            Tap(bill);
        }
        Engine.Step(0.7f);
        // The amount paid is 60 when change is due (price 55, 5 back) and 50 otherwise, and its
        // two digits go to Cash1 and Cash2.
        int paid = change ? 60 : 50;
        Assert.Equal("num" + paid / 10, Sprite("Canvas/CounterUI/Cash1"));
        Assert.Equal("num" + paid % 10, Sprite("Canvas/CounterUI/Cash2"));
        if (change)
        {
            Engine.Step(2);
            Assert.Contains("♪ back", log);
            // With change due, the back sound is logged and the change button is tapped before the
            // Great sound is checked.
            Tap("Canvas/CounterUI/GetChangeBtn", 0.8f);
        }
        else
        {
            Engine.Step(1);
        }
        Assert.Contains("♪ Great", log);
        Assert.StartsWith("今天的任务已经完成了", Engine.Find("Canvas/CounterUI/Tips").GetComponentInChildren<Text>().text);

        Engine.Step(3.6f);
        // 3.6 s after the tips, the counter panel is gone and GameDate is saved as 2.
        Assert.Null(Engine.Find("Canvas/CounterUI"));
        Assert.Equal(2, PlayerUtils.GetInt("GameDate", 1));
        Engine.Step(1.2f);
        Assert.True(Shown("Canvas/GameUI"));
        Assert.Equal("第2天", Engine.Find("Canvas/GameUI/Tips").GetComponentInChildren<Text>().text);
        // After 1.2 s more the shop shows day 2, whose six task ids come in this order, and all
        // six are shown flying in.
        Assert.Equal(new[] { 102, 105, 131, 153, 200, 221 }, TaskManager.Instance.curTaskLst.Select(t => t.id).ToArray());
        Assert.Equal(6, Engine.Find("Canvas/GameUI/TaskShow/Content").transform.childCount);
    }

    string[] Answers()
    {
        // Sprite names of every AnswerPrefab under Answers, in child order.
        return Go("Canvas/AuthenticationUI/Answers").GetComponentsInChildren<AnswerPrefab>().Select(a => a.answerImg.sprite.name).ToArray();
    }

    [Fact]
    public void GatePanelShowsSixTableAnswersRefreshesAndCloses()
    {
        Tap("Canvas/MainsUI/GateBtn");
        Assert.True(Shown("Canvas/AuthenticationUI"));
        List<AnswerItem> table = null;
        FileUtil.loadConfig("answer", ref table);
        string[] first = Answers();
        // Each draw must hold six distinct sprite names from the answer config, and a refresh must
        // produce a different array.
        Assert.Equal(6, first.Intersect(table.Select(a => a.spriteName)).Count());
        Tap("Canvas/AuthenticationUI/RefreshBtn");
        string[] second = Answers();
        Assert.Equal(6, second.Intersect(table.Select(a => a.spriteName)).Count());
        Assert.NotEqual(first, second);
        Tap("Canvas/AuthenticationUI/CloseBtn");
        Assert.False(Shown("Canvas/AuthenticationUI"));
        Assert.True(Shown("Canvas/MainsUI"));
    }

    [Fact]
    public void FpsOverlayDrawsOnlyWhenShowFpsIsSet()
    {
        Engine.Step(0.5f);
        // Without ShowFPS no label starts with FPS:.
        Assert.DoesNotContain(GUI.labels, l => l.StartsWith("FPS:"));
        Object.FindObjectOfType<FpsDisplayState>().ShowFPS = true;
        Engine.Step(0.5f);
        // Once ShowFPS is set, the next half second draws a label starting FPS:30 that also
        // carries memory figures.
        Assert.Contains(GUI.labels, l => l.StartsWith("FPS:30") && l.Contains("MB\nTotalReserved:"));
    }

    [Fact]
    public void UmengReportsStartPauseResumeQuitAndTheDemoButtons()
    {
        Engine.Pause();
        Engine.Resume();
        // The sample as --umeng-demo adds it.
        new GameObject("UmengDemo").AddComponent<Example>();
        Engine.Gui("StartLevel");
        Engine.Gui("FinishLevel");
        Engine.Quit();
        // Distinct keeps each report once, in first-seen order: the SDK's start, pause, resume,
        // the sample's start, log on, level start and finish, and the kill on quit.
        Assert.Equal(new[] { "start appKey=supermarket-app-key channel=Supermarket", "pause", "resume",
            "start appKey=app key channel=App Store", "log on", "start level your level name", "finish level your level name", "kill process" },
            Analytics.Reports.Distinct().ToArray());
        // UMengSDK starts the SDK once; earlier tests' kept SDK objects report the pause and the rest again.
        Assert.Single(Analytics.Reports, r => r == "start appKey=supermarket-app-key channel=Supermarket");
    }
}
