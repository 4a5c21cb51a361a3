/*
 * Holds a selection background, an answer image and the answer id set by Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnswerPrefab : MonoBehaviour {
    public Image selectBkg;
    public Image answerImg;

    public int answerId;

    public void Init(int answerId) {
        this.answerId = answerId;
    }
}
