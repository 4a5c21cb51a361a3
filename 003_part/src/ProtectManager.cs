/*
 * Loads answer entries from the "answer" config in Awake and hands out random draws of answers and
 * of an id pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProtectManager : MonoBehaviour {
    private static ProtectManager _instance;
    [HideInInspector]
    public static string FileName = "answer";

    public int answerCount = 6;
    private List<AnswerItem> answerLst = new List<AnswerItem>();

    public static ProtectManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<ProtectManager>();
            }
            return _instance;
        }
    }

    void Awake() {
        _instance = this;
        Init();
    }

    private void Init() {
        FileUtil.loadConfig(FileName, ref answerLst);
        if (answerLst == null) {
            Debug.LogError("验证配置表加载失败！");
        }
    }

    public List<AnswerItem> GetShowAnswerLst() {
        List<AnswerItem> dataLst = new List<AnswerItem>(answerLst);
        List<AnswerItem> showLst = new List<AnswerItem>();

        int index;
        // Draws answerCount entries without repeats by removing each pick from a copy, leaving
        // answerLst intact; the list needs at least answerCount entries.
        for (int i = 0; i < answerCount; i++) {
            index = UnityEngine.Random.Range(0, dataLst.Count);
            showLst.Add(dataLst[index]);
            dataLst.RemoveAt(index);
        }

        return showLst;
    }

    public int[] GetAnswerId() {
        int[] temp = new int[2];
        // Int Random.Range excludes its maximum, so the first value is 0–5. A first value of 4 or
        // 5 pairs with 0–2, any other with 4 or 5, so the two never match (for example, 2 gives 4
        // or 5).
        temp[0] = UnityEngine.Random.Range(0, 6);
        if (temp[0] > 3) {
            temp[1] = UnityEngine.Random.Range(0, 3);
        }
        else {
            temp[1] = UnityEngine.Random.Range(4, 6);
        }
        return temp;
    }
}
