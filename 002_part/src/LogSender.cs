/*
 * Turns gameplay, spending, payment, reward, click and page-navigation events into analytics logs
 * and passes them to Android Java classes. Initialize must run first: it caches the manager that
 * the send methods and the internet check dereference, requests the log flags, subscribes to
 * payment results and two game events, and looks up the Java classes. Most send methods check
 * CanSendLog and the internet, then branch on useNewSDK. The new path runs InitLog, a chain of
 * CallMethod setters and then SendLog; the old path builds one JsonData object and passes its JSON
 * text to addRechargeLogT. The consume and charge logs read the static curPayLog, which callers
 * fill through SaveIntentPayInfo before the action being logged.
 */
using UnityEngine;
using System.Net.Sockets;
using System;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// 日志 LogSender
/// </summary>
public class LogSender : MonoBehaviour
{
	/// <summary>
	/// Default flag payload in the shape onGotInitLog parses: status 1 and a data array of seven
	/// ints.
	/// </summary>
	string initStr_editor = "{\"status\":1,\"data\":[1,1,1,1,1,1,1]}";

	AldeniaManager aldeniaManager;
	/// <summary>
	/// SDK Java class used only by the old path's addRechargeLogT calls.
	/// </summary>
	AndroidJavaClass mJavaClass;
	/// <summary>
	/// Set only when the new SDK is in use and the game runs on Android; while null, the Java calls
	/// in InitLog, SendLog and CallMethod are skipped and only logData is filled.
	/// </summary>
	AndroidJavaClass mLogJavaCls;
	/// <summary>
	/// One int per entry of the init payload's data array, filled by onGotInitLog.
	/// </summary>
	int[] logsFlag;
	/// <summary>
	/// Mirror of the fields set for the log being built on the new path; InitLog recreates it and
	/// SendLog prints it.
	/// </summary>
	JsonData logData;

	float lastTime = 0;//上次发送日志的时间，防止发送过快

	int logCount = 0;//连续发送日志的数量，误操作在短时间内发送了多个日志.

	/// <summary>
	/// It is a copy because curPayLog is one shared static object that SaveIntentPayInfo overwrites
	/// in place, so holding the reference would make the comparison in getExtraData always match.
	/// </summary>
	PayLogInfo lastPayInfo;//上一次发送日志的信息

	/// <summary>
	/// Must be called before any send method, because IsHaveInternet and every useNewSDK branch
	/// dereference aldeniaManager.
	/// </summary>
	public void Initialize ()
	{
		aldeniaManager = AldeniaManager .instance;
		Log.d ("aldeniaManager.aldeniaSDK.isNewSDK="+aldeniaManager.aldeniaSDK.useNewSDK());

		// Registers onGotInitLog as the callback that receives the flag payload from the SDK.
		aldeniaManager.aldeniaSDK.initLogFlag (new AldeniaSDK.OnGetServiceData (onGotInitLog));

		// OnDestroy removes this with a new delegate for the same method; C# delegate removal
		// matches on target and method, so the subscription is undone.
		PaymentManager.instance.onPayResult += new OnPayResult (this.OnPayResult);

		GameEventDispatcher.addListener ("ItemCountChangeEvent", OnItemCountListener);
		GameEventDispatcher.addListener ("G_StartGameEvent", OnStartGameListener);

		mJavaClass = (AndroidJavaClass)aldeniaManager.aldeniaSDK.GetSDKJavaClass ();
		// The LogAPI class is only loaded for the new SDK on Android, so in the editor all
		// new-path logs are only recorded into logData and printed.
		if (aldeniaManager.aldeniaSDK.useNewSDK ()) {
			if (Application.platform == RuntimePlatform.Android) {
				mLogJavaCls = new AndroidJavaClass ("com.joym.gamecenter.sdk.offline.api.LogAPI");
				Log.d ("mLogJavaCls:" + mLogJavaCls);
			}
		}
	}

	/// <summary>
	/// Unsubscribes so that PaymentManager and the event dispatcher stop calling into a destroyed
	/// component.
	/// </summary>
	private void OnDestroy() {
		PaymentManager.instance.onPayResult -= new OnPayResult (this.OnPayResult);
		GameEventDispatcher.removeListener ("ItemCountChangeEvent", OnItemCountListener);
		GameEventDispatcher.removeListener ("G_StartGameEvent", OnStartGameListener);
	}


