/*
 * Drives the in-game shop screen. When enabled, it waits a frame, fills the cake icons from the
 * current cake tasks and shows a day banner followed by a fly-away preview of the day's task
 * icons. It then rebuilds the task scroll list from unfinished tasks and, if every task is done,
 * sends the game control to the counter. The category buttons all go through ShowPanel, which
 * locks input with isCanClick, shakes the matching nav transform and, when the shake ends, opens
 * the mapped panel through LoadingUI and hides this screen. ShowDate and scroll items also clear
 * isCanClick, and Anim2 and ShowPanelAnim set it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class GameUI : MonoBehaviour
{
    private static GameUI _instance = null;
    public GameMenuContorl gameControl;

    /// <summary>
    /// Category of the currently opened menu; COMMON, set in Awake and by ShowUI, makes unfinished
    /// scroll items show without masks (see ScrollShowItem.SetImgState).
    /// </summary>
    [HideInInspector]
    public ItemType CurItemType;//菜单按钮

    /// <summary>
    /// Seconds since the role animation was last triggered; Update sets it back to 0 once it passes
    /// 5.
    /// </summary>
    private float time;
    public Animator roleAnim;

    public Image[] cakeImgs;
    /// <summary>
    /// Default cake sprite names used to pad the cake icons up to three; earlier entries are picked
    /// first.
    /// </summary>
    [HideInInspector]
    public List<string> cakeImgNameLst = new List<string>() {
        "cakeTask1",
        "cakeTask2",
        "cakeTask3",
        "cakeTask4",
    };

    public GameObject tipsObj;//日期面板
    public Transform tipsParentTrans;
    /// <summary>
    /// Starts true, so the day banner shows on the first Init; ShowDate clears it, so later enables
    /// skip the banner and task preview unless something sets it true again.
    /// </summary>
    [HideInInspector]
    public bool isTips = true;


    public Image TutorialPanel;
    public GameObject TutorialFinger;
    public GameObject TutorialTarget;
    public Animator TutorialAnimator;

    /// <summary>
    /// Transforms that PlayTipAnim shakes in turn; cleared together with the tip objects in
    /// OnDisable.
    /// </summary>
    [HideInInspector]
    public List<Transform> TipTrans = new List<Transform>();
    public Transform FruitTrnas;
    public Transform SnackTrans;
    public Transform CakeTrans;
    public Transform CommodityTrans;
    public Transform DrinkTrans;
    public Transform FishTrans;
    public Transform CookTrans;
    public Transform ToyTrans;
    public Transform ClothesTrans;
    public Transform DresserTrans;

    /// <summary>
    /// Maps each category to its nav button transform for the shake in ShowPanel; filled once in
    /// Start.
    /// </summary>
    private Dictionary<ItemType, Transform> transDic = new Dictionary<ItemType, Transform>();

    /// <summary>
    /// Panel chosen by the last ShowPanel call and read by ShowPanelAnim when the shake finishes; a
    /// type without a case in the switch leaves the previous name in place.
    /// </summary>
    private string PanelName;

    /// <summary>
    /// Input lock for the category buttons: ShowPanel proceeds only while this is true, and clears
    /// it until the shake callback runs.
    /// </summary>
    public bool isCanClick = true;

    public Transform taskShowContent;
    public Transform taskShowParent;

    public GameObject gameMenuObj;
    public GameObject item1;

    public Transform TaskShowTarget;
    /// <summary>
    /// Start position of taskShowContent, saved before the preview flies off and restored in Anim2.
    /// </summary>
    private Vector3 localPos;

    /// <summary>
    /// Returns the instance stored in Awake, or searches the scene for one if it is read before
    /// Awake has run.
    /// </summary>
    public static GameUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameUI>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Claims the singleton slot and starts in COMMON, so scroll items built before any category is
    /// picked show unmasked.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        CurItemType = ItemType.COMMON;
    }

    private void Start()
    {
        // Dictionary.Add throws on a duplicate key, so the map may only be built once; Start runs
        // once per component.
        InitTransDic();
        SoundManager.Instance.Stop("Menu", "GameBGM");
        SoundManager.Instance.FadeIn("Menu", "GameBGM", 1, null);
    }

    //初始化
    void OnEnable()
    {
        // Each activation unlocks input and starts the one-frame-delayed Init and the tip shake
        // loop.
        isCanClick = true;
        StartCoroutine(Init());
        StartCoroutine(PlayTipAnim());
        StopCoroutine(PlayTipAnim());
    }

    private void OnDisable()
    {
        // With navigation off, ScrollShowItem.OnBtnClick ignores clicks while this screen is
        // hidden; Init turns it back on.
        gameControl.IsNeedNav = false;
        if (tipsParentTrans.childCount != 0)
        {
            tipsParentTrans.DeleteAllChild();
        }
        TipTrans.Clear();
    }

    void Update()
    {
        // Fires the idle role animation about every 5 seconds; time is set to 0 rather than
        // reduced, so a value of 5.02 restarts the count at 0 and the extra 0.02 is dropped.
        time += Time.deltaTime;
        if (time > 5)
        {
            time = 0;
            roleAnim.SetTrigger("RoleCommom");
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void RestBtn()
    {
        TaskManager.Instance.ResetTask();
        gameControl.Reset();
    }

    IEnumerator Init()
    {
        // Defers the setup by one frame so it runs after this enable call has returned.
        yield return new WaitForEndOfFrame();

        InitCake();
        ShowDate();
        gameControl.IsNeedNav = true;
        FinishShop();
        // The scroll list shows only unfinished tasks and is rebuilt from scratch on every enable.
        gameControl.scrollView.Reset(TaskManager.Instance.GetNotFinishTaskLst());
        StopCoroutine(Init());
    }

    /// <summary>
    /// 展示UI
    /// </summary>
    public static void ShowUI()
    {
        // Opens this screen through the loading flow and resets the category to COMMON on the
        // singleton.
        LoadingUI.Show("GameUI");
        Instance.CurItemType = ItemType.COMMON;
    }


    /// <summary>
    /// 点击商品菜单
    /// </summary>
    public void OnClickCommodity()
    {
        ShowPanel(ItemType.COMMODITY);
    }

    #region 蛋糕UI
    /// <summary>
    /// 显示蛋糕图标
    /// </summary>
    public void InitCake()
    {
        // cakeImgs is filled index by index from GetCakeShowNameLst, which returns three names
        // unless there are more cake tasks, so cakeImgs must not be longer than that list.
        List<string> cakeImgLst = GetCakeShowNameLst();

        for (int i = 0; i < cakeImgs.Length; i++)
        {
            ImageUtil.SetSprite(cakeImgs[i], cakeImgLst[i]);
        }
    }

    /// <summary>
    /// Collects the sprite names of current CAKE tasks, then tops the list up to three with default
    /// names not already present. For example, one cake task using cakeTask2 gives [cakeTask2];
    /// cakeTask1 is added, cakeTask2 is skipped and cakeTask3 is added, returning at three. With
    /// three or more cake tasks the padding loop never runs and every task name is returned.
    /// </summary>
    private List<string> GetCakeShowNameLst()
    {
        List<string> cakeImgLst = new List<string>();
        for (int i = 0; i < TaskManager.Instance.curTaskLst.Count; i++)
        {
            if (TaskManager.Instance.curTaskLst[i].itemType == ItemType.CAKE)
            {
                cakeImgLst.Add(TaskManager.Instance.curTaskLst[i].spriteName);
            }
        }

        for (int i = cakeImgLst.Count; i < 3; i++)
        {
            for (int j = 0; j < cakeImgNameLst.Count; j++)
            {
                if (!cakeImgLst.Contains(cakeImgNameLst[j]))
                {
                    cakeImgLst.Add(cakeImgNameLst[j]);
                }

                // Returns as soon as three names are reached, so cakeTask4 is used only when an
                // earlier default is already taken.
                if (cakeImgLst.Count == 3)
                {
                    return cakeImgLst;
                }
            }
        }
        return cakeImgLst;
    }

    public void OnClickCakeNavBtn()
    {
        ShowPanel(ItemType.CAKE);
    }
    #endregion


    /// <summary>
    /// 饮料按钮
    /// </summary>
    public void OnDrinkBtnClick()
    {
        ShowPanel(ItemType.DRINK);
    }

    /// <summary>
    /// 原料
    /// </summary>
    public void OnClickCookBtn()
    {
        ShowPanel(ItemType.COOK);
    }

    /// <summary>
    /// 玩具按钮
    /// </summary>
    public void OnToyBtnClick()
    {
        ShowPanel(ItemType.TOY);
    }

    /// <summary>
    /// 鱼按钮
    /// </summary>
    public void OnFishBtnClick()
    {
        ShowPanel(ItemType.FISH);
    }

    /// <summary>
    /// 衣服按钮
    /// </summary>
    public void OnClothesBtnClick()
    {
        ShowPanel(ItemType.CLOTHES);
    }

    /// <summary>
    /// 按钮
    /// </summary>
    public void OnDresserBtnClick()
    {
        ShowPanel(ItemType.DRESSER);
    }

    #region 商店
    /// <summary>
    /// 完成商店购物
    /// </summary>
    private void FinishShop()
    {
        // Once every task is finished, entering the screen moves straight on to the counter.
        if (TaskManager.Instance.IsAllTaskFinish())
        {
            gameControl.MoveToCounter();
        }
    }

    /// <summary>
    /// 显示收银台
    /// </summary>
    public void ShowCounterUI()
    {
    }
    #endregion


    #region 过多任务

    /// <summary>
    /// 展示关数
    /// </summary>
    public void ShowDate()
    {
        // Runs only while isTips is true. It locks input, hides the menu and spawns the day banner
        // under tipsParentTrans showing the stored GameDate (1 if unset). It then starts the task
        // preview, whose Anim2 unlocks input again.
        if (isTips)
        {
            isCanClick = false;
            gameMenuObj.SetActive(false);
            isTips = false;
            GameObject tipsInfo = Instantiate(tipsObj);
            tipsInfo.transform.SetParent(tipsParentTrans, false);
            tipsInfo.transform.localPosition = Vector3.zero;

            tipsInfo.transform.GetChild(0).GetComponent<Text>().text = "第" + PlayerUtils.GetInt("GameDate", 1) + "天";
            StartCoroutine(InitTaskShow());
        }
    }

    /// <summary>
    /// 初始化教学
    /// </summary>
    private void InitTutorial()
    {
        // The tutorial panel appears only on day 1 while IsToturial is still 0; Anim2 calls this
        // after the task preview ends.
        if (isNeedToturial())
        {
            TutorialPanel.gameObject.SetActive(true);
            TutorialAnimator.SetTrigger("ToturialFingerAnim");
        }
        else
        {
            TutorialPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 点击教学按钮
    /// </summary>
    public void OnClickToturialBtn()
    {
        // Sends the player to the commodity menu, hides the finger and target, and makes the panel
        // fully transparent; DestoryTutorial then removes the panel a second later.
        if (isNeedToturial())
        {
            SoundName.Instance.PlaySound(151, true);
            gameControl.MoveToTarget(ItemType.COMMODITY);
            TutorialFinger.SetActive(false);
            TutorialTarget.SetActive(false);
            TutorialPanel.color = new Color(1, 1, 1, 0);
            StartCoroutine(DestoryTutorial());
        }
    }

    IEnumerator DestoryTutorial()
    {
        yield return new WaitForSeconds(1f);
        DestroyImmediate(TutorialPanel.gameObject);
        StopCoroutine(DestoryTutorial());
    }

    /// <summary>
    /// 是否是第一天并且没有删除指引
    /// </summary>
    /// <returns></returns>
    public bool isNeedToturial()
    {
        // Both keys default to the first-day, not-yet-seen state: GameDate 1 and IsToturial 0.
        if (PlayerUtils.GetInt("GameDate", 1) == 1 && PlayerUtils.GetInt("IsToturial", 0) == 0)
        {
            return true;
        }
        return false;
    }
    #endregion



    /// <summary>
    /// 返回
    /// </summary>
    public void Close()
    {
        // Shows the main menu first, clears the current task state and stops the game music, then
        // hides this screen.
        UIManager.instance.ShowPanel("MainsUI");
        TaskManager.Instance.ResetCurTaskState();
        SoundManager.Instance.Stop("Menu", "GameBGM");
        UIManager.instance.HidePanel("GameUI");
    }

    /// <summary>
    /// 小提示动画
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayTipAnim()
    {
        // After half a second, if any tip transforms exist, shakes them one at a time every 2.5
        // seconds and then starts over; if there are none, the coroutine ends at once.
        yield return new WaitForSeconds(.5f);
        if (TipTrans != null && TipTrans.Count > 0)
        {
            while (true)
            {
                for (int i = 0; i < TipTrans.Count; i++)
                {
                    TipTrans[i].DOShakeScale(1, .15f, 10, 90);
                    yield return new WaitForSeconds(2.5f);
                }
            }
        }
    }

    /// <summary>
    /// 导航按钮
    /// </summary>
    private void InitTransDic()
    {
        // Ten categories are mapped; ShowPanel's type must be one of these keys, because the
        // indexer throws on a missing key.
        transDic.Add(ItemType.FRUIT, FruitTrnas);
        transDic.Add(ItemType.SNACK, SnackTrans);
        transDic.Add(ItemType.CAKE, CakeTrans);
        transDic.Add(ItemType.COMMODITY, CommodityTrans);
        transDic.Add(ItemType.DRINK, DrinkTrans);
        transDic.Add(ItemType.FISH, FishTrans);
        transDic.Add(ItemType.COOK, CookTrans);
        transDic.Add(ItemType.TOY, ToyTrans);
        transDic.Add(ItemType.CLOTHES, ClothesTrans);
        transDic.Add(ItemType.DRESSER, DresserTrans);
    }

    /// <summary>
    /// 展示菜单
    /// </summary>
    /// <param name="type"></param>
    public void ShowPanel(ItemType type)
    {
        // Only one category can open at a time; later clicks return early until ShowPanelAnim sets
        // isCanClick again.
        if (isCanClick)
        {
            isCanClick = false;
        }
        else
        {
            return;
        }

        // With the default single loop, OnStepComplete fires once when the 0.4 s shake ends, and
        // that is when the panel actually opens; PanelName is set later in this same call, before
        // the callback can run.
        Tweener anim = transDic[type].DOShakeScale(.4f, .2f, 10, 90).OnStepComplete(ShowPanelAnim);

        anim.SetAutoKill(true);

        CurItemType = type;
        SoundManager.Instance.Play("Menu", "按钮");

        // An extra cue plays only while this category's task is unfinished, and the clip depends
        // on whether the category has a task at all.
        if (!TaskManager.Instance.isTypeTaskFinish(type))
        {
            if (!TaskManager.Instance.isTypeTask(type))
            {
                SoundManager.Instance.Play("Menu", "不需购买");
            }
            else
            {
                SoundManager.Instance.Play("Menu", "已购买");
            }
        }

        // COMMON and any other type without a case here leave PanelName unchanged.
        switch (type)
        {
            case ItemType.CAKE:
                PanelName = "CakeUI";
                break;
            case ItemType.FRUIT:
                PanelName = "SelectFruitUI";
                break;
            case ItemType.FISH:
                PanelName = "FishUI";
                break;
            case ItemType.COOK:
                PanelName = "CookUI";
                break;
            case ItemType.CLOTHES:
                PanelName = "ClothesUI";
                break;
            case ItemType.SNACK:
                PanelName = "SnackUI";
                break;
            case ItemType.DRINK:
                PanelName = "DrinkUI";
                break;
            case ItemType.DRESSER:
                PanelName = "DresserUI";
                break;
            case ItemType.COMMODITY:
                PanelName = "CommodityUI";
                break;
            case ItemType.TOY:
                PanelName = "ToyUI";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Unlocks input, opens the chosen panel through LoadingUI and hides this screen.
    /// </summary>
    private void ShowPanelAnim()
    {
        isCanClick = true;
        LoadingUI.Show(PanelName);
        UIManager.instance.HidePanel("GameUI", false);
    }

    /// <summary>
    /// 展示每日任务动画
    /// </summary>
    IEnumerator InitTaskShow()
    {
        // One second after the banner, shows the day's task icons. The grid is enabled so it lays
        // out one icon per current task, the menu stays hidden, and the block gets a short shake
        // before Anim1 takes over.
        yield return new WaitForSeconds(1f);
        SoundManager.Instance.Play("Menu", "Need");

        taskShowParent.gameObject.SetActive(true);

        localPos = taskShowContent.localPosition;
        gameMenuObj.SetActive(false);
        taskShowContent.GetComponent<GridLayoutGroup>().enabled = true;
        taskShowContent.gameObject.SetActive(true);
        for (int i = 0; i < TaskManager.Instance.curTaskLst.Count; i++)
        {
            GameObject obj = Instantiate(item1);
            obj.transform.SetParent(taskShowContent, false);
            ImageUtil.SetSprite(obj.GetComponent<Image>(), TaskManager.Instance.curTaskLst[i].spriteName);
        }

        taskShowContent.DOShakeScale(.3f, .5f, 10, 90);
        StartCoroutine(Anim1());
    }

    IEnumerator Anim1()
    {
        // After one frame the grid has placed and sized the icons; disabling it freezes those
        // positions so SetSpriteSize can resize each icon and the block can move without the
        // layout overriding them.
        yield return new WaitForEndOfFrame();
        taskShowContent.GetComponent<GridLayoutGroup>().enabled = false;

        for (int i = 0; i < taskShowContent.childCount; i++)
        {
            SetSpriteSize(taskShowContent.GetChild(i).GetComponent<Image>());
        }
        // The icons stay visible for 2 seconds, then fly to TaskShowTarget while shrinking to zero
        // over 0.5 s; Anim2 runs when the scale tween completes.
        yield return new WaitForSeconds(2);
        SoundManager.Instance.Play("Menu", "SuccessGet");

        taskShowContent.DOMove(TaskShowTarget.position, .5f);
        Tweener _tweener = taskShowContent.DOScale(0, .5f).OnStepComplete(Anim2);
        _tweener.SetAutoKill(true);
    }

    /// <summary>
    /// Undoes the preview: shows the menu, hides taskShowContent and restores its saved position
    /// and unit scale, deletes the icons, unlocks input, and only then decides whether to show the
    /// tutorial.
    /// </summary>
    void Anim2()
    {
        gameMenuObj.SetActive(true);
        taskShowParent.gameObject.SetActive(false);
        taskShowContent.gameObject.SetActive(false);
        taskShowContent.localPosition = localPos;
        taskShowContent.localScale = Vector3.one;
        taskShowContent.DeleteAllChild();
        isCanClick = true;
        InitTutorial();
    }

    /// <summary>
    /// 设置图像大小
    /// </summary>
    /// <param name="itemImg"></param>
    private void SetSpriteSize(Image itemImg)
    {
        // Fits the sprite inside its current box while keeping its aspect ratio, scaling by the
        // longer native side. For example, with a 100x100 box and a 200x50 sprite, x is longer, so
        // scale = 100/200 = 0.5 and the size becomes 100x25.
        float scale;
        Vector2 orginalRect = itemImg.rectTransform.sizeDelta;
        itemImg.SetNativeSize();
        Vector2 curRect = itemImg.rectTransform.sizeDelta;
        if (curRect.x > curRect.y)
        {
            scale = orginalRect.x / curRect.x;
        }
        else
        {
            scale = orginalRect.y / curRect.y;
        }
        curRect *= scale;
        itemImg.rectTransform.sizeDelta = curRect;
    }
}
