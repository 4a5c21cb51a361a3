/*
 * Repeats a DOTween hint animation on a fruit until its task is done. Start reads whether the
 * sub-task for id is already finished, so id must be set before then. If neither flag is set, the
 * coroutine waits one second and restarts the tween. Every 3.5 seconds after that it checks the
 * flags and either pauses the tween and stops, or restarts it. Other code ends the loop by setting
 * isTaskFinish or isSubFinish.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FruitItemAnimControl : MonoBehaviour
{
    public DOTweenAnimation doTweenAnim;

    [HideInInspector]
    public int id;
    [HideInInspector]
    public bool isTaskFinish = false;
    [HideInInspector]
    public bool isSubFinish = false;

    private void Start()
    {
        isSubFinish = TaskManager.Instance.IsFinish(id);
        StartCoroutine(ShowTipAnim());
        StopCoroutine(ShowTipAnim());
    }

    IEnumerator ShowTipAnim()
    {
        if (!isTaskFinish && !isSubFinish)
        {
            yield return new WaitForSeconds(1.0f);
            doTweenAnim.DORestart(true);

            while (true)
            {
                if (isTaskFinish || isSubFinish)
                {
                    doTweenAnim.DOPause();
                    break;
                }

                yield return new WaitForSeconds(3.5f);
                doTweenAnim.DORestart(true);
            }
        }
    }
}
