// Stand-in for MetaUnity, the native iOS store plugin that ApplePurchase calls. The store behind it
// is a billing stand-in: it answers at once the way a native plugin does, by UnitySendMessage to
// the object named "SDKHelper", method "SDKCallback", in the "PL_IAP:<command>,<code>[,...]"
// format (code 0 = success). It knows no prices, so a product query answers code 1 (no info);
// a purchase answers "PL_IAP:PL_Buy,1,<id>", unpaid, unless a test has set
// UnityEngine.BillingStandIn.AnswerPaid.
using UnityEngine;

public static class MetaUnity
{
    public static void GetProductsInfo(string productIds)
    {
        Answer("PL_IAP:PL_IAPINIT,0");
        Answer("PL_IAP:PL_GetInfo,1");
    }

    public static void BuyItem(string productId)
    {
        Answer("PL_IAP:PL_Buy," + (BillingStandIn.AnswerPaid ? "0," : "1,") + productId);
    }

    public static void Restore()
    {
        Answer("PL_IAP:PL_Restore,0");
    }

    public static void UnFinished()
    {
        Answer("PL_IAP:PL_UnFinish,0");
    }

    static void Answer(string msg)
    {
        GameObject receiver = GameObject.Find("SDKHelper");
        if (receiver != null)
            receiver.SendMessage("SDKCallback", msg);
        else
            Debug.Log("MetaUnity: no SDKHelper object for " + msg);
    }
}
