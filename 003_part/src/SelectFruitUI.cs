/*
 * Runs the fruit selection screen, which has six goods slots and a board of fruit tasks. Start
 * calls Init. Init fills a pool of fruit ids from 100 to 116, then fills the six slots. Task
 * fruits go into the first slots and the rest are filled with random fruits that do not repeat.
 * Init then builds the task board, and showDic maps each task id to the images shown for it. Each
 * later SetShowImgState call greys out the next image for a task and adds a tick, counting
 * progress in goodsCountDic. Close rebuilds the main screen's task scroll view from the unfinished
 * tasks and hides this panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SelectFruitUI : MonoBehaviour
{
    // 单例
    static SelectFruitUI _instance;
    /// <summary>
    /// If Awake has not run yet, the instance is looked up in the scene. Once Awake runs, it always
    /// replaces the instance with this object.
    /// </summary>
    public static SelectFruitUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SelectFruitUI>();
            }
            return _instance;
        }
    }

    // 6个格子
    public Transform[] GoodsContainers;
    // 飞到指定位置的图片
    public Transform tagartTrans;
    // 物品移动所用的Image
    public GameObject imgObj;
    // 挑选的物品位置
    public Transform chooseParent;
    // 3组待完成显示
    public List<GameObject> showTaskGroupLst;
    // 3个待完成父物体
    public List<Transform> showTaskContianerLst;
    // 任务列表
    [HideInInspector]
    public List<SubTaskItem> taskLst = new List<SubTaskItem>();
    // 水果组
    public List<GameObject> fruitGroup = new List<GameObject>();
    // 遮罩
    public Transform mask;
    // 水果ID
    private List<int> fruitIds = new List<int>();
    // 显示任务的字典
    private Dictionary<int, List<Image>> showDic = new Dictionary<int, List<Image>>();
    // 物品完成数量
    private Dictionary<int, int> goodsCountDic = new Dictionary<int, int>();
    // 完成的tickObj
    public GameObject tickObj;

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
        if (TaskManager.Instance.isTypeTaskFinish(ItemType.FRUIT))
        {
            SoundManager.Instance.Play("Menu", "果蔬");
        }
        // The order matters. SetGoodsSprits draws random slots from the pool that SetFruitIds
        // fills. InitTaskShow fills showDic, and SetShowImgState later indexes into it.
        SetFruitIds();
        SetGoodsSprits();
        InitTaskShow();
        mask.gameObject.SetActive(false);
    }

    public void ShowMask()
    {
        mask.gameObject.SetActive(true);
    }

    public void HideMask()
    {
        mask.gameObject.SetActive(false);
    }

    void SetFruitIds()
    {
        // Seventeen ids, 100 through 116 inclusive, make up the pool that the six slots draw from.
        for (int i = 100; i <= 116; ++i)
        {
            fruitIds.Add(i);
        }
    }

    void SetGoodsSprits()
    {
        taskLst = TaskManager.Instance.OrderCurLstByType(ItemType.FRUIT);
        List<SubTaskItem> list = taskLst;

        // 任务水果排在前面，不会重复
        for (int i = 0; i < 6; ++i)
        {
            // Fruit tasks come first in taskLst, so the first slots hold task goods. Removing the
            // task id keeps the random slots from picking it again.
            if (i < taskLst.Count && taskLst[i].itemType == ItemType.FRUIT)
            {
                // The group prefab is chosen by the item's Count. For example, an item with Count
                // 4 uses fruitGroup[1].
                GameObject go = Instantiate(GetGroupObj(itemManager.Instace.GetItem(taskLst[i].id).Count));
                go.transform.SetParent(GoodsContainers[i], false);
                SetDetail(go, taskLst[i].id);
                fruitIds.Remove(taskLst[i].id);
            }
            else
            {
                // With integers, Random.Range leaves out the upper bound, so the index always fits
                // the current pool. For example, if two task ids were removed, 15 ids remain and
                // the index is 0 to 14.
                int index = Random.Range(0, fruitIds.Count);
                GameObject go = Instantiate(GetGroupObj(itemManager.Instace.GetItem(fruitIds[index]).Count));
                go.transform.SetParent(GoodsContainers[i], false);
                SetDetail(go, fruitIds[index]);
                // Removing the drawn id stops a later slot from showing the same fruit again.
                fruitIds.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Maps a group size of 3 to 6 onto fruitGroup[0] to fruitGroup[3]. Any other count returns
    /// null.
    /// </summary>
    public GameObject GetGroupObj(int count)
    {
        switch (count)
        {
            case 3:
                return fruitGroup[0];
            case 4:
                return fruitGroup[1];
            case 5:
                return fruitGroup[2];
            case 6:
                return fruitGroup[3];
        }

        return null;
    }

    public void Close()
    {
        SoundManager.Instance.Play("Menu", "按钮");
        // The main scroll view is reset from the unfinished tasks before the panel hides, so tasks
        // finished on this screen drop out of it.
        GameUI.Instance.gameControl.scrollView.Reset(TaskManager.Instance.GetNotFinishTaskLst());
        GameUI.ShowUI();
        UIManager.instance.HidePanel("SelectFruitUI", true);
    }

    void SetDetail(GameObject obj, int id)
    {
        // Every child in the group gets the same sprite and the same FruitItem id, so one group
        // shows several copies of one fruit.
        for (int i = 0; i < obj.transform.childCount; ++i)
        {
            ImageUtil.SetSprite(obj.transform.GetChild(i).GetComponent<Image>(), itemManager.Instace.GetItem(id).spriteName);
            obj.transform.GetChild(i).GetComponent<FruitItem>().Init(id);
            obj.transform.GetChild(i).SetSiblingIndex(i);
        }
    }

    public void CreatNewItem(Transform parent, Vector3 localPos, int depth, float scale, int id)
    {
        // The new image starts at scale (0,0,1) at the given sibling index and position. It then
        // grows to a uniform scale over 0.3 seconds with an OutBack ease. Auto-kill is off, so the
        // tween is not freed when it ends.
        GameObject go = Instantiate(imgObj);
        go.transform.SetParent(parent, false);
        go.transform.SetSiblingIndex(depth);
        go.transform.localScale = new Vector3(0, 0, 1);
        go.transform.localPosition = localPos;
        ImageUtil.SetSprite(go.transform.GetComponent<Image>(), itemManager.Instace.GetItem(id).spriteName);
        go.transform.GetComponent<FruitItem>().Init(id);
        Tweener tweener =  go.transform.DOScale(scale, 0.3f);
        tweener.SetAutoKill(false);
        tweener.SetEase(Ease.OutBack);
    }

    // 初始化任务表
    void InitTaskShow()
    {
        // Task i goes into showTaskContianerLst[i], so there must be no more fruit tasks than task
        // containers. A task count of 1, 2 or 3 picks the display group.
        List<SubTaskItem> taskLst = TaskManager.Instance.GetSubTaskByType(ItemType.FRUIT);
        for (int i = 0; i < taskLst.Count; ++i)
        {
            GameObject go = Instantiate(GetShowGroupByCount(taskLst[i].count));
            List<Image> imgLst = new List<Image>();
            // Dictionary.Add throws if the same task id appears twice.
            showDic.Add(taskLst[i].id, imgLst);
            go.transform.SetParent(showTaskContianerLst[i], false);
            go.transform.localPosition = Vector3.zero;
            CreatShowTask(go, taskLst[i].id);
            // 如果是完成状态
            if (taskLst[i].isFinish)
            {
                // A task that is already done is drawn greyed out and ticked right away. An
                // unfinished task instead gives its id to the group's FruitItemAnimControl.
                SetFinishSign(go.transform);
            }
            else   // 如果没完成
            {
                go.GetComponent<FruitItemAnimControl>().id = taskLst[i].id;
            }
        }
    }

    // 设置完成的tick
    void SetFinishSign(Transform parent)
    {
        for(int i = 0; i < parent.childCount; ++i)
        {
            // The 0.6 grey tint is how the board marks an image as done, the same tint
            // SetShowImgState uses.
            parent.GetChild(i).GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 1.0f);
            GameObject go = Instantiate(tickObj);
            go.transform.SetParent(parent.GetChild(i), false);
            go.transform.localPosition = Vector3.zero;
        }
    }

    void CreatShowTask(GameObject obj, int id)
    {
        for (int i = 0; i < obj.transform.childCount; ++i)
        {
            ImageUtil.SetSprite(obj.transform.GetChild(i).GetComponent<Image>(), itemManager.Instace.GetItem(id).spriteName);
            // Images are stored in child order, and SetShowImgState marks them in that same order.
            showDic[id].Add(obj.transform.GetChild(i).GetComponent<Image>());
        }
    }

    GameObject GetShowGroupByCount(int count)
    {
        switch (count)
        {
            case 1:
                return showTaskGroupLst[0];
            case 2:
                return showTaskGroupLst[1];
            case 3:
                return showTaskGroupLst[2];
        }

        return null;
    }

    /// <summary>
    /// goodsCountDic[id] is the index of the next image to mark for that task. It starts at 0 on
    /// the first call for an id, and each call moves it forward by one. For a task with count 2,
    /// the first call marks image 0 and the second marks image 1.
    /// </summary>
    public void SetShowImgState(int id)
    {
        if (BasketControl.Instance.IsTaskItem(id))
        {
            if(!goodsCountDic.ContainsKey(id))
            {
                goodsCountDic.Add(id, 0);
            }
            showDic[id][goodsCountDic[id]].color = new Color(0.6f, 0.6f, 0.6f, 1.0f);
            // The image's parent carries the FruitItemAnimControl, and that component is flagged
            // as finished.
            showDic[id][goodsCountDic[id]].transform.parent.GetComponent<FruitItemAnimControl>().isTaskFinish = true;
            GameObject go = Instantiate(tickObj);
            go.transform.SetParent(showDic[id][goodsCountDic[id]].transform, false);
            go.transform.localPosition = Vector3.zero;
            goodsCountDic[id]++;
        }
    }

    public bool IsAllFinish()
    {
        // Returns whatever TaskManager.FinishTaskByType reports for fruit.
        if(TaskManager.Instance.FinishTaskByType(ItemType.FRUIT))
        {
            return true;
        }
        return false;
    }
}