	/// <summary>
	/// Parses the flag payload into logsFlag. For example, {"status":1,"data":[1,0]} gives logsFlag
	/// {1,0}. Malformed JSON throws from ToObject, which sits outside the try. Errors inside the
	/// try, such as a non-numeric element, are swallowed, and logsFlag may then be left partly
	/// filled.
	/// </summary>
	public void onGotInitLog (string data)
	{
		// An empty payload returns early and leaves logsFlag as it was.
		if (data.Length == 0) {
			return;
		}

		string initData = initStr_editor;
		if (!string.IsNullOrEmpty (data)) {
			initData = data;
		}

		Log.d ("onGotInitLog:" + initData+"_"+data);

		JsonData obj = JsonMapper.ToObject (initData);

		try {
			// Status is compared through its text form, so a numeric 1, as in the default payload,
			// matches "1".
			if (obj ["status"].ToString () == "1") {
				if (obj ["data"].IsArray) {
					JsonData list = obj ["data"];
					logsFlag = new int[list.Count];

					for (int i = 0; i < list.Count; i++) {
						logsFlag [i] = int.Parse (list [i].ToString ());
					}
				}
			}
		} catch (Exception e) {
		}
	}


	/// <summary>
	/// 发送死亡日志
	/// </summary>
	public void sendPlayLog (bool isSuccess = false)
	{		
		if (!CanSendLog (LogType.死亡日志)) {
			return;
		}
		
		if (!IsHaveInternet) {
			return;
		}

		// Each cost item becomes "itemId_count" (item 5 with count 3 gives "5_3"). The array is
		// later serialized as JSON, so a null or empty dictionary sends "[]".
		Dictionary<int,Item> costitems = GameDataManager.getCostItems ();
		string[] strs = new string[0];
		if (costitems != null && costitems.Count > 0) {
			int j = 0;
			strs = new string[costitems.Count];
			foreach (int key in costitems.Keys) {
				strs [j] = costitems [key].itemId + "_" + costitems [key].Count;
				j++;
			}
		}

		int logId = 1;
		int revivalId = -1;	
		int roleId1 = GameDataManager.getCurrentRoleId ();
		int petId1 = -1;
		// The revival item id is read only while the level-in-progress value is positive;
		// otherwise it stays -1.
		if (GameDataManager.getVali (G_DataType.关卡中 ,false)>0) {
			revivalId = GameDataManager.getVali (G_DataType.复活物品ID,false);
		}
		petId1 = GameDataManager.getCurrentPetId ();

		// Falls back to the map generation ID as text when no scene name is stored.
		string deadRoadName = GameDataManager.getValstr (G_DataType.场景名称,false);
		if (string.IsNullOrEmpty (deadRoadName)) {
			deadRoadName = GameDataManager.getVali (G_DataType.地图生成ID,false).ToString ();
		}
		int revieveCount = GameDataManager.getVali (G_DataType.本局复活的次数 ,false);
		int riderId = GameDataManager.getCurrentRiderId ();
		int snowboardId = GameDataManager.getCurrentSnowboardId ();

		string jsonData = "";
		Log.d ("游戏星级：" + GameDataManager.getVali (G_DataType.当前星级 ,false));
		// The new path builds its own hero string through ParseHeroId and sends the map generation
		// ID as the road name, not deadRoadName.
		if (aldeniaManager.aldeniaSDK.useNewSDK ()) {
			InitLog (LogType.死亡日志);
			CallMethod ("setDeathHeroId", ParseHeroId (true));
			CallMethod ("setDeathScore", GameDataManager.getVali (G_DataType.累计分数 ,false));
			CallMethod ("setDeathGameStar", GameDataManager.getVali (G_DataType.当前星级 ,false));
			CallMethod ("setDeathCoinCollection", GameDataManager.getVali (G_DataType.金币收集率 ,false));
			// Prefers the live run distance when it is positive and otherwise uses the stored
			// float. Both are truncated, so 123.9 becomes 123.
			int distance = 0;
			if (DynamicData.RunDistance > 0) {
				distance = (int)DynamicData.RunDistance;
			} else {
				distance = (int)GameDataManager.getValf (G_DataType.本局距离 ,false);
			}
			CallMethod ("setDeathDistance", distance);
			CallMethod ("setDeathRoadName", GameDataManager.getVali (G_DataType.地图生成ID,false));
			CallMethod ("setDeathRevieveCount", GameDataManager.getVali (G_DataType.本局复活的次数 ,false));
			CallMethod ("setDeathItemCosts", JsonMapper.ToJson (strs));
			CallMethod ("setDeathDiamondNum", ItemManager.instance.GetItem(ItemID.DIAMOND).Count);
			CallMethod ("setDeathResult", isSuccess ? 1 : 0);
			CallMethod ("setDeathItems", ItemManager.instance.GetItemDataString ());
			CallMethod ("setDeathGameTime", (int)DynamicData.RunTime);
			CallMethod ("setDeathPath", GameDataManager.getVali (G_DataType.复活Path ,false));
			// Must come after the setters, because InitLog reset logData and the Java log object
			// before them.
			SendLog (LogType.死亡日志);


		} else {
			JsonData sendData = new JsonData ();
			sendData ["logid"] = logId;
			// Joins five ids with underscores. For example, role 3, no revival, pet 7, rider 0 and
			// board 2 give "3_-1_7_0_2".
			sendData ["HeroID"] = roleId1 + "_" + revivalId + "_" + petId1 + "_" + riderId + "_" + snowboardId;
			sendData ["score"] = GameDataManager.getVali (G_DataType.累计分数 ,false);
			sendData ["gameStar"] = GameDataManager.getVali (G_DataType.当前星级 ,false);
			sendData ["coinCollection"] = GameDataManager.getVali (G_DataType.金币收集率 ,false);
			if (DynamicData.RunDistance > 0) {
				sendData ["distance"] = (int)DynamicData.RunDistance;
			} else {
				sendData ["distance"] = (int)GameDataManager.getValf (G_DataType.本局距离 ,false);
			}
			sendData ["deadRoadName"] = deadRoadName;
			sendData ["revieveCount"] = revieveCount;
			sendData ["itemCosts"] = JsonMapper.ToJson (strs);
			sendData ["device"] = SystemInfo.deviceModel.ToString();
			sendData ["diamondNum"] = ItemManager.instance.GetItem(ItemID.DIAMOND).Count;
			sendData ["result"] = isSuccess ? 1 : 0;
			sendData ["items"] = ItemManager.instance.GetItemDataString ();
			sendData ["gameTime"] = (int)DynamicData.RunTime;
			sendData ["playerLevel"] = PlayerUtils.GetInt ("player_level____", 0);
			sendData ["gamemode"] = GameDataManager.getVali (G_DataType.当前游戏场景 ,false);
			sendData ["path"] = GameDataManager.getVali (G_DataType.复活Path ,false);

			jsonData = JsonMapper.ToJson (sendData);
			Log.d ("sendPlayLog:" + jsonData);
			WriteToScreen ("发送了死亡日志：" + jsonData);

			if (mJavaClass!=null) {
				// All old-path logs share addRechargeLogT with an empty second argument; the logid
				// field (1, 2, 3, 5, 6 or 7) tells them apart.
				mJavaClass.CallStatic ("addRechargeLogT", jsonData, "");
			}
		}
	}

