using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// A row of the charge table, Resources/Config/charge.json.
/// </summary>
public class chargeConfig
{
	public int id;
	public float money;
	public int count;
	public string desc;
}

/// <summary>
/// What the channel SDK last answered for a pay: the charge paid for (null when none matches) and its result.
/// </summary>
public class ChargeItemContent
{
	public int chargeId;
	public chargeConfig charge;
	public int resultCode;
}

/// <summary>
/// The charge table and the pay results the channel SDK reports.
/// </summary>
public class PaymentManager
{
	public static readonly PaymentManager instance = new PaymentManager ();

	public event OnPayResult onPayResult;

	List<chargeConfig> charges;
	ChargeItemContent nearContent;

	List<chargeConfig> Charges {
		get {
			if (charges == null) {
				TextAsset table = Resources.Load<TextAsset> ("Config/charge");
				charges = table == null ? new List<chargeConfig> () : JsonMapper.ToObject<List<chargeConfig>> (table.text);
			}
			return charges;
		}
	}

	/// <summary>
	/// null when the table has no charge with that id.
	/// </summary>
	public chargeConfig getChargeItem (int chargeId)
	{
		return Charges.Find (c => c.id == chargeId);
	}

	public ChargeItemContent getNearChargeItemContent ()
	{
		return nearContent;
	}

	/// <summary>
	/// The channel SDK's answer to a pay. The charge is the table row with the money, count and desc
	/// paid for (chargeId -1 when none has them); the answer goes on to onPayResult.
	/// </summary>
	public void OnChannelPay (int requestCode, int resultCode, int money, int count, string desc)
	{
		chargeConfig charge = Charges.Find (c => (int)c.money == money && c.count == count && c.desc == desc);
		nearContent = new ChargeItemContent { chargeId = charge == null ? -1 : charge.id, charge = charge, resultCode = resultCode };
		if (onPayResult != null) {
			onPayResult (requestCode, resultCode, nearContent.chargeId, false);
		}
	}
}

/// <summary>
/// The channel SDK the game runs with (none until SetSDK names one).
/// </summary>
public class SDKManager
{
	public static readonly SDKManager instance = new SDKManager ();

	public ChannelSDK sdkInstance { get; private set; }

	/// <summary>
	/// Its pay answers are reported through PaymentManager.
	/// </summary>
	public void SetSDK (SDKType type)
	{
		sdkInstance = null;
		if (type != SDKType.None) {
			sdkInstance = new ChannelSDK (type.ToString ());
			sdkInstance.onPayFinished += PaymentManager.instance.OnChannelPay;
		}
	}
}
