/*
 * Public parameterless methods, callable as animation events, forward to UI singletons: showing or
 * hiding snack goods, ending the snack container's finish, opening the drink door, checking or
 * hiding the fish catch, and setting the dresser role. Two others set this object's local rotation
 * directly.
 */
using UnityEngine;

public class AnimControl : MonoBehaviour {

    public void ShovelGetGoods()
    {
        SnackUI.Instance.ShowGoodsImg();
    }
    public void ShovelHideGoods()
    {
        SnackUI.Instance.HideGoodsImg();
    }
    public void SnackMoveToTarget()
    {
        SnackContainerControl.Instance.EndFinshAnim();
    }
    public void PlayDrinkOpenDoorAnim()
    {
        DrinkUI.Instance.OpenDoorAnim();
    }
    public void CheckFishCatchState()
    {
        FishUI.Instance.fishNetControl.CheckCatchState();
    }
    public void NotFishTask()
    {
        FishUI.Instance.fishNetControl.HideFishImg();
    }
    public void RotateFish()
    {
        transform.localRotation = new Quaternion(0, 180, 0, 0); 
    }
    public void RotateFishBack()
    {
        transform.localRotation = new Quaternion(0, 0, 0, 0);
    }

    public void SetRoleDresser()
    {
        DresserUI.Instance.SetRoleDresser();
    }
    public void SetCheckItem()
    { 
 
    }
    public void SetRoleRoleCelabration()
    {
 
    }
}