	/// <summary>
	/// 发送消费日志
	/// </summary>
	public void sendConsumeLog (int cost, int costItemId, int itemId = -1)
	{
		if (!CanSendLog(LogType.消费日志)) {
			return;
		}
		if (!IsHaveInternet) {
			return;
		}

		int logId = 2;
		// Any non-positive itemId is replaced by the item of the last saved intent.
		if (itemId<=0 && curPayLog!=null) {
			itemId = curPayLog.itemId;
		}
		string jsonData = "";

		if (aldeniaManager.aldeniaSDK.useNewSDK ()) {
			InitLog (LogType.消费日志);
			CallMethod ("setConsumeHeroId", ParseHeroId (false));
			CallMethod ("setConsumeCardNum", costItemId);
			CallMethod ("setConsumeItemId", itemId);
			// CurLevel is -9999 outside a run.
			CallMethod ("setConsumeDistance", CurLevel);
			CallMethod ("setConsumeDiamondNum", cost);
			// Sends PayPos.None as the path only when no intent object exists.
			CallMethod ("setConsumePath", (int)(curPayLog == null ? PayPos.None : curPayLog.path));
			CallMethod ("setConsumeMaxLevel", MaxLevel);
			SendLog (LogType.消费日志);

		} else {
			JsonData sendData = new JsonData ();
			sendData ["logid"] = logId;
			// Besides building the string, getExtraData updates lastPayInfo and lastTime.
			sendData ["HeroID"] = getExtraData ();
			sendData ["itemId"] = itemId;
			sendData ["distance"] = RankManager.instance.highestDistance;
			sendData ["diamondNum"] = cost;
			sendData ["path"] = (int)(curPayLog == null ? PayPos.None : curPayLog.path);
			sendData ["gamemode"] = GameDataManager.getVali (G_DataType.当前游戏场景,false);

			jsonData = JsonMapper.ToJson (sendData);
			Log.d ("sendConsumeLog:" + jsonData);
			WriteToScreen ("发送了消费日志：" + jsonData);

			if (mJavaClass!=null) {
				mJavaClass.CallStatic ("addRechargeLogT", jsonData, "");
			}
		}
	}

