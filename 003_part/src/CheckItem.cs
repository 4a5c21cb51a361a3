/*
 * A checkout item that, when clicked while CounterUI allows it, plays sounds and its check
 * animation. It then slides sideways each frame until it reaches CounterUI's scanner, which it
 * reports once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckItem : MonoBehaviour {
    public Animator anim;
    public Transform parent;
    [HideInInspector]
    public bool isNeedMove = false;
    public string soundName;
    public int id;
    public float deltaX = -1;
    public bool isScan = true;
    public bool isCanClick = true;

    /// <summary>
    /// Both flags are cleared, so only one item starts at a time and each item starts only once,
    /// until isCanClickNextGoods is set true again.
    /// </summary>
    public void OnBtnClick() {
        if (CounterUI.Instance.isCanClickNextGoods && isCanClick) {
            isCanClick = false;
            CounterUI.Instance.PlaySound(SoundName.GetSoundName(id, true));
            SoundManager.Instance.Play("Menu", new string[] { "按钮" });
            anim.SetTrigger("CheckItem");
            StartCoroutine(StartMove());
            CounterUI.Instance.isCanClickNextGoods = false;
        }
    }

    private IEnumerator StartMove() {
        yield return new WaitForSeconds(0.8f);
        isNeedMove = true;
    }

    void Update() {
        if (isNeedMove && !CounterUI.Instance.stopMoveSlider) {
            transform.localPosition = new Vector3(transform.localPosition.x + deltaX, transform.localPosition.y, transform.localPosition.z);
        }
        if (isScan) {
            // A squared distance under 1 means the item is within one world unit; clearing isScan
            // makes the report happen only once.
            if ((transform.position - CounterUI.Instance.scanTrans.position).sqrMagnitude < 1) {
                isScan = false;
                isNeedMove = false;
                CounterUI.Instance.SweepEncoderScaning(transform);
            }
        }
    }
}
