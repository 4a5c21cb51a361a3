/*
 * A money note that the player taps or drags to the counter. Both paths reparent through
 * CounterUI.SetMoneyTransSlib and tween the note to setMoneyTrans. On arrival OnComplete shows the
 * price image and plays the cash-taking animation with this note's value. The isClick and isDrag
 * flags let each note be sent at most once. A tap clears both, so later drags do nothing. A drag
 * clears isClick when it starts and isDrag when it ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class MoneyItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [HideInInspector]
    public int money;
    private bool isClick = true;
    private bool isDrag = true;

    public void OnClickBtn()
    {

        if (isClick)
        {
            isClick = false;
            isDrag = false;
            CounterUI.Instance.SetMoneyTransSlib(transform.parent);
            Tweener _tweener = transform.DOMove(CounterUI.Instance.setMoneyTrans.position, 0.5f).OnStepComplete(OnComplete);
            _tweener.SetAutoKill(false);
        }
    }

    void OnComplete()
    {
        CounterUI.Instance.SetPriceImg(money);
        CounterUI.Instance.PlayRoleGetCash(money);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isClick = false;
        CounterUI.Instance.SetMoneyTransSlib(transform.parent);
        SetDraggedPosition(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {

        SetDraggedPosition(eventData);

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isDrag)
        {
            Tweener _tweener = transform.DOMove(CounterUI.Instance.setMoneyTrans.position, 0.5f).OnStepComplete(OnComplete);
            _tweener.SetAutoKill(false);
            SetDraggedPosition(eventData);
            isDrag = false;
        }

    }
    private void SetDraggedPosition(PointerEventData eventData)
    {
        // With isDrag cleared, the note no longer follows the pointer.
        if (isDrag)
        {
            var rt = gameObject.GetComponent<RectTransform>();
            Vector3 globalMousePos;
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
            {
                rt.position = globalMousePos;
            }
        }
    }

}
