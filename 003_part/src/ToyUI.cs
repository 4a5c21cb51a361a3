/*
 * Runs the toy screen. Init loads the ordered toy tasks into subTaskLst and passes them to the
 * scroll view. IsTaskItem and IsAllFinish read that list. CompleteTask shows a tip banner once,
 * the first time it runs after all toy tasks are finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToyUI : MonoBehaviour
{
    // 单例
    static ToyUI _instance;
    public static ToyUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ToyUI>();
            }
            return _instance;
        }
    }

    // 子任务列表
    private List<SubTaskItem> subTaskLst = new List<SubTaskItem>();

    // 滚动任务列表
    public ScrollView scrollView;
    // 是否还需显示完成提示
    private bool isTips = true;
    // 飞到指定位置的图片
    public Transform IsTaskTargetTrans;

    // 是否完成完成动画
    [HideInInspector]
    public bool isComplete;

    // 快闪条对象
    public GameObject tipsObj;
    // 任务完成提示父物体
    public Transform tipsParentTrans;

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        Init();
    }


    void Init()
    {
        if (TaskManager.Instance.isTypeTaskFinish(ItemType.TOY))
        {
            SoundManager.Instance.Play("Menu", "玩具");
        }
        // subTaskLst is only filled here, so IsTaskItem and IsAllFinish see the tasks as they were
        // when the panel started.
        subTaskLst = TaskManager.Instance.OrderCurLstByType(ItemType.TOY);
        scrollView.Init(subTaskLst);
    }


    public void OnClose()
    {
        SoundManager.Instance.Play("Menu", "按钮");
        GameUI.Instance.gameControl.scrollView.Reset(TaskManager.Instance.GetNotFinishTaskLst());
        GameUI.ShowUI();
        UIManager.instance.HidePanel("ToyUI", true);
    }

    public bool IsTaskItem(int id)
    {
        // Linear search by id. An empty list returns false.
        for (int i = 0; i < subTaskLst.Count; ++i)
        {
            if (subTaskLst[i].id == id)
            {
                return true;
            }
        }
        return false;
    }

    public void CompleteTask()
    {
        if (IsAllFinish() && isTips)
        {
            // isTips is cleared before the banner is built, so this panel instance shows the
            // banner at most once.
            isTips = false;
            GameObject go = Instantiate(tipsObj);
            go.transform.SetParent(tipsParentTrans, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.GetChild(0).GetComponent<Text>().text = "你好棒啊！去其他货架看看吧！";
            Vector2 vector = go.GetComponent<Image>().rectTransform.sizeDelta;
            // The banner's RectTransform is set to 522 by 82.
            vector.x = 522;
            vector.y = 82;
            go.GetComponent<Image>().rectTransform.sizeDelta = vector;
        }
    }

    public bool IsAllFinish()
    {
        for (int i = 0; i < subTaskLst.Count; ++i)
        {
            // Entries that are not toys are skipped, and an empty list counts as all finished.
            if (!(subTaskLst[i].itemType == ItemType.TOY)) continue;
            if (!subTaskLst[i].isFinish)
            {
                return false;
            }
        }
        return true;
    }
}
