/*
 * Drives a drag-to-catch fishing net on a UI canvas. Pressing shows FishUI's mask and fires the
 * first net animation, dragging keeps the net under the pointer, and releasing plays the catch
 * sound and the second animation. CheckCatchState asks FishUI for a fish at the net's position. On
 * a hit it swaps the fish for its catch image, and after 0.3 seconds either flies that image to
 * the matching task slot or fires the third net animation. The caught fishItem is shared across
 * these steps. HideFishImg restores the fish, hides the image, clears the mask and puts the image
 * back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FishingNetControl : MonoBehaviour,  IBeginDragHandler, IDragHandler, IEndDragHandler , IPointerDownHandler, IPointerUpHandler
{

    public Animator fishNetAnim;
    public Transform fishNetTrans;
    public Image fishImg;

    private FishItem fishItem;
    /// <summary>
    /// Captured in Awake so HideFishImg can return the catch image to its start after a tween has
    /// carried it toward a task slot.
    /// </summary>
    private Vector3 fishImgPos;

    private void Awake()
    {
        // The catch image stays hidden until CheckCatchState finds a fish.
        fishImg.gameObject.SetActive(false);
        fishImgPos = fishImg.transform.localPosition;
 
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        FishUI.Instance.ShowMask();
        SetDraggedPosition(eventData);
        fishNetAnim.SetTrigger("FishNetAnim1");
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SoundManager.Instance.Play("Menu", "GetFish");
        fishNetAnim.SetTrigger("FishNetAnim2");
    }
 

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

    private void SetDraggedPosition(PointerEventData eventData)
    {
        var rt = gameObject.transform.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        // Projects the screen point onto the net's own RectTransform plane with the press camera;
        // if the projection fails the net keeps its last position.
        if(RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos)) {
            rt.position = globalMousePos;
        }
    }
     
   

    public void CheckCatchState()
    {
        // A null result means no fish under the net, and then only the mask is hidden, ending the
        // press without a catch.
        fishItem = FishUI.Instance.CheckFish(fishNetTrans.position);
        if ( fishItem!= null)
        {
            fishImg.gameObject.SetActive(true);
            ImageUtil.SetSprite(fishImg, fishItem.fishInfo.catchSpriteName);
            // Resizes the image to the pixel size of the fish's catch sprite.
            fishImg.SetNativeSize();
            // The swimming fish is hidden while its catch image is shown; HideFishImg turns it
            // back on.
            fishItem.mTrans.gameObject.SetActive(false);

            StartCoroutine(FinishAnim());
        }
        else {
            FishUI.Instance.HideMask();
        }
    }

    private IEnumerator FinishAnim() {
        yield return new WaitForSeconds(0.3f);
        if (FishUI.Instance.IsTaskFish(fishItem.fishInfo.id))
        {
            SoundManager.Instance.Play("Menu", "SuccessGet");
            SoundManager.Instance.Play("Menu", "好棒");
            // Auto-kill is on so the tween is killed once it completes; OnStepComplete fires once
            // at the end of this single-loop move.
            Tweener _tweener= fishImg.transform.DOMove(FishUI.Instance.GetTaskFishTrans(fishItem.fishInfo.id).position, 0.5f).OnStepComplete(FinishComplete);
            _tweener.SetAutoKill(true);
        }
        else {
            // For a fish that is not a task fish, only the third net animation plays here; the
            // catch image and mask stay up until HideFishImg runs.
            fishNetAnim.SetTrigger("FishNetAnim3");
        }
    }

    public void FinishComplete() {
        // Reports the task done before HideFishImg brings the fish back and resets the image.
        FishUI.Instance.FinishTask(fishItem.fishInfo.id);
        HideFishImg();
    }
    

    public void HideFishImg() {
        fishItem.mTrans.gameObject.SetActive(true);
        fishImg.gameObject.SetActive(false);
        FishUI.Instance.HideMask();

        fishImg.transform.localPosition = fishImgPos;
    }
}
