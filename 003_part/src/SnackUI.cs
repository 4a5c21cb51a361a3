/*
 * Runs the snack screen's shovel sequence, tutorial and task scroll view. StartUseShovel stores
 * the chosen id in curGoodsId, shows the mask and moves the shovel to that snack's slot, then
 * plays the StartShovel animation. ShowGoodsImg shows the scooped snack and hides the mask.
 * EndUseShovel remembers the target box and moves the shovel to the container, then plays
 * EndShovel. HideGoodsImg moves the snack image into the box, and OnEndShovelAnimComplete then
 * passes curGoodsId to SnackContainerControl.SetGoods. ShowGoodsImg and HideGoodsImg are not
 * called within this class.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SnackUI : MonoBehaviour
{
    // 单例
    static SnackUI _instance;
    public static SnackUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SnackUI>();
            }
            return _instance;
        }
    }

    // mask
    public Transform mask;
    // 铲子
    public GameObject ShovelObj;
    // 铲子动画
    public Animation shovelAnin;

    // 选中的零食位置
    public List<Transform> snackItemTargetTrans = new List<Transform>();
    // 选中的零食图片
    public Image selectGoodsImg;
    // 选中的零食id
    [HideInInspector]
    public int curGoodsId;
    // 移动速度
    private float moveSpeed = 0.5f;
    // 盒子容器
    public Transform containerTarget;
    // 盒子容器的父脚本
    public SnackContainerControl containerControl;
    // 放置物品的盒子位置
    [HideInInspector]
    public Transform curBoxTarget;
    // shovelParent
    public Transform shovelParent;
    public ScrollView scrollView;
    public GameObject scrollShowItem;

    public GameObject TutorialPanel;
    public GameObject TutorialFinger1;
    public GameObject TutorialFinger2;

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
        if (TaskManager.Instance.isTypeTaskFinish(ItemType.SNACK))
        {
            SoundManager.Instance.Play("Menu", "零食");
        }
        mask.gameObject.SetActive(false);
        selectGoodsImg.gameObject.SetActive(false);
        SetScollView();
        InitTutorial();
    }

    void SetScollView()
    {
        List<SubTaskItem> subTaskLst = TaskManager.Instance.OrderCurLstByType(ItemType.SNACK);
        scrollView.Init(subTaskLst);
    }

    public void OnCloseBtnClick()
    {
        SoundManager.Instance.Play("Menu", "按钮");
        // Rebuilding the main scroll view before the panel hides drops the tasks finished here.
        GameUI.Instance.gameControl.scrollView.Reset(TaskManager.Instance.GetNotFinishTaskLst());
        GameUI.ShowUI();
        UIManager.instance.HidePanel("SnackUI", true);
    }

    public void ShowMask()
    {
        mask.gameObject.SetActive(true);
    }

    public void HideMask()
    {
        mask.gameObject.SetActive(false);
    }

    public void StartUseShovel(int id)
    {
        ShowMask();
        // curGoodsId is shared across the whole sequence. ShowGoodsImg and OnEndShovelAnimComplete
        // read it later, so it must be set before either runs.
        curGoodsId = id;
        selectGoodsImg.gameObject.SetActive(false);
        //铲子动画
        Tweener tweener = ShovelObj.transform.DOMove(GetSnackItemTargetTrans(id).position, 0.3f).OnStepComplete(OnStartDotweenComplete);
        tweener.SetAutoKill(true);
        tweener.SetEase(Ease.Linear);
    }

    public void OnStartDotweenComplete()
    {
        // 开启铲子动画
        SoundManager.Instance.Play("Menu", "Shovle1");
        shovelAnin.Play("StartShovel");
    }

    // 显示图片
    public void ShowGoodsImg()
    {
        selectGoodsImg.gameObject.SetActive(true);
        ImageUtil.SetSprite(selectGoodsImg, itemManager.Instace.GetItem(curGoodsId).spriteName);
        // SetNativeSize sizes the image to its sprite, and then a fixed offset of (-10, -24)
        // places it relative to its parent.
        selectGoodsImg.SetNativeSize();
        selectGoodsImg.transform.localPosition = new Vector3(-10f, -24f, 0f);
        HideMask();
    }

    public void EndUseShovel(Transform target)
    {
        ShowMask();
        curBoxTarget = target;
        Tweener tweener = ShovelObj.transform.DOMove(containerTarget.position, 0.3f).OnStepComplete(OnEndDotweenComplete);
        tweener.SetAutoKill(true);
        tweener.SetEase(Ease.Linear);
    }

    void OnEndDotweenComplete()
    {
        shovelAnin.Play("EndShovel");
    }

    // 隐藏图片
    public void HideGoodsImg()
    {
        // The image is made a child of the box before the move, so it ends up inside the box.
        // DOMove works in world position, so the reparenting does not change the path.
        selectGoodsImg.transform.SetParent(curBoxTarget);
        Tweener tweener = selectGoodsImg.transform.DOMove(curBoxTarget.position, 0.4f).OnStepComplete(OnEndShovelAnimComplete);
        tweener.SetAutoKill(true);
        tweener.SetEase(Ease.Linear);
    }

    // 铲子动画结束
    public void OnEndShovelAnimComplete()
    {
        SoundManager.Instance.Play("Menu", "Shovle2");
        selectGoodsImg.gameObject.SetActive(false);
        // Passing false for worldPositionStays puts the image back under shovelParent, ready for
        // the next ShowGoodsImg, which resets its local position.
        selectGoodsImg.transform.SetParent(shovelParent, false);
        SnackContainerControl.Instance.SetGoods(curGoodsId);
    }

    public Transform GetSnackItemTargetTrans(int id)
    {
        // Snack ids start at 130. For example, id 130 maps to index 0 and id 132 to index 2. An id
        // below 130, or beyond the list's length, throws.
        return snackItemTargetTrans[id - 130];
    }

    public bool IsAllFinish()
    {
        if(TaskManager.Instance.FinishTaskByType(ItemType.SNACK))
        {
            return true;
        }
        return false;
    }

    public void InitTutorial()
    {
        // The tutorial shows if GameUI asks for it or if the stored stage equals FirstToturial.
        // The stored stage is 1 when no value has been saved.
        if (GameUI.Instance.isNeedToturial() || PlayerUtils.GetInt("SnackTutorial", 1) == (int)ToturialEventType.FirstToturial)
        {
            TutorialPanel.SetActive(true);
            TutorialFinger1.gameObject.SetActive(true);
            TutorialFinger2.gameObject.SetActive(false);
            TutorialFinger1.GetComponent<Animator>().SetTrigger("ToturialFingerAnim");
        }
        else
        {
            TutorialPanel.SetActive(false);
        }
    }

    public void FirstToturial()
    {
        // The switch from the first finger to the second only happens while the stored stage is
        // still FirstToturial.
        if (PlayerUtils.GetInt("SnackTutorial", 1) == (int)ToturialEventType.FirstToturial)
        {
            TutorialFinger1.gameObject.SetActive(false);
            TutorialFinger2.gameObject.SetActive(true);
            TutorialFinger2.GetComponent<Animator>().SetTrigger("ToturialFingerAnim");
        }
    }


    public void EndTutorial()
    {
        if (PlayerUtils.GetInt("SnackTutorial", 1) == (int)ToturialEventType.FirstToturial)
        {
            TutorialPanel.gameObject.SetActive(false);
            // Saving SecondToturial means later Init calls skip the panel, unless
            // GameUI.isNeedToturial asks for the tutorial.
            PlayerUtils.Save("SnackTutorial", (int)ToturialEventType.SecondToturial);
        }
    }
}
