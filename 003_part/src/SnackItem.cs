/*
 * A snack button: runs SnackUI's first tutorial step, selects this id's container, then starts the
 * shovel step.
 */
using UnityEngine;

public class SnackItem : MonoBehaviour
{
    public int id;

    public void OnBtnClick()
    {
       
        SnackUI.Instance.FirstToturial();

        SnackContainerControl.Instance.SetContainer(id);
        //使用铲子搅动
        SnackUI.Instance.StartUseShovel(id);
    }
}
