/*
 * Loads the item table named by ItemFile_Path in Awake and indexes it twice: by itemId, and by the
 * item's type string in load order. GetItem and GetItemsByTag hand out the stored objects, so
 * changes to Count or group made through AddItem, UnlockItem, UpGradeItem or UseItem are seen by
 * later readers. ZwItemId overloads cast the enum to its int id. Unknown ids or tags log an error
 * and return null or false, or leave data unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

// 物品控制类  
public class itemManager : MonoBehaviour {
    [HideInInspector]
    public string ItemFile_Path = "items";

    private static itemManager _instance;
    private Dictionary<int, ZWItem> itemDic = new Dictionary<int, ZWItem>(); // 其键为id,值为item  
    private Dictionary<string, List<ZWItem> > tagItemGroupDic = new Dictionary<string, List<ZWItem>>(); // 其键为tag，值为List  

    // Singleton
    public static itemManager Instace {
        // Falls back to a scene search if read before this object's Awake.
        get {
            if (_instance == null)
            {
                _instance = FindObjectOfType<itemManager>();
            }
            return _instance;
        }
    }

    void Awake() {
        _instance = this;
        Init();
    }

    private void Init() {
        // 分配Item表的空间，即遍历Item表（因为Item表的大小，已知）  
        List<ZWItem> intemLst = new List<ZWItem>();
        FileUtil.loadConfig(ItemFile_Path, ref intemLst);
        int count = intemLst.Count;
        // Ids must be unique, because Dictionary.Add throws on a repeated itemId, stopping the
        // rest of the load.
        if(intemLst != null && intemLst.Count > 0 ) {
			for( int i = 0; i < count; ++i ) {
                ZWItem tempItem = new ZWItem();
				tempItem = intemLst[ i ];
                itemDic.Add(tempItem.itemId, tempItem);
            }
        }
        else {
            Debug.LogError("加载Item表配置文件出错");
        }
        // Grouping runs over the same list, so one item object is shared by itemDic and its type
        // list.
        foreach (ZWItem temp in intemLst) {
            // 依type值，把所有item分类存放  
            if (!tagItemGroupDic.ContainsKey(temp.type)) {
                List<ZWItem> itemList1 = new List<ZWItem>();
                tagItemGroupDic.Add(temp.type, itemList1);
            }
            // 把该item放入数组集合内管理  
            tagItemGroupDic[temp.type].Add(temp);
        }
    }

    // 增加物品  
    public void AddItem(int itemId, int num) {
        if (itemDic.ContainsKey(itemId)) {
            // 获取该物品的数量  
            itemDic[itemId].Count += num;
        }
        else {
            Debug.LogError("不包含该Id信息的物品！");
        }
    }

    // 增加物品的另一个重载  
    public void AddItem(ZwItemId itemId, int num) {
        if (itemDic.ContainsKey((int)itemId)) {
            // 获取该物品的数量  
            itemDic[(int)itemId].Count += num;
        }
        else {
            Debug.LogError("不包含该Id信息的物品！");
        }
    }

    // 解锁物品  
    public void UnlockItem(int itemId) {
        if (itemDic.ContainsKey(itemId)) {
            // Unlocking sets Count to exactly 1, replacing any earlier count; for example, 4
            // becomes 1.
            itemDic[itemId].Count = 1;
        }
        else {
            Debug.LogError("不包含该Id信息的物品！");
        }
    }

    // 解锁物品的另一个重载  
    public void UnlockItem(ZwItemId itemId) {
        if (itemDic.ContainsKey((int)itemId)) {
            itemDic[(int)itemId].Count = 1;
        }
        else {
            Debug.LogError("不包含该Id信息的物品！");
        }
    }

    // 物品的深拷贝  
    public ZWItem CloneItem(int itemId, int count) {
        return CloneItem(itemId, count, 0);
    }

    // 物品的深拷贝的另一个重载  
    public ZWItem CloneItem(int itemId, int count, int group) {
        ZWItem tempItem = GetItem(itemId);

        // Builds a new object, so changing the clone leaves the table alone. Only description,
        // type, spriteName and name come from the stored item; Count and group come from the
        // arguments, and other fields keep their defaults.
        return new ZWItem() {
            Count = count,
            group = group,
            itemId = itemId,
            description = tempItem.description,
            type = tempItem.type,
            spriteName = tempItem.spriteName,
            name = tempItem.name
        };
    }

    // 获取对应物品的信息  
    public ZWItem GetItem(int itemId) {
        // Returns the stored instance itself, so callers share it with itemDic.
        if (itemDic.ContainsKey(itemId)) {
            return itemDic[itemId];
        }
        Debug.LogError("不包含该Id信息的物品！");
        return null;
    }

    // 依GetItem函数同理，与之相似的函数  
    public List<ZWItem> GetItemsByTag(string tag) {
        // Returns the stored list itself, so adding to it changes the group for every later
        // caller.
        if (tagItemGroupDic.ContainsKey(tag)) {
            return tagItemGroupDic[tag];
        }
        Debug.LogError("不包含该Tag的物品信息!");
        return null;
    }

    // 物品升级  
    public void UpGradeItem(int itemId) {
        if (itemDic.ContainsKey(itemId)) {
            itemDic[itemId].group++;
        }
        else {
            Debug.LogError("不包含该Id信息的物品！");
        }
    }

    // 物品集体升级,参数为种类ID，组群id  
    public void UpGradeItem(int itemId, int togroup) {
        if (itemDic.ContainsKey(itemId)) {
            // Adds togroup to the current group rather than setting it: group 1 with togroup 2
            // becomes 3.
            itemDic[itemId].group += togroup;
        }
        else {
            Debug.LogError("不包含该Id信息的物品！");
        }
    }

    // 使用物品  
    public bool UseItem(int itemId, int num) {
        // Takes stock only when enough is held: Count 3 with num 5 logs an error and returns
        // false, with Count still 3.
        if (itemDic.ContainsKey(itemId)) {
            // 若数量充足的时候  
            if (itemDic[itemId].Count >= num) {
                itemDic[itemId].Count -= num;
                return true;
            }
            else {
                Debug.LogError("该item数量不足，使用失败！");
                return false;
            }
        }
        else {
            Debug.LogError("不包含该Id信息的物品！");
            return false;
        }
    }

    // 使用物品  
    public bool UseItem(ZwItemId itemId, int num) {
        if (itemDic.ContainsKey((int)itemId)) {
            // 若数量充足的时候  
            if (itemDic[(int)itemId].Count >= num) {
                itemDic[(int)itemId].Count -= num;
                return true;
            }
            else {
                Debug.LogError("该item数量不足，使用失败！");
                return false;
            }
        }
        else {
            Debug.LogError("不包含该Id信息的物品！");
            return false;
        }
    }

    // 使用多个物品的情况(不可逆)  
    public bool UseItems(List<ZWItem> itemLst) {
        // Two passes: every entry is checked before any Count changes, so a failing check leaves
        // all stock untouched.
        int count = itemLst.Count;
        for (int i = 0; i < count; i++) {
            if (itemDic.ContainsKey(itemLst[i].itemId)) {
                // Entries of the same id are checked against the stock together.
                int total = 0;
                for (int j = 0; j < count; j++) {
                    if (itemLst[j].itemId == itemLst[i].itemId) {
                        total += itemLst[j].Count;
                    }
                }
                // Example: two entries for one id with Count 2 and 3 need at least 5 in stock; a
                // stock of 4 fails the whole call.
                if (itemDic[itemLst[i].itemId].Count < total) {
                    Debug.LogError("数量不足，使用失败！");
                    return false;
                }
            }
            else {
                Debug.LogError("不包含该Id信息的物品！");
                return false;
            }
        }

        // Each entry is subtracted separately, so duplicate ids together take their summed count.
        for (int i = 0; i < count; i++) {
            itemDic[itemLst[i].itemId].Count -= itemLst[i].Count;
        }

        return true;
    }
}
