/*
 * Makes a UI element follow the pointer for the whole drag, including the release point, and
 * leaves it wherever it is dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
public class DragObj : MonoBehaviour , IBeginDragHandler , IDragHandler , IEndDragHandler {

	public void OnBeginDrag(PointerEventData eventData)
	{
		SetDraggedPosition(eventData);
	}
	public void OnDrag(PointerEventData eventData)
	{
		SetDraggedPosition(eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		SetDraggedPosition(eventData);
	}

	void SetDraggedPosition(PointerEventData eventData)
    {
		RectTransform rt = gameObject.GetComponent<RectTransform>();
		Vector3 globalMousePos;
        // The screen point is projected onto this RectTransform's plane with the press camera; if
        // that fails, the element stays put for that event.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
        }
    }
}
