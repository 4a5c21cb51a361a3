/*
 * A fruit in the selection panel that the player drags or taps. It then flies either to the task
 * target or to the basket's refusal image. Start records its sibling index, parent, local position
 * and a FruitData scale for its group size, so SelectFruitUI can make a replacement in the same
 * spot. Both input paths lift it into chooseParent and show the mask. The DOTween move then calls
 * OnAninCompleted, which updates the basket, asks for the replacement and destroys this fruit.
 * Init must set the id before use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FruitItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [HideInInspector]
    public Transform tagartTrans;
    [HideInInspector]
    public int id;
    [HideInInspector]
    public int depth;

    private float scale;
    private Transform parent;
    private Vector3 localPos;
    private int groupCount;
    /// <summary>
    /// Set when a drag starts, which turns OnBtnClick into a no-op so the same fruit isn't sent
    /// twice.
    /// </summary>
    private bool IsNeedClick = false;
    private RectTransform rect;

    void Awake()
    {
        tagartTrans = SelectFruitUI.Instance.tagartTrans;
        rect = GameObject.Find("Canvas").GetComponent<RectTransform>();
    }

    void Start()
    {
        depth = transform.GetSiblingIndex();
        // The scale follows the number of siblings, e.g. a group of five gives 0.7.
        scale = FruitData.Instance.GetScale(transform.parent.childCount);
        parent = transform.parent;
        localPos = transform.localPosition;
    }

    public void OnBeginDrag(PointerEventData data)
    {
        SoundManager.Instance.Play("Menu", "BasketSwitch");
        IsNeedClick = true;
        SelectFruitUI.Instance.ShowMask();
        // Passing true keeps the fruit at its on-screen position while it moves under the shared
        // chooseParent.
        transform.SetParent(SelectFruitUI.Instance.chooseParent,true);

    }

    public void OnDrag(PointerEventData data)
    {
        SetPosition(data);
    }
    

    public void OnEndDrag(PointerEventData data)
    {
        // Only a task item whose task isn't finished goes to the target; every other fruit heads
        // to the refusal image.
        if (TaskManager.Instance.IsTaskItem(id) && !TaskManager.Instance.IsFinish(id))
        {
            Tweener _tweener = transform.DOMove(tagartTrans.position, 0.7f).OnStepComplete(OnAninCompleted);
            _tweener.SetAutoKill(false);
        }
        else
        {
            Tweener _tweener = transform.DOMove(BasketControl.Instance.NotTaskItemImg.transform.position, 0.8f).OnStepComplete(OnAninCompleted);
            _tweener.SetAutoKill(false);
        }

        IsSameGoodsInBasket();

        SetPosition(data);
    }

    private void SetPosition(PointerEventData eventData)
    {
        var rt = gameObject.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
        }
    }

    public void Init(int id)
    {
        this.id = id;
        // Stored so OnAninCompleted can hand the group size to the basket.
        groupCount = TaskManager.Instance.GetTaskItemCount(id);
    }

    public void OnBtnClick()
    {
        if (IsNeedClick)
        {
            return;
        }

        SoundManager.Instance.Play("Menu", "BasketSwitch");

        transform.SetParent(SelectFruitUI.Instance.chooseParent, true);
        SelectFruitUI.Instance.ShowMask();

        IsSameGoodsInBasket();

        if (TaskManager.Instance.IsTaskItem(id) && !TaskManager.Instance.IsFinish(id))
        {
            Tweener _tweener = transform.DOMove(tagartTrans.position, 0.6f).OnStepComplete(OnAninCompleted);
            _tweener.SetAutoKill(false);
        }
        else
        {
            Tweener _tweener = transform.DOMove(BasketControl.Instance.NotTaskItemImg.transform.position, 0.6f).OnStepComplete(OnAninCompleted);
            _tweener.SetAutoKill(false);
        }
    }

    

    void IsSameGoodsInBasket()
    {
        // When the basket already holds a different task item and isn't empty, it is hidden and
        // marked with isNeedCreatAlready.
        if (BasketControl.Instance.IsTaskItem(id) && id != BasketControl.Instance.curId && !BasketControl.Instance.isEnpty)
        {
            BasketControl.Instance.HideBasket();
            BasketControl.Instance.isNeedCreatAlready = true;
        }
    }

    void OnAninCompleted()
    {
        // Destroy is deferred to the end of the frame, so the lines below still run for non-task
        // fruit. Whether the fruit is refused is taken before the basket can finish its task.
        bool isRefused = !TaskManager.Instance.IsTaskItem(id) || TaskManager.Instance.IsFinish(id);
        if (isRefused)
        {
            Destroy(gameObject);
        }

        BasketControl.Instance.SetBasketItem(id, groupCount);
        // The replacement reuses the parent, local position, sibling index and scale saved in
        // Start.
        SelectFruitUI.Instance.CreatNewItem(parent, localPos, depth, scale,id);
        // A refused fruit ticks nothing.
        if (!isRefused)
        {
            SelectFruitUI.Instance.SetShowImgState(id);
        }
        Destroy(gameObject);
    }




}
