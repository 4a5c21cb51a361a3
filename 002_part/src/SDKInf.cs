/*
 * Declares the shared enums, interfaces and delegates through which UI, payment, logging and
 * platform code talk to each other; none of it holds logic or state. UIInf gives panel and alert
 * access plus showNotePanel, which takes a NOTE_FROM and NOTE_REASON pair.
 * OnPaymentCallBack.ShowConfirm is handed an OnConfirmPaymentListener whose OnConfirm or OnCancel
 * answers the prompt, and IOSInf receives in-app purchase outcomes.
 */
using UnityEngine;


public enum NOTE_REASON { 
    NO_NET=0
}

public enum NOTE_FROM
{
    GET_CD_KEY = 0,
    OPEN_RANK,
    GET_RANK_DATA,
    OPEN_GAME_CENTER,
}
public interface UIInf{
    void ShowAlertTip(string message);
    void ShowPanel(string panelName, int depth = 0);
    GameObject getPanel(string panelName);
    void showNotePanel(NOTE_FROM from, NOTE_REASON reason, string data = "");
}
public interface GameDataInf{
    void showNotePanel(NOTE_FROM from, NOTE_REASON reason, string data = "");
}
internal enum DealPayReason
{
    	解锁=0,
	升级=1,
	一键满级=2,
	购买物品=3
}
internal enum LogType
{
    /// <summary>
    /// Members without an initializer take the previous value plus one, so 消费日志 is 2, 计费日志 3, and
    /// after 产出日志=5 come 6, 7 and 8; the values 4 and 9 belong to no member.
    /// </summary>
    死亡日志=1,
    消费日志,
    计费日志,
    产出日志=5,
    临时日志,
    点击日志,
    页面跳转日志,
    界面展示日志=10
}
public enum LogGameModel{
    主界面,
    无尽模式,
    冒险模式,
    竞技场模式
}
public enum SDKType
{
    None,
    Qihoo,
    Baidu,
    QQ,
    PPS,
    AnZhi,
    Momo,
    LeTV
}
public enum PayConfirmType
{
    No=-1,
    All=1,
    Virtual=2
}
public enum PayPos
{
    /// <summary>
    /// Negative values mark an undefined or absent position; 游戏自定义开始 jumps to 30, leaving 25 to 29
    /// unassigned.
    /// </summary>
    UnDefine=-2,
    None=-1,
    AD=1,
    选人界面=2,
    武器界面=3,
    宠物界面=4,
    坐骑界面=5,
    换肤界面=6,
    选关界面=7,
    关前推送界面=8,
    结算推送界面=9,
    升级界面=10,
    游戏中升级界面=11,
    商店界面=12,
    十连抽界面=13,
    大转盘界面=14,
    VIP界面=15,
    运行界面=16,
    死亡复活界面=17,
    提升能力界面=18,
    账号升级界面=19,
    掉落礼包=20,
    大礼包界面=21,
    关卡结算界面=22,
    翻牌界面=23,
    结束重新开始游戏界面=24,
    游戏自定义开始=30,
}
public enum PayReason
{
    /// <summary>
    /// Numbering starts at 1, so Unlock_Level is 2, Upgrade_Weapon 3 and Upgrade_Role 4; no member
    /// is 0, so default(PayReason) matches none of them.
    /// </summary>
    Buy = 1,
    Unlock_Level,
    Upgrade_Weapon,
    Upgrade_Role
}
public enum ChargeType
{
    NONE = 0,
    ITEM = 1,
    UPGRADE = 2,
    ONEKEY_UPGRADE = 3,
    MULTIPLE = 4,
    ALL = 5
}
public interface IOSInf
{
    //内购成功
    void OnIOSPaySuccess(int chargeId, int param1, string productIdentifier);
    //内购失败
    void OnIOSPayFail(string message);
}
public delegate void OnPayEvent(bool isReq);
public delegate void OnPayHandleResult(int resultCode, int charId, int price);
public interface OnPaymentCallBack
{
    void ShowConfirm(int requestCode,int chargeId,OnConfirmPaymentListener listener,string msg=null);
}
public delegate void OnLoadResult();
public interface OnConfirmPaymentListener
{
    void OnConfirm();
    void OnCancel();
}
public delegate void OnPayResult(int requestCode, int resultCode, int chargeId, bool alreadyAddToUserData);
public interface OnCostCurrencyListener {
    void OnCost(int reqCode, ItemID itemId, int requestCount, string message, CallBack_Void_B onResult);
}
//-----------获取竞技场数据-----------
public delegate void GetCompetitionDataCallback(CompetitionData data);

public interface IOpenTresureBox
{
    void SendCardToServer();
    void GetItems(Item[] itemArr);
}
