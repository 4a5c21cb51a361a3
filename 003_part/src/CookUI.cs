/*
 * Runs the cooking panel. When task 210 is assigned and unfinished, Start loads the cook records
 * and picks one vegetable and two meat records at random as targets. It then builds a grid of all
 * records and a task strip of the targets, and binds each target id to a fixed plate image.
 * SetCookingImg handles each dropped item: it either plays a timed error animation or marks the
 * material done. Once every target is done, the finish animation runs, sub-task 210 is finished
 * and a one-time tip follows half a second later. materialLst, taskMaterialScriptsLst and
 * imgPosDic share one index order.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CookUI : MonoBehaviour {
    private static CookUI _instance;
    public Transform cookTaskMaterialParent;
    public Transform cookMaterialParent;  
    public GameObject cookScrollItemObj;
    public GameObject cookItemObj;
    public CookInfo curCookInfo;
    private List<CookInfo> materialLst = new List<CookInfo>();
    [HideInInspector]
    public List<CookScrollShowItem> taskMaterialScriptsLst = new List<CookScrollShowItem>();
    [HideInInspector]
    public List<SubTaskItem> subTaskLst = new List<SubTaskItem>();
    [HideInInspector]
    public List<CookInfo> cookItemLst = new List<CookInfo>();
    [HideInInspector]
    public string fileName = "cook";
    public Transform dragMaterialParent;
    /// <summary>
    /// Keyed by target material id and filled only by InitPos, so it stays empty unless task 210
    /// was active at Init.
    /// </summary>
    private Dictionary<int, ImgPos> imgPosDic = new Dictionary<int, ImgPos>();
    public Image VegeTable1Img;
    public Image Meat1Img,Meat2Img;
    public GameObject mask;
    public Animator cookAnim;
    public Image creamImg;
    public GameObject tipsObj;
    public Transform tipsParentTrans;
    /// <summary>
    /// Cleared after the first tip, so CompleteTask shows it at most once.
    /// </summary>
    bool isTips = true;
    public static CookUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CookUI>();
            }
            return CookUI._instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void Init()
    {
        // Order matters: choosing targets needs the loaded records, the task strip iterates
        // materialLst, and InitPos reads materialLst entries 0 to 2 in vegetable, meat, meat
        // order.
        LoadCfg();
        InitTaskMaterialLst();
        RamdomSortCookLst();
        InitMaterial();
       
        InitScrollMaterialScroll();
        subTaskLst = TaskManager.Instance.OrderCurLstByType(ItemType.COOK);
        mask.SetActive(false);
        InitPos();
    }

    /// <summary>
    /// Unlike Start, this runs on every activation, so the sounds replay each time the panel is
    /// shown; OnDisable stops the ambient sound again.
    /// </summary>
    private void OnEnable()
    {
        if (TaskManager.Instance.isTypeTaskFinish(ItemType.COOK))
        {
            SoundManager.Instance.Play("Menu", "熟食");
        }
        SoundManager.Instance.Play("Menu", "熟食环境");
    }

    private void OnDisable()
    {
        // Clears leftover tip objects so they do not stay when the panel is shown again; the
        // ambient sound is stopped only when SoundManager.Instance exists.
        if (tipsParentTrans.childCount>0)
        {
            tipsParentTrans.DeleteAllChild();
        }
        if (SoundManager.Instance!=null)
        {
            SoundManager.Instance.Stop("Menu", "熟食环境");
        }
        
    }

    private void Start() {
        Init();
	}

    private void LoadCfg()
    {
        FileUtil.loadConfig(fileName, ref cookItemLst);
        if (cookItemLst==null || cookItemLst.Count <= 0)
        {
            Debug.LogError("汉堡材料配表配导出有错！");
        }
    }

    /// <summary>
    /// Draws random indices until it hits a record of the requested type that is not already
    /// chosen, and returns only then. Contains compares references, so the two meat picks are two
    /// different records.
    /// </summary>
    private CookInfo RandomGetCookMaterialByType(CookType type)
    {
        while (true)
        {
            int index = UnityEngine.Random.Range(0,cookItemLst.Count );
            if (cookItemLst[index].cookType==(int)type && !materialLst.Contains(cookItemLst[index]))
            {
                return cookItemLst[index];
            }
        }
    }

    private void InitTaskMaterialLst()
    {
        // InitPos uses the same condition, so materialLst has three entries exactly when imgPosDic
        // is filled.
        if (TaskManager.Instance.IsTaskItem(210) && !TaskManager.Instance.IsFinish(210))
        {
            materialLst.Add(RandomGetCookMaterialByType(CookType.Vagetable));
            materialLst.Add(RandomGetCookMaterialByType(CookType.Meat));
            materialLst.Add(RandomGetCookMaterialByType(CookType.Meat));
        }
    }

    private void RamdomSortCookLst()
    {
    }

    private void InitScrollMaterialScroll()
    {
        // Strip items are added in materialLst order, so index i in taskMaterialScriptsLst matches
        // index i in materialLst.
        for (int i = 0; i < materialLst.Count; i++)
        {
            GameObject obj = Instantiate(cookScrollItemObj);
            obj.transform.SetParent(cookTaskMaterialParent, false);
            taskMaterialScriptsLst.Add(obj.GetComponent<CookScrollShowItem>());
            taskMaterialScriptsLst[i].Init(materialLst[i]);
        }
        
    }

    private void InitMaterial()
    {
        // Every record gets a grid item, targets and non-targets alike; the CookItem sits on the
        // prefab's first child.
        for (int i = 0; i < cookItemLst.Count; i++)
        {
            GameObject obj = Instantiate(cookItemObj);
            obj.transform.SetParent(cookMaterialParent,false);
            obj.transform.GetChild(0).GetComponent<CookItem>().Init(cookItemLst[i]);
        }
    }

    public void InitPos()
    {
        if (TaskManager.Instance.IsTaskItem(210) && !TaskManager.Instance.IsFinish(210))
        {
            imgPosDic.Add(materialLst[0].id,new ImgPos(VegeTable1Img));
            imgPosDic.Add(materialLst[1].id, new ImgPos(Meat1Img));
            imgPosDic.Add(materialLst[2].id, new ImgPos(Meat2Img));
        }
       
    }

    /// <summary>
    /// True only for a target id that is not yet finished, so a finished target counts as a wrong
    /// item.
    /// </summary>
    public bool IsCookTaskItem(int id)
    {
        for (int i = 0; i < materialLst.Count; i++)
        {
            if (materialLst[i].id==id && materialLst[i].isFinish==false)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Relies on the shared index order to reach the matching strip item.
    /// </summary>
    public void FinisCookItem(int id)
    {
        for (int i = 0; i < materialLst.Count; i++)
        {
            if (materialLst[i].id==id)
            {
                materialLst[i].isFinish = true;
                taskMaterialScriptsLst[i].Finish();
            }
        }
    }

    public bool IsFinishCook()
    {
        for (int i = 0; i < materialLst.Count; i++)
        {
            if (materialLst[i].isFinish==false)
            {
                return false;
            }
        }
        return true;
    }

    public void OnClose()
    {
        SoundManager.Instance.Play("Menu", "按钮");
        GameUI.Instance.gameControl.scrollView.Reset(TaskManager.Instance.GetNotFinishTaskLst());
        GameUI.ShowUI();
        UIManager.instance.HidePanel("CookUI", true);
    }

    public void StopGridViewLayOut()
    {
        // Turns off the grid layout so it stops repositioning the material items.
        cookMaterialParent.GetComponent<GridLayoutGroup>().enabled = false;
    }
   
    /// <summary>
    /// Once IsFinishCook holds, the mask is shown, the FinishCook trigger fires, sub-task 210 is
    /// reported to TaskManager and the tip check is delayed by 0.5 seconds.
    /// </summary>
    public void FinishCookMaterial(int id)
    {
        for (int i = 0; i < taskMaterialScriptsLst.Count; i++)
        {
            if (taskMaterialScriptsLst[i].cookInfo.id==id)
            {
                taskMaterialScriptsLst[i].Finish();
                FinisCookItem(id);
            }
        }
        if (IsFinishCook())
        {
            ShowMask();
            cookAnim.SetTrigger("FinishCook");
            TaskManager.Instance.FinishSubTask(210);
            StartCoroutine(FinishTips());
            creamImg.gameObject.SetActive(true);
        }
    }

    IEnumerator FinishTips()
    {
        yield return new WaitForSeconds(0.5f);
        CompleteTask();
    }

    /// <summary>
    /// A target id marks its own slot in use and gets that slot. Any other id gets the first slot
    /// not yet in use, in materialLst order; for example, with the vegetable slot used, a wrong
    /// item gets Meat1Img. When every slot is in use, or materialLst is empty, VegeTable1Img is
    /// returned.
    /// </summary>
    public Image GetTargetImg(int id)
    {
        if (IsCookTaskItem(id))
        {
            imgPosDic[id].isUseing = true;
            return imgPosDic[id].img;
        }
        else 
        {
            for (int i = 0; i < materialLst.Count; i++)
            {
                if (!imgPosDic[materialLst[i].id].isUseing)
                {
                    return imgPosDic[materialLst[i].id].img;
                }
            }
        }
        return VegeTable1Img;
    }

    /// <summary>
    /// The image is set to native size, then scaled by 0.74 on both axes, e.g. 200 by 100 becomes
    /// 148 by 74. The mask is hidden on both paths: at once for a target, and after the one-second
    /// error display otherwise.
    /// </summary>
    public void SetCookingImg(string spriteName,GameObject obj,int id)
    {
        obj.SetActive(true);
        ImageUtil.SetSprite(obj.GetComponent<Image>(), spriteName);
        obj.GetComponent<Image>().SetNativeSize();
        Vector2 vec = obj.GetComponent<Image>().rectTransform.sizeDelta;
        vec = vec * new Vector2(0.74f, 0.74f);
        obj.GetComponent<Image>().rectTransform.sizeDelta = vec;
        //如果错误的任务，显示错误回弹动画，关闭所有
        if (IsCookTaskItem(id)==false)
        {
            SoundManager.Instance.Play("Menu", "ErrorTask");
            obj.transform.GetChild(0).gameObject.SetActive(true);
            obj.transform.GetChild(0).GetComponent<DOTweenAnimation>().DORestart(true);
            StartCoroutine(OnNotTaskDotweenFinish(obj));
        }
        else
        {
            HideMask();
            FinishCookMaterial(id);
        }
    }

    /// <summary>
    /// Waits one second for the error animation, then hides the marker child and the dropped image.
    /// </summary>
    private IEnumerator OnNotTaskDotweenFinish(GameObject obj)
    {
        yield return new WaitForSeconds(1);
        obj.transform.GetChild(0).gameObject.SetActive(false);
        obj.SetActive(false);
        HideMask();
    }

    public void HideMask()
    {
        mask.SetActive(false);
    }

    public void ShowMask()
    {
        mask.SetActive(true);
    }

    /// <summary>
    /// Shows the same one-time tip as CommodityUI, plus a sound; FinishTips calls it after the
    /// delay.
    /// </summary>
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
            targetObj.GetComponent<Image>().rectTransform.sizeDelta = vec;
            SoundManager.Instance.Play("Menu", "好棒");
        }
    }

    /// <summary>
    /// An empty list, or one with no cook sub-tasks, counts as all finished.
    /// </summary>
    public bool IsAllFinish()
    {
        for (int i = 0; i < subTaskLst.Count; i++)
        {
            if (subTaskLst[i].itemType==ItemType.COOK)
            {
                if (subTaskLst[i].isFinish == false)
                {
                    return false;
                }
            }          
        }
        return true;
    }
}
