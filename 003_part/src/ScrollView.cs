/*
 * Manages the vertical task list. Init or Reset spawn one ScrollShowItem per task under mTansform
 * and size the content to fit. RefeshState re-applies item masks, GetTarget and FinishTask find
 * items by id, and the up and down buttons tween the content one row at a time. Row height is cell
 * size plus spacing read from the GridLayoutGroup in SetTransSize, so the buttons use the 80
 * default and zero spacing until a list has been built.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class ScrollView : MonoBehaviour
{
    public ScrollRect rect;

    public GridLayoutGroup group;

    public Transform mTansform;
    public RectTransform mRectTransform;

    private float space;
    private float size = 80f;

    public GameObject imgObj;

    int addCount = 10;
    public List<ScrollShowItem> itemScriptLst = new List<ScrollShowItem>();

    private bool isInit;

    void Awake()
    {
        Init();
    }

    void Init()
    {

    }

    /// <summary>
    ///  //初始化子物体
    /// </summary>
    public void Init(List<SubTaskItem> taskLst)
    {
        // Only the first call builds items; later calls just refresh their states and ignore the
        // new list.
        if (isInit)
        {
            RefeshState();
            return;
        }

        isInit = true;
        for (int i = 0; i < taskLst.Count; i++)
        {
            GameObject obj = Instantiate(imgObj);
            obj.transform.SetParent(mTansform, false);
            itemScriptLst.Add(obj.GetComponent<ScrollShowItem>());
            obj.GetComponent<ScrollShowItem>().Init(taskLst[i].id, taskLst[i].itemType);
        }
        SetTransSize();
    }

    /// <summary>
    /// Rebuilds regardless of isInit: clears the script list, destroys the children, returns the
    /// content to the top and spawns fresh items.
    /// </summary>
    public  void Reset(List<SubTaskItem> taskLst)
    {
        int childLength = transform.childCount;
        itemScriptLst.Clear();
        for (int i = 0; i < childLength; i++)
        {
            // DestroyImmediate removes each child at once, so GetChild(0) reaches the next child
            // on each pass and the child count read in SetTransSize no longer includes the removed
            // ones.
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        mTansform.localPosition = Vector3.zero;
        for (int i = 0; i < taskLst.Count; i++)
        {
            GameObject obj = Instantiate(imgObj);
            obj.transform.SetParent(mTansform, false);
            itemScriptLst.Add(obj.GetComponent<ScrollShowItem>());
            obj.GetComponent<ScrollShowItem>().Init(taskLst[i].id, taskLst[i].itemType);
        }
        SetTransSize();
    }

    void RefeshState()
    {
        for (int i = 0; i < itemScriptLst.Count; i++)
        {
            itemScriptLst[i].SetImgState();
        }
    }

    /// <summary>
    /// Content height is one row per child; for example, 5 children with cell 70 and spacing 10
    /// give 5 * 80 = 400. The local variable size shadows the field, hence this.size.
    /// </summary>
    void SetTransSize()
    {
        this.size = group.cellSize.y;
        space = group.spacing.y;
        Vector2 size = mRectTransform.sizeDelta;
        size.y = mTansform.childCount * (this.size + this.space);
        mRectTransform.sizeDelta = size;
    }

    /// <summary>
    /// 获取完成飞行目标
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Transform GetTarget(int id)
    {
        // Returns the first item with this id after playing the success sound, or null when none
        // matches.
        for (int i = 0; i < itemScriptLst.Count; i++)
        {
            if (itemScriptLst[i].id == id)
            {
                //指引消失音效结束
                SoundManager.Instance.Play("Menu", "SuccessGet");
                return itemScriptLst[i].m_Trans;
            }
        }
        return null;
    }

    /// <summary>
    /// 设置任务完成
    /// </summary>
    /// <param name="id"></param>
    public void FinishTask(int id)
    {
        // Task data is updated before the icons; every item with a matching id is marked and plays
        // its sound.
        TaskManager.Instance.FinishSubTask(id);
        for (int i = 0; i < itemScriptLst.Count; i++)
        {
            if (itemScriptLst[i].id == id)
            {
                SoundManager.Instance.Play("Menu", "好棒");
                itemScriptLst[i].FinishTask();
            }
        }
    }

    /// <summary>
    /// 向上滑动
    /// </summary>
    public void UpBtnClick()
    {
        SoundManager.Instance.Play("Menu", "按钮");

        // Lowers the content y by one row, clamping at 0; for example, with 80-unit rows y = 50
        // goes to 0 and y = 200 goes to 120.
        if (mRectTransform.localPosition.y - space - size < 0)
        {
            mRectTransform.DOLocalMove(new Vector3(mRectTransform.localPosition.x, 0, mRectTransform.localPosition.z), 0.5f);
        }
        else
        {
            Vector3 targetPos = new Vector3(mRectTransform.localPosition.x, mRectTransform.localPosition.y - space - size, mRectTransform.localPosition.z);
            mRectTransform.DOLocalMove(targetPos, 0.5f);
        }
    }

    /// <summary>
    /// 向下滑动
    /// </summary>
    public void DownBtgnClick()
    {
        SoundManager.Instance.Play("Menu", "按钮");

        // The bottom bound uses one row (cell + spacing) per item. With 6 rows of 80, a step past
        // 320 lands on 240.
        if (mRectTransform.localPosition.y + space + this.size > (mTansform.childCount - 2) * (this.size + space))
        {
            mRectTransform.DOLocalMove(new Vector3(mRectTransform.localPosition.x, (mTansform.childCount - 3) * (this.size + space), mRectTransform.localPosition.z), 0.5f);
        }
        else
        {
            Vector3 targetPos = new Vector3(mRectTransform.localPosition.x, mRectTransform.localPosition.y + space + this.size, mRectTransform.localPosition.z);
            mRectTransform.DOLocalMove(targetPos, 0.5f);
        }
    }
}