	/// <summary>
	/// 发送计费日志
	/// </summary>
	public void sendPaymentLog (int chargeId)
	{
		if (!IsHaveInternet) {
			return;
		}

		try {
			int logId = 3;
			chargeConfig chargeItem = PaymentManager.instance.getChargeItem (chargeId);
			if (chargeItem != null) {
				SDKManager.instance.sdkInstance.pay ((int)chargeItem.money, chargeItem.count, chargeItem.desc, 1);
			}
			float money = PaymentManager.instance.getChargeItem (chargeId).money;
			ChargeItemContent chargeItemContent = PaymentManager.instance.getNearChargeItemContent ();

			string jsonData = "";

			if (aldeniaManager.aldeniaSDK.useNewSDK ()) {
				InitLog (LogType.计费日志);
				CallMethod ("setChargeId", chargeId);
				CallMethod ("setChargeHeroId", ParseHeroId (false));
				CallMethod ("setChargeMoney", money);
				CallMethod ("setChargeLevel", CurLevel);
				CallMethod ("setChargePath", (int)(curPayLog == null ? PayPos.None : curPayLog.path));
				CallMethod ("setChargeMaxLevel", MaxLevel);
				SendLog (LogType.计费日志);
				return;
			} else {
				JsonData sendData = new JsonData ();
				sendData ["logid"] = logId;
				sendData ["chargeId"] = chargeId;
				sendData ["HeroID"] = getExtraData ();
				sendData ["distance"] = RankManager.instance.highestDistance;
				sendData ["money"] = money;
				sendData ["gamemode"] = GameDataManager.getVali (G_DataType.当前游戏场景,false);
				// The old path reports MaxLevel as level, while the new path sends CurLevel as the
				// level and MaxLevel separately.
				sendData ["level"] = MaxLevel;
				sendData ["path"] = (int)(curPayLog == null ? PayPos.None : curPayLog.path);

				jsonData = JsonMapper.ToJson (sendData);
				Log.d ("sendPaymentLog:" + jsonData);
				WriteToScreen ("发送了计费日志：" + jsonData);

				if (mJavaClass!=null) {
					mJavaClass.CallStatic ("addRechargeLogT", jsonData, "");
				}
			}

		} catch (Exception e) {
			Log.d ("sendPaymentLog Exception ===="+e.Message);
		}
	}




	/// <summary>
	/// 发送计费失败日志
	/// </summary>
	public void sendPaymentFailLog (int chargeId)
	{
	}

	/// <summary>
	/// 发送获得物品的日志
	/// </summary>
	public void SendCollectInfo (Item item, int type)
	{
		List<Item> list = new List<Item>();
		list.Add (item);
		SendCollectInfo(list,type);
	}

