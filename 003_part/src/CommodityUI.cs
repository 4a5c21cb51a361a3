/*
 * Builds the commodity shelf panel. Start loads the commodity records, takes the current commodity
 * sub-tasks from TaskManager, fills the scroll view and lays out four shelf containers of items.
 * Shelf rows come first from the types the sub-tasks need, then from other types in enum order,
 * using the id triples in commodityDic. commodityLst, subTaskLst and commodityDic are shared state
 * read by later calls, so the order of steps in Init matters. A tutorial path tweens an image to
 * the first sub-task's target, finishes that task and saves a flag, and finishing every commodity
 * sub-task shows a single tip.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommodityUI : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake; Instance falls back to FindObjectOfType when it is read before Awake has run.
    /// </summary>
    private static CommodityUI _instance;
    public List<CommodityInfo> commodityLst = new List<CommodityInfo>();
    List<SubTaskItem> subTaskLst;
    public ScrollView scrollView;
    string fileName = "commodity";
    public GameObject taskObj;
    // 显示多大商品的栏目对象
    public GameObject showContainerObj;
    /// <summary>
    /// Maps each type to three item ids joined by underscores; filled once by InitCommdityDic.
    /// </summary>
    public Dictionary<CommdityType, string> commodityDic = new Dictionary<CommdityType, string>();
    public Transform goodsParent;//商品显示栏父容器
    private List<string[]> commodityImgNameLst = new List<string[]>();
    [HideInInspector]
    public List<CommodityItem> commodityItemLst = new List<CommodityItem>();
    public Transform notTaskTargetTrans;
    public GameObject tipsObj;
    public Transform tipsParentTrans;
    /// <summary>
    /// Cleared after the first tip, so CompleteTask shows the tip at most once for this component.
    /// </summary>
    bool isTips = true;
    public GameObject TutorialFinger;
    public Image TutorialPanel;
    public Image TutorialImg;
    public Animator TutorialAnim;
    public static CommodityUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CommodityUI>();
            }
            return CommodityUI._instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        // Init runs before InitToturial because SetTutorialState searches commodityItemLst, which
        // stays empty until InitCommodityImg has run.
        Init();
        InitToturial();
    }


    private void Init()
    {
        if (TaskManager.Instance.isTypeTaskFinish(ItemType.COMMODITY))
        {
            SoundManager.Instance.Play("Menu", "日用品");
        }

        // LoadConfig must come before the scroll view setup because it assigns subTaskLst, and
        // InitCommdityDic must come before InitCommodityImg, whose row choice reads commodityDic.
        LoadConfig();
        scrollView.Init(subTaskLst);
        InitCommdityDic();
        InitCommodityImg(); 
    }

    private void LoadConfig()
    {
        FileUtil.loadConfig(fileName, ref commodityLst);
        if (commodityLst.Count<=0)
        {
            Debug.LogError("百货列表加载有错误！");
        }
        // Holds the current commodity sub-tasks in the order TaskManager gives; index 0 is used as
        // the tutorial task elsewhere.
        subTaskLst = TaskManager.Instance.OrderCurLstByType(ItemType.COMMODITY);
       
    }

    private void InitCommodityImg()
    {
        commodityImgNameLst = GetShowImgNameLst();
        // Exactly four containers are created and only rows 0 to 3 of commodityImgNameLst are
        // read, so that list needs at least four rows.
        for (int i = 0; i < 4; i++)
        {
            GameObject tempObj = Instantiate(showContainerObj);
            tempObj.transform.SetParent(goodsParent, false);
            ShowImg(tempObj, i);
        }
    }

    /// <summary>
    /// Each child takes the id at its own index in the row, so a container with more children than
    /// the row's three ids would index past the array.
    /// </summary>
    private void ShowImg(GameObject obj,int index)
    {
        int childCount = obj.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            commodityItemLst.Add(obj.transform.GetChild(i).GetComponent<CommodityItem>());
            obj.transform.GetChild(i).GetComponent<CommodityItem>().Init(Int32.Parse(commodityImgNameLst[index][i]));
        }
    }

    /// <summary>
    /// Rows come from sub-task types first, in sub-task order and without repeats, then from unused
    /// enum values until four rows exist. Example: sub-tasks whose items have types Paper, Paper,
    /// Candy give rows Paper and Candy, then the enum loop appends the first two other CommdityType
    /// values in declaration order. Every commodity sub-task id must exist in commodityLst, or
    /// GetCommodityItemById returns null and reading its type throws.
    /// </summary>
    public List<string[]> GetShowImgNameLst()
    {
        List<string[]> tempLst = new List<string[]>();
        List<CommdityType> tempTypeLst = new List<CommdityType>();
        for (int i = 0; i < subTaskLst.Count; i++)
        {
            if (subTaskLst[i].itemType==ItemType.COMMODITY)
            {
                string[] idStr = commodityDic[(CommdityType)GetCommodityItemById(subTaskLst[i].id).type].Split('_');
                if (!tempTypeLst.Contains((CommdityType)GetCommodityItemById(subTaskLst[i].id).type) )
                {
                    tempTypeLst.Add((CommdityType)GetCommodityItemById(subTaskLst[i].id).type);
                    tempLst.Add(idStr);
                }
            }
        }

        // The cap of four is checked only in this loop, so if the sub-tasks alone yield more than
        // four types, all of them are returned.
        foreach (var item in Enum.GetValues(typeof(CommdityType)))
        {
            if (!tempTypeLst.Contains((CommdityType)item))
            {
                string[] idStr = commodityDic[(CommdityType)item].Split('_');
                tempLst.Add(idStr);
                if (tempLst.Count==4)
                {
                    return tempLst;
                }
            }
        }
        return tempLst;
    }

    /// <summary>
    /// Uses Add, so a second call on the same instance throws ArgumentException for the duplicate
    /// keys; every CommdityType value that GetShowImgNameLst reads needs an entry here.
    /// </summary>
    public void InitCommdityDic()
    {
        commodityDic.Add(CommdityType.Cup, "150_151_152");
        commodityDic.Add(CommdityType.Paper, "153_154_155");
        commodityDic.Add(CommdityType.HandWash, "156_157_158");
        commodityDic.Add(CommdityType.Package, "159_160_161");
        commodityDic.Add(CommdityType.Candy, "162_163_164");
        commodityDic.Add(CommdityType.Blower, "165_166_167");
    }

    public void OnClose()
    {
        SoundManager.Instance.Play("Menu", "按钮");
        // Refreshes the main game scroll view with the still unfinished tasks before the game UI
        // is shown again and this panel hidden.
        GameUI.Instance.gameControl.scrollView.Reset(TaskManager.Instance.GetNotFinishTaskLst());
        GameUI.ShowUI();
        UIManager.instance.HidePanel("CommodityUI", true);
    }

    public List<CommodityInfo> GetCommodityLst()
    {
        if (commodityLst.Count >=0)
        {
            return commodityLst;
        }
        return null;
    }

    /// <summary>
    /// Linear search by Id: the first match wins, and null means there is no record.
    /// </summary>
    public CommodityInfo GetCommodityItemById(int id)
    {
        for (int i = 0; i < commodityLst.Count; i++)
        {
            if (commodityLst[i].Id==id)
            {
                return commodityLst[i];
            }
        }
        return null;
    }

    public void CompleteTask()
    {
        if (IsAllFinish() && isTips)
        {
            isTips = false;
            GameObject targetObj = Instantiate(tipsObj);
            targetObj.transform.SetParent(tipsParentTrans, false);
            targetObj.transform.localPosition = Vector3.zero;
            targetObj.transform.GetChild(0).GetComponent<Text>().text = "你好棒啊！去其他货架看看吧！";
            Vector2 vec = targetObj.GetComponent<Image>().rectTransform.sizeDelta;
            vec.x = 522; vec.y = 82;
            targetObj.GetComponent<Image>().rectTransform.sizeDelta =vec;
        }
    }

    /// <summary>
    /// Only commodity-type sub-tasks are checked; an empty list, or one with none of that type,
    /// counts as all finished.
    /// </summary>
    public bool IsAllFinish()
    {
        for (int i = 0; i < subTaskLst.Count; i++)
        {
            if (subTaskLst[i].itemType==ItemType.COMMODITY)
            {
                if (subTaskLst[i].isFinish == false)
                {
                    return false;
                }
            }
        }
        return true; 
    }

    public void InitToturial()
    {
        if (GameUI.Instance.isNeedToturial())
        {
            TutorialPanel.gameObject.SetActive(true);
            TutorialAnim.SetTrigger("ToturialFingerAnim");
            SetTutorialState();
        }
        else
        {
            TutorialPanel.gameObject.SetActive(false);
        }
    }

    public void OnClickTutorialBtn()
    {
        TutorialFinger.gameObject.SetActive(false);
        TutorialPanel.color = new Color(1, 1, 1, 0);
      // Needs at least one sub-task. The image tweens over one second to the scroll view's target
      // for the first sub-task, and OnTutorialAnimComplete runs when the tween step completes.
      TutorialImg.transform.DOMove(scrollView.GetTarget(subTaskLst[0].id).position, 1).OnStepComplete(OnTutorialAnimComplete);
    }

    /// <summary>
    /// Closes the tutorial overlay, finishes the first sub-task in the scroll view, runs the tip
    /// check and saves IsToturial as 1.
    /// </summary>
    private void OnTutorialAnimComplete()
    {
        TutorialImg.gameObject.SetActive(false);
        TutorialPanel.gameObject.SetActive(false);

        scrollView.FinishTask(subTaskLst[0].id);
        CompleteTask();
        PlayerUtils.Save("IsToturial",1);
    }

    /// <summary>
    /// Hides the mTrans object of every shelf item whose id matches the first sub-task, so repeated
    /// items with that id are all hidden.
    /// </summary>
    public void SetTutorialState()
    {
        int tempId = subTaskLst[0].id;
        for (int i = 0; i < commodityItemLst.Count; i++)
        {
            if (tempId==commodityItemLst[i].id)
            {
                commodityItemLst[i].mTrans.gameObject.SetActive(false);
            }
        }
    }
}
