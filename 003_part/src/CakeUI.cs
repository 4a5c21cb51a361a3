/*
 * Runs the cake-making panel: the current task's cake items are listed first in the scroll view,
 * and a material panel offers the sprites for the current step from five step lists. makeStep is
 * the shared cursor: RefeshMaterial reads list makeStep-1, SetCakeState shows layer makeStep-1 and
 * advances it, and FinishTask acts once it passes 5. MoveCakeMaterialParent slides the panel away,
 * and when the slide ends RefeshMaterial swaps in the step's sprites and plays the same tween
 * backwards. A tip appears once, when every cake item is finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CakeUI : MonoBehaviour
{
    /// <summary>
    /// 单例对象
    /// </summary>
    private static CakeUI _instance;
    public static CakeUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CakeUI>();
            }
            return _instance;
        }
    }

    public Image[] cakeMaterialImgs;
    public Transform cakeMaterialParentTrans;
    public Transform cakeMaterialParentTarget;

    [HideInInspector]
    public Vector3 loaclPos;

    int cakeId;
    public Image[] cakeMakeImgs;
    public Transform cakeParentTrans;
    public Transform boxParentTrans;

    public ScrollView scrollView;
    List<SubTaskItem> subTaskLst;

    public Transform isTaskTargetTrans;
    public Transform notTaskTargetTrans;

    Tweener materialViewTweener;

    public Transform CakeTrans;
    public GameObject mask;
    public Animator cakePackageAnim;

    public List<string> cakeMaterialNameLst1 = new List<string>();
    public List<string> cakeMaterialNameLst2 = new List<string>();
    public List<string> cakeMaterialNameLst3 = new List<string>();
    public List<string> cakeMaterialNameLst4 = new List<string>();
    public List<string> cakeMaterialNameLst5 = new List<string>();
    public List<string> cakeMaterialNameLst6 = new List<string>();
    Dictionary<int, string[]> cakeMaterialDic = new Dictionary<int, string[]>();

    List<List<string>> materialLst = new List<List<string>>();

    [HideInInspector]
    public int makeStep = 1;

    bool isFirstRefeshMaterial = true;

    public GameObject tipsObj;
    public Transform tipsParentTrans;
    bool isTips = true;

    public List<CakeMateriaItem> cakeItemScriptLst = new List<CakeMateriaItem>();

    public bool isCake = true;

    void Awake()
    {
        _instance = this;
        loaclPos = cakeMaterialParentTrans.position;
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        // isTypeTaskFinish returns true while an unfinished item of this type remains, so the
        // sound plays only when cake work is still pending.
        if (TaskManager.Instance.isTypeTaskFinish(ItemType.CAKE))
        {
            SoundManager.Instance.Play("Menu", new string[] { "蛋糕" });
        }

        // Cake items come first; the list must not be empty, since element 0 is read below.
        subTaskLst = TaskManager.Instance.OrderCurLstByType(ItemType.CAKE);

        scrollView.Init(subTaskLst);

        // With no cake item in the task, element 0 is another type; id 180 keeps the material
        // panel working, and isCake stops FinishTask from completing anything.
        if (subTaskLst[0].itemType != ItemType.CAKE)
        {
            cakeId = 180;
            isCake = false;
        }
        else
        {
            cakeId = subTaskLst[0].id;
        }

        InitCakeMaterial();
        RefeshMaterial();
    }

    /// <summary>
    /// 初始化蛋糕
    /// </summary>
    private void InitCakeMaterial()
    {
        cakeMaterialDic.Add(180, new string[] { "cake1_1", "cake2_1", "cake3_3" });
        cakeMaterialDic.Add(181, new string[] { "cake1_4", "cake2_4", "cake3_4" });
        cakeMaterialDic.Add(182, new string[] { "cake1_3", "cake2_3", "cake3_1" });
        cakeMaterialDic.Add(183, new string[] { "cake1_2", "cake2_2", "cake3_2" });

        // List order is step order: makeStep 1 reads cakeMaterialNameLst1, through makeStep 5
        // reading cakeMaterialNameLst5.
        materialLst.Add(cakeMaterialNameLst1);
        materialLst.Add(cakeMaterialNameLst2);
        materialLst.Add(cakeMaterialNameLst3);
        materialLst.Add(cakeMaterialNameLst4);
        materialLst.Add(cakeMaterialNameLst5);
    }

    public void ShowMask()
    {
        mask.gameObject.SetActive(true);
    }

    public void HideMask()
    {
        mask.gameObject.SetActive(false);
    }

    public void MoveCakeMaterialParent()
    {
        SoundManager.Instance.Play("Menu", new string[] { "BasketIn" });

        // Slides the panel out; at the end the sprites are swapped and the same tweener is played
        // backwards to slide it back. The previous step's tweener is killed before it is replaced.
        if (materialViewTweener != null)
            materialViewTweener.Kill();
        // SetAutoKill(false) keeps the finished tweener alive so that RefeshMaterial can call
        // PlayBackwards on it afterwards.
        materialViewTweener = cakeMaterialParentTrans.DOMove(cakeMaterialParentTarget.position, 0.5f).OnStepComplete(RefeshMaterial);
        materialViewTweener.SetAutoKill(false);
    }

    /// <summary>
    /// 刷新食材面板
    /// </summary>
    private void RefeshMaterial()
    {
        // After the last step no materials come back: the panel stays out and the mask stays up.
        if (makeStep > materialLst.Count)
            return;

        // Image slot i takes entry i of the step's list, so every step list and cakeItemScriptLst
        // need at least as many entries as cakeMaterialImgs.
        for (int i = 0; i < cakeMaterialImgs.Length; i++)
        {
            ImageUtil.SetSprite(cakeMaterialImgs[i], materialLst[makeStep - 1][i]);
            cakeItemScriptLst[i].Init(materialLst[makeStep - 1][i]);
        }

        // The call from Init comes before any tweener exists, so only later refreshes slide the
        // panel back.
        if (!isFirstRefeshMaterial)
            materialViewTweener.PlayBackwards();

        isFirstRefeshMaterial = false;

        Instance.HideMask();
    }

    public bool IsTaskMaterial(string spriteName)
    {
        return true;
    }

    /// <summary>
    /// 蛋糕制作步骤
    /// </summary>
    /// <param name="spriteName"></param>
    public void SetCakeState(string spriteName)
    {
        // Steps 4 and 5 switch the view from the cake to the box and trigger the packaging
        // animation; steps 1 to 3 keep the cake visible.
        if (makeStep >= 4)
        {
            cakePackageAnim.SetTrigger("PackageCake");

            cakeParentTrans.gameObject.SetActive(false);
            boxParentTrans.gameObject.SetActive(true);
        }
        else
        {
            cakeParentTrans.gameObject.SetActive(true);
            boxParentTrans.gameObject.SetActive(false);
        }

        // Example: a call at makeStep 2 shows cakeMakeImgs[1] with the chosen sprite and leaves
        // makeStep at 3; cakeMakeImgs needs five entries to cover steps 1 to 5.
        cakeMakeImgs[makeStep - 1].gameObject.SetActive(true);
        ImageUtil.SetSprite(cakeMakeImgs[makeStep - 1], spriteName);
        makeStep += 1;

        StartCoroutine(FinishTask());
    }

    /// <summary>
    /// 完成任务
    /// </summary>
    /// <returns></returns>
    private IEnumerator FinishTask()
    {
        // Only the call made at step 5 gets past this check, since it leaves makeStep at 6;
        // earlier calls end without waiting.
        if (makeStep > 5)
        {
            yield return new WaitForSeconds(1f);

            if (isCake)
            {
                // The cake moves to its scroll-view entry and shrinks to zero over the same 0.5
                // seconds while the all-finished tip check runs.
                scrollView.FinishTask(cakeId);
                CakeTrans.DOMove(scrollView.GetTarget(cakeId).position, 0.5f);
                CakeTrans.DOScale(Vector3.zero, 0.5f);
                CompleteTask();
            }                   
        }
    }

    public void OnClose()
    {
        SoundManager.Instance.Play("Menu", new string[] { "按钮" });

        // Reorders the main shelf view so that unfinished items lead, then brings the game UI back
        // and hides this panel.
        GameUI.Instance.gameControl.scrollView.Reset(TaskManager.Instance.GetNotFinishTaskLst());
        GameUI.ShowUI();
        UIManager.instance.HidePanel("CakeUI", true);
    }

    public void CompleteTask()
    {
        //判断子任务是否都已完成
        if (IsAllFinish() && isTips)
        {
            // isTips limits the tip to one per panel instance, even if CompleteTask is called
            // again.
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
        // Only cake items count; other types in subTaskLst are ignored, and a list without cake
        // items counts as finished.
        for (int i = 0; i < subTaskLst.Count; i++)
        {
            if (subTaskLst[i].itemType == ItemType.CAKE && !subTaskLst[i].isFinish)
                return false;
        }

        return true;
    }
}
