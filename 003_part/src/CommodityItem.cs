/*
 * Handles one shop item that the player drags or clicks toward a destination chosen by its task
 * state. Init loads the sprite for id from itemManager.Instace, caches whether TaskManager lists
 * the item as a task, records the start position and sizes the image. MoveToTarget locks both drag
 * and click, shrinks the item and flies it to its CommodityUI scroll view slot if it is an
 * unfinished task item, or to notTaskTargetTrans otherwise. On arrival a task item is marked
 * finished and hidden. Any other item flashes notTaskItemSignImg, plays the error sound, returns
 * home and pops back in, and only then are the locks released.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class CommodityItem : MonoBehaviour, IBeginDragHandler, IDragHandler , IEndDragHandler {

	public Image selfImg;
	[HideInInspector]
	public int id;
	public bool IsStopBtnClick;
	public Image notTaskItemSignImg;
	private Vector3 localPos;

	private bool isTaskItem;
	private bool isStopDrag;
	private float imgScale;
	private Vector2 orginalRect;
	public Transform mTrans;

	public void Init(int id)
	{
		mTrans = transform;
		orginalRect = selfImg.rectTransform.sizeDelta;
		// The sprite is set before SetImgSize because SetNativeSize there reads the new sprite's
		// size.
		ImageUtil.SetSprite(selfImg , itemManager.Instace.GetItem(id).spriteName);
		this.id = id;
		// Cached once here; IsFinish is still read live in MoveToTarget and again in
		// OnDotweenFinish.
		isTaskItem = TaskManager.Instance.IsTaskItem(id);
		localPos = transform.localPosition;
		notTaskItemSignImg.gameObject.SetActive(false);

		SetImgSize();
	}

	void SetImgSize()
	{
		selfImg.SetNativeSize();
		Vector2 imgSize = selfImg.rectTransform.sizeDelta;
		if(imgSize.x > imgSize.y)
		{
			imgScale = orginalRect.x / imgSize.x;
		}
		else
		{
			imgScale = orginalRect.y / imgSize.y;
		}


		// Shows the image at 70% of its native size, so a 200 by 100 sprite ends at 140 by 70.
		imgSize = imgSize * 0.7f;
		selfImg.rectTransform.sizeDelta = imgSize;
	}

	//  开始拖拽
	public void OnBeginDrag(PointerEventData data)
	{
		// Blocks OnBtnClick from the start of a drag; only Refesh clears it again.
		IsStopBtnClick = true;
	}


	//  拖拽中
	public void OnDrag(PointerEventData data)
	{
		if(isStopDrag)
		{
			IsStopBtnClick = true;
			return;
		}
		SetPosition(data);
	}

	//  拖拽结束
	public void OnEndDrag(PointerEventData data)
	{
		if(isStopDrag)
		{
			return;
		}
		SetPosition(data);
		MoveToTarget();
	}

	public void OnBtnClick()
	{
		if(IsStopBtnClick)
		{
			return;
		}
		MoveToTarget();
	}
	//  移动到目标位置
	public void MoveToTarget()
	{
		isStopDrag = true;
		IsStopBtnClick = true;
		if(isTaskItem && !TaskManager.Instance.IsFinish(id))
		{
			// The 1 second scale tween outlasts the 0.8 second move, so the item is still
			// shrinking when OnDotweenFinish runs.
			transform.DOScale(0.8f , 1f);
			Tweener _tweener  = transform .DOMove(CommodityUI.Instance.scrollView.GetTarget(id).position, 0.8f)
			.OnStepComplete(OnDotweenFinish);
			_tweener.SetAutoKill(true);
		}
		else
		{
			transform.DOScale(0.8f , 1f);
			Tweener _tweener  = transform .DOMove(CommodityUI.Instance.notTaskTargetTrans.position, 0.8f)
			.OnStepComplete(OnDotweenFinish);
			_tweener.SetAutoKill(true);
		}
	}

	void OnDotweenFinish()
	{
		// The finish check runs again on arrival, so the outcome follows the task state at that
		// moment.
		if(isTaskItem && !TaskManager.Instance.IsFinish(id))
		{
			CommodityUI.Instance.scrollView.FinishTask(id);
			CommodityUI.Instance.CompleteTask();
			gameObject.SetActive(false);
		}
		else
		{
			notTaskItemSignImg.gameObject.SetActive(true);
			notTaskItemSignImg.GetComponent<DOTweenAnimation>().DORestart(true);
			SoundManager.Instance.Play("Menu" , "ErrorTask");
			StartCoroutine(OnCompleteNotTaskAnimFinish());
		}
	}

	void SetPosition(PointerEventData eventData)
    {
		RectTransform rt = gameObject.GetComponent<RectTransform>();
		Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
        }
    }

	IEnumerator OnCompleteNotTaskAnimFinish()
	{
		yield return new WaitForSeconds(1f);
		notTaskItemSignImg.gameObject.SetActive(false);
		transform.localPosition = localPos;
		// Scale 0 followed by an OutBack tween to 1 over 0.3 seconds pops the item back in at its
		// start position; Refesh runs only when that tween ends.
		transform.localScale = Vector3.zero;
		Tweener _tweener = transform.DOScale(Vector3.one , 0.3f);
		_tweener.SetAutoKill(true);
		_tweener.SetEase(Ease.OutBack).OnStepComplete(Refesh);
	}

	void Refesh()
	{
		isStopDrag = false;
		IsStopBtnClick = false;
	}
}
