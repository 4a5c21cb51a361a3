/// <summary>
/// Holds the string names of each UI panel, from the main menu to the loading screen. Other code
/// can use these constants in place of literals such as "SnackUI". MainUI's value is "MainsUI".
/// Every other constant's value matches its field name.
/// </summary>
public class UIPanelName
{
    // ----------拆分到UI---------------
    // 主界面
    public const string MainUI = "MainsUI";
    // 关于界面
    public const string AboutUI = "AboutUI";
    // 认证界面
    public const string AuthenticationUI = "AuthenticationUI";
    // 超市界面
    public const string GameUI = "GameUI";
    // 水果界面
    public const string SelectFruitUI = "SelectFruitUI";
    // 零食界面
    public const string SnackUI = "SnackUI";
    // 商品界面
    public const string CommodityUI = "CommodityUI";
    // 蛋糕界面
    public const string CakeUI = "CakeUI";
    // 饮料界面
    public const string DrinkUI = "DrinkUI";
    // 熟食界面
    public const string CookUI = "CookUI";
    // 玩具界面
    public const string ToyUI = "ToyUI";
    // 鱼界面
    public const string FishUI = "FishUI";
    // 衣物界面
    public const string ClothesUI = "ClothesUI";
    // 自选柜台界面
    public const string DresserUI = "DresserUI";
    // 收银界面
    public const string CounterUI = "CounterUI";
    // 加载界面
    public const string LoadingUI = "LoadingUI";
}
