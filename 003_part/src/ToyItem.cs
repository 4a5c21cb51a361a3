/*
 * A toy that can be dragged or tapped toward the basket; both ways end in MoveToTarget. A needed,
 * unfinished toy flies into the basket and is marked done, and any other toy is thrown toward a
 * random corner. Awake records the starting sibling index and local position, which raise the toy
 * above its siblings and serve as the origin of the throw.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
public class ToyItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public int Id;
	int depth;
	Vector3 localPos;
	[HideInInspector]
	public bool isStopClick = true;

	private void Awake()
	{
		depth = transform.GetSiblingIndex();
		localPos = transform.localPosition;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		isStopClick = false;
		SetDraggedPosition(eventData);
		// A large index pushes the toy toward the end of the sibling order so it draws above the
		// others while held.
		transform.SetSiblingIndex(depth + 100);
	}

	public void OnDrag(PointerEventData eventData)
	{
		SetDraggedPosition(eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		SetDraggedPosition(eventData);
		MoveToTarget();
	}

	/// <summary>
	/// 设置物体的坐标，使物体随着鼠标移动
	/// </summary>
	/// <param name="eventData"></param>
	private void SetDraggedPosition(PointerEventData eventData)
	{
		RectTransform rt = gameObject.GetComponent<RectTransform>();
		Vector3 globalMousePos;

		// Converts the pointer's screen position onto the plane of this RectTransform; if the
		// conversion fails, the toy keeps its last position.
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
		{
			rt.position = globalMousePos;
		}
	}

	public void OnBtnClick()
	{
		// A tap is ignored once a success has started and this item was dragged or sent to the
		// basket, so taps cannot launch a second flight during that animation.
		if (!isStopClick && ToyUI.Instance.isComplete)
			return;

		transform.SetSiblingIndex(depth + 100);
		MoveToTarget();
	}

	private void MoveToTarget()
	{
		int randomPos = UnityEngine.Random.Range(0, 4);

		//判断能否加载成功并显示
		if (ToyUI.Instance.IsTaskItem(Id) && !TaskManager.Instance.IsFinish(Id))
		{
			//成功
			Tweener ts = transform.DOMove(ToyUI.Instance.IsTaskTargetTrans.position, 0.85f).OnStepComplete(OnSucceedChoose);
			transform.DOScale(1.2f, 0.85f);
			// The tweener is kept after it completes; OnSucceedChoose runs when the 0.85-second
			// flight ends.
			ts.SetAutoKill(false);

			ToyUI.Instance.isComplete = true;
			isStopClick = false;
		}
		else
		{
			//失败
			SoundManager.Instance.Play("Menu", new string[] { "ToyNotTask" });

			// randomPos 0 to 3 picks a corner (up-right, up-left, down-right or down-left), offset
			// from the starting local position by about 500 to 600 units on each axis over 0.8
			// seconds.
			switch (randomPos)
			{
				case 0:
					transform.DOLocalMove(new Vector3(localPos.x + UnityEngine.Random.Range(500, 600), localPos.y + UnityEngine.Random.Range(500, 600), localPos.z), 0.8f);
					break;
				case 1:
					transform.DOLocalMove(new Vector3(localPos.x + UnityEngine.Random.Range(-500, -600), localPos.y + UnityEngine.Random.Range(500, 600), localPos.z), 0.8f);
					break;
				case 2:
					transform.DOLocalMove(new Vector3(localPos.x + UnityEngine.Random.Range(500, 600), localPos.y + UnityEngine.Random.Range(-500, -600), localPos.z), 0.8f);
					break;
				case 3:
					transform.DOLocalMove(new Vector3(localPos.x + UnityEngine.Random.Range(-500, -600), localPos.y + UnityEngine.Random.Range(-500, -600), localPos.z), 0.8f);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// 任务完成方法
	/// </summary>
	private void OnSucceedChoose()
	{
		// The scroll-view entry is marked first. The toy then flies to it while shrinking to zero
		// over 0.5 seconds, the task entry is marked finished, and ToyUI.CompleteTask runs when
		// the shrink ends.
		ToyUI.Instance.scrollView.FinishTask(Id);

		transform.DOMove(ToyUI.Instance.scrollView.GetTarget(Id).position, 0.5f);
		TaskManager.Instance.FinishSubTask(Id);
		Tweener ts = transform.DOScale(0, 0.5f).OnStepComplete(ToyUI.Instance.CompleteTask);
		ts.SetAutoKill(false);
	}
}
