// The start's scene, part 2 of the shelves: the panel prefabs of the fish pond, the burger counter, the toy shelf,
// the clothes racks and the dresser, with the inspector values, button wiring and animation clips their scripts read.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    static List<ZWItem> shelfItems;

    static string ItemSprite(int id)
    {
        return shelfItems.Find(i => i.itemId == id).spriteName;
    }

    /// <summary>What every shelf panel holds: the mask (hidden), the praise tip parent and prefab, the close button
    /// drawn above the mask.</summary>
    static GameObject ShelfCommon(Transform t, UnityEngine.Events.UnityAction onClose, out Transform tips, out GameObject tipsObj)
    {
        GameObject mask = Mask(t);
        tips = Tips(t);
        tipsObj = TipPrefab;
        Btn("CloseBtn", t, onClose, -590, 310);
        return mask;
    }

    static partial void BuildShelves2()
    {
        FileUtil.loadConfig("items", ref shelfItems);
        BuildFishUI();
        BuildCookUI();
        BuildToyUI();
        BuildClothesUI();
        BuildDresserUI();
    }

    static void BuildFishUI()
    {
        FishUI fish = Panel<FishUI>(UIPanelName.FishUI);
        Transform t = fish.transform;

        // The pond: one FishItem a fish, each taking the fish table's entry at its index; the net catches within
        // 200 pixels (2 units) of a fish, so they sit at least 340 pixels apart.
        List<FishInfo> infos = new List<FishInfo>();
        FileUtil.loadConfig("fish", ref infos);
        Vector2[] at = { new Vector2(-300, -180), new Vector2(100, -180), new Vector2(-100, 100), new Vector2(350, 60) };
        Transform pond = Node("Pond", t, 0, 0, 1280, 720).transform;
        fish.fishImgObjs = new List<GameObject>();
        for (int i = 0; i < at.Length && i < infos.Count; i++)
        {
            Image f = Img(infos[i].spriteName, pond, at[i].x, at[i].y, infos[i].spriteName, 160, 100);
            f.gameObject.AddComponent<FishItem>();
            fish.fishImgObjs.Add(f.gameObject);
        }

        // The fish task list: a column of FishScrollItems the catch flies to.
        GameObject list = Img("FishTask", t, 560, 0, null, 120, 460).gameObject;
        Grid(list, 100, 90, 0, 10);
        fish.fishTaskParent = list.transform;
        GameObject item = Node("FishScrollItem", Prefabs, 0, 0, 100, 90);
        FishScrollItem fsi = item.AddComponent<FishScrollItem>();
        fsi.selfImg = Img("Self", item.transform, 0, 0, null, 90, 70);
        fsi.finishImg = Img("Finish", item.transform, 30, -30, null, 40, 40);
        fsi.doTweenAnim = Tween(item);
        fish.fishScrollItemObj = item;

        // The net: pressed, dragged over a fish and released. Its Animator's AnimControl calls back from the clips.
        GameObject net = Img("Net", t, -520, 260, null, 160, 160).gameObject;
        FishingNetControl nc = net.AddComponent<FishingNetControl>();
        nc.fishNetTrans = Node("Head", net.transform, 0, 0, 120, 120).transform;
        nc.fishImg = Img("CatchImg", net.transform, 0, -40, null, 100, 60);
        nc.fishNetAnim = Anim(net, ("FishNetAnim1", Clip("FishNetAnim1", 0.3f)),
            ("FishNetAnim2", Clip("FishNetAnim2", 0.5f, (0.3f, "CheckFishCatchState"))),
            ("FishNetAnim3", Clip("FishNetAnim3", 0.5f, (0.4f, "NotFishTask"))));
        net.AddComponent<AnimControl>();
        fish.fishNetControl = nc;

        fish.mask = ShelfCommon(t, fish.OnClose, out fish.tipsParentTrans, out fish.tipsObj);
    }

    static void BuildCookUI()
    {
        CookUI cook = Panel<CookUI>(UIPanelName.CookUI);
        Transform t = cook.transform;

        // The burger: bread, the vegetable slot and two meat slots (each hidden, with a not-on-list sign as child 0),
        // the cream, and the Animator whose FinishCook clip plays when the burger is done.
        GameObject burger = Node("Burger", t, -80, 120, 400, 320);
        cook.cookAnim = Anim(burger, ("FinishCook", Clip("FinishCook", 1f)));
        Img("BreadBottom", burger.transform, 0, -120, null, 260, 60);
        Image[] slots = new Image[3];
        string[] slotNames = { "Vegetable", "Meat1", "Meat2" };
        for (int i = 0; i < 3; i++)
        {
            slots[i] = Img(slotNames[i], burger.transform, 0, 60 - i * 60, null, 220, 60);
            Sign("Sign", slots[i].transform, 130, 0);
            slots[i].gameObject.SetActive(false);
        }
        cook.VegeTable1Img = slots[0];
        cook.Meat1Img = slots[1];
        cook.Meat2Img = slots[2];
        Img("BreadTop", burger.transform, 0, 120, null, 260, 60);
        cook.creamImg = Img("Cream", burger.transform, 0, 150, null, 200, 40);
        cook.creamImg.gameObject.SetActive(false);

        // The ingredients: a grid of cells, each with the tappable, draggable CookItem as child 0.
        GameObject grid = Node("Materials", t, -80, -270, 840, 130);
        Grid(grid, 130, 130, 12, 0);
        cook.cookMaterialParent = grid.transform;
        GameObject cell = Node("CookItem", Prefabs, 0, 0, 130, 130);
        Button b = Btn("Item", cell.transform);
        CookItem ci = b.gameObject.AddComponent<CookItem>();
        ci.selfImg = b.GetComponent<Image>();
        ci.materialImg = Img("Material", b.transform, 0, 0, null, 150, 50);
        ci.parent = cell.transform;
        b.onClick.AddListener(ci.OnClickBtn);
        cook.cookItemObj = cell;
        cook.dragMaterialParent = Node("DragParent", t).transform;

        // The burger's task list: one CookScrollShowItem an ingredient.
        GameObject list = Img("CookTask", t, 560, 0, null, 120, 460).gameObject;
        Grid(list, 100, 90, 0, 10);
        cook.cookTaskMaterialParent = list.transform;
        GameObject task = Node("CookScrollItem", Prefabs, 0, 0, 100, 90);
        CookScrollShowItem cs = task.AddComponent<CookScrollShowItem>();
        cs.selfImg = Img("Self", task.transform, 0, 0, null, 80, 80);
        cs.maskImg = Img("Mask", task.transform, 0, 0, null, 90, 90);
        cs.finishImg = Img("Finish", task.transform, 30, -30, null, 40, 40);
        cs.doTweenAnim = Tween(task);
        cook.cookScrollItemObj = task;

        cook.mask = ShelfCommon(t, cook.OnClose, out cook.tipsParentTrans, out cook.tipsObj);
    }

    static void BuildToyUI()
    {
        ToyUI toy = Panel<ToyUI>(UIPanelName.ToyUI);
        Transform t = toy.transform;
        Transform shelf = Node("Shelf", t, 0, 0, 1000, 560).transform;
        for (int id = (int)ZwItemId.TOY_START; id <= (int)ZwItemId.TOY_END; id++)
        {
            int i = id - (int)ZwItemId.TOY_START;
            string sprite = ItemSprite(id);
            Button b = Btn(sprite, shelf, null, -420 + i % 5 * 170, 180 - i / 5 * 160, sprite);
            ToyItem ti = b.gameObject.AddComponent<ToyItem>();
            ti.Id = id;
            b.onClick.AddListener(ti.OnBtnClick);
        }
        toy.IsTaskTargetTrans = Img("Basket", t, 300, -280, null, 200, 140).transform;
        toy.scrollView = TaskScroll(t);
        ShelfCommon(t, toy.OnClose, out toy.tipsParentTrans, out toy.tipsObj);
    }

    static void BuildClothesUI()
    {
        ClothesUI clothes = Panel<ClothesUI>(UIPanelName.ClothesUI);
        Transform t = clothes.transform;
        clothes.boyShelfObj = Rack("BoyShelf", t, 250);
        clothes.grilShelfObj = Rack("GirlShelf", t, 253);

        // The model the garments are put on: top, middle (body) and bottom.
        Transform model = Img("Model", t, 300, 0, null, 240, 520).transform;
        clothes.UpTargetTrans = Node("Up", model, 0, 180).transform;
        clothes.MiddleTargetTrans = Node("Middle", model, 0, 30).transform;
        clothes.DownTargetTrans = Node("Down", model, 0, -160).transform;

        clothes.scrollView = TaskScroll(t);
        clothes.mask = ShelfCommon(t, clothes.OnClose, out clothes.tipsParentTrans, out clothes.tipsObj);
    }

    /// <summary>A rack of three garments (ids first..first+2): the hanger's front and back images, the garment that
    /// flies to the model (hidden) and its not-on-list sign.</summary>
    static GameObject Rack(string name, Transform parent, int first)
    {
        GameObject rack = Node(name, parent, -230, 0, 640, 560);
        for (int i = 0; i < 3; i++)
        {
            string sprite = ItemSprite(first + i);
            Button b = Btn(sprite, rack.transform, null, -200 + i * 200, 40);
            b.GetComponent<RectTransform>().sizeDelta = new Vector2(170, 280);
            ClothesItem c = b.gameObject.AddComponent<ClothesItem>();
            c.id = first + i;
            c.backImg = Img("Back", b.transform, 0, 0, sprite, 160, 240);
            c.forwardImg = Img("Front", b.transform, 0, -20, sprite, 160, 200);
            Image garment = Img("Clothes", b.transform, 0, 0, sprite, 160, 200);
            c.clothesObj = garment.gameObject;
            c.notTaskObj = Sign("NotTask", garment.transform, 60, 60).gameObject;
            garment.gameObject.SetActive(false);
            b.onClick.AddListener(c.OnBtnClick);
        }
        return rack;
    }

    static void BuildDresserUI()
    {
        DresserUI dresser = Panel<DresserUI>(UIPanelName.DresserUI);
        Transform t = dresser.transform;
        dresser.audio = dresser.gameObject.AddComponent<AudioSource>();

        // The role: her face with the make-up layers (hidden until worn) and the spots the items fly to.
        GameObject role = Img("Role", t, -100, 80, null, 300, 420).gameObject;
        DressRoleControl rc = role.AddComponent<DressRoleControl>();
        Transform r = role.transform;
        rc.EyeTrans = Node("EyeSpot", r, 0, 100).transform;
        rc.FaceTrans = Node("FaceSpot", r, 0, 20).transform;
        rc.LipTrans = Node("LipSpot", r, 0, -50).transform;
        rc.JewelTrans = Node("JewelSpot", r, 0, -150).transform;
        rc.Eye1 = Layer("Eye1", r, 100);
        rc.Eye2 = Layer("Eye2", r, 100);
        rc.Face1 = Layer("Face1", r, 20);
        rc.Face2 = Layer("Face2", r, 20);
        rc.Lip = Layer("Lip", r, -50);
        rc.Jewel = Layer("Jewel", r, -150);
        dresser.roleControl = rc;

        // The four type buttons, which are also where that type's items come out from (DressType order).
        UnityEngine.Events.UnityAction[] handlers =
        {
            dresser.OnLipstickBtnClick, dresser.OnEyeshadowBtnClick, dresser.OnFoundationbtnClick, dresser.OnJewelryBtnClick,
        };
        string[] names = { "LipstickBtn", "EyeshadowBtn", "FoundationBtn", "JewelryBtn" };
        for (int i = 0; i < 4; i++)
        {
            dresser.dressItemParentPosLst.Add(Btn(names[i], t, handlers[i], -560, 180 - i * 120, ItemSprite(270 + i)).transform);
        }

        // The item pool's parent and the four slots the items tween out to.
        dresser.dressItemParent = Node("Items", t, 0, 0, 1280, 720).transform;
        for (int i = 0; i < 4; i++)
        {
            dresser.dressItemTargetPosLst.Add(Node("Slot" + i, t, -420 + i * 200, -270).transform);
        }

        // The item prefab: a pad, and as child 1 the DressItem with its drag image and the Animator whose clips
        // put the make-up on the role half way through.
        GameObject root = Node("DressItem", Prefabs, 0, 0, 160, 160);
        Img("Pad", root.transform, 0, 0, null, 160, 160);
        Button b = Btn("Item", root.transform);
        DressItem di = b.gameObject.AddComponent<DressItem>();
        di.dressImg = b.GetComponent<Image>();
        di.dragDressImg = Img("Drag", b.transform);
        di.anim = Anim(b.gameObject, ("EyeShadow", Clip("EyeShadow", 1f, (0.5f, "SetRoleDresser"))),
            ("Foundation", Clip("Foundation", 1f, (0.5f, "SetRoleDresser"))),
            ("Lipstick", Clip("Lipstick", 1f, (0.5f, "SetRoleDresser"))));
        b.gameObject.AddComponent<AnimControl>();
        b.onClick.AddListener(di.OnBtnClick);
        dresser.dressItemObj = root;

        dresser.scrollView = TaskScroll(t);
        dresser.mask = ShelfCommon(t, dresser.OnClose, out dresser.tipsParentTrans, out dresser.tipsObj);
    }

    static Image Layer(string name, Transform role, float y)
    {
        Image img = Img(name, role, 0, y, null, 160, 50);
        img.gameObject.SetActive(false);
        return img;
    }
}
