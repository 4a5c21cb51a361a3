/*
 * Drives the dresser screen. Start loads the dress config and the dresser subtasks into a scroll
 * view, then builds a pool of four item objects. Each category button filters the config by
 * DressType, places that many pooled objects at the category's origin and tweens them out to fixed
 * targets. FinishTask accepts a chosen item when TaskManager lists it as a task item and otherwise
 * removes it from the role again. CompleteTask shows a one-time tip once every dresser subtask is
 * finished.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DresserUI : MonoBehaviour
{
    private static DresserUI _instance;

    public static DresserUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DresserUI>();
            }

            return _instance;
        }
    }

    public GameObject dressItemObj;
    public Transform dressItemParent;
    public ScrollView scrollView;

    [HideInInspector] public List<SubTaskItem> subTaskLst = new List<SubTaskItem>();

    private string fileName = "dresser";
    public List<Transform> dressItemTargetPosLst = new List<Transform>();
    public List<Transform> dressItemParentPosLst = new List<Transform>();

    [HideInInspector] public DressInfo curDressInfo;
    public DressRoleControl roleControl;

    private List<GameObject> dressItemObjLst = new List<GameObject>();

    [HideInInspector] public List<DressItem> dressItemScriptLst = new List<DressItem>();

    [HideInInspector] public List<DressInfo> dressInfoLst = new List<DressInfo>();

    public GameObject mask;
    public AudioSource audio;

    private bool isTips = true;
    public GameObject tipsObj;
    public Transform tipsParentTrans;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        Init();
    }

    private void Init()
    {
        // The opening sound only plays when TaskManager reports the dresser task type as finished.
        if (TaskManager.Instance.isTypeTaskFinish(ItemType.DRESSER))
        {
            SoundManager.Instance.Play("Menu", "化妆品");
        }

        LoadCfg();
        InitDressItemObj();
    }

    private void LoadCfg()
    {
        // Fills dressInfoLst by reference; an empty or missing table is only logged, and the
        // screen still builds.
        FileUtil.loadConfig(fileName, ref dressInfoLst);
        if (dressInfoLst == null || dressInfoLst.Count <= 0)
        {
            Debug.LogError("化妆配置表导出有错误！");
        }

        // This list both fills the scroll view and is what IsAllFinish checks for completion.
        subTaskLst = TaskManager.Instance.OrderCurLstByType(ItemType.DRESSER);
        scrollView.Init(subTaskLst);
    }

    private void InitDressItemObj()
    {
        // Four objects are reused for every category; each one's second child holds the DressItem
        // script that receives the config entry.
        for (int i = 0; i < 4; i++)
        {
            GameObject obj = Instantiate(dressItemObj);
            obj.transform.SetParent(dressItemParent, false);
            obj.transform.localPosition = Vector3.zero;
            dressItemScriptLst.Add(obj.transform.GetChild(1).GetComponent<DressItem>());
            dressItemObjLst.Add(obj);
            obj.SetActive(false);
        }
    }

    public void OnLipstickBtnClick()
    {
        CreatDressItem(DressType.LipStick);
    }

    public void OnEyeshadowBtnClick()
    {
        CreatDressItem(DressType.EyeShadow);
    }

    public void OnFoundationbtnClick()
    {
        CreatDressItem(DressType.Foundation);
    }

    public void OnJewelryBtnClick()
    {
        CreatDressItem(DressType.Jewelry);
    }

    /// <summary>
    /// With three lipstick entries, pool objects 0 to 2 start at the lipstick origin with scale
    /// zero and get one entry each, and object 3 is hidden. The pool has four objects, so a
    /// category is expected to have at most four entries.
    /// </summary>
    private void CreatDressItem(DressType dressType)
    {
        SoundManager.Instance.Play("Menu", "按钮");
        List<DressInfo> dressInfoLst = GetDressInfoLstByType(dressType);
        Vector3 initPos = GetInitDressPos(dressType);
        for (int i = 0; i < dressInfoLst.Count; i++)
        {
            dressItemObjLst[i].transform.position = initPos;
            dressItemObjLst[i].transform.localScale = Vector3.zero;
            dressItemObjLst[i].SetActive(true);
            dressItemScriptLst[i].Init(dressInfoLst[i]);
        }
        for (int i = dressInfoLst.Count; i < dressItemObjLst.Count; i++)
        {
            dressItemObjLst[i].SetActive(false);
        }

        PlayShowDressItemAnim();
    }

    private List<DressInfo> GetDressInfoLstByType(DressType dressType)
    {
        List<DressInfo> targetLst = new List<DressInfo>();
        for (int i = 0; i < dressInfoLst.Count; i++)
        {
            if (dressInfoLst[i].dressType == (int) dressType)
            {
                targetLst.Add(dressInfoLst[i]);
            }
        }

        return targetLst;
    }

    private Vector3 GetInitDressPos(DressType dressType)
    {
        // The enum value indexes the origin list, so that list must follow the order of the
        // DressType values.
        return dressItemParentPosLst[(int) dressType].position;
    }

    /// <summary>
    /// Object i moves to target i and grows from scale 0 to 1 over 0.4 s; the target list needs at
    /// least as many entries as the pool.
    /// </summary>
    private void PlayShowDressItemAnim()
    {
        for (int i = 0; i < dressItemObjLst.Count; i++)
        {
            dressItemObjLst[i].transform.DOMove(dressItemTargetPosLst[i].position, 0.4f);
            dressItemObjLst[i].transform.DOScale(1, 0.4f);
        }
    }

    public void OnClose()
    {
        SoundManager.Instance.Play("Menu", "按钮");
        LoadingUI.Show("GameUI");
        UIManager.instance.HidePanel("DresserUI", true);
    }

    /// <summary>
    /// Applies curDressInfo, so that field must be set before this is called.
    /// </summary>
    public void SetRoleDresser()
    {
        roleControl.SetDresserByType(curDressInfo);
    }

    /// <summary>
    /// A task item is marked finished in the scroll view before the completion check; anything else
    /// plays the error sound and hides that type's layer on the role.
    /// </summary>
    public void FinishTask(DressInfo dressInfo)
    {
        if (TaskManager.Instance.IsTaskItem(dressInfo.itemId))
        {
            scrollView.FinishTask(dressInfo.itemId);
            CompleteTask();
        }
        else
        {
            SoundManager.Instance.Play("Menu", "ErrorTask");
            //讲出句子来表示错误
            //物体隐藏
            roleControl.HideByType((DressType) dressInfo.dressType);
        }
    }

    public void HideMask()
    {
        mask.gameObject.SetActive(false);
    }

    public void ShowMask()
    {
        mask.SetActive(true);
    }

    public void CompleteTask()
    {
        // isTips limits the tip to the first time every dresser subtask is finished.
        if (IsAllFinish() && isTips)
        {
            isTips = false;
            GameObject tips = Instantiate(tipsObj);
            tips.transform.SetParent(tipsParentTrans, false);
            tips.transform.localPosition = Vector3.zero;
            tips.transform.GetChild(0).GetComponent<Text>().text = $"你好棒啊！去其他货架看看吧！";
            Vector2 sizeDelta = tips.GetComponent<Image>().rectTransform.sizeDelta;
            sizeDelta.x = 522;
            sizeDelta.y = 82;
            tips.GetComponent<Image>().rectTransform.sizeDelta = sizeDelta;
        }
    }

    /// <summary>
    /// Only subtasks of dresser type count, and an empty list counts as all finished.
    /// </summary>
    public bool IsAllFinish()
    {
        for (int i = 0; i < subTaskLst.Count; i++)
        {
            if (subTaskLst[i].itemType == ItemType.DRESSER)
            {
                if (!subTaskLst[i].isFinish)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
