/*
 * Drives the fish, cook, toy, clothes and dresser shelves by tapping and dragging named UI paths.
 * After each action it asserts what is shown, which sounds were logged and which task ids
 * TaskManager reports finished. Cook turns an ingredient into its clone path by its index in
 * cookItemLst, DragTo turns a scene object's world position into screen coordinates for a drag,
 * and Close taps a shelf's close button and checks that the shop returns. Tests step game time
 * before asserting so that animations have run. The last test plays a whole first day through the
 * task list and the checkout, ending on day two.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The fish, cook, toy, clothes and dresser shelves of the scene the start builds, driven by taps and drags,
/// and the whole day from the main menu to day 2.
/// </summary>
public class Shelves2Tests : SceneTest
{
    /// <summary>
    /// Fails the test, naming the path in the message, when Engine.Drag returns false, so a wrong
    /// path fails here rather than at a later assertion.
    /// </summary>
    static void Drag(string path, float x, float y)
    {
        Assert.True(Engine.Drag(path, x, y), path);
    }

    static string Cook(CookInfo c)
    {
        // Relies on cookItemLst being in the same order as the CookItem clones under Materials; an
        // ingredient not in the list gives IndexOf -1 and so a path ending in [-1].
        return "Canvas/CookUI/Materials/CookItem(Clone)[" + CookUI.Instance.cookItemLst.IndexOf(c) + "]/Item";
    }

    /// <summary>Closes the shelf and checks the shop is back.</summary>
    static void Close(string panel)
    {
        Tap("Canvas/" + panel + "/CloseBtn", 0.5f);
        Assert.False(Shown("Canvas/" + panel));
        Assert.True(Shown("Canvas/GameUI/Shop"));
    }

    static void DragTo(string path, GameObject target)
    {
        // WorldToScreenPoint gives the target's screen pixel position; its z (depth) is dropped
        // because the drag takes only x and y.
        Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
        Drag(path, p.x, p.y);
    }

    [Fact]
    public void Fish_NettedTaskFishFinishItAndAnOtherFishSwimsBack()
    {
        Open("Fish");
        FishUI fish = FishUI.Instance;
        // Keeps only fish whose id is not a task fish, so the first net exercises a catch that
        // ticks nothing; the test needs at least one such fish.
        List<GameObject> other = fish.fishImgObjs.Where(f => !fish.IsTaskFish(f.GetComponent<FishItem>().fishInfo.id)).ToList();

        // The net is released on a non-task fish: the catch image shows at 0.5 s, and a second
        // later the fish is active again with the catch image and mask gone and no task finished.
        DragTo("Canvas/FishUI/Net", other[0]);
        Engine.Step(0.5f);
        Assert.True(Shown("Canvas/FishUI/Net/CatchImg"));
        Engine.Step(1f);
        Assert.True(other[0].activeSelf);
        Assert.False(Shown("Canvas/FishUI/Net/CatchImg"));
        Assert.False(Shown("Canvas/FishUI/Mask"));
        Assert.DoesNotContain(fish.fishTaskLst, f => f.isFinish);

        // ToList copies the task list so the loop walks a fixed snapshot even if catching alters
        // fishTaskLst.
        foreach (FishInfo task in fish.fishTaskLst.ToList())
        {
            // The scene fish is found by matching its FishItem's fishInfo.id with the task id; 1.5
            // s covers the catch before isFinish is checked.
            DragTo("Canvas/FishUI/Net", fish.fishImgObjs.First(f => f.GetComponent<FishItem>().fishInfo.id == task.id));
            Engine.Step(1.5f);
            Assert.True(task.isFinish);
        }
        Assert.All(fish.fishScrollScriptLst, s => Assert.True(s.finishImg.gameObject.activeSelf));
        // Task 240 is asserted finished once every listed fish has been caught and every scroll
        // item shows its finish image.
        Assert.True(TaskManager.Instance.IsFinish(240));
        // The same praise text is expected by every shelf test in this file once that shelf's
        // tasks are done.
        Assert.Equal("你好棒啊！去其他货架看看吧！", Praise("FishUI"));
        Close("FishUI");
    }

    [Fact]
    public void Fish_ReopenedOnALaterFishDayListsFishToCatch()
    {
        Open("Fish");
        foreach (FishInfo task in FishUI.Instance.fishTaskLst.ToList())
        {
            DragTo("Canvas/FishUI/Net", FishUI.Instance.fishImgObjs.First(f => f.GetComponent<FishItem>().fishInfo.id == task.id));
            Engine.Step(1.5f);
        }
        Close("FishUI");
        // As the checkout ends a day; day 4 lists the fish again.
        PlayerUtils.Save("GameDate", 4);
        // GameDate is saved as 4 before GetNextDayTask is called, so the next-day list is built
        // for day 4; reopening the fish shelf from the shop then lists fresh, unfinished fish.
        TaskManager.Instance.GetNextDayTask();
        Tap("Canvas/GameUI/Shop/Content/Fish", 1f);
        Assert.NotEmpty(FishUI.Instance.fishTaskLst);
        Assert.DoesNotContain(FishUI.Instance.fishTaskLst, f => f.isFinish);
    }

    [Fact]
    public void Fish_NetReleasedOverWaterCatchesNothing()
    {
        Open("Fish");
        // The screen point (1090, 60) is a release over water: the mask shows while the net drops,
        // and the GetFish sound is still logged though nothing is caught.
        Drag("Canvas/FishUI/Net", 1090, 60);
        Assert.True(Shown("Canvas/FishUI/Mask"));
        Engine.Step(1f);
        Assert.Contains("♪ GetFish", log);
        Assert.False(Shown("Canvas/FishUI/Mask"));
        Assert.False(Shown("Canvas/FishUI/Net/CatchImg"));
        Assert.All(FishUI.Instance.fishImgObjs, f => Assert.True(f.activeSelf));
        Assert.DoesNotContain(FishUI.Instance.fishTaskLst, f => f.isFinish);
    }

    [Fact]
    public void Cook_BurgerOfItsVegetableAndTwoMeatsAndAWrongIngredientBounces()
    {
        Open("Cook");
        CookUI cook = CookUI.Instance;
        List<CookInfo> task = cook.taskMaterialScriptsLst.Select(s => s.cookInfo).ToList();
        // The burger task is one ingredient of cookType 1 followed by two of cookType 2; this
        // order is what maps task[0], task[1] and task[2] to the Vegetable, Meat1 and Meat2 slots
        // below.
        Assert.Equal(new[] { 1, 2, 2 }, task.Select(c => c.cookType));
        CookInfo wrong = cook.cookItemLst.First(c => !task.Contains(c));

        // The wrong ingredient first fills the empty Vegetable slot with its sprite and a sign and
        // logs ErrorTask; a second later the slot is hidden and the shelf item is back at
        // localPosition zero.
        Tap(Cook(wrong), 0.5f);
        Assert.Equal(wrong.materialSpriteName, Sprite("Canvas/CookUI/Burger/Vegetable"));
        Assert.True(Shown("Canvas/CookUI/Burger/Vegetable/Sign"));
        Assert.Contains("♪ ErrorTask", log);
        Engine.Step(1f);
        Assert.False(Shown("Canvas/CookUI/Burger/Vegetable"));
        Assert.Equal(Vector3.zero, Go(Cook(wrong)).transform.localPosition);

        // Ingredients are added by tap, drag onto the burger and tap again, so both input paths
        // fill slots; 210 is still open after the first one.
        Tap(Cook(task[0]), 0.5f);
        Assert.False(TaskManager.Instance.IsFinish(210));
        DragTo(Cook(task[1]), Go("Canvas/CookUI/Burger"));
        Engine.Step(0.5f);
        Tap(Cook(task[2]), 1f);
        // Compares each task ingredient's sprite name, in order, with the sprites in the
        // Vegetable, Meat1 and Meat2 slots.
        Assert.Equal(task.Select(c => c.materialSpriteName), new[] { "Vegetable", "Meat1", "Meat2" }.Select(n => Sprite("Canvas/CookUI/Burger/" + n)));
        Assert.All(cook.taskMaterialScriptsLst, s => Assert.True(s.finishImg.gameObject.activeSelf));
        Assert.True(TaskManager.Instance.IsFinish(210));
        Assert.True(Shown("Canvas/CookUI/Burger/Cream"));
        // The used ingredients are hidden on the shelf, while the wrong one, never accepted, stays
        // active.
        Assert.All(task, c => Assert.False(Go(Cook(c)).activeSelf));
        Assert.True(Go(Cook(wrong)).activeSelf);
        Assert.Equal("你好棒啊！去其他货架看看吧！", Praise("CookUI"));
        Close("CookUI");
    }

    [Fact]
    public void Cook_WrongIngredientTakesTheFirstSlotNotYetFilled()
    {
        Open("Cook");
        CookUI cook = CookUI.Instance;
        List<CookInfo> task = cook.taskMaterialScriptsLst.Select(s => s.cookInfo).ToList();
        CookInfo wrong = cook.cookItemLst.First(c => !task.Contains(c));
        // With Vegetable already filled, the wrong ingredient goes into Meat1, and its removal
        // leaves Vegetable in place with the mask lifted.
        Tap(Cook(task[0]), 0.6f);

        Tap(Cook(wrong), 0.5f);
        Assert.Equal(wrong.materialSpriteName, Sprite("Canvas/CookUI/Burger/Meat1"));
        Assert.Equal(task[0].materialSpriteName, Sprite("Canvas/CookUI/Burger/Vegetable"));
        Engine.Step(1f);
        Assert.False(Shown("Canvas/CookUI/Burger/Meat1"));
        Assert.True(Shown("Canvas/CookUI/Burger/Vegetable"));
        Assert.False(Shown("Canvas/CookUI/Mask"));
    }

    [Fact]
    public void Toy_ListedToyGoesToTheBasketAndAnOtherIsFlungAway()
    {
        Open("Toy");
        Transform car = Go("Canvas/ToyUI/Shelf/toyCar").transform;
        // The car's start position is kept so that the fling distance can be measured.
        Vector3 home = car.localPosition;
        Drag("Canvas/ToyUI/Shelf/toyCar", 640, 360);
        Engine.Step(1f);
        Assert.Contains("♪ ToyNotTask", log);
        // A move of more than 600 local units shows that the car was thrown off rather than
        // returned to its place.
        Assert.True((car.localPosition - home).magnitude > 600);
        Assert.False(TaskManager.Instance.IsFinish(221));

        // A second tap while it flies starts no second flight: the list is ticked once.
        Tap("Canvas/ToyUI/Shelf/teddyBear", 0.3f);
        Tap("Canvas/ToyUI/Shelf/teddyBear", 1.5f);
        // Exactly one Great line shows that only one flight and one tick happened for the two
        // taps.
        Assert.Single(log, l => l == "♪ Great");
        Assert.True(TaskManager.Instance.IsFinish(220));
        // The first item of the toy shelf's task list shows its tick image after the teddy bear is
        // taken.
        Assert.True(Go("Canvas/ToyUI/TaskScroll/Viewport/Content").GetComponent<ScrollView>().itemScriptLst[0].getTipImg.gameObject.activeSelf);
        Assert.Equal("你好棒啊！去其他货架看看吧！", Praise("ToyUI"));
        Close("ToyUI");
    }

    [Fact]
    public void Clothes_ListedGarmentIsPutOnAndAnOtherComesBack()
    {
        Open("Clothes");
        // Opened without a second argument, the clothes shelf shows the boy's rack and hides the
        // girl's.
        Assert.True(Shown("Canvas/ClothesUI/BoyShelf"));
        Assert.False(Shown("Canvas/ClothesUI/GirlShelf"));

        // A cap not on the list gets the NotTask mark and the ErrorTask sound; a second later its
        // Clothes copy is hidden and the shelf's Front image is fully opaque again.
        Tap("Canvas/ClothesUI/BoyShelf/boyCap", 0.6f);
        Assert.True(Shown("Canvas/ClothesUI/BoyShelf/boyCap/Clothes/NotTask"));
        Assert.Contains("♪ ErrorTask", log);
        Engine.Step(1f);
        Assert.False(Shown("Canvas/ClothesUI/BoyShelf/boyCap/Clothes"));
        Assert.Equal(1f, Go("Canvas/ClothesUI/BoyShelf/boyCap/Front").GetComponent<Image>().color.a);

        // The listed shirt, dragged to (640, 300), reaches the middle target by 0.6 s; 2.5 s more
        // let the dressing finish, ticking 250 and lifting the mask.
        Drag("Canvas/ClothesUI/BoyShelf/boyShirt", 640, 300);
        Engine.Step(0.6f);
        Assert.Equal(ClothesUI.Instance.MiddleTargetTrans.position, Go("Canvas/ClothesUI/BoyShelf/boyShirt/Clothes").transform.position);
        Engine.Step(2.5f);
        Assert.True(TaskManager.Instance.IsFinish(250));
        Assert.False(Shown("Canvas/ClothesUI/Mask"));
        Assert.Equal("你好棒啊！去其他货架看看吧！", Praise("ClothesUI"));
        Close("ClothesUI");
    }

    [Fact]
    public void Clothes_FirstClothesTaskOfTheDayChoosesTheGirlsRack()
    {
        // With 3 as the second argument the girl's rack is chosen; the skirt ticks 254 while 253
        // stays open.
        Open("Clothes", 3);
        Assert.True(Shown("Canvas/ClothesUI/GirlShelf"));
        Assert.False(Shown("Canvas/ClothesUI/BoyShelf"));
        Tap("Canvas/ClothesUI/GirlShelf/girlSkirt", 3f);
        Assert.True(TaskManager.Instance.IsFinish(254));
        Assert.False(TaskManager.Instance.IsFinish(253));
    }

    [Fact]
    public void Dresser_ListedLipstickIsWornAndAnEyeShadowNotOnTheListIsWipedOff()
    {
        Open("Dresser");
        // Under the lipstick tab, item [1] gives the pink lip sprite, and task 270 is finished a
        // second later.
        Tap("Canvas/DresserUI/LipstickBtn", 0.5f);
        Tap("Canvas/DresserUI/Items/DressItem(Clone)[1]/Item", 1.5f);
        Assert.Equal("lipPink", Sprite("Canvas/DresserUI/Role/Lip"));
        Engine.Step(1f);
        Assert.True(TaskManager.Instance.IsFinish(270));
        Assert.Equal("你好棒啊！去其他货架看看吧！", Praise("DresserUI"));

        Tap("Canvas/DresserUI/EyeshadowBtn", 0.5f);
        // Under the eye shadow tab the third item clone is inactive.
        Assert.False(Go("Canvas/DresserUI/Items/DressItem(Clone)[2]").activeSelf);
        // An eye shadow not on the list is drawn on Eye1 at first, then wiped off with ErrorTask
        // while the lip stays; its item goes back to localPosition zero and 271 stays open.
        Drag("Canvas/DresserUI/Items/DressItem(Clone)[0]/Item", 640, 360);
        Engine.Step(1.5f);
        Assert.Equal("eyeBlue1", Sprite("Canvas/DresserUI/Role/Eye1"));
        Engine.Step(1f);
        Assert.Contains("♪ ErrorTask", log);
        Assert.False(Shown("Canvas/DresserUI/Role/Eye1"));
        Assert.True(Shown("Canvas/DresserUI/Role/Lip"));
        Assert.Equal(Vector3.zero, Go("Canvas/DresserUI/Items/DressItem(Clone)[0]/Item").transform.localPosition);
        Assert.False(TaskManager.Instance.IsFinish(271));
        Close("DresserUI");
    }

    [Fact]
    public void Dresser_SecondEyeShadowGoesOnTheSecondLayer()
    {
        // With 3 as the second argument, the first eye shadow ticks 271 and takes the Eye1 layer,
        // leaving Eye2 hidden.
        Open("Dresser", 3);
        Tap("Canvas/DresserUI/EyeshadowBtn", 0.5f);
        Tap("Canvas/DresserUI/Items/DressItem(Clone)[0]/Item", 2.5f);
        Assert.Equal("eyeBlue1", Sprite("Canvas/DresserUI/Role/Eye1"));
        Assert.False(Shown("Canvas/DresserUI/Role/Eye2"));
        Assert.True(TaskManager.Instance.IsFinish(271));
        // A foundation in between takes no eye shadow step.
        Tap("Canvas/DresserUI/FoundationBtn", 0.5f);
        Tap("Canvas/DresserUI/Items/DressItem(Clone)[0]/Item", 2.5f);
        Tap("Canvas/DresserUI/EyeshadowBtn", 0.5f);

        // The second eye shadow goes to Eye2, while Eye1 keeps the first.
        Tap("Canvas/DresserUI/Items/DressItem(Clone)[1]/Item", 2.5f);
        Assert.Equal("eyeBlue1", Sprite("Canvas/DresserUI/Role/Eye1"));
        Assert.Equal("eyePurple2", Sprite("Canvas/DresserUI/Role/Eye2"));
    }

    /// <summary>From the shop, the first item of the task list (the first task not done) leads to its shelf.</summary>
    static void Next(string panel)
    {
        Tap("Canvas/GameUI/TaskScroll/Viewport/Content/ScrollShowItem(Clone)", 2f);
        // The panel name is the failure message, so a task list in an unexpected order reports
        // which shelf was expected.
        Assert.True(Shown("Canvas/" + panel), panel);
    }

    [Fact]
    public void WholeDay_EveryTaskOnItsShelfThenTheCheckoutThenDayTwo()
    {
        // The scene is built inside the test, and half a second passes before the menu's start
        // button is tapped.
        Scene.Build();
        Engine.Step(0.5f);
        Tap("Canvas/MainsUI/StartBtn", 5f);

        // Day 1's tutorial overlay lets only its finger through, which leads to the commodity shelf.
        Tap("Canvas/GameUI/Tutorial/Finger", 2f);
        Tap("Canvas/CommodityUI/Tutorial", 3f);
        Close("CommodityUI");
        Next("SelectFruitUI");
        // The name of the apple group's child is read from Slot0 at run time, and then its two
        // fruits are tapped.
        string apples = "Canvas/SelectFruitUI/Shelf/Slot0/" + Go("Canvas/SelectFruitUI/Shelf/Slot0").transform.GetChild(0).name;
        Tap(apples + "/Fruit0", 2f);
        Tap(apples + "/Fruit1", 3f);
        Close("SelectFruitUI");
        Next("SnackUI");
        // Snack130 is carried to the container twice, one snack per pass.
        for (int i = 0; i < 2; i++)
        {
            Tap("Canvas/SnackUI/Shelf/Snack130", 1.5f);
            Tap("Canvas/SnackUI/Container", 2f);
        }
        Engine.Step(1f);
        Close("SnackUI");
        Next("CakeUI");
        for (int i = 0; i < 5; i++)
        {
            Tap("Canvas/CakeUI/Materials/Material0", 2f);
        }
        Close("CakeUI");
        Next("DrinkUI");
        Tap("Canvas/DrinkUI/Shelf/Drink201", 3f);
        Close("DrinkUI");
        Next("FishUI");
        // Each listed fish is matched by its FishInfo instance rather than by id.
        foreach (FishInfo f in FishUI.Instance.fishTaskLst)
        {
            DragTo("Canvas/FishUI/Net", FishUI.Instance.fishImgObjs.First(o => o.GetComponent<FishItem>().fishInfo == f));
            Engine.Step(1.5f);
        }
        Close("FishUI");
        Next("CookUI");
        // Each task ingredient is tapped in list order to build the burger.
        foreach (CookScrollShowItem c in CookUI.Instance.taskMaterialScriptsLst)
        {
            Tap(Cook(c.cookInfo), 1f);
        }
        Close("CookUI");
        Next("ToyUI");
        Tap("Canvas/ToyUI/Shelf/teddyBear", 2f);
        Close("ToyUI");
        Next("ClothesUI");
        Tap("Canvas/ClothesUI/BoyShelf/boyShirt", 3f);
        Close("ClothesUI");
        Next("DresserUI");
        Tap("Canvas/DresserUI/LipstickBtn", 0.5f);
        Tap("Canvas/DresserUI/Items/DressItem(Clone)[0]/Item", 2.5f);
        // Every task is done before the dresser closes, so leaving it leads on to the counter.
        Assert.True(TaskManager.Instance.IsAllTaskFinish());
        Tap("Canvas/DresserUI/CloseBtn", 3.5f);

        Assert.True(Shown("Canvas/CounterUI"));
        CounterUI counter = CounterUI.Instance;
        for (int i = 0; i < 10; i++)
        {
            Tap("Canvas/CounterUI/Goods/CheckItem(Clone)[" + i + "]/Good");
            // Each scan is awaited frame by frame, up to 300 frames, until checkItemCount passes
            // i, so the next good is tapped only after this one is counted.
            for (int f = 0; f < 300 && counter.checkItemCount <= i; f++)
            {
                Engine.Frame();
            }
        }
        Engine.Step(1.2f);
        for (int s = 0; s < 4; s++)
        {
            // The bills of each of the four slots are tapped from the last child down.
            for (int b = Go("Canvas/CounterUI/Money/Slot" + s).transform.childCount - 1; b >= 0; b--)
            {
                Tap("Canvas/CounterUI/Money/Slot" + s + "/Money(Clone)[" + b + "]");
            }
        }
        Engine.Step(3f);
        // The change button is tapped only when isNeedChange says change is due.
        if (counter.isNeedChange)
        {
            Tap("Canvas/CounterUI/GetChangeBtn", 1f);
        }
        Assert.StartsWith("今天的任务已经完成了", Praise("CounterUI"));
        Engine.Step(4f);

        // GetInt falls back to 1 when GameDate is unsaved; 2 shows that the checkout moved to the
        // next day.
        Assert.Equal(2, PlayerUtils.GetInt("GameDate", 1));
        // Day 2's task ids, in the order of the current task list.
        Assert.Equal(new[] { 102, 105, 131, 153, 200, 221 }, TaskManager.Instance.curTaskLst.Select(t => t.id));
        Assert.True(Shown("Canvas/GameUI"));
        Assert.Equal("第2天", Go("Canvas/GameUI/Tips").GetComponentInChildren<Text>().text);
    }
}
