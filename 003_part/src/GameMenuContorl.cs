/*
 * Moves the shop's horizontally scrolling content with DOTween and hands off to other panels. The
 * left and right buttons shift it 400 units, clamped between -2330 and 0. MoveToTarget slides it
 * to the x position stored for an item type; when the slide ends, it hides GameUI and loads that
 * type's panel through LoadingUI. MoveToCounter slides to -242 and loads CounterUI after three
 * seconds. Every move changes only x and keeps the current y and z.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GameMenuContorl : MonoBehaviour
{
    public Transform targetTrans;
    private Vector3 targetLocalPos;

    public Transform content;
    
    public GameObject camera;
    

    public ScrollView scrollView;

    public Transform CouterTrans;
    private string navPanelName;

    public Vector3 FruitPos;
    public Vector3 SnackPos;
    public Vector3 CommodityPos;
    public Vector3 CakePos;
    public Vector3 DrinkPos;
    public Vector3 CookPos;
    public Vector3 FishPos;
    public Vector3 ToyPos;
    public Vector3 ClothesPos;
    public Vector3 DresserPos;

    [HideInInspector]
    public bool IsNeedNav = true;

    void Awake()
    {
        targetLocalPos = targetTrans.localPosition;
    }

    void Start () {
		
	}

    void OnEnable()
    {
        Init();
    }

    void Init()
    {
        // Each time the panel is enabled, the current item type goes back to COMMON; MoveToTarget
        // later sets the chosen type.
        GameUI.Instance.CurItemType = ItemType.COMMON;
    }

    public void Reset()
    {
        scrollView.Reset(TaskManager.Instance.curTaskLst);
    }

    public void SetPositon()
    {
    }

    public void OnLeftBtnClick()
    {
        SoundManager.Instance.Play("Menu", "按钮");
        Vector3 pos;
        // Example: at x -2100 the step would reach -2500, past the limit, so the target becomes
        // -2330; at -1000 it is -1400.
        if (content.localPosition.x - 400f <= -2330)
        {
            pos = new Vector3(-2330, content.localPosition.y, content.localPosition.z);
        }
        else
        {
            pos = new Vector3(content.localPosition.x - 400f, content.localPosition.y, content.localPosition.z);
        }
        content.DOLocalMove(pos, 1f);
    }

    public void OnRightBtnClick()
    {
        SoundManager.Instance.Play("Menu", "按钮");
        Vector3 pos;
        // Example: at x -300 the step would give 100, so the target is clamped to 0.
        if (content.localPosition.x + 400f >= 0)
        {
            pos = new Vector3(0, content.localPosition.y, content.localPosition.z);
        }
        else
        {
            pos = new Vector3(content.localPosition.x + 400f, content.localPosition.y, content.localPosition.z);
        }
        content.DOLocalMove(pos, 1f);
    }

    public void MoveToCounter()
    {
        // Clicks on GameUI are blocked here and nothing in this class sets them back.
        GameUI.Instance.isCanClick = false;

        SoundManager.Instance.Play("Menu", "已经全部购买");

        Vector3 pos = new Vector3(-242, content.localPosition.y, content.localPosition.z);
        content.DOLocalMove(pos, 2.5f);

        StartCoroutine(OnClickComplete());
    }

    IEnumerator OnClickComplete()
    {
        // The three-second wait outlasts the 2.5 s slide, so the panel switches after the content
        // has arrived.
        yield return new WaitForSeconds(3f);
        UIManager.instance.HidePanel("GameUI",false);
        LoadingUI.Show("CounterUI");
    }

    public void MoveToTarget(ItemType type)
    {
        // A type without a case leaves the content where it is and keeps the previous
        // navPanelName, but CurItemType is still set.
        switch (type)
        {
            case ItemType.FRUIT:
                // navPanelName is assigned just after the tween starts, which is early enough
                // because OnNavComplete reads it only when the 1.3 s slide ends.
                MoveToTargetPos(FruitPos);
                navPanelName = "SelectFruitUI";
                break;
            case ItemType.SNACK:
                MoveToTargetPos(SnackPos);
                navPanelName = "SnackUI";
                break;
            case ItemType.COMMODITY:
                MoveToTargetPos(CommodityPos);
                navPanelName = "CommodityUI";
                break;
            case ItemType.CAKE:
                MoveToTargetPos(CakePos);
                navPanelName = "CakeUI";
                break;
            case ItemType.DRINK:
                MoveToTargetPos(DrinkPos);
                navPanelName = "DrinkUI";
                break;
            case ItemType.COOK:
                MoveToTargetPos(CookPos);
                navPanelName = "CookUI";
                break;
            case ItemType.FISH:
                MoveToTargetPos(FishPos);
                navPanelName = "FishUI";
                break;
            case ItemType.TOY:
                MoveToTargetPos(ToyPos);
                navPanelName = "ToyUI";
                break;
            case ItemType.CLOTHES:
                MoveToTargetPos(ClothesPos);
                navPanelName = "ClothesUI";
                break;
            case ItemType.DRESSER:
                MoveToTargetPos(DresserPos);
                navPanelName = "DresserUI";
                break;
        }

        GameUI.Instance.CurItemType = type;
    }

    void MoveToTargetPos(Vector3 pos)
    {
        Vector3 targ = new Vector3(pos.x, content.localPosition.y, content.localPosition.z);
        // OnStepComplete fires when this single-loop slide finishes, which triggers the panel
        // switch.
        content.DOLocalMove(targ, 1.3f).OnStepComplete(OnNavComplete);
    }

    private void OnNavComplete()
    {
        UIManager.instance.HidePanel("GameUI", false);
        LoadingUI.Show(navPanelName);
    }

}
