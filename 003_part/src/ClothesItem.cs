/*
 * Moves one garment from its shelf slot to a target when it is dragged or clicked, then sorts it
 * as a task item or not. Both entry points hide the shelf pad images, reveal clothesObj and show
 * the ClothesUI mask. Dragging makes the item itself follow the pointer, while MoveToTarget tweens
 * only the child clothesObj to the position ClothesUI gives for id. When that tween ends, an
 * unfinished task item is reported to ClothesUI after one second and flown into its scroll view
 * slot while shrinking. Any other item shows notTaskObj, plays the error sound and is put back
 * after one second. isStopClick, shared by the drag and click paths, keeps clicks out until one of
 * those endings clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections;
public class ClothesItem : MonoBehaviour , IBeginDragHandler , IDragHandler , IEndDragHandler
{
	public Image forwardImg;
	public Image backImg;
	public GameObject clothesObj;
	public int id;
	public bool IsClothes = true;
	public GameObject notTaskObj;
	
	/// <summary>
	/// Local position captured in Start, used to put the item back on its shelf after a non-task
	/// drop, since dragging moves the item itself.
	/// </summary>
	private Vector3 clothesLocalPos;

	/// <summary>
	/// Set by OnBeginDrag and cleared at the end of ShowTask or NotTaskAnimComplete; OnBtnClick
	/// returns at once while it is true.
	/// </summary>
	private bool isStopClick; //  当前衣服是否可以点击
	

	void Start ()
	{
		clothesLocalPos = transform.localPosition;
	}
	//  隐藏下垫
	public void HideShelfImg()
	{
		if(forwardImg != null)
		{
			// Alpha 0 hides the pad but leaves the Image enabled; either image may be unassigned,
			// which the null checks allow.
			forwardImg.color = new Color( 1 , 1 , 1 , 0);
		}
		if(backImg != null)
		{
			backImg.color = new Color( 1 , 1 , 1 , 0);
		}
	}

	//  显示下垫
	public void ShowShelfImg()
	{
		if(forwardImg != null)
		{
			forwardImg.color = new Color( 1 , 1 , 1 , 1);
		}
		if(backImg != null)
		{
			backImg.color = new Color( 1 , 1 , 1 , 1);
		}
	}

	//  显示服装
	public void ShowClothes()
	{
		clothesObj.SetActive(true);
	}
	//  隐藏服装
	public void HideClothes()
	{
		clothesObj.SetActive(false);
	}

	/// <summary>
	/// 开始拖拽
	/// </summary>
	/// <param name="eventData">拖拽数据</param>
	public void OnBeginDrag(PointerEventData eventData)
	{
		SoundManager.Instance.Play("Menu" , "按钮");
		ClothesUI.Instance.ShowMask();
		HideShelfImg();
		ShowClothes();
		isStopClick = true;
		SetDraggedPosition(eventData);
	}

	/// <summary>
	/// 拖拽中，朝鼠标位置移动
	/// </summary>
	/// <param name="eventData">拖拽数据</param>
	public void OnDrag(PointerEventData eventData)
	{
		SetDraggedPosition(eventData);
	}
	

	/// <summary>
	/// 拖拽结束
	/// </summary>
	/// <param name="eventData">拖拽数据</param>
	public void OnEndDrag(PointerEventData eventData)
	{
		SetDraggedPosition(eventData);
		MoveToTarget();
	}

	//  按钮点击
	public void OnBtnClick()
	{
		if(isStopClick)
		{
			return;
		}
		SoundManager.Instance.Play("Menu" , "按钮");
		ClothesUI.Instance.ShowMask();
		HideShelfImg();
		ShowClothes();

		MoveToTarget();
	}


	//  设置拖拽位置
	private void SetDraggedPosition(PointerEventData eventData)
    {
		RectTransform rt = gameObject.GetComponent<RectTransform>();
		Vector3 globalMousePos;
        // Projects the screen point onto this RectTransform's plane using the press camera; when
        // the call returns false the item keeps its last position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
        }
    }
	//  移动到目标位置
	void MoveToTarget()
	{
		// Only clothesObj is tweened, not the dragged item, so the item stays where the pointer
		// released it; in the non-task path NotTaskAnimComplete moves it back.
		Tweener _tweener = clothesObj.transform 
		.DOMove(ClothesUI.Instance.GetTargetTransPos(id) , 0.5f)
		.OnStepComplete(MoveTargetAnimCoomplete);
		// With autokill on the tween is killed once it completes.
		_tweener.SetAutoKill(true);
        // OutBack overshoots the target slightly before settling at the end of the 0.5 second
        // move.
        _tweener.SetEase(Ease.OutBack);
	}

	//  移动到目标位置完成
	void MoveTargetAnimCoomplete()
	{
		// Task state is read on arrival, not at the start of the move.
		if(TaskManager.Instance.IsTaskItem(id) && !TaskManager.Instance.IsFinish(id))
		{
			StartCoroutine(ShowTask());
			StopCoroutine(ShowTask());
		}
		else
		{
			notTaskObj.SetActive(true);
			notTaskObj.GetComponent<DOTweenAnimation>().DORestart(true);
			SoundManager.Instance.Play("Menu" , "ErrorTask");
			StartCoroutine(NotTaskAnimComplete());
		}
	}

	//  当前服装是任务物品
	IEnumerator ShowTask()
	{
		yield return new WaitForSeconds(1.0f);
		
		ClothesUI.Instance.FinishGetClothes(id);
		//  放回目标
		Tweener _tweener = clothesObj.transform 
		.DOMove(ClothesUI.Instance.scrollView.GetTarget(id).position, 0.5f);
		_tweener.SetAutoKill(true);
		// The scale to 0 runs alongside the 0.5 second move back, so the garment shrinks away as
		// it reaches its scroll view slot; nothing here restores its scale.
		clothesObj.transform.DOScale(0 , 0.5f);
		// The mask stays up for another 1.3 seconds, while isStopClick is cleared right away, so a
		// click is accepted during that wait.
		StartCoroutine(IsClothesAnimComplete());
		isStopClick = false;
	}

	//  当前服装不是任务
	IEnumerator NotTaskAnimComplete()
	{
		yield return new WaitForSeconds(1.0f);

		notTaskObj.SetActive(false);
		clothesObj.SetActive(false);
		transform.localPosition = clothesLocalPos;
		// clothesObj is recentred on the item because MoveToTarget moved it away in world space.
		clothesObj.transform.localPosition = Vector3.zero;
		ShowShelfImg();
		ClothesUI.Instance.HideMask();
		isStopClick = false;
	}

	IEnumerator IsClothesAnimComplete()
	{
		yield return new WaitForSeconds(1.3f);
		
		ClothesUI.Instance.HideMask();
		
	}
}
