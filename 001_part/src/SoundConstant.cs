/// <summary>
/// Holds public string constants, grouped by name prefix into GROUP_, SCENE_ and PROP_ entries; in
/// every constant the value is exactly the text of the name after its prefix.
/// </summary>
public class SoundConstant
{
    /// <summary>
    /// Because these are const, C# copies each value into every assembly that uses it at compile
    /// time, so an edited value reaches other assemblies only after they are rebuilt.
    /// </summary>
    public const string GROUP_Music = "Music";
    public const string GROUP_UI = "UI";
    public const string GROUP_FX = "FX";
    /// <summary>
    /// SCENE_Menu is the only constant with the SCENE_ prefix.
    /// </summary>
    public const string SCENE_Menu = "Menu";
    /// <summary>
    /// PROP_ values keep their name's text unchanged, non-Latin characters included, so a name and
    /// its value should be edited together.
    /// </summary>
    public const string PROP_按钮 = "按钮";
    public const string PROP_MainBGM = "MainBGM";
    public const string PROP_GameBGM = "GameBGM";
    public const string PROP_UIBGM = "UIBGM";
    public const string PROP_FishBuble = "FishBuble";
    public const string PROP_CheckScan = "CheckScan";
    public const string PROP_GetFish = "GetFish";
    public const string PROP_DrinkDown = "DrinkDown";
    public const string PROP_ErrorTask = "ErrorTask";
    public const string PROP_ScrollItemRight = "ScrollItemRight";
    public const string PROP_ToyNotTask = "ToyNotTask";
    public const string PROP_SuccessGet = "SuccessGet";
    public const string PROP_CounterBGM = "CounterBGM";
    public const string PROP_好棒 = "好棒";
    public const string PROP_果蔬 = "果蔬";
    public const string PROP_零食 = "零食";
    public const string PROP_日用品 = "日用品";
    public const string PROP_蛋糕 = "蛋糕";
    public const string PROP_饮料 = "饮料";
    public const string PROP_鱼 = "鱼";
    public const string PROP_熟食 = "熟食";
    public const string PROP_衣服 = "衣服";
    public const string PROP_化妆品 = "化妆品";
    public const string PROP_玩具 = "玩具";
    public const string PROP_结账 = "结账";
    /// <summary>
    /// The trailing digit belongs to both name and value, as with Shovle2 below.
    /// </summary>
    public const string PROP_Shovle1 = "Shovle1";
    public const string PROP_Shovle2 = "Shovle2";
    public const string PROP_BasketSwitch = "BasketSwitch";
    public const string PROP_BasketIn = "BasketIn";
    public const string PROP_DrinkTouch = "DrinkTouch";
    public const string PROP_口红 = "口红";
    public const string PROP_腮红 = "腮红";
    public const string PROP_眼影 = "眼影";
    public const string PROP_珠宝 = "珠宝";
    public const string PROP_熟食环境 = "熟食环境";
    public const string PROP_已购买 = "已购买";
    public const string PROP_庆祝 = "庆祝";
    public const string PROP_Need = "Need";
    public const string PROP_不需购买 = "不需购买";
    public const string PROP_已经全部购买 = "已经全部购买";
}
