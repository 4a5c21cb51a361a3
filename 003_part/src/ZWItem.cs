/*
 * Defines the serializable item record loaded from the item table, an ItemType category enum, and
 * ZwItemId start and end ids for each category's id range.
 */
using System;
using UnityEngine;
using DG.Tweening;

// 物品类  
[Serializable]
public class ZWItem {
    public int itemId = 1; // 物品对应的ID，从1开始
    public string name = string.Empty;
    public string spriteName = string.Empty; // 物品对应的spirte名字
    public string description = string.Empty;
    public string type = string.Empty; // 物品的类型
    public int group; // 物品的档次，默认是0，表示普通物品  
    /// <summary>
    /// Count is the held quantity that itemManager raises, lowers and sets to 1 on unlock.
    /// </summary>
    public int Count;
    public string ShelefShowImgName = string.Empty; // 货架显示图
    public string checkSprite = string.Empty;
    public int price = 0; // 物品价格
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

public enum ItemType
{
    FRUIT = 0, //水果
    SNACK = 1, //零食
    COMMODITY = 2, //商品
    CLOTHES = 3, //衣服
    DRINK = 4, //饮料
    TOY = 5, //玩具
    DRESSER = 6, //服饰
    CAKE = 7, //蛋糕
    COOK = 8, //烹饪食品
    FISH = 9,//鱼
    COMMON = 10,//通用
}
/// <summary>
/// FISH and COOKFOOD have equal start and end values, which C# enums allow. The ranges are not
/// declared in numeric order: CLOTHES (250) follows DRESS (270).
/// </summary>
public enum ZwItemId
{
    //水果
    FRUIT_START = 100,
    FRUIT_END = 116,
    //零食
    SNACK_START = 130,
    SNACK_END = 135,
    //饮料
    DRINK_START = 200,
    DRINK_END = 207,
    //玩具
    TOY_START = 220,
    TOY_END = 234,
    //服饰道具
    DRESS_START = 270,
    DRESS_END = 273,
    //成衣
    CLOTHES_START = 250,
    CLOTHES_END = 255,
    //鱼
    FISH_START = 240,
    FISH_END = 240,
    //商品
    COMMODITY_START = 150,
    COMMODITY_END = 167,
    //蛋糕道具
    CAKE_START = 180,
    CAKE_END = 183,
    //烹饪食品
    COOKFOOD_START = 210,
    COOKFOOD_END = 210,
}