	/// <summary>
	/// 发送临时活动日志 -- 暂用于抽奖获得物品
	/// </summary>
	/// <param name="type">1-在选择界面抽的物品，2-获取新蛋的物品</param>
	/// <param name="level">1-普通抽，2-高级抽，3-终极抽</param>
	/// <param name="items">items 信息字符串[格式为items[0].itemId + "_" + items[0].Count]</param>
	public void SendTmpLog (int type,int level,int getPetId, List<Item> items)
	{
		if (!CanSendLog(LogType.临时日志)) {
			return;
		}
		
		if (!IsHaveInternet) {
			return;
		};
		int logId = 6;


		int revivalId = -1;	
		int roleId1 = GameDataManager.getCurrentRoleId ();
		int petId1 = -1;
		if (GameDataManager.getVali (G_DataType.关卡中 ,false)>0) {
			revivalId = GameDataManager.getVali (G_DataType.复活物品ID,false);
		}
		petId1 = GameDataManager.getCurrentPetId ();

		string deadRoadName = GameDataManager.getValstr (G_DataType.场景名称,false);
		if (string.IsNullOrEmpty (deadRoadName)) {
			deadRoadName = GameDataManager.getVali (G_DataType.地图生成ID,false).ToString ();
		}
		int revieveCount = GameDataManager.getVali (G_DataType.本局复活的次数 ,false);

		string jsonData = "";
		string _items = "";
		if (items != null) {
			int _countF = items.Count;
			for (int i = 0; i < _countF; i++) {
				Item item = items [i];
				_items += (item.itemId + "_" + item.Count) + ",";
			}
		}

		int riderId = GameDataManager.getCurrentRiderId ();
		int snowboardId = GameDataManager.getCurrentSnowboardId ();

		if (aldeniaManager.aldeniaSDK.useNewSDK ()) {
			InitLog (LogType.临时日志);
			CallMethod ("setSnapHeroId", ParseHeroId (true));
			CallMethod ("setSnapItems", _items);
			CallMethod ("setSnapType", type);
			CallMethod ("setSnapLevel", level);
			// The pet id is sent as text, which selects the string overload of CallMethod.
			CallMethod ("setSnapPetId", getPetId + "");
			SendLog (LogType.临时日志);
		} else {
			JsonData sendData = new JsonData ();
			sendData ["logid"] = logId;
			sendData ["HeroID"] = roleId1 + "_" + revivalId + "_" + petId1 + "_" + riderId + "_" + snowboardId;
			sendData ["items"] = _items;
			sendData ["type"] = type;
			sendData ["level"] = level;
			sendData ["petId"] = getPetId;
			sendData ["gamemode"] = GameDataManager.getVali (G_DataType.当前游戏场景 ,false);

			jsonData = JsonMapper.ToJson (sendData);
			Log.d ("SendTmpLog:" + jsonData);
			WriteToScreen ("发送了临时日志：" + jsonData);

			if (mJavaClass != null) {
				mJavaClass.CallStatic ("addRechargeLogT", jsonData, "");
			}
		}

	}


	/// <summary>
	/// 发送点击日志 -- 统计商店的使用率（暂时进入时）
	/// </summary>
	/// <param name="page">若为打开界面，则为true，按了确定按钮，则为false</param>
	/// <param name="uniqueId">Unique identifier. 默认0</param>
	public void SendDebugLog (bool page, int uniqueId, string param = "")
	{
		if (!CanSendLog(LogType.点击日志)) {
			return;
		}
		
		if (!IsHaveInternet) {
			return;
		};
		int logId = 7;
		int revivalId = -1;
		int roleId1 = GameDataManager.getCurrentRoleId ();
		int petId1 = -1;
		
		if (GameDataManager.getVali (G_DataType.关卡中 ,false)>0) {
			revivalId = GameDataManager.getVali (G_DataType.复活物品ID,false);
		}
		petId1 = GameDataManager.getCurrentPetId ();
		int riderId = GameDataManager.getCurrentRiderId ();
		int snowboardId = GameDataManager.getCurrentSnowboardId ();

		string jsonData = "";
		if (aldeniaManager.aldeniaSDK.useNewSDK ()) {
			InitLog (LogType.点击日志);
			CallMethod ("setClickHeroId", ParseHeroId (true));
			CallMethod ("setClickId", uniqueId);
			CallMethod ("setClickPage", page ? 103 : 104);
			// The new path always sets param, while the old path below adds it only when it is
			// non-empty.
			CallMethod ("setClickParam", param);
			SendLog (LogType.点击日志);
		} else {
			JsonData sendData = new JsonData ();
			sendData ["logid"] = logId;
			sendData ["HeroID"] = roleId1 + "_" + revivalId + "_" + petId1 + "_" + riderId + "_" + snowboardId;
			sendData ["page"] = page ? 103 : 104;
			sendData ["id"] = uniqueId;
			if (!string.IsNullOrEmpty (param)) {
				sendData ["param"] = param;
			}

			jsonData = JsonMapper.ToJson (sendData);
			Log.d ("SendDebugLog:" + jsonData);

			if (mJavaClass!=null) {
				mJavaClass.CallStatic ("addRechargeLogT", jsonData, "");
			}
		}
	}





	/// <summary>
	/// 发送界面跳转日志 
	/// </summary>
	/// <param name="isPage">==true表示为界面, 否则为弹出窗口</param>
	/// <param name="from">From 界面.</param>
	/// <param name="to">To界面.</param>
	/// <param name="mark">Mark 备注</param>
	public void SendPageLog (bool isPage, string from, string to, string mark)
	{
		if (!CanSendLog(LogType.页面跳转日志)) {
			return;
		}

		Log.d ("发送界面跳转日志 ： "+from+"__"+to+"__"+mark);

		InitLog (LogType.页面跳转日志);
		CallMethod ("setPageType", isPage ? 1 : 2);
		CallMethod ("setPageFrom", from);
		CallMethod ("setPageTo", to);
		CallMethod ("setPageRemark", mark);
		SendLog (LogType.页面跳转日志);
	}



