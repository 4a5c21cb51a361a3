/*
 * A clickable item that flies to targetTranform over dgTime when clicked. On arrival it is
 * destroyed at once if the current task lists its id; otherwise a failure mark pulses and the item
 * is destroyed after that.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ClickTaskItem : MonoBehaviour
{
    public Image itemImg;
    public int itemId;
    public Transform targetTranform;
    public Image notTaskSignImg;

    public float dgTime;
    /// <summary>
    /// 初始化目标物体
    /// </summary>
    /// <param name="id"></param>
    public void Init(int id, float dgTime)
    {
        notTaskSignImg.gameObject.SetActive(false);

        itemId = id;
        this.dgTime = dgTime;
        ZWItem curItem = itemManager.Instace.GetItem(itemId);
        ImageUtil.SetSprite(itemImg, curItem.spriteName);
    }

    public void OnClick()
    {
        Tweener ts = transform.DOMove(targetTranform.position, dgTime);
        ts.OnComplete(OnDgAnimComplete);
    }

    private void OnDgAnimComplete()
    {
        if (TaskManager.Instance.IsTaskItem(itemId))
        {
            DestorySelf();
        }
        else
        {
            //显示匹配失败图片
            notTaskSignImg.gameObject.SetActive(true);

            // Two yoyo loops of dgTime/2 each grow the mark to 0.8 and back, so the failure
            // display lasts dgTime in total.
            Tweener anim = notTaskSignImg.transform.DOScale(0.8f, dgTime / 2).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutBack);
            anim.OnComplete(DestorySelf);
        }
    }

    /// <summary>
    /// 销毁自身
    /// </summary>
    private void DestorySelf()
    {
        Destroy(gameObject);
    }
}
