// The start's scene, shelves part 1: the panel prefabs of the fruit, snack, commodity, cake and drink shelves as the
// game's prefabs hold them: the fields their scripts read, the buttons wired to their handlers, the animation clips
// whose events the scripts wait for, each panel's task list, mask and praise tip parent. Coordinates are canvas pixels.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void BuildShelves1()
    {
        Shelves1.Fruit();
        Shelves1.Snack();
        Shelves1.Commodity();
        Shelves1.Cake();
        Shelves1.Drink();
    }

    static class Shelves1
    {
        /// <summary>A goods image with its script T and a Button whose onClick calls the handler click picks on T.</summary>
        static T Goods<T>(string name, Transform parent, float x, float y, float w, float h, string sprite, Func<T, UnityAction> click)
            where T : Component
        {
            Image img = Img(name, parent, x, y, sprite, w, h);
            T c = img.gameObject.AddComponent<T>();
            img.gameObject.AddComponent<Button>().onClick.AddListener(click(c));
            return c;
        }

        static GameObject Finger(string name, Transform parent, float x, float y)
        {
            GameObject f = Img(name, parent, x, y, null, 60, 80).gameObject;
            f.GetComponent<Image>().raycastTarget = false;
            AnimationClip clip = Clip("ToturialFingerAnim", 1f);
            clip.wrapMode = WrapMode.Loop;
            Anim(f, ("ToturialFingerAnim", clip));
            return f;
        }

        public static void Fruit()
        {
            SelectFruitUI f = Panel<SelectFruitUI>(UIPanelName.SelectFruitUI);
            Transform t = f.transform;
            Transform shelf = Node("Shelf", t, -150, 130, 800, 400).transform;
            f.GoodsContainers = new Transform[6];
            for (int i = 0; i < 6; i++)
            {
                f.GoodsContainers[i] = Node("Slot" + i, shelf, -260 + i % 3 * 260, 100 - i / 3 * 200, 240, 160).transform;
            }
            // The fruit groups of 3 to 6, each fruit tapped or dragged into the basket, and the single fruit that
            // replaces a taken one.
            for (int n = 3; n <= 6; n++)
            {
                GameObject g = Node("FruitGroup" + n, Prefabs, 0, 0, 240, 160);
                for (int i = 0; i < n; i++)
                {
                    Goods<FruitItem>("Fruit" + i, g.transform, -80 + i % 3 * 80, 30 - i / 3 * 60, 70, 70, null, c => c.OnBtnClick);
                }
                f.fruitGroup.Add(g);
            }
            f.imgObj = Goods<FruitItem>("Fruit", Prefabs, 0, 0, 70, 70, null, c => c.OnBtnClick).gameObject;

            // Today's fruit list: three places for groups of 1, 2 or 3 images that pulse until ticked.
            f.showTaskGroupLst = new List<GameObject>();
            f.showTaskContianerLst = new List<Transform>();
            for (int n = 1; n <= 3; n++)
            {
                GameObject g = Node("TaskGroup" + n, Prefabs, 0, 0, 180, 60);
                for (int i = 0; i < n; i++)
                {
                    Img("Img" + i, g.transform, (i - (n - 1) / 2f) * 60, 0, null, 55, 55);
                }
                g.AddComponent<FruitItemAnimControl>().doTweenAnim = Tween(g);
                f.showTaskGroupLst.Add(g);
                f.showTaskContianerLst.Add(Node("Task" + (n - 1), t, 500, 250 - (n - 1) * 120, 180, 60).transform);
            }
            f.tickObj = Img("Tick", Prefabs, 0, 0, null, 40, 40).gameObject;

            // The basket sits at local (0,0) in its holder: BasketControl drops it to (0,-150) and back to (0,0).
            Transform holder = Node("BasketHolder", t, 0, -230, 300, 150).transform;
            BasketControl b = Img("Basket", holder, 0, 0, null, 300, 150).gameObject.AddComponent<BasketControl>();
            b.parent = Node("Goods", b.transform, 0, 20, 200, 100).transform;
            b.imgObj = Img("BasketFruit", Prefabs, 0, 0, null, 60, 60).gameObject;
            b.NotTaskItemImg = Img("NotTaskItem", t, 300, -230, null, 80, 80);
            b.trashParent = Hidden(Node("Trash", t)).transform;
            b.tipsObj = TipPrefab;
            b.tipsParentTrans = Tips(t);
            f.tagartTrans = Node("Target", holder, 0, 20).transform;
            f.chooseParent = Node("Choose", t, 0, 0, 1280, 720).transform;
            f.mask = Mask(t).transform;
            Btn("CloseBtn", t, f.Close, -590, 310);
        }

        public static void Snack()
        {
            SnackUI s = Panel<SnackUI>(UIPanelName.SnackUI);
            Transform t = s.transform;
            s.scrollView = TaskScroll(t);
            s.scrollShowItem = s.scrollView.imgObj;
            string[] sprites = { "seeds", "peanut", "pistachio", "raisin", "popcorn", "gummy" };
            Transform shelf = Node("Shelf", t, -200, 150, 750, 300).transform;
            for (int i = 0; i < 6; i++)
            {
                SnackItem item = Goods<SnackItem>("Snack" + (130 + i), shelf, -250 + i % 3 * 250, 70 - i / 3 * 150, 120, 120, sprites[i], c => c.OnBtnClick);
                item.id = 130 + i;
                s.snackItemTargetTrans.Add(Node("ShovelTarget", item.transform, 0, 40).transform);
            }

            // The shovel: its legacy Animation's clips call AnimControl when the snack is picked up and dropped.
            GameObject shovel = Img("Shovel", t, 350, 150, null, 120, 200).gameObject;
            Animation an = shovel.AddComponent<Animation>();
            an.playAutomatically = false;
            an.AddClip(Clip("StartShovel", 0.6f, (0.4f, "ShovelGetGoods")), "StartShovel");
            an.AddClip(Clip("EndShovel", 0.6f, (0.4f, "ShovelHideGoods")), "EndShovel");
            shovel.AddComponent<AnimControl>();
            s.ShovelObj = shovel;
            s.shovelAnin = an;
            s.shovelParent = Node("Head", shovel.transform, 0, -80).transform;
            s.selectGoodsImg = Img("SelectGoods", s.shovelParent, -10, -24);
            s.containerTarget = Node("ContainerTarget", t, -200, -80).transform;

            // The container: tapping it empties the shovel into it; its three kinds (bag, box, bottle) are prefabs
            // whose finish clip, played by an Animator the script adds, calls AnimControl.SnackMoveToTarget.
            Image box = Img("Container", t, -200, -220, null, 300, 200);
            SnackContainerControl cc = box.gameObject.AddComponent<SnackContainerControl>();
            box.gameObject.AddComponent<Button>().onClick.AddListener(cc.OnContainGoodsBtnClick);
            cc.containerParent = box.transform;
            cc.animController = new RuntimeAnimatorController();
            foreach (string kind in new[] { "Bag", "Box", "Bottle" })
            {
                cc.animController.AddClip(Clip(kind, 1f, (1f, "SnackMoveToTarget")), kind);
                GameObject c = Img(kind, Prefabs, 0, 0, null, 200, 160).gameObject;
                Node("BoxTarget", c.transform, 0, 20);
                Img("ContinaImg", c.transform, 0, 0, null, 200, 160);
                Hidden(Img("NotSignImg", c.transform, 60, 40, null, 60, 60).gameObject);
                Hidden(Img("Cover", c.transform, 0, 90, null, 160, 30).gameObject);
                c.AddComponent<AnimControl>();
                cc.continaObj.Add(c);
            }
            cc.tipsObj = TipPrefab;
            cc.tipsParentTrans = Tips(t);
            s.containerControl = cc;
            s.mask = Mask(t).transform;

            // First use: finger 1 on the first snack, finger 2 on the container.
            GameObject tut = Img("Tutorial", t, 0, 0, null, 1280, 720).gameObject;
            tut.GetComponent<Image>().color = new Color(0, 0, 0, 0.3f);
            // It only dims: the taps it points at go through to the snack and the container.
            tut.GetComponent<Image>().raycastTarget = false;
            s.TutorialPanel = Hidden(tut);
            s.TutorialFinger1 = Finger("Finger1", tut.transform, -450, 220);
            s.TutorialFinger2 = Finger("Finger2", tut.transform, -200, -220);
            Btn("CloseBtn", t, s.OnCloseBtnClick, -590, 310);
        }

        public static void Commodity()
        {
            CommodityUI c = Panel<CommodityUI>(UIPanelName.CommodityUI);
            Transform t = c.transform;
            c.scrollView = TaskScroll(t);
            c.taskObj = c.scrollView.imgObj;
            // Four rows of three goods, laid out top down.
            GameObject goods = Node("Goods", t, -60, 0, 750, 600);
            Grid(goods, 750, 130, 0, 20);
            c.goodsParent = goods.transform;
            GameObject row = Node("Row", Prefabs, 0, 0, 750, 130);
            for (int i = 0; i < 3; i++)
            {
                CommodityItem item = Goods<CommodityItem>("Goods" + i, row.transform, -250 + i * 250, 0, 110, 110, null, x => x.OnBtnClick);
                item.selfImg = item.GetComponent<Image>();
                item.notTaskItemSignImg = Sign("NotTaskSign", item.transform, 40, 40);
            }
            c.showContainerObj = row;
            c.notTaskTargetTrans = Node("NotTaskTarget", t, 350, -280).transform;
            c.tipsObj = TipPrefab;
            c.tipsParentTrans = Tips(t);

            // Day 1: the blue cup of the first task stands on the top row; a tap flies it to the list.
            Image tut = Img("Tutorial", t, 0, 0, null, 1280, 720);
            tut.color = new Color(0, 0, 0, 0.5f);
            tut.gameObject.AddComponent<Button>().onClick.AddListener(c.OnClickTutorialBtn);
            c.TutorialPanel = tut;
            c.TutorialImg = Img("TutorialImg", tut.transform, -60, 235, "cupBlue", 110, 110);
            c.TutorialFinger = Finger("Finger", tut.transform, -30, 190);
            c.TutorialAnim = c.TutorialFinger.GetComponent<Animator>();
            Hidden(tut.gameObject);
            Btn("CloseBtn", t, c.OnClose, -590, 310);
        }

        public static void Cake()
        {
            CakeUI k = Panel<CakeUI>(UIPanelName.CakeUI);
            Transform t = k.transform;
            k.scrollView = TaskScroll(t);
            // Four materials a step; each step's list names the layer sprites "cake<step>_<n>".
            Transform mats = Img("Materials", t, -150, -250, null, 640, 160).transform;
            k.cakeMaterialParentTrans = mats;
            k.cakeMaterialParentTarget = Node("MaterialsOut", t, -150, -480).transform;
            k.cakeMaterialImgs = new Image[4];
            for (int i = 0; i < 4; i++)
            {
                CakeMateriaItem m = Goods<CakeMateriaItem>("Material" + i, mats, -225 + i * 150, 0, 120, 120, null, x => x.OnBtnClick);
                m.selfImg = m.GetComponent<Image>();
                m.notTaskItemSignImg = Sign("NotTaskSign", m.transform, 40, 40);
                k.cakeMaterialImgs[i] = m.selfImg;
                k.cakeItemScriptLst.Add(m);
                k.cakeMaterialNameLst1.Add("cake1_" + (i + 1));
                k.cakeMaterialNameLst2.Add("cake2_" + (i + 1));
                k.cakeMaterialNameLst3.Add("cake3_" + (i + 1));
                k.cakeMaterialNameLst4.Add("cake4_" + (i + 1));
                k.cakeMaterialNameLst5.Add("cake5_" + (i + 1));
            }

            // The cake: three layers on the stand, then the box and its ribbon.
            GameObject cake = Node("Cake", t, -150, 100, 300, 300);
            k.CakeTrans = cake.transform;
            k.cakeParentTrans = Node("CakeParent", cake.transform, 0, 0, 300, 300).transform;
            k.boxParentTrans = Hidden(Node("BoxParent", cake.transform, 0, 0, 300, 300)).transform;
            k.cakeMakeImgs = new Image[5];
            for (int i = 0; i < 5; i++)
            {
                k.cakeMakeImgs[i] = Img("Layer" + (i + 1), i < 3 ? k.cakeParentTrans : k.boxParentTrans, 0, i < 3 ? -80 + i * 70 : 0, null, 260 - i % 3 * 40, 80);
                Hidden(k.cakeMakeImgs[i].gameObject);
            }
            k.cakePackageAnim = Anim(cake, ("PackageCake", Clip("PackageCake", 1.5f)));
            k.isTaskTargetTrans = Node("TaskTarget", cake.transform).transform;
            k.notTaskTargetTrans = Node("NotTaskTarget", t, 350, -250).transform;
            k.mask = Mask(t);
            k.tipsObj = TipPrefab;
            k.tipsParentTrans = Tips(t);
            Btn("CloseBtn", t, k.OnClose, -590, 310);
        }

        public static void Drink()
        {
            DrinkUI d = Panel<DrinkUI>(UIPanelName.DrinkUI);
            Transform t = d.transform;
            d.scrollView = TaskScroll(t);
            // The vending shelf: its shake clip opens the door through AnimControl.PlayDrinkOpenDoorAnim.
            GameObject shelf = Img("Shelf", t, -150, 80, null, 760, 460).gameObject;
            d.shakeAnimator = Anim(shelf, ("DrinkShakeAnim", Clip("DrinkShakeAnim", 0.5f, (0.5f, "PlayDrinkOpenDoorAnim"))));
            shelf.AddComponent<AnimControl>();
            string[] sprites = { "waterBottle", "cola", "orangeJuice", "fruitMilk", "milk", "yogurt", "lemonSoda", "greenTea" };
            for (int i = 0; i < 8; i++)
            {
                Goods<DrinkItem>("Drink" + (200 + i), shelf.transform, -270 + i % 4 * 180, 110 - i / 4 * 210, 100, 170, sprites[i], x => x.OnClickDrinkBtn).Id = 200 + i;
            }
            d.drinkItemMoveTargetTrans = Node("MoveTarget", t, -150, -200).transform;
            Image door = Img("Door", t, -150, -260, "drinkDoor", 240, 110);
            d.doorImg = door;
            d.doorAnimator = Anim(door.gameObject, ("OpenDrinkDoor", Clip("OpenDrinkDoor", 0.3f)), ("CloseDrinkDoor", Clip("CloseDrinkDoor", 0.3f)));
            d.drinkImg = Img("DrinkImg", t, -150, -260, null, 100, 100);
            d.notTaskItemSignImg = Sign("NotTaskSign", d.drinkImg.transform, 0, 0).gameObject;
            d.notTaskTargetTrans = Node("NotTaskTarget", t, 350, -250).transform;
            d.mask = Mask(t);
            d.tipsObj = TipPrefab;
            d.tipsParentTrans = Tips(t);
            Btn("CloseBtn", t, d.OnClose, -590, 310);
        }
    }
}