	#region other logs

	/// <summary>
	/// Output log (log id 5). items must be non-null, since its Count is read directly. The string
	/// is built in the same "id_count," form as in SendTmpLog.
	/// </summary>
	public void SendCollectInfo (List<Item> items, int type)
	{
		if (!CanSendLog(LogType.产出日志)) {
			return;
		}
		
		if (!IsHaveInternet) {
			return;
		};
		int logId = 5;
		int _count = items.Count;
		
		Item item;
		string _items = "";
		for (int i = 0; i < _count; i++) {
			item = items [i];
			_items += (item.itemId + "_" + item.Count) + ",";
		}
		string jsonData = "";

		if (aldeniaManager.aldeniaSDK.useNewSDK ()) {
			InitLog (LogType.产出日志);
			CallMethod ("setOutPutType", type);
			CallMethod ("setOutPutItems", _items);
			CallMethod ("setOutPutGamemode", GameDataManager.getVali (G_DataType.当前游戏场景 ,false));
			SendLog (LogType.产出日志);
		} else {
			JsonData sendData = new JsonData ();
			sendData ["logid"] = logId;
			sendData ["type"] = type;
			sendData ["items"] = _items;
			sendData ["gamemode"] = GameDataManager.getVali (G_DataType.当前游戏场景 ,false);

			jsonData = JsonMapper.ToJson (sendData);
			Log.d ("SendCollectInfo:" + jsonData);

			WriteToScreen ("发送了收集日志：" + jsonData);


			if (mJavaClass!=null) {
				mJavaClass.CallStatic ("addRechargeLogT", jsonData, "");
			}
		}
	}

	#endregion

	/// <summary>
	/// Returns true for every log type, so the CanSendLog checks in the send methods never stop a
	/// log.
	/// </summary>
	bool CanSendLog (LogType type)
	{
		return true;
	}

	bool IsHaveInternet {
		get {
			return aldeniaManager.aldeniaSDK.IsHaveInternet;
		}
	}

	/// <summary>
	/// Builds "type_itemId_level_pos_gamemode_mapId", followed by "_extra" when extra is set. For
	/// example, type 2, item 10, level 1, pos 0, mode 1 and map 4 give "2_10_1_0_1_4". It also
	/// compares the intent with the previous snapshot to warn about stale intents. Any exception
	/// returns "".
	/// </summary>
	private string getExtraData ()
	{
		if (curPayLog == null) {
			Log.e ("没有设置当前消费/重新信息的目的");
			return "";
		}
		string EXData = "";
		try {
			EXData = curPayLog.type + "_" + curPayLog.itemId + "_" + curPayLog.level + "_" + curPayLog.pos + "_" + GameDataManager.getVali (G_DataType.当前游戏场景,false)+"_"+GameDataManager.getVali (G_DataType.地图生成ID,false);
			if(!string.IsNullOrEmpty(curPayLog.extra))
			{EXData += "_"+curPayLog.extra;}
			// Calls within 0.1 s of the previous one skip the comparison, so back-to-back logs for
			// one intent raise no warning.
			if (lastPayInfo!=null && Time.realtimeSinceStartup - lastTime > 0.1f) {
				if (lastPayInfo != null &&
					lastPayInfo.type == curPayLog.type &&
					lastPayInfo.itemId == curPayLog.itemId &&
					lastPayInfo.level == curPayLog.level &&
					lastPayInfo.pos == curPayLog.pos &&
					lastPayInfo.extra.Equals (curPayLog.extra) && 
					lastPayInfo.time == curPayLog.time && 
					lastPayInfo.path == curPayLog.path) {
					Log.e ("Current log-info equal with last , Are you sure have call SaveIntentPayInfo for this SendLog , please check your code ! ");
				}
			}
			// Takes the snapshot after the comparison, so the next call compares against this
			// intent.
			lastTime = Time.realtimeSinceStartup;
			lastPayInfo = PayLogInfo.copy (curPayLog);
		} catch {
			Debug.LogError ("解析玩家消费/计费信息的时候报错了！！~");
			EXData = "";
		}

		return EXData;
	}






	/// <summary>
	/// One object shared by every LogSender and mutated in place by SaveIntentPayInfo. It starts as
	/// a default instance, and this class never sets it to null.
	/// </summary>
	static private PayLogInfo curPayLog = new PayLogInfo ();


