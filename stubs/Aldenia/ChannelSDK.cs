// Stands in for the channel SDK's billing (the SDK an SDKType names). It answers unpaid: only a test's own
// call to PayNext() lets the next pay go through. The answer is reported to onPayFinished.
using UnityEngine;

public class ChannelSDK
{
    public delegate void PayFinished(int requestCode, int resultCode, int money, int count, string desc);

    public const int PAID = 1;
    public const int UNPAID = 0;

    static bool payNext;

    public readonly string channel;
    public event PayFinished onPayFinished;

    public ChannelSDK(string channel)
    {
        this.channel = channel;
    }

    public static void PayNext()
    {
        payNext = true;
    }

    public void pay(int money, int count, string desc, int requestCode)
    {
        int result = payNext ? PAID : UNPAID;
        payNext = false;
        Debug.Log(channel + " pay(" + money + ", " + count + ", " + desc + ", " + requestCode + ") -> " + (result == PAID ? "paid" : "unpaid"));
        if (onPayFinished != null)
        {
            onPayFinished(requestCode, result, money, count, desc);
        }
    }
}
