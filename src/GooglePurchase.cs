/*
 * Forwards each purchase operation to the Android side by command name through UnityCallAndroid,
 * and reads the replies that come back as text in CallBack. Replies have the form flag:info;
 * CallBack splits them, picks the step by flag and appends a readable line to an in-memory log.
 */
using UnityEngine;

public class GooglePurchase : InAppPurchase
{
    string logMsg = string.Empty;

    public void InitIAP(string ProductIDs, string ConsumeProductIDs)
    {
        Debug.Log("GooglePurchase InitIAP");
        UnityCallAndroid.Instance().CallAndroid("InitBilling", ProductIDs, ConsumeProductIDs);
    }

    public void GetAllProduct(string ProductIDs, string ConsumeProductIDs)
    {
        // The product id lists are not passed on; the Android side is sent only the command name.
        UnityCallAndroid.Instance().CallAndroid("QueryAllProduct");
    }

    public void GetAllPurchase()
    {
        UnityCallAndroid.Instance().CallAndroid("QueryAllPurchase");
    }

    public void BuyProduct(string ProductID)
    {
        UnityCallAndroid.Instance().CallAndroid("BuyProduct", ProductID);

    }

    public void ConsumePurchase(string ProductID)
    {
        UnityCallAndroid.Instance().CallAndroid("ConsumePurchase", ProductID);
    }

    public void UnFinishPurchase()
    {
        UnityCallAndroid.Instance().CallAndroid("QueryUnFinish");
    }

    public void AddLog(string log)
    {
        // Each entry is prefixed with a newline, so the log grows by one line per call and is
        // never trimmed.
        logMsg += ("\n" + log);
    }

    public void CallBack(string msg)
    {

        AddLog("Msg:" + msg);

        // A reply without a colon gives -1 here and Substring throws; a non-numeric flag makes
        // int.Parse throw.
        int index = msg.IndexOf(':');
        int flag = int.Parse(msg.Substring(0, index));
        string msgInfo = msg.Substring(index + 1);
        // Example: the reply 2:1,details gives flag 2, msgInfo 1,details and infArray[0] 1, which
        // is logged as a product query failure carrying the whole info.
        string[] infArray = msgInfo.Split(',');

        switch (flag)
        {
            case 1:
                if (msgInfo == "0")
                {
                    AddLog("InitSuccess");
                }
                else
                {
                    AddLog("InitFail");
                }
                break;
            case 2:
                switch (infArray[0])
                {
                    case "0":
                        AddLog("GetAllProductInfosSuccess");
                        break;
                    case "1":
                        AddLog("GetAllProductInfosFail:" + msgInfo);
                        break;
                    case "2":
                        AddLog("GetAllProductInfosError");
                        break;
                    default:
                        break;
                }
                break;
            case 3:
                // Flag 3 logs the same texts as flag 2.
                switch (infArray[0])
                {
                    case "0":

                        AddLog("GetAllProductInfosSuccess");
                        break;
                    case "1":

                        AddLog("GetAllProductInfosFail:" + msgInfo);
                        break;
                    case "2":

                        AddLog("GetAllProductInfosError");
                        break;
                    default:
                        break;
                }
                break;
            case 4://购买步骤
                // Unlike flags 2 and 3, this matches the whole info, so 4:0 logs success but
                // 4:1,reason matches no case and logs nothing beyond the raw message.
                switch (msgInfo)
                {
                    case "0":
                        AddLog("购买成功");
                        break;
                    case "1":
                        AddLog("购买失败，:" + msgInfo);
                        break;
                    case "2":
                        AddLog("购买出错，:" + msgInfo);
                        break;
                    default:
                        break;
                }
                break;
            case 5:
                switch (msgInfo)
                {
                    case "0":
                        AddLog("发货");
                        break;
                    case "1":
                        AddLog("消耗失败，:" + msgInfo);
                        break;
                    default:
                        break;
                }
                break;
            // Flags 6 and 10, and any unknown flag, are recorded only by the raw message line
            // above.
            case 6:
                break;
            case 10:
                break;
            default:
                break;
        }
    }
}
