/*
 * Backs the snack shelf's navigation. isCanNav is true while the task manager's current list holds
 * at least one unfinished snack task, and the button opens the game UI's snack panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SnackControl : MonoBehaviour
{
    /// <summary>
    /// Nothing in this class assigns _instance except the Instance getter, which looks it up with
    /// FindObjectOfType while it is null.
    /// </summary>
    public static SnackControl _instance;

    public static SnackControl Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SnackControl>();
            }
            return _instance;
        }
    }

    public bool isCanNav
    {
        get
        {
            return IsCanNav();
        }
    }

    private bool IsCanNav()
    {
        List<SubTaskItem> taskLst = TaskManager.Instance.curTaskLst;
        for (int i = 0; i < taskLst.Count; i++)
        {
            if (taskLst[i].itemType == ItemType.SNACK &&
                !TaskManager.Instance.IsFinish(taskLst[i].id))
            {
                return true;
            }
        }
        return false;
    }

    public void OnClickBtn()
    {
            GameUI.Instance.ShowPanel(ItemType.SNACK);
    }
}
