/*
 * Runs the drink shelf panel. SetDrinkItem shows the chosen drink, and after a one-second delay
 * OnClickDrinkImg flies it either to its slot in the task scroll view or to the non-task target.
 * When that tween ends, OnDrinkImgDotweenFinish closes the shelf door. It then either marks the
 * task done in the scroll view, or shows the not-a-task sign and resets after another second.
 * isCanClick is cleared during the flight and set again at either ending, and the image's start
 * position and sibling index recorded in Init are restored each time.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DrinkUI : MonoBehaviour
{
    private static DrinkUI _instance;

    public Transform drinkItemMoveTargetTrans;
    public ScrollView scrollView;
    public Image drinkImg;
    /// <summary>
    /// Starting local position captured in Init, used to put the drink image back after each
    /// flight.
    /// </summary>
    private Vector3 drinkImgPos;
    [HideInInspector]
    public int curDrinkId;
    public Animator doorAnimator;
    public Animator shakeAnimator;
    public Image doorImg;
    public string doorSpriteName;
    private bool isTaskItem;

    public Transform notTaskTargetTrans;
    public GameObject notTaskItemSignImg;

    /// <summary>
    /// Original sibling index; the flight raises it by 10 so the image draws over neighbouring UI,
    /// and both endings restore it.
    /// </summary>
    private int drinkImgDepth;
    /// <summary>
    /// Guards the door triggers so repeated open or close calls don't fire the same animator
    /// trigger twice.
    /// </summary>
    private bool doorIsOpen;
    [HideInInspector]
    public List<SubTaskItem> subTaskLst = new List<SubTaskItem>();
    [HideInInspector]
    public bool isCanClick = true;

    public GameObject mask;
    public GameObject tipsObj;
    public Transform tipsParentTrans;
    /// <summary>
    /// Lets CompleteTask spawn the all-done tip at most once per instance.
    /// </summary>
    private bool isTips = true;

    public static DrinkUI Instance
    {
        get
        {
            // Falls back to a scene search when accessed before Awake has set the instance.
            if (_instance == null)
            {
                _instance = FindObjectOfType<DrinkUI>();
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
        //活动进来就检测是否完成了商品 防止点击按钮无反应不播放声音bug
        if (TaskManager.Instance.isTypeTaskFinish(ItemType.DRINK))
        {
            SoundManager.Instance.Play("Menu", "饮料");
        }
        // The drink task list is also read by IsAllFinish, and the scroll view is built from the
        // same list.
        subTaskLst = TaskManager.Instance.OrderCurLstByType(ItemType.DRINK);
        scrollView.Init(subTaskLst);
        drinkImg.gameObject.SetActive(false);
        doorSpriteName = doorImg.sprite.name;
        drinkImgPos = drinkImg.transform.localPosition;
        drinkImgDepth = drinkImg.transform.GetSiblingIndex();
    }

    public void SetDrinkItem(int id)
    {
        isTaskItem = TaskManager.Instance.IsTaskItem(id);

        drinkImg.gameObject.SetActive(true);
        // The sizing below relies on SetNativeSize, so the sprite must be set first.
        ImageUtil.SetSprite(drinkImg, itemManager.Instace.GetItem(id).spriteName);

        drinkImg.SetNativeSize();
        notTaskItemSignImg.GetComponent<Image>().SetNativeSize();

        Vector2 imgRt = drinkImg.rectTransform.sizeDelta;
        Vector2 sinRt = notTaskItemSignImg.GetComponent<Image>().rectTransform.sizeDelta;

        // Rotation is reset first so a previous drink's 90-degree turn doesn't carry over.
        // Example: a 100x200 native sprite ends up 62x124 and turned, or 45x90 upright for ids 200
        // and 203; the sign is scaled by 0.3 either way.
        drinkImg.transform.localRotation = Quaternion.identity;

        //id = 200冰露 id = 203真果粒 这两个是倒着的冲击瓶 其他是竖立的冲击瓶
        if (id != 200 && id != 203)
        {
            drinkImg.transform.localEulerAngles = new Vector3(0,0,90);
            imgRt*= 0.62f;
            sinRt *= 0.3f;
        }
        else
        {
            imgRt *= 0.45f;
            sinRt *= 0.3f;
        }

        drinkImg.rectTransform.sizeDelta = imgRt;
        notTaskItemSignImg.GetComponent<Image>().rectTransform.sizeDelta = sinRt;

        StartCoroutine(OnClickDrinkImg());
        StopCoroutine(OnClickDrinkImg());
    }

    /// <summary>
    /// Only a drink matching curDrinkId is shown and the shelf shake triggered; any other id is
    /// ignored.
    /// </summary>
    public void ShakeShelf(int id)
    {
        if (id == curDrinkId)
        {
            SetDrinkItem(id);
            shakeAnimator.SetTrigger("DrinkShakeAnim");
        }
    }

    public void OpenDoorAnim()
    {
        if (!doorIsOpen)
        {
            doorIsOpen = true;
            doorAnimator.SetTrigger("OpenDrinkDoor");
        }
    }

    public void CloseDrinkDoor()
    {
        if (doorIsOpen)
        {
            doorIsOpen = false;
            doorAnimator.SetTrigger("CloseDrinkDoor");
        }
    }

    public void HideMask()
    {
        mask.gameObject.SetActive(false);
    }

    public void ShowMask()
    {
        mask.gameObject.SetActive(true);
    }

    IEnumerator OnClickDrinkImg()
    {
        // Clicks stay enabled during this one-second wait and are blocked only once the flight
        // starts.
        yield return new WaitForSeconds(1f);
        isCanClick = false;
        drinkImg.transform.SetSiblingIndex(drinkImgDepth + 10);
        Tweener _tweener;
        // Same check as in OnDrinkImgDotweenFinish, so the target chosen here and the ending taken
        // there agree unless the task state changes during the 0.6 s flight.
        if (isTaskItem && !TaskManager.Instance.IsFinish(curDrinkId))
        {
            _tweener = drinkImg.transform.DOMove(scrollView.GetTarget(curDrinkId).position, 0.6f).OnStepComplete(OnDrinkImgDotweenFinish);
            // Auto-kill is on, so the tweener is killed once it finishes.
            _tweener.SetAutoKill(true);
        }
        else
        {
            _tweener = drinkImg.transform.DOMove(notTaskTargetTrans.position, 0.6f).OnStepComplete(OnDrinkImgDotweenFinish);
            _tweener.SetAutoKill(true);
        }
        // Runs alongside the move, undoing the 90-degree turn from SetDrinkItem over the same 0.6
        // s.
        drinkImg.transform.DOLocalRotate(new Vector3(0,0,0), 0.6f);
    }

    /// <summary>
    /// Called from the move tween's OnStepComplete, which for this single-loop tween fires once per
    /// flight.
    /// </summary>
    void OnDrinkImgDotweenFinish()
    {
        CloseDrinkDoor();
        drinkImg.transform.SetSiblingIndex(drinkImgDepth);
        if (isTaskItem && !TaskManager.Instance.IsFinish(curDrinkId))
        {
            isCanClick = true;
            drinkImg.gameObject.SetActive(false);
            drinkImg.transform.localPosition = drinkImgPos;

            scrollView.FinishTask(curDrinkId);

            //任务完成处理
            CompleteTask();
            HideMask();
        }
        else
        {
            notTaskItemSignImg.gameObject.SetActive(true);
            // Restarting the sign's DOTweenAnimation replays its effect on every wrong pick.
            notTaskItemSignImg.GetComponent<DOTweenAnimation>().DORestart(true);
            SoundManager.Instance.Play("Menu","ErrorTask");

            StartCoroutine(OnCompleteNotTaskAnimFinish());
        }
    }

    IEnumerator OnCompleteNotTaskAnimFinish()
    {
        // Waits one second for the sign animation, then hides the image and sign, restores the
        // position and re-enables clicks.
        yield return new WaitForSeconds(1F);
        isCanClick = true;

        drinkImg.gameObject.SetActive(false);
        notTaskItemSignImg.gameObject.SetActive(false);
        drinkImg.transform.localPosition = drinkImgPos;
        HideMask();
    }

    public void OnClose()
    {
        SoundManager.Instance.Play("Menu", "按钮");

        //此步骤是关掉界面的时候打乱scrollview
        GameUI.Instance.gameControl.scrollView.Reset(TaskManager.Instance.GetNotFinishTaskLst());
        GameUI.ShowUI();
        UIManager.instance.HidePanel("DrinkUI", true);

    }

    public void CompleteTask()
    {
        // The tip appears only when every drink task is finished and it hasn't been shown yet; it
        // is centred under tipsParentTrans and sized to 522 by 82.
        if (IsAllFinish() && isTips)
        {
            isTips = false;
            GameObject go = Instantiate(tipsObj);
            go.transform.SetParent(tipsParentTrans,false);
            go.transform.localPosition = Vector3.zero;
            go.transform.GetChild(0).GetComponent<Text>().text = "你好棒啊！去其他货架看看吧！";
            Vector2 imgRt = go.GetComponent<Image>().rectTransform.sizeDelta;
            imgRt.x = 522;
            imgRt.y = 82;
            go.GetComponent<Image>().rectTransform.sizeDelta = imgRt;
        }
    }

    public bool IsAllFinish()
    {
        // Items of other types are skipped, so an empty or drink-free list counts as all finished.
        for (int i = 0; i < subTaskLst.Count; i++)
        {
            if (subTaskLst[i].itemType != ItemType.DRINK) continue;

            if (!subTaskLst[i].isFinish)
            {
                return false;
            }
        }
        return true;
    }


}
