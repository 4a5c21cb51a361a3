/*
 * Lets the player drag or click one cooking ingredient onto its target image in CookUI. Init loads
 * both sprites, hides the material image and records the parent's sibling index and the item's
 * start position. Either path shows the material, stops the CookUI grid layout and lifts the
 * parent in draw order. MoveToTarget then shows the mask and tweens the item to the image that
 * CookUI returns for cookInfo.id. OnMoveComplete hands the material sprite to CookUI and then
 * either removes a task item or sends a non-task item home.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class CookItem : MonoBehaviour , IBeginDragHandler , IDragHandler , IEndDragHandler 
{
	public Image selfImg;
	public Image materialImg;
	private int depth;
	private bool isStopClick;
	public Transform parent;
	private CookInfo cookInfo;
	private Vector3 localPos;
	private Image targetImg;

	public void Init(CookInfo cookInfo)
	{
		ImageUtil.SetSprite(selfImg , cookInfo.spriteName);
		this.cookInfo = cookInfo;

		ImageUtil.SetSprite(materialImg , cookInfo.materialSpriteName);
		materialImg.SetNativeSize();
		// Alpha 0 keeps the material image laid out but invisible until a drag or click starts.
		materialImg.color = new Color(1 , 1 , 1 , 0);
		Vector2 imgSize = materialImg.rectTransform.sizeDelta;
		// Scales to 74% of native size, so a 100 by 80 sprite becomes 74 by 59.2.
		imgSize = imgSize * 0.74f;
		materialImg.rectTransform.sizeDelta = imgSize;
		// The parent is reordered, not this item, so depth is the parent's index among its own
		// siblings.
		depth = parent.GetSiblingIndex();
		localPos = transform.localPosition;

	}


	public void OnBeginDrag(PointerEventData eventData)
	{
		isStopClick = true;
		materialImg.color = new Color(1 , 1 , 1 , 1);
		CookUI.Instance.StopGridViewLayOut();
		SoundManager.Instance.Play("Menu" , "BasketIn");
		// Later siblings draw on top in a UI canvas, so adding 10 places the parent after its
		// neighbours while it moves.
		parent.SetSiblingIndex(depth + 10);
		SetDraggedPosition(eventData);
	}

	public void OnDrag(PointerEventData eventData)
	{
		//  跟随鼠标
		SetDraggedPosition(eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// Draw order is restored on release, before the move; OnMoveComplete restores it again,
		// which also covers the click path.
		parent.SetSiblingIndex(depth);
		SetDraggedPosition(eventData);
		MoveToTarget();

	}

	// 按钮点击
	public void OnClickBtn()
	{
		if(isStopClick)
		{
			return;
		}
		isStopClick = true;
		materialImg.color = new Color(1 , 1 , 1 , 1);
		CookUI.Instance.StopGridViewLayOut();
		SoundManager.Instance.Play("Menu" , "BasketIn");
		parent.SetSiblingIndex(depth + 10);
		MoveToTarget();
	}

	void SetDraggedPosition(PointerEventData eventData)
    {
		RectTransform rt = gameObject.GetComponent<RectTransform>();
		Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
        }
    }

	//  移动到目标位置
	public void MoveToTarget()
	{
		CookUI.Instance.ShowMask();
		targetImg = CookUI.Instance.GetTargetImg(cookInfo.id);
		Tweener _tweener = 
		transform.DOMove(targetImg.transform.position , 0.4f).OnStepComplete(OnMoveComplete);
		_tweener.SetAutoKill(true);
	}

	//  移动到目的地完成
	public void OnMoveComplete()
	{
		// The target shows the cooked material whether or not this is a task item. CookUI decides
		// what that means; it also marks a task item finished, so the check is taken before.
		bool isTaskItem = CookUI.Instance.IsCookTaskItem(cookInfo.id);
		CookUI.Instance.SetCookingImg(cookInfo.materialSpriteName , targetImg.gameObject , cookInfo.id);
		isStopClick = false;
		parent.SetSiblingIndex(depth);
		if(isTaskItem)
		{
			transform.GetComponent<Image>().raycastTarget = false;
			transform.gameObject.SetActive(false);
		}
		else
		{
			transform.localPosition = localPos;
			materialImg.color = new Color(1 , 1 , 1 , 0);
		}
	}
}
