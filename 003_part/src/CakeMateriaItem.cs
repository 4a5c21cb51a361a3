/*
 * Lets one cake ingredient be dragged or clicked toward the cake, then tweens it over 0.5 s to one
 * of two CakeUI targets, chosen by whether CakeUI lists its sprite as a task material. A task
 * ingredient hides itself, reports its sprite to CakeUI and returns home. Any other ingredient
 * shows a sign with an error sound and, after one second, scales back in at home.
 */
using UnityEngine;
using System.Collections;
using DG;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class CakeMateriaItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    private string spriteName;
    private bool isTaskItem;

    public Image notTaskItemSignImg; // 非任务物品时标记  

    private bool isStopDrag = false;
    private bool IsStopBtnClick = false;
    private Vector3 localPos;
    public Image selfImg;

    private int depth;

    #region 拖拽控制//
    /// <summary>
    /// Saves the home position and sibling index so both can be restored after each move.
    /// </summary>
    public void Init(string spriteName) {
        this.spriteName = spriteName;
        isTaskItem = CakeUI.Instance.IsTaskMaterial(spriteName);
        localPos = transform.localPosition;
        gameObject.SetActive(true);
        depth = transform.GetSiblingIndex();
    }
    /// <summary>
    /// Raising the sibling index by 10 draws the item above its siblings, and setting
    /// IsStopBtnClick stops the click that ends a drag from moving it again.
    /// </summary>
    public void OnBeginDrag(PointerEventData data) {
        transform.SetSiblingIndex(depth + 10);
        IsStopBtnClick = true;
    }

    // 拖拽 
    public void OnDrag(PointerEventData data) {
        if (isStopDrag) {
            IsStopBtnClick = true;
            return;
        }
        SetPosition(data);
    }

    // 结束拖拽  
    public void OnEndDrag(PointerEventData data) {
        SetPosition(data);
        MoveToTarget();
    }
    #endregion
    #region 外部点击控制
    // UGUI外部点击监听事件  
    public void OnBtnClick() {
        // Clicks are ignored from a drag start until Refesh runs after the item settles.
        if (IsStopBtnClick) {
            return;
        }
        transform.SetSiblingIndex(depth + 10);
        MoveToTarget();
    }
    #endregion

    public void MoveToTarget() {
        CakeUI.Instance.ShowMask();
        if (isTaskItem) {
            Tweener _tweener = transform.DOMove(CakeUI.Instance.isTaskTargetTrans.position, 0.5f)
                .OnStepComplete(() => { OnDotweenFinish(); });
            // Auto-kill is on, so the tween object is killed once it finishes.
            _tweener.SetAutoKill(true);
        }
        else {
            Tweener _tweener = transform.DOMove(CakeUI.Instance.notTaskTargetTrans.position, 0.5f)
                .OnStepComplete(() => { OnDotweenFinish(); });
            _tweener.SetAutoKill(true);
        }
    }

    private void OnDotweenFinish() {
        // 当移动到目的地时执行  
        if (isTaskItem) {
            gameObject.SetActive(false);
            CakeUI.Instance.SetCakeState(spriteName);
            transform.localPosition = localPos;
            CakeUI.Instance.MoveCakeMaterialParent();
            Refesh();
        }
        else {
            notTaskItemSignImg.gameObject.SetActive(true);
            SoundManager.Instance.Play("Menu", new string[] { "ErrorTask" });
            notTaskItemSignImg.GetComponent<DOTweenAnimation>().DORestart(true);
            StartCoroutine(OnCompleteNotTaskAnimFinish());
        }
        // Both outcomes restore the original sibling index saved in Init.
        transform.SetSiblingIndex(depth);
    }
    // 当错误执行动画后，该物品复位  
    private IEnumerator OnCompleteNotTaskAnimFinish() {
        yield return new WaitForSeconds(1f);
        notTaskItemSignImg.gameObject.SetActive(false);
        transform.localPosition = localPos;
        // Starting from scale 0 and easing OutBack to 1 makes the item pop back at its home spot
        // before input is re-enabled.
        transform.localScale = Vector3.zero;
        Tweener _tweener = transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack)
            .OnStepComplete(() => { Refesh(); });
        _tweener.SetAutoKill(true);
        CakeUI.Instance.HideMask();
    }

    #region 私有方法  

    private void SetPosition(PointerEventData eventData) {
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        Vector3 pos;
        // Maps the pointer to a world point on the item's own plane using the press camera; if the
        // mapping fails, the item stays put.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform,
            eventData.position, eventData.pressEventCamera, out pos)) {
            rectTransform.position = pos;
        }

    }
    #endregion

    private void Refesh() {
        isStopDrag = false;
        IsStopBtnClick = false;
    }
}
