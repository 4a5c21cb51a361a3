/*
 * Applies one makeup or jewelry item to the character when it is dragged or clicked. Init loads
 * the icon and a separate drag image, which is shown only while the item travels. Both paths store
 * dressInfo as DresserUI.curDressInfo and call MoveToTarget, which shows the mask and tweens the
 * item to the role control's point for its dress type. On arrival the type picks a sound and an
 * animator trigger, or for jewelry an immediate DresserUI.SetRoleDresser call. After 1.5 seconds
 * DresserUI.FinishTask receives the item, which returns home, and the mask is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections;
public class DressItem : MonoBehaviour , IBeginDragHandler , IDragHandler , IEndDragHandler
{
	public Image dressImg;
	public Image dragDressImg;
	private DressInfo dressInfo;
	public Animator anim;
	private Vector3 localPos;
	private bool IsStopClick;

	public void Init(DressInfo dressInfo)
	{
		this.dressInfo = dressInfo;
		ImageUtil.SetSprite(dressImg , dressInfo.spriteName);
		ImageUtil.SetSprite(dragDressImg , dressInfo.dragSpriteName);
		localPos = transform.localPosition;
		SetImgSize();
	}

	void SetImgSize()
	{
		dressImg.SetNativeSize();
		dragDressImg.SetNativeSize();
		// Centres the drag image on the item; OnAnimComplete centres it again after each use.
		dragDressImg.transform.localPosition = Vector3.zero;

		Vector2 imgSize = dressImg.rectTransform.sizeDelta;
		imgSize = imgSize * 0.7f;
		dressImg.rectTransform.sizeDelta = imgSize;

		imgSize = dragDressImg.rectTransform.sizeDelta;
		// The icon is kept at 70% and the drag image at 50% of native size, so a 120 by 80 drag
		// sprite becomes 60 by 40.
		imgSize = imgSize * 0.5f;
		dragDressImg.rectTransform.sizeDelta = imgSize;
		dragDressImg.gameObject.SetActive(false);
		
	}

	/// <summary>
	/// 开始拖拽
	/// </summary>
	/// <param name="eventData">拖拽数据</param>
	public void OnBeginDrag(PointerEventData eventData)
	{
		IsStopClick = true;
		dragDressImg.gameObject.SetActive(true);
		// Set at drag start, before any DresserUI call made on arrival.
		DresserUI.Instance.curDressInfo = dressInfo;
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

	//  设置拖拽位置
	private void SetDraggedPosition(PointerEventData eventData)
    {
		RectTransform rt = gameObject.GetComponent<RectTransform>();
		Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
        }
    }
	//  移动到目标位置
	void MoveToTarget()
	{
		DresserUI.Instance.ShowMask();
		Tweener _tweener = 
		transform.DOMove(DresserUI.Instance.roleControl.GetTargetTransByType((DressType)dressInfo.dressType) 
		, 0.8f).OnStepComplete(OnMoveToTargetComplete);
		_tweener.SetAutoKill(true);
	}

	//  移动到目标位置动画完成
	void OnMoveToTargetComplete()
	{
		// The numeric dressType is cast to DressType; a value matching none of the four cases does
		// nothing here.
		switch ((DressType)dressInfo.dressType)
		{
			case DressType.EyeShadow:
			SoundManager.Instance.Play("Menu" , "眼影");
				anim.SetTrigger("EyeShadow");
				StartCoroutine(OnAnimComplete());
				break;

			case DressType.Foundation:
			SoundManager.Instance.Play("Menu" , "腮红");
				anim.SetTrigger("Foundation");
				StartCoroutine(OnAnimComplete());
				break;

			case DressType.LipStick:
			SoundManager.Instance.Play("Menu" , "口红");
				anim.SetTrigger("Lipstick");
				StartCoroutine(OnAnimComplete());
				break;

			case DressType.Jewelry:
			SoundManager.Instance.Play("Menu" , "珠宝");
				DresserUI.Instance.SetRoleDresser();
				// Jewelry has no animator trigger, so its drag image is hidden at once rather than
				// after the 1.5 second wait.
				dragDressImg.gameObject.SetActive(false);
				StartCoroutine(OnAnimComplete());
				break;
			default:
			break;
		}
	}

	IEnumerator OnAnimComplete()
	{
		yield return new WaitForSeconds(1.5f);
		//  调整自身位子
		DresserUI.Instance.FinishTask(dressInfo);
		transform.localPosition = localPos;
		dragDressImg.transform.localPosition = Vector3.zero;
		DresserUI.Instance.HideMask();
		dragDressImg.gameObject.SetActive(false);
	}

	//  按钮点击
	public void OnBtnClick()
	{
		// A drag sets IsStopClick; the next click only clears it and is ignored.
		if(IsStopClick)
		{
			IsStopClick = false;
			return;
		}
		dragDressImg.gameObject.SetActive(true);
		DresserUI.Instance.curDressInfo = dressInfo;
		MoveToTarget();
	}

}