	/// <summary>
	/// Call this before the purchase or spend that triggers a consume or charge log, since those
	/// logs read these fields. time holds whole seconds since startup, truncated.
	/// </summary>
	public static void SaveIntentPayInfo (PayReason reason, int itemId, int itemLevel, int param2, PayPos path, string extra = "")
	{
		curPayLog.type = (int)reason;
		curPayLog.itemId = itemId;
		curPayLog.level = itemLevel;
		curPayLog.pos = param2;
		curPayLog.extra = extra;
		curPayLog.path = path;
		curPayLog.time = (int)Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Returns the shared curPayLog itself, not lastPayInfo, so changes made through it alter the
	/// next log.
	/// </summary>
	public PayLogInfo LastPayInfo {
		get{ return curPayLog; }
	}


	public void sendCurrencyCostLog (int itemID, float distance = -1f)
	{

	}


	public void OnPayResult (int requestCode, int resultCode, int chargeId,bool alreadyAddToUserData)
	{
		// Only resultCode 1 counts as success and sends the payment log.
		if (resultCode == 1) {
			sendPaymentLog (chargeId);
		} else {
			sendPaymentFailLog (chargeId);
		}
	}

	/// <summary>
	/// Only consumptions flagged needSendLog for apples or diamonds are logged. The count is
	/// negated to form the cost, so nums of -5 becomes 5.
	/// </summary>
	public void OnItemCountListener (object sender, GameEvent evt)
	{
		ItemCountChangeEvent itemCountEvent = (ItemCountChangeEvent)evt;

		if (itemCountEvent.isConsume && itemCountEvent.needSendLog) {
			if (itemCountEvent.itemId == ItemID.APPLE || itemCountEvent.itemId == ItemID.DIAMOND) {
				sendConsumeLog (-itemCountEvent.nums, (int)itemCountEvent.itemId);
			}
		}
	}

	/// <summary>
	/// Each game start sends a click log with page 104, id 999 and the level id as text.
	/// </summary>
	void OnStartGameListener (object sender, GameEvent evt)
	{
		G_StartGameEvent e1 = (G_StartGameEvent)evt;

		SendDebugLog (false, 999, "" + e1.curLevelId);
	}

	/// <summary>
	/// 将需要打印的信息打印到屏幕
	/// </summary>
	/// <param name="message">Message.</param>
	void WriteToScreen (string message)
	{
	}

	/// <summary>
	/// 页面跳转的日志监听
	/// </summary>
	void OnPageChangeEvent (string from, string to, string mark)
	{
		SendPageLog (true, from, to, mark);
	}


	/// <summary>
	/// Resets logData so no field from the previous log carries over, then starts a Java log of the
	/// given type.
	/// </summary>
	void InitLog (LogType type)
	{
		logData = new JsonData ();
		if (mLogJavaCls!=null) {
			mLogJavaCls.CallStatic ("initLogT", (int)type);
		}
	}

	/// <summary>
	/// Prints the recorded fields, then asks Java to send the log of this type, passing
	/// "OnSendLogResult" as the result method name.
	/// </summary>
	void SendLog (LogType type)
	{
		if (logData == null) {
			Log.w ("日志信息为空?");
		} else {
			Log.w ("sendLog : " + logData.ToJson ());
		}

		if (mLogJavaCls!=null) {
			mLogJavaCls.CallStatic ("sendLogT", (int)type, "OnSendLogResult");
		}
	}

	void OnSendLogResult (string result)
	{
	}

	/// <summary>
	/// In-game form is "role_roleLv_pet_petLv_pet1_pet1Lv_ride_rideLv_mode", where pet1 is the
	/// stored revival item id and each level is -1 when its id is not positive. The board stands in
	/// for the rider when there is no rider: role 3 at level 2, no pets, rider 0, board 9 at level
	/// 4 and mode 1 give "3_2_0_-1_0_-1_9_4_1". The out-of-game form is
	/// "type_itemId_level_0_0_mode", taken from curPayLog.
	/// </summary>
	string ParseHeroId (bool isGaming)
	{
		if (isGaming) {
			int d = GameDataManager.getCurrentRiderId ();
			int sd = GameDataManager.getCurrentSnowboardId ();
			int role = GameDataManager.getCurrentRoleId ();

			//宠物ID
			int pet1 = -1;
			pet1 = GameDataManager.getVali (G_DataType.复活物品ID, false);
			int cPet = GameDataManager.getCurrentPetId ();

			int roleLv = ItemManager.instance.GetItem (role).Level;
			int petlv = -1;

			int dL = -1;
			int pet1Lv = -1;
			int spd1Lv = -1;
			if (cPet > 0) {
				petlv = ItemManager.instance.GetItem (cPet).Level;
			}
			if (d > 0) {
				dL = ItemManager.instance.GetItem (d).Level;
			}
			if (pet1 > 0) {
				pet1Lv = ItemManager.instance.GetItem (pet1).Level;
			}
			if (sd > 0) {
				spd1Lv = ItemManager.instance.GetItem (sd).Level;
			}
			Log.e (sd + "__" + d);
			if (sd > 0 && d <= 0) {//如果没骑乘物
				d = sd;
				dL = spd1Lv;
			}
			return role + "_" + roleLv + "_" + cPet + "_" + petlv + "_" + pet1 + "_" + pet1Lv + "_" + d + "_" + dL + "_" + GameDataManager.getVali (G_DataType.当前游戏场景 ,false);
		}

		if (curPayLog == null) {
			Log.e ("没有设置当前消费/充值信息的目的");
			return "";
		}

		string HeroID = curPayLog.type + "_" + curPayLog.itemId + "_" + curPayLog.level + "_" + 0 + "_" + 0 + "_" + GameDataManager.getVali (G_DataType.当前游戏场景 ,false);
		return HeroID;
	}

	/// <summary>
	/// -1 when the item is missing, 0 before level mode has been entered, and otherwise the item
	/// count plus one (count 4 gives 5).
	/// </summary>
	int MaxLevel {
		get {
			int maxLevel = -1;
			if (ItemManager.instance.GetItem (ItemID.无尽之路) == null) {
				return maxLevel;
			}
			maxLevel = 0;
			if (GameDataManager.HasEnterLevelMode) {
				maxLevel = ItemManager.instance.GetItem (ItemID.无尽之路).Count + 1;
			}

			return maxLevel;
		}
	}

	/// <summary>
	/// The map generation ID during a run; -9999 otherwise.
	/// </summary>
	int CurLevel {
		get {
			if (GameDataManager.CurrentGaming) {
				return GameDataManager.getVali (G_DataType.地图生成ID ,false);
			}		
			return -9999;
		}
	}

	#region log method
	/// <summary>
	/// Each overload records the value in logData and then calls the Java static method of the same
	/// name. InitLog must run first so logData is not null. A failing Java call is logged and
	/// swallowed, so the remaining setters still run.
	/// </summary>
	void CallMethod (string method, string param)
	{
		logData [method] = param;
		if (mLogJavaCls!=null) {
			try {
				mLogJavaCls.CallStatic (method, param);
			} catch (Exception e) {
				Log.e ("调用日志方法(string) :: " + method + " 发生了错误。" + (e == null ? "" : e.Message));
			}		
		}
	}

	void CallMethod (string method, int param)
	{
		logData [method] = param;
		if (mLogJavaCls!=null) {
			try {
				mLogJavaCls.CallStatic (method, param);
			} catch (Exception e) {
				Log.e ("调用日志方法(int) :: " + method + " 发生了错误。" + (e == null ? "" : e.Message));
			}	
		}
	}

	void CallMethod (string method, float param)
	{
		// Stored as double because LitJson's JsonData has no float conversion.
		logData [method] = (double)param;
		if (mLogJavaCls!=null) {
			try {
				mLogJavaCls.CallStatic (method, param);
			} catch (Exception e) {
				Log.e ("调用日志方法(float) :: " + method + " 发生了错误。" + (e == null ? "" : e.Message));
			}		
		}
	}

	#endregion



}

/// <summary>
/// Holds a UI panel name constant.
/// </summary>
public class PanelType
{
	public const string Rank_UI = "RankUI";
}

/// <summary>
/// Snapshot of one payment or spend intent, filled by SaveIntentPayInfo and read by getExtraData
/// and ParseHeroId.
/// </summary>
public class PayLogInfo
{
	public int type;
	public int itemId;
	public int level;
	public int pos;
	public string extra = "";
	public PayPos path;
	public int time;

	/// <summary>
	/// Field-by-field copy into a new object; the extra string is shared, which is harmless because
	/// strings are immutable.
	/// </summary>
	public static PayLogInfo copy (PayLogInfo obj)
	{
		return new PayLogInfo () {
			type = obj.type, 
			itemId = obj.itemId, 
			level = obj.level,
			pos = obj.pos,
			extra = obj.extra,
			path = obj.path,
			time = obj.time
		};
	}
}
