/*
 * One icon in the task scroll list. Init loads the sprite for an item id, fits it to the prefab's
 * box and sets its masks from task progress and the current menu category. Start runs a repeating
 * tween hint for unfinished items that are relevant now. FinishTask marks the item done, greying
 * it, showing its tip and ending the hint loop; clicks move the game control to the item's
 * category while navigation is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScrollShowItem : MonoBehaviour
{

    public Image mask;
    public Image itemImg;
    public Image getTipImg;

    public int id;
    public ItemType type;

    [HideInInspector]
    public Transform m_Trans;
    /// <summary>
    /// The prefab's image size, captured in Init before the sprite is applied, used as the box the
    /// sprite is fitted into.
    /// </summary>
    Vector2 orginalRect;

    float imgScale;

    /// <summary>
    /// Set by SetImgState or FinishTask; ShowTipAnim checks it to stop the hint loop.
    /// </summary>
    bool isFinish = false;

    public DOTweenAnimation doTweenAnim;

    /// <summary>
    /// 初始化滚动
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    public void Init(int id, ItemType type)
    {
        m_Trans = transform;
        this.id = id;
        this.type = type;
        // Must be read before SetImgSize, which overwrites sizeDelta with the native size.
        orginalRect = itemImg.rectTransform.sizeDelta;
        ImageUtil.SetSprite(itemImg, itemManager.Instace.GetItem(id).spriteName);
        SetImgSize();
        SetImgState();
    }

    /// <summary>
    /// 设置图像大小
    /// </summary>
    void SetImgSize()
    {
        itemImg.SetNativeSize();
        Vector2 curRect = itemImg.rectTransform.sizeDelta;
        if (curRect.x > curRect.y)
        {
            imgScale = orginalRect.x / curRect.x;
        }
        else
        {
            imgScale = orginalRect.y / curRect.y;
        }
        curRect *= imgScale;
        itemImg.rectTransform.sizeDelta = curRect;
    }

    /// <summary>
    /// 初始化完成刷新
    /// </summary>
    public void SetImgState()
    {
        //隐藏完成图像
        if (TaskManager.Instance.IsFinish(id))
        {
            // Finished items keep the tip and mask shown and return early, so the COMMON override
            // below never unmasks them.
            isFinish = true;
            getTipImg.gameObject.SetActive(true);
            mask.gameObject.SetActive(true);
            return;
        }
        else if (!TaskManager.Instance.IsFinish(id) && type != GameUI.Instance.CurItemType)
        {
            getTipImg.gameObject.SetActive(false);
            mask.gameObject.SetActive(true);
        }
        //任务没有完成并且是当前菜单
        else if (!TaskManager.Instance.IsFinish(id) && type == GameUI.Instance.CurItemType)
        {
            getTipImg.gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
        }

        // In the COMMON view every unfinished item is shown plain, overriding the masks set above.
        if (GameUI.Instance.CurItemType == ItemType.COMMON)
        {
            getTipImg.gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 任务完成
    /// </summary>
    public void FinishTask()
    {
        // Greys the icon to 60% brightness and shows the tip without turning the mask on.
        isFinish = true;
        getTipImg.gameObject.SetActive(true);
        itemImg.color = new Color(0.6f, 0.6f, 0.6f, 1f);
    }

    /// <summary>
    /// 点击
    /// </summary>
    public void OnBtnClick()
    {
        // Ignored while GameUI has navigation off; otherwise locks GameUI input and moves to this
        // item's category.
        if (GameUI.Instance.gameControl.IsNeedNav)
        {
            GameUI.Instance.isCanClick = false;
            SoundName.Instance.PlaySound(id, false);
            GameUI.Instance.gameControl.MoveToTarget(type);
        }
    }

    void Start()
    {
        StartCoroutine(ShowTipAnim());
        StopCoroutine(ShowTipAnim());
    }

    /// <summary>
    /// The condition groups as (unfinished and current category) or COMMON; isFinish, already set
    /// by Init before Start runs, keeps finished items out in the COMMON case. The hint plays after
    /// 1 second and then every 3.5 seconds until isFinish is set, which pauses the tween.
    /// </summary>
    IEnumerator ShowTipAnim()
    {
        //没有完成的任务或者在当前菜单中
        if (!TaskManager.Instance.IsFinish(id) && GameUI.Instance.CurItemType == type || GameUI.Instance.CurItemType == ItemType.COMMON)
        {
            if (!isFinish)
            {
                yield return new WaitForSeconds(1);
                doTweenAnim.DORestart(true);
                while (true)
                {
                    ///如果完成任务的话
                    if (isFinish)
                    {
                        doTweenAnim.DOPause();
                        break;
                    }
                    else
                    {
                        yield return new WaitForSeconds(3.5f);
                        doTweenAnim.DORestart(true);
                    }
                }
            }
        }
    }
}
