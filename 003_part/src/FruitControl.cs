/*
 * Fills a shelf of eight goods images with fruit sprites and reports whether any fruit task is
 * still open. One frame after Start it gathers sixteen shelf sprite names from item ids 100 to
 * 115. Each slot then gets either the sprite of a current fruit task, whose name leaves the pool,
 * or a random name drawn from what remains and removed once used. IsCanNav and the navigation
 * button tie the shelf to the task manager and the game UI's fruit panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FruitControl : MonoBehaviour
{
    /// <summary>
    /// Instance falls back to FindObjectOfType when called before Awake has stored this component.
    /// </summary>
    private static FruitControl _instance;

    public UnityEngine.UI.Image[] GoodsImgs;

    public List<SubTaskItem> taskLst = new List<SubTaskItem>();
    [HideInInspector]
    public string fileName = "fruit";
    [HideInInspector]
    public List<string> shelfShowImgNameLst = new List<string>();

    public static FruitControl Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FruitControl>();
            }
            return _instance;
        }
    }

    bool isNavBtnCanClick
    {
        get
        {
            return IsCanNav();
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();
        GetShelfShowImgName();
        SetGoodsSprite();
    }

    void SetGoodsSprite()
    {
        taskLst = TaskManager.Instance.OrderCurLstByType(ItemType.FRUIT);
        int rd;
        for (int i = 0; i < 8; i++)
        {
            // Task slots come first, in the order OrderCurLstByType returns; once the list runs
            // out or an entry isn't fruit, the slot draws from the pool.
            if (i < taskLst.Count && taskLst[i].itemType == ItemType.FRUIT)
            {
                ImageUtil.SetSprite(GoodsImgs[i], taskLst[i].showShelfImgName);
                // Taking the task's name out of the pool stops a random slot from repeating it; a
                // name not in the pool leaves the pool unchanged.
                shelfShowImgNameLst.Remove(taskLst[i].showShelfImgName);
            }
            else
            {
                // Each slot removes at most one name from the sixteen, so at least nine names
                // remain before any draw, and Range(0, Count) excludes Count.
                rd = UnityEngine.Random.Range(0, shelfShowImgNameLst.Count);
                ImageUtil.SetSprite(GoodsImgs[i], shelfShowImgNameLst[rd]);
                shelfShowImgNameLst.RemoveAt(rd);
            }
        }
    }

    void Refesh()
    {
        shelfShowImgNameLst.Clear();
        GetShelfShowImgName();
    }

    void GetShelfShowImgName()
    {
        // Reads item ids 100 through 115.
        int count = 16;
        for (int i = 0; i < count; i++)
        {
            string name = itemManager.Instace.GetItem(100 + i).ShelefShowImgName;

            shelfShowImgNameLst.Add(name);
        }
    }

    public bool IsCanNav()
    {
        // This overwrites the taskLst field with the unordered current list.
        taskLst = TaskManager.Instance.curTaskLst;
        for (int i = 0; i < taskLst.Count; i++)
        {
            // Returns true at the first unfinished fruit task; an empty list or all-finished fruit
            // gives false.
            if (taskLst[i].itemType == ItemType.FRUIT && !TaskManager.Instance.IsFinish(taskLst[i].id))
            {
                return true;
            }
        }
        return false;
    }

    public void OnNavBtnClick()
    {
        GameUI.Instance.ShowPanel(ItemType.FRUIT);
    }
}
