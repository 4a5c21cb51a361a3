/*
 * Holds a fixed table of display scales keyed by group size, filled once in Awake, where the
 * singleton is also set. GetScale returns the scale for a count, or 1 when the count isn't listed,
 * so 4 gives 0.8 and 7 gives 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FruitData : MonoBehaviour
{
    private Dictionary<int, float> sizeDic = new Dictionary<int, float>();

    static FruitData _instance;
    public static FruitData Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        _instance = this;
        Init();
    }
    public void Init()
    {
        SetScale();
    }
    
    void SetScale()
    {
        sizeDic.Add(3, 1f); // 三个一组大小
        sizeDic.Add(4, 0.8f);
        sizeDic.Add(5, 0.7f);
        sizeDic.Add(6, 0.6f);
    }

    public float GetScale(int key)
    {
        float temp = 1;
        if (sizeDic.ContainsKey(key))
        {
            temp = sizeDic[key];
        }
        return temp;
    }
}
