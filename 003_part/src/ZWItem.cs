using System;
using UnityEngine;

// 物品类  
[Serializable]
public class ZWItem {
    /// <summary>
    /// Ids are expected to start at 1.
    /// </summary>
    public int itemId = 1; // 物品对应的ID，从1开始
    public string name = string.Empty;
    public string spriteName = string.Empty; // 物品对应的spirte名字
    public string description = string.Empty;
    public string type = string.Empty; // 物品的类型
    /// <summary>
    /// 0 means an ordinary item.
    /// </summary>
    public int group; // 物品的档次，默认是0，表示普通物品  
    public int Count;
    public string ShelefShowImgName = string.Empty; // 货架显示图
    public string checkSprite = string.Empty;
    public int price = 0; // 物品价格
    /// <summary>
    /// Both constructors fill placeholder name, sprite and description text.
    /// </summary>
    public ZWItem() {
        name = "物品名称";
        spriteName = "物品图片名";
        description = "物品描述信息";
    }
    public ZWItem(int itemId) {
        name = "物品名称";
        spriteName = "物品图片名";
        description = "物品描述信息";
        this.itemId = itemId;
    }
}
