/*
 * On each enable, shows BG2 and registers this transform in GameUI.TipTrans while the task still
 * has an unfinished item of this type; otherwise shows BG1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TransTipsControl : MonoBehaviour
{
    public DOTweenAnimation doTweenAnim;
    public Image BG1;
    public Image BG2;
    public ItemType type;

    private Vector2 beginPos;

    private void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        if (TaskManager.Instance.isTypeTaskFinish(type))
        {
            GameUI.Instance.TipTrans.Add(transform);
            BG2.gameObject.SetActive(true);
            BG1.gameObject.SetActive(false);
        }
        else
        {
            BG2.gameObject.SetActive(false);
            BG1.gameObject.SetActive(true);
        }
    }
}
