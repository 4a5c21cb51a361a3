/*
 * Builds one answer prefab per slot counted by ProtectManager.answerCount, then gives each prefab
 * its sprite from the list that ProtectManager.GetShowAnswerLst returns. Awake sets the singleton
 * and creates the prefabs before the first refresh, because OnRefesh walks the scripts collected
 * during creation.
 */
using System.Collections.Generic;
using UnityEngine;
public class AuthenticationUI : MonoBehaviour
{
    /// <summary>
    /// 单例对象
    /// </summary>
    private static AuthenticationUI _instance;
    public static AuthenticationUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AuthenticationUI>();
            }
            return _instance;
        }
    }

    public GameObject answerObj;
    public Transform answerObjParent;

    [HideInInspector]
    public List<GameObject> answerObjLst = new List<GameObject>();
    [HideInInspector]
    public List<AnswerPrefab> answerScriptLst = new List<AnswerPrefab>();

    [HideInInspector]
    public List<AnswerItem> answerItemLst = new List<AnswerItem>();

    void Awake()
    {
        _instance = this;
        Init();
    }

    void Init()
    {
        CreatPrefab();
        OnRefesh();
    }

    private void CreatPrefab()
    {
        // Read only once, in Awake; later refreshes reuse these prefabs and do not rebuild them if
        // the count changes.
        int answerCount = ProtectManager.Instance.answerCount;
        for (int i = 0; i < answerCount; i++)
        {
            GameObject tempObj = Instantiate(answerObj);
            tempObj.transform.SetParent(answerObjParent, false);
            answerObjLst.Add(tempObj);

            AnswerPrefab tempScript = tempObj.GetComponent<AnswerPrefab>();
            tempScript.Init(i);
            answerScriptLst.Add(tempScript);
        }
    }


    public void OnClose()
    {
        UIManager.instance.HidePanel("AuthenticationUI", false);
    }

    public void OnRefesh()
    {
        answerItemLst = ProtectManager.Instance.GetShowAnswerLst();
        foreach (AnswerPrefab answer in answerScriptLst)
        {
            // Each prefab's answerId indexes the freshly fetched list, so that list needs an entry
            // at every answerId handed out.
            ImageUtil.SetSprite(answer.answerImg, answerItemLst[answer.answerId].spriteName);
        }
    }
}
