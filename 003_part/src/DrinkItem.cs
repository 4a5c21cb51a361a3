/*
 * Sends a drink from the shelf to a fixed point in DrinkUI when clicked, then pops it back into
 * its slot. Awake records the start position and sibling index. A click raises the draw order,
 * closes the drink door, sets curDrinkId and tweens the item. Arrival calls ShakeShelf(Id) and
 * scales the item back in, and the click lock is cleared when that finishes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class DrinkItem : MonoBehaviour {
	public int Id;
	private Vector3 localPos;
	private bool isStopCanClick;
	private int depth;

	void Awake()
	{
		localPos = transform.localPosition;
		depth = transform.GetSiblingIndex();
	}

	//  点击
	public void OnClickDrinkBtn()
	{
		DrinkUI.Instance.ShowMask();
		SoundManager.Instance.Play("Menu" , "DrinkTouch");
		// Returns only when this item is mid-animation and DrinkUI.isCanClick is false; the mask
		// and touch sound above run either way.
		if(isStopCanClick && !DrinkUI.Instance.isCanClick)
		{
			return;
		}
		transform.SetSiblingIndex(depth + 10);
		DrinkUI.Instance.CloseDrinkDoor();
		isStopCanClick = true;
		DrinkUI.Instance.curDrinkId = Id;
		SoundManager.Instance.Stop("Menu" , "DrinkDown");
		SoundManager.Instance.Play("Menu" , "DrinkDown");
		Tweener _tweener = transform.DOMove(DrinkUI.Instance.drinkItemMoveTargetTrans.position , 0.8f)
		.OnStepComplete(OnMoveToTargetAnimComplete);
		_tweener.SetAutoKill(true);
	}

	//  移动到目标位置
	void OnMoveToTargetAnimComplete()
	{
		DrinkUI.Instance.ShakeShelf(Id);
		transform.localPosition = localPos;
		transform.localScale = Vector3.zero;
		// Scale 0 followed by 1 over 0.4 seconds with OutBack pops the drink back in at its start
		// position.
		Tweener _tweener = transform.DOScale(1f , 0.4f)
		.OnStepComplete(OnRefesh);
		_tweener.SetAutoKill(true);
	    _tweener.SetEase(Ease.OutBack);
		transform.SetSiblingIndex(depth);
	}

	void OnRefesh()
	{
		isStopCanClick = false;
	}
}
