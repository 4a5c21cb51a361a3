/*
 * Runs the clothes panel: the current task's clothes items lead the scroll view, and the first of
 * them decides whether the boy shelf or the girl shelf is shown. Item ids map to one of three
 * target positions. FinishGetClothes marks an item done in the scroll view, then checks whether
 * every clothes item is finished and shows a tip once if so.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClothesUI : MonoBehaviour
{
    /// <summary>
    /// 单例对象
    /// </summary>
    private static ClothesUI _instance;
    public static ClothesUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ClothesUI>();
            }
            return _instance;
        }
    }

    public GameObject mask;
    public ScrollView scrollView;

    public GameObject grilShelfObj;
    public GameObject boyShelfObj;

    [HideInInspector]
    public List<SubTaskItem> subTaskLst = new List<SubTaskItem>();

    public Transform UpTargetTrans;
    public Transform MiddleTargetTrans;
    public Transform DownTargetTrans;

    public GameObject tipsObj;
    public Transform tipsParentTrans;
    bool isTips = true;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        // Plays only while an unfinished clothes item remains in the current task.
        if (TaskManager.Instance.isTypeTaskFinish(ItemType.CLOTHES))
        {
            SoundManager.Instance.Play("Menu", new string[] { "衣服" });
        }

        subTaskLst = TaskManager.Instance.OrderCurLstByType(ItemType.CLOTHES);
        scrollView.Init(subTaskLst);

        InitShelf();
    }

    public void InitShelf()
    {
        if (GetClothesType() == ClothesType.BOY)
        {
            grilShelfObj.SetActive(false);
            boyShelfObj.SetActive(true);
        }
        else
        {
            grilShelfObj.SetActive(true);
            boyShelfObj.SetActive(false);
        }
    }

    public void OnClose()
    {
        SoundManager.Instance.Play("Menu", new string[] { "按钮" });

        GameUI.Instance.gameControl.scrollView.Reset(TaskManager.Instance.GetNotFinishTaskLst());
        GameUI.ShowUI();
        UIManager.instance.HidePanel("ClothesUI", true);
    }

    public ClothesType GetClothesType()
    {
        // Relies on OrderCurLstByType putting clothes items first; with no clothes item in the
        // task, element 0 is another type and the girl shelf is chosen unless its id is 250 to
        // 252. An empty list throws.
        int id = subTaskLst[0].id;

        if (id == 250 || id == 251 || id == 252)
        {
            return ClothesType.BOY;
        }
        else
        {
            return ClothesType.GRIL;
        }
    }

    public void ShowMask()
    {
        mask.SetActive(true);
    }

    public void HideMask()
    {
        mask.SetActive(false);
    }

    public void FinishGetClothes(int id)
    {        
        scrollView.FinishTask(id);
        CompleteTask();
    }

    public void CompleteTask()
    {
        //判断子任务是否都已完成
        if (IsAllFinish() && isTips)
        {
            // Keeps the tip to one per panel instance.
            isTips = false;

            GameObject obj = Instantiate(tipsObj);
            obj.transform.SetParent(tipsParentTrans, false);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.GetChild(0).GetComponent<Text>().text = "你好棒啊！去其他货架看看吧！";
            var rectSize = obj.GetComponent<Image>().rectTransform.sizeDelta;
            rectSize.x = 522f;
            rectSize.y = 82f;
            obj.GetComponent<Image>().rectTransform.sizeDelta = rectSize;
        }
    }

    public bool IsAllFinish()
    {
        for (int i = 0; i < subTaskLst.Count; i++)
        {
            // Non-clothes entries are skipped, so a task with no clothes items reads as all
            // finished.
            if (subTaskLst[i].itemType == ItemType.CLOTHES && !subTaskLst[i].isFinish)
                return false;
        }

        return true;
    }

    public Vector3 GetTargetTransPos(int id)
    {
        // Ids 250 and 253 go to the middle target, 251 and 255 to the upper one, and any other id,
        // such as 252 or 254, to the lower one.
        if (id == 250 || id == 253)
        {
            return MiddleTargetTrans.position;
        }
        else if (id == 251 || id == 255)
        {
            return UpTargetTrans.position;
        }
        else
        {
            return DownTargetTrans.position;
        }
    }
}
