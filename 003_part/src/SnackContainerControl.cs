/*
 * Runs the snack-filling counter. It loads snack records from the snack config, keeps a fill count
 * per id along with each id's state sprite names, and swaps in one of three container prefabs when
 * a snack is chosen. Each SetGoods call adds a portion and updates the sprite. It then either
 * releases the mask or, once the record's count is reached, adds an Animator and plays the bag,
 * box or bottle animation. EndFinshAnim then completes the task by flying the container to its
 * slot, or shows the refusal sign; both paths clear the count and curId.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SnackContainerControl : MonoBehaviour
{
    private static SnackContainerControl _instance;

    public static SnackContainerControl Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SnackContainerControl>();
            } return _instance;
        }
    }

    [HideInInspector]
    public List<SnackInfo> snackInfoLst = new List<SnackInfo>();

    #region 容器
    public Transform containerParent;
    public GameObject curContainer;
    /// <summary>
    /// Reset to 0 when a task ends, so picking the same snack again rebuilds its container.
    /// </summary>
    public int curId;
    /// <summary>
    /// Set by SetContainer and cleared on the first contain press, so each container choice allows
    /// one press.
    /// </summary>
    public bool isCanCantain;
    /// <summary>
    /// Captured in Awake and restored in CompleteTask.
    /// </summary>
    public Vector3 localPos;
    /// <summary>
    /// Prefabs indexed by container type: type 1 uses element 0, 2 uses 1, 3 uses 2.
    /// </summary>
    public List<GameObject> continaObj = new List<GameObject>();
    public RuntimeAnimatorController animController;
    #endregion

    private string fileName = "snack"; // 文件名

    /// <summary>
    /// Entries are removed when a task ends, so the next fill of that snack starts from zero.
    /// </summary>
    private Dictionary<int, int> goodsCountDic = new Dictionary<int, int>(); // 计数
    /// <summary>
    /// After n portions, element n-1 of an id's list is shown.
    /// </summary>
    private Dictionary<int, List<string>> goodsStateSpriteNameDic = new Dictionary<int, List<string>>();
    [HideInInspector]
    public string stateImgName = "ContinaImg"; //图下名
    #region 提示
    public GameObject tipsObj;
    public Transform tipsParentTrans;
    private bool isTips = true;
    #endregion

    void Awake()
    {
        _instance = this;
        localPos = transform.localPosition;
        Init();
    }

    void Init()
    {
        FileUtil.loadConfig(fileName, ref snackInfoLst, null);
        if (snackInfoLst == null)
        {
            Debug.LogError("小吃信息列表导入不成功！！！");
        }
        InitContainerStateSpriteName();

    }

    void InitContainerStateSpriteName()
    {
        for (int i = 0; i < snackInfoLst.Count; i++)
        {
            SetContainerString(snackInfoLst[i].itemId, snackInfoLst[i].stateSpriteName);
        }
    }

    void SetContainerString(int id, string str)
    {
        List<string> lst = new List<string>();
        // A value such as "a_b_c" gives three names, shown after the first, second and third
        // portion; a repeated itemId would make the Add below throw.
        string[] strArr = str.Split(new char[] { '_' });
        for (int i = 0; i < strArr.Length; i++)
        {
            lst.Add(strArr[i]);
        }
        goodsStateSpriteNameDic.Add(id, lst);
    }

    SnackInfo GetSnackInfoById(int id)
    {
        // Returns the last matching record. An unknown id gets a blank record with count 0 and
        // container 0, which CheckFinish treats as already complete.
        SnackInfo temp = new SnackInfo();
        for (int i = 0; i < snackInfoLst.Count; i++)
        {
            if (snackInfoLst[i].itemId == id)
            {
                temp = snackInfoLst[i];
            }
        }
        return temp;
    }

    public void OnContainGoodsBtnClick()
    {

        if (!isCanCantain)
        {
            return;
        }

        isCanCantain = false;
        // Hands the container's BoxTarget child to SnackUI for the shovel step.
        SnackUI.Instance.EndUseShovel(curContainer.transform.FindChild("BoxTarget"));

        SnackUI.Instance.EndTutorial();
    }

    public void SetGoods(int id)
    {
        //装货,改变背景贴图
        if (!goodsCountDic.ContainsKey(id))
        {
            goodsCountDic.Add(id, 0);
        }
        // The first portion for an id adds 0 and then increments it to 1.
        goodsCountDic[id]++;
        SetContainerState(id);

        CheckFinish(id);
    }

    void CheckFinish(int id)
    {
        SnackInfo info = GetSnackInfoById(id);
        // With a count of 3, the first two portions just hide the mask and the third plays the
        // finish animation.
        if (goodsCountDic[id] >= info.count)
        {
            PlayFinishAnim();//完成，播放动画
        }
        else
        {
            //装货未完成时放开
            SnackUI.Instance.HideMask();
        }
    }

    public void SetContainer(int id)
    {
        isCanCantain = true;
        // Choosing the current snack again only re-arms containing and keeps the existing
        // container and its sprite.
        if (id == curId)
        {
            return;
        }
        curId = id;
        if (containerParent.FindChild("container") != null)
        {
            Destroy(containerParent.FindChild("container").gameObject);
        }

        GameObject temp = Instantiate(GetContinaObj(id)) as GameObject;
        temp.name = "container";
        temp.transform.SetParent(containerParent, false);
        temp.transform.localPosition = Vector3.zero;
        curContainer = temp;

        // Switching back to a partly filled snack restores the sprite for the portions it already
        // has.
        if (IsAlreadyContain(id))
        {
            SetAlreadyContainerState(id);
        }
    }

    void SetAlreadyContainerState(int id)
    {
        // Type 1 containers have no state sprites and keep their prefab image.
        if (GetSnackInfoById(id).container == 1)
            return;

        string stateName = goodsStateSpriteNameDic[id][goodsCountDic[id] - 1];

        ImageUtil.SetSprite(curContainer.transform.FindChild("ContinaImg").GetComponent<Image>(), stateName);
    }

    public void SetContainerState(int id)
    {
        if (GetSnackInfoById(id).container == 1)
            return;

        string stateName = goodsStateSpriteNameDic[id][goodsCountDic[id] - 1];

        ImageUtil.SetSprite(curContainer.transform.FindChild("ContinaImg").GetComponent<Image>(), stateName);
    }

    public void PlayFinishAnim()
    {
        // The Animator is added only at finish time; the trigger follows the container type (1
        // bag, 2 box, 3 bottle), and the bottle also shows its Cover child.
        Animator anim = curContainer.AddComponent<Animator>();
        anim.runtimeAnimatorController = animController;
        SnackUI.Instance.ShowMask();
        if (anim != null)
        {
            if (GetSnackInfoById(curId).container == 1)
            {
                anim.SetTrigger("Bag");
            }
            if (GetSnackInfoById(curId).container == 2)
            {
                anim.SetTrigger("Box");
            }
            if (GetSnackInfoById(curId).container == 3)
            {
                curContainer.transform.FindChild("Cover").gameObject.SetActive(true);
                anim.SetTrigger("Bottle");
            }
        }
    }

    //动画播放完完成任务
    public void EndFinshAnim()
    {
        SnackUI.Instance.ShowMask();
        // An open task sequence moves the container's parent to the task's scroll target while
        // shrinking the container to 0 over one second, then calls CompleteTask.
        if (TaskManager.Instance.IsTaskItem(curId) && !TaskManager.Instance.IsFinish(curId))
        {
            Sequence sq = DOTween.Sequence();
            Tweener _tweener1 = curContainer.transform.parent.DOMove(SnackUI.Instance.scrollView.GetTarget(curId).position, 1.0f);
            Tweener _tweener2 = curContainer.transform.DOScale(0, 1.0f);
            sq.Append(_tweener1);
            sq.Join(_tweener2);
            sq.AppendCallback(() => { CompleteTask(); });
        }
        else
        {
            SoundManager.Instance.Play("Menu", "ErrorTask");
            NotTaskShow();

            // On refusal the count and curId are cleared at once, while the container is destroyed
            // two seconds later.
            goodsCountDic.Remove(curId);
            curId = 0;
        }
    }

    void CompleteTask()
    {
        SnackUI.Instance.HideMask();
        SnackUI.Instance.scrollView.FinishTask(curId);
        transform.localPosition = localPos;

        // The all-finished tip appears at most once per component, guarded by isTips.
        if (SnackUI.Instance.IsAllFinish() && isTips)
        {
            isTips = false;
            GameObject temp = Instantiate(tipsObj) as GameObject;
            temp.transform.SetParent(tipsParentTrans, false);
            temp.transform.localPosition = Vector3.zero;
            temp.transform.GetChild(0).GetComponent<Text>().text = "你好棒啊！去其他货架看看吧！";
            // Sets the tip background to 522 by 82.
            UnityEngine.Vector2 size = temp.GetComponent<Image>().rectTransform.sizeDelta;
            size.x = 522f;
            size.y = 82f;
            temp.GetComponent<Image>().rectTransform.sizeDelta = size;
        }

        goodsCountDic.Remove(curId);

        curId = 0;

    }

    public bool IsAlreadyContain(int id)
    {
        // Checking the key first means an id never filled returns false instead of failing the
        // lookup.
        if (goodsCountDic.ContainsKey(id) && goodsCountDic[id] > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null for an unknown id or a container type outside 1–3.
    /// </summary>
    public GameObject GetContinaObj(int id)
    {
        for (int i = 0; i < snackInfoLst.Count; i++)
        {
            if (snackInfoLst[i].itemId == id)
            {
                switch (snackInfoLst[i].container)
                {
                    case 1: return continaObj[0];
                    case 2: return continaObj[1];
                    case 3: return continaObj[2];
                    default: return null;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True only when the id has a record and its count has reached that record's count.
    /// </summary>
    public bool IsFinish(int id)
    {
        for (int i = 0; i < snackInfoLst.Count; i++)
        {
            if (snackInfoLst[i].itemId == id && goodsCountDic[id] >= snackInfoLst[i].count)
            {
                return true;
            }
        }
        return false;
    }

    public void NotTaskShow()
    {
        curContainer.transform.FindChild("NotSignImg").gameObject.SetActive(true);
        StartCoroutine(HideContainer());
    }

    IEnumerator HideContainer()
    {
        // After two seconds the mask is released and the container destroyed; curContainer keeps
        // the destroyed reference until SetContainer replaces it.
        yield return new WaitForSeconds(2);
        SnackUI.Instance.HideMask();
        Destroy(curContainer);
    }
}
