/*
 * Holds the day's shopping task. Start loads the task table and picks the row whose taskId equals
 * the saved GameDate (default 1), or a random row when the date runs past the table's row count,
 * then parses that row's id_count list into curTaskLst. The panels query curTaskLst by id or item
 * type, mark entries finished through FinishSubTask, and get reordered copies for display. Parsing
 * always refills the single detailTaskLst and returns that same list, so after each successful
 * load curTaskLst and detailTaskLst are one object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the task table: taskId is matched against the saved day number, and detailTask holds
/// the comma-separated id_count pairs.
/// </summary>
public class TaskItem
{
    public int taskId;
    public string detailTask;
}

public class TaskManager : MonoBehaviour
{
    /// <summary>
    /// 单例对象
    /// </summary>
    static TaskManager _instance;
    public static TaskManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TaskManager>();
            }
            return _instance;
        }
    }

    [HideInInspector]
    public string taskDataName = "task";

    /// <summary>
    /// 不同任务数据表
    /// </summary>
    private List<TaskItem> taskLst = new List<TaskItem>();
    /// <summary>
    /// 任务细节数据表
    /// </summary>
    public List<SubTaskItem> detailTaskLst = new List<SubTaskItem>();
    /// <summary>
    /// 当前任务数据表
    /// </summary>
    [HideInInspector]
    public List<SubTaskItem> curTaskLst = new List<SubTaskItem>();
    /// <summary>
    /// 任务分类数据表
    /// </summary>
    private Dictionary<ItemType, List<SubTaskItem>> taskTypeDic = new Dictionary<ItemType, List<SubTaskItem>>();

    /// <summary>
    /// Recomputed on each read: the highest item id in curTaskLst, or 0 when it is empty.
    /// </summary>
    [HideInInspector]
    public int maxTaskId
    {
        get 
        {
            return GetMaxTaskId();
        }
    }

    /// <summary>
    /// 任务id
    /// </summary>
    public int CurTaskId = 1;

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init()
    {
        //读取全部任务表
        FileUtil.loadConfig(taskDataName, ref taskLst, null, false);

        //如果不为空
        if (taskLst != null && taskLst.Count > 0)
        {
            //如果存档内容不需要重置
            if (PlayerUtils.GetInt("GameDate", 1) <= taskLst.Count)
            {
                // The day number is looked up as a taskId, not a row index; if no row has that id,
                // curTaskLst becomes null.
                curTaskLst = GetDetailTask(PlayerUtils.GetInt("GameDate", 1));
            }
            else
            {
                ResetTask();
            }
        }
        else
        {
            Debug.LogError("任务配置表加载失败！");
        }
    }

    /// <summary>
    /// 根据任务ID获取细节任务数据表
    /// </summary>
    /// <param name="taskId"></param>
    /// <returns></returns>
    public List<SubTaskItem> GetDetailTask(int taskId)
    {
        if (taskLst == null)
            return null;

        for (int i = 0; i < taskLst.Count; i++)
        {
            if (taskLst[i].taskId == taskId)
            {
                // Returns at the first row with a matching id, so later rows with the same id are
                // never reached.
                return GetDetailTaskByStr(taskLst[i].detailTask);
            }
        }

        return null;
    }

    private List<SubTaskItem> GetDetailTaskByStr(string taskStr)
    {
        // Example: "180_1,250_2" gives two items, id 180 with count 1 and id 250 with count 2. A
        // pair without '_' or with non-numeric parts throws instead of being skipped.
        string[] detailTask = taskStr.Split(',');
        //获取细节任务信息
        string[] itemStr = new string[2];

        // Clearing the shared list also empties whatever curTaskLst held before, since after an
        // earlier parse they are the same object.
        detailTaskLst.Clear();

        for (int i = 0; i < detailTask.Length; i++)
        {
            SubTaskItem item = new SubTaskItem();
            itemStr = detailTask[i].Split('_');

            item.id = int.Parse(itemStr[0]);
            item.count = int.Parse(itemStr[1]);
            // Sprite, shelf image, type and check sprite all come from the item table entry for
            // this id; the type is stored there as a numeric string.
            item.spriteName = itemManager.Instace.GetItem(item.id).spriteName;
            item.showShelfImgName = itemManager.Instace.GetItem(item.id).ShelefShowImgName;
            item.itemType = (ItemType)(int.Parse(itemManager.Instace.GetItem(item.id).type));
            item.checkSprite = itemManager.Instace.GetItem(item.id).checkSprite;

            detailTaskLst.Add(item);
        }
        return detailTaskLst;
    }

    /// <summary>
    /// 判断两个任务数据表是否相同
    /// </summary>
    /// <param name="templst"></param>
    /// <returns></returns>
    public bool IsFinish(List<SubTaskItem> templst)
    {
        // Items are compared by reference, so templst must hold the same SubTaskItem objects as
        // curTaskLst, not copies.
        if (templst.Count != curTaskLst.Count)
            return false;

        for (int i = 0; i < curTaskLst.Count; i++)
        {
            if (!templst.Contains(curTaskLst[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 获得下一次任务数据表
    /// </summary>
    /// <param name="curTaskId"></param>
    /// <returns></returns>
    private List<SubTaskItem> GetNextTaskLst(int curTaskId)
    {
        if (taskLst == null)
            return null;

        for (int i = 0; i < taskLst.Count; i++)
        {
            if (taskLst[i].taskId == curTaskId + 1)
            {
                // Looks for the row whose id is one past curTaskId; returns null when there is
                // none.
                return GetDetailTaskByStr(taskLst[i].detailTask);
            }
        }

        return null;
    }

    /// <summary>
    /// 获取任务表最大值
    /// </summary>
    /// <returns></returns>
    private int GetMaxTaskId()
    {
        int maxVale = 0;

        for (int i = 0; i < curTaskLst.Count; i++)
        {
            if (curTaskLst[i].id > maxVale)
                maxVale = curTaskLst[i].id;
        }

        return maxVale;
    }

    /// <summary>
    /// 判断某个类型是否在当前的任务数据表中
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool isTypeTaskFinish(ItemType type)
    {
        for (int i = 0; i < curTaskLst.Count; i++)
        {
            // Despite its name, returns true while at least one item of this type is still
            // unfinished, and false when all are done or none exist.
            if (curTaskLst[i].itemType == type && !curTaskLst[i].isFinish)
            {
                return true;
            }
        }
        return false;
    }

    public bool isTypeTask(ItemType type)
    {
        for (int i = 0; i < curTaskLst.Count; i++)
        {
            if (curTaskLst[i].itemType == type)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsTaskItem(int id)
    {
        List<SubTaskItem> templst = curTaskLst;

        for (int i = 0; i < templst.Count; i++)
        {
            if (templst[i].id == id)
            {
                return true;
            }
        }
        return false;
    }

    public int GetTaskItemCount(int id)
    {
        // Returns the count of the first entry with this id, or 0 when the id is not in the task.
        for (int i = 0; i < curTaskLst.Count; i++)
        {
            if (curTaskLst[i].id == id)
            {
                return curTaskLst[i].count;
            }
        }

        return 0;
    }

    public List<SubTaskItem> GetSubTaskByType(ItemType type)
    {
        List<SubTaskItem> templst = new List<SubTaskItem>();

        for (int i = 0; i < curTaskLst.Count; i++)
        {
            if (curTaskLst[i].itemType == type)
            {
                templst.Add(curTaskLst[i]);
            }
        }

        return templst;
    }

    /// <summary>
    /// 完成子任务
    /// </summary>
    /// <param name="id"></param>
    public void FinishSubTask(int id)
    {
        // Marks every entry with this id, not only the first.
        for (int i = 0; i < curTaskLst.Count; i++)
        {
            if (curTaskLst[i].id == id)
            {
                curTaskLst[i].isFinish = true;
            }
        }
    }

    public bool IsFinish(int id)
    {
        for (int i = 0; i < curTaskLst.Count; i++)
        {
            if (curTaskLst[i].id == id)
            {
                if (curTaskLst[i].isFinish)
                    return true;
            }
        }

        return false;
    }

    public bool IsAllTaskFinish()
    {
        // An empty task counts as all finished.
        for (int i = 0; i < curTaskLst.Count; i++)
        {
            if (!curTaskLst[i].isFinish)
            {
                return false;
            }
        }
        return true;
    }

    public int GetTaskCount()
    {
        return curTaskLst.Count;
    }

    /// <summary>
    /// 按类型重新排序
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<SubTaskItem> OrderCurLstByType(ItemType type)
    {
        // Example: [toy A, cake B, toy C] ordered by CAKE gives [B, A, C]. The list is new but
        // holds the same item objects, so finishing an item through either list shows in both.
        List<SubTaskItem> templst = new List<SubTaskItem>();

        for (int i = 0; i < curTaskLst.Count; i++)
        {
            if (curTaskLst[i].itemType == type)
                templst.Add(curTaskLst[i]);
        }

        for (int i = 0; i < curTaskLst.Count; i++)
        {
            if (!templst.Contains(curTaskLst[i]))
                templst.Add(curTaskLst[i]);
        }

        return templst;
    }
    /// <summary>
    /// 重置任务
    /// </summary>
    public void ResetTask()
    {
        for (int i = 0; i < curTaskLst.Count; i++)
        {
            curTaskLst[i].isFinish = false;
        }
        // curTaskLst is the shared detailTaskLst, so this clear empties it before the parse below
        // refills the same list.
        curTaskLst.Clear();

        // taskLst must be non-empty, or indexing row 0 throws. The random row can be the same day
        // as before; its items are parsed afresh with isFinish false.
        curTaskLst = GetDetailTask(taskLst[UnityEngine.Random.Range(0, taskLst.Count)].taskId);
    }

    /// <summary>
    /// 重置子任务状态
    /// </summary>
    public void ResetCurTaskState()
    {
        for (int i = 0; i < curTaskLst.Count; i++)
        {
            curTaskLst[i].isFinish = false;
        }
    }

    /// <summary>
    /// 根据类型判断是否完成相应类型的任务
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool FinishTaskByType(ItemType type)
    {
        // Unlike isTypeTaskFinish, returns true when the type has no items in the task.
        List<SubTaskItem> templst = new List<SubTaskItem>();

        for (int i = 0; i < curTaskLst.Count; i++)
        {
            if (curTaskLst[i].itemType == type)
            {
                templst.Add(curTaskLst[i]);
            }
        }

        for (int i = 0; i < templst.Count; i++)
        {
            if (!templst[i].isFinish)
                return false;
        }

        return true;
    }

    /// <summary>
    /// 获取Check可点击碎片表
    /// </summary>
    /// <returns></returns>
    public List<CheckInfo> GetCheckSpriteLst()
    {
        List<CheckInfo> templst = new List<CheckInfo>();
        List<string> nameLst = new List<string>();

        // Produces one CheckInfo per distinct check sprite, carrying the id of the first item that
        // uses it; later items sharing that sprite are dropped.
        for (int i = 0; i < curTaskLst.Count; i++)
        {
            CheckInfo info = new CheckInfo();

            info.id = curTaskLst[i].id;
            info.spriteName = curTaskLst[i].checkSprite;

            if (!nameLst.Contains(curTaskLst[i].checkSprite))
            {
                nameLst.Add(curTaskLst[i].checkSprite);
                templst.Add(info);
            }
        }

        return templst;
    }

    public List<SubTaskItem> GetNotFinishTaskLst()
    {
        int lstCount = curTaskLst.Count;
        List<SubTaskItem> templst = new List<SubTaskItem>();

        // When everything is finished, the live curTaskLst is returned instead of a new list, so
        // callers then hold the shared list itself.
        if (IsAllTaskFinish())
        {
            return curTaskLst;
        }

        // Unfinished items go first, then finished ones, each group keeping its original order.
        for (int i = 0; i < lstCount; i++)
        {
            if (!curTaskLst[i].isFinish)
            {
                templst.Add(curTaskLst[i]);
            }
        }

        for (int i = 0; i < lstCount; i++)
        {
            if (!templst.Contains(curTaskLst[i]))
            {
                templst.Add(curTaskLst[i]);
            }
        }

        return templst;
    }

    /// <summary>
    /// 货架结束以后执行，初始化
    /// </summary>
    public void GetNextDayTask()
    {
        // Mirrors Init: a day number past the table's end resets to a random day, and the last day
        // loads as listed.
        if (PlayerUtils.GetInt("GameDate", 1) > taskLst.Count)
        {
            ResetTask();
        }
        else
        {
            curTaskLst = GetDetailTask(PlayerUtils.GetInt("GameDate", 1));
        }
    }
}

/// <summary>
/// One parsed task entry; isFinish starts false, is set by FinishSubTask, and is cleared by
/// ResetTask and ResetCurTaskState.
/// </summary>
public class SubTaskItem
{
    public int id;
    public int count;
    public ItemType itemType;
    public string spriteName;
    public string showShelfImgName;
    public bool isFinish;
    public string checkSprite;
}
