/*
 * Runs the fishing panel. At start it loads the fish config; when task item 240 is an unfinished
 * task, it also picks one to three distinct random fish as targets and builds a scroll entry for
 * each. CheckFish finds the fish image near a point, and IsTaskFish and GetTaskFishTrans look up
 * targets. FinishTask marks the matching entry and its FishInfo finished. Once every target is
 * done, IsAllFinish completes sub task 240 and CompleteTask shows a one-time tip. A bubble sound
 * loops at random intervals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class FishUI : MonoBehaviour
{
    private static FishUI _instance;

    public Transform fishTaskParent;
    public GameObject fishScrollItemObj;
    public List<GameObject> fishImgObjs;
    public FishingNetControl fishNetControl;
    [HideInInspector]
    public Vector3 lastFishPos;

    public GameObject mask;
    public GameObject tipsObj;
    public Transform tipsParentTrans;

    /// <summary>
    /// Config name passed to FileUtil.loadConfig to fill fishInfoLst.
    /// </summary>
    private string fileName = "fish";
    [HideInInspector]
    public List<FishInfo> fishInfoLst = new List<FishInfo>();
    [HideInInspector]
    public List<FishInfo> fishTaskLst = new List<FishInfo>();
    [HideInInspector]
    public List<FishScrollItem> fishScrollScriptLst = new List<FishScrollItem>();
    /// <summary>
    /// Once cleared, this stays false; OnDisable removes a shown tip but doesn't reset it, so
    /// CompleteTask won't show the tip again on this instance.
    /// </summary>
    private bool isTips = true;

    public static FishUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FishUI>();
            }
            return _instance;
        }
    }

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
        // Started once from Start; Unity stops coroutines when the object is deactivated and Start
        // doesn't run again, so the loop doesn't resume on re-enable.
        StartCoroutine(PlayFishBubleSound());
        // The task list and fish images both read fishInfoLst, so the config must be loaded first.
        LoadCfg();
        InitTaskLst();
        InitFishInfo();
    }

    void OnEnable()
    {
        //活动进来就检测是否完成了商品 防止点击按钮无反应不播放声音bug
        if (TaskManager.Instance.isTypeTaskFinish(ItemType.FISH))
        {
            SoundManager.Instance.Play("Menu", "鱼");
        }
    }

    void OnDisable()
    {
        if (tipsParentTrans.childCount > 0)
        {
            tipsParentTrans.DeleteAllChild();
        }
    }

    void LoadCfg()
    {
        FileUtil.loadConfig(fileName, ref fishInfoLst);
        if (null == fishInfoLst || fishInfoLst.Count <= 0)
        {
            Debug.LogError("鱼类配置表加载错误！");
            return;
        }
    }

    void InitTaskLst()
    {
        // Integer Random.Range excludes the upper bound, so num is 1, 2 or 3.
        int num = Random.Range(1, 4);
        if (TaskManager.Instance.IsTaskItem(240) && !TaskManager.Instance.IsFinish(240))
        {

            // Duplicates are skipped, so the loop ends only after num distinct entries are
            // collected; fishInfoLst must hold at least num entries. When 240 isn't an open task
            // the list stays empty and no scroll entries are made.
            while (true)
            {
                int index = Random.Range(0, fishInfoLst.Count);
                if (!fishTaskLst.Contains(fishInfoLst[index]))
                {
                    fishTaskLst.Add(fishInfoLst[index]);
                }
                if (fishTaskLst.Count == num)
                {
                    break;
                }
            }

        }
        InitTaskScrollView();
    }

    public void InitFishInfo()
    {
        // Fish images are paired with config entries by index, so fishInfoLst needs at least as
        // many entries as fishImgObjs.
        for (int i = 0; i < fishImgObjs.Count; i++)
        {
            fishImgObjs[i].GetComponent<FishItem>().Init(fishInfoLst[i]);
        }
    }

    void InitTaskScrollView()
    {
        for (int i = 0; i < fishTaskLst.Count; i++)
        {
            GameObject obj = Instantiate(fishScrollItemObj);
            obj.transform.SetParent(fishTaskParent, false);
            fishScrollScriptLst.Add(obj.GetComponent<FishScrollItem>());
            fishScrollScriptLst[i].Init(fishTaskLst[i]);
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

    public void OnClose()
    {
        SoundManager.Instance.Play("Menu", "按钮");

        //此步骤是关掉界面的时候打乱scrollview
        GameUI.Instance.gameControl.scrollView.Reset(TaskManager.Instance.GetNotFinishTaskLst());
        GameUI.ShowUI();
        UIManager.instance.HidePanel("FishUI", true);
    }

    public FishItem CheckFish(Vector3 pos)
    {
        for (int i = 0; i < fishImgObjs.Count; i++)
        {
            // A squared distance under 4 means within 2 world units. The first image in list order
            // wins, and null means no fish is near.
            if ((pos - fishImgObjs[i].transform.position).sqrMagnitude < 4)
            {
                return fishImgObjs[i].GetComponent<FishItem>();
            }
        }
        return null;
    }

    public bool IsTaskFish(int id)
    {
        for (int i = 0; i < fishTaskLst.Count; i++)
        {
            if (id == fishTaskLst[i].id && !fishTaskLst[i].isFinish)
            {
                return true;
            }
        }
        return false;
    }

    public Transform GetTaskFishTrans(int id)
    {
        for (int i = 0; i < fishScrollScriptLst.Count; i++)
        {
            if (fishScrollScriptLst[i].fishInfo.id == id)
            {
                return fishScrollScriptLst[i].trnas;
            }
        }
        return null;
    }

    public void FinishTask(int id)
    {
        // Every entry with a matching id is finished, and CompleteTask is re-checked after each.
        for (int i = 0; i < fishScrollScriptLst.Count; i++)
        {
            if (id == fishScrollScriptLst[i].fishInfo.id)
            {
                fishScrollScriptLst[i].Finish();
                fishScrollScriptLst[i].fishInfo.isFinish = true;
                CompleteTask();
            }
        }
    }

    public void SetFishState()
    {
    }

    IEnumerator PlayFishBubleSound()
    {
        while (true)
        {
            // Integer arguments give whole seconds from 3 to 14; the sound plays before the wait,
            // so the first bubble is immediate.
            float randomTime = UnityEngine.Random.Range(3, 15);
            SoundManager.Instance.Play("Menu", "FishBuble");
            yield return new WaitForSeconds(randomTime);
        }
    }

    public void CompleteTask()
    {
        if (IsAllFinish() && isTips)
        {
            isTips = false;
            GameObject go = Instantiate(tipsObj);
            go.transform.SetParent(tipsParentTrans, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.GetChild(0).GetComponent<Text>().text = "你好棒啊！去其他货架看看吧！";
            Vector2 imgRt = go.GetComponent<Image>().rectTransform.sizeDelta;
            imgRt.x = 522;
            imgRt.y = 82;
            go.GetComponent<Image>().rectTransform.sizeDelta = imgRt;
        }
    }

    /// <summary>
    /// Besides answering, this finishes sub task 240 whenever all targets are done, including when
    /// there are no targets at all.
    /// </summary>
    public bool IsAllFinish()
    {
        for (int i = 0; i < fishTaskLst.Count; i++)
        {
            if (!fishTaskLst[i].isFinish)
            {
                return false;
            }
        }
        //由于鱼类饮料畅想用任务做的 所以这里要完成任务
        TaskManager.Instance.FinishSubTask(240);
        return true;
    }

}

/// <summary>
/// One row of the fish config; isFinish is the flag that FinishTask sets and that IsTaskFish and
/// IsAllFinish read.
/// </summary>
public class FishInfo
{
    public int id;
    public string name;
    public string spriteName;
    public string catchSpriteName;
    public bool isFinish;
}
