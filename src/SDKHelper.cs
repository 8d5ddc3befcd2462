using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Front end to the platform SDKs: analytics events and the in-app purchase store.
/// The store's answers come back only as text through SDKCallback: "PL_IAP:command,code[,...]"
/// messages (code 0 = success), and the "flag:info" replies of the Android side that
/// UnityCallAndroid relays. A real-money item is delivered only when the store answers paid.
/// </summary>
public class SDKHelper : SingletonComponent<SDKHelper>
{
    /// <summary>
    /// Native store plugins address their answers to this object by name.
    /// </summary>
    const string ObjectName = "SDKHelper";
    /// <summary>
    /// Store page opened by Rate.
    /// </summary>
    const string RateURL = "https://studio.example/";

    InAppPurchase inAppPurchase;
    /// <summary>
    /// Display price by product id, e.g. "$4.99", filled by the store's PL_GetInfo answer.
    /// </summary>
    Dictionary<string, string> prices = new Dictionary<string, string>();
    MainShopItemInfo buyingItem;
    UnityAction buyingCallBack;

    /// <summary>
    /// Creates the purchase implementation. The desktop build uses SteamMobilePurchase: it prices
    /// the products from the shop table and sends purchases through UnityCallAndroid, whose
    /// replies come back here.
    /// </summary>
    public void InitSDK()
    {
        gameObject.name = ObjectName;
        inAppPurchase = new SteamMobilePurchase();
        UnityCallAndroid.AndroidCallUnityEvent = SDKCallback;
        Debug.Log("SDKHelper InitSDK");
    }

    /// <summary>
    /// Hands the store every real-money product id (comma-separated); the coin packs are the
    /// consumable ones.
    /// </summary>
    public void InitProduct()
    {
        List<string> productIDs = new List<string>();
        List<string> consumeProductIDs = new List<string>();
        foreach (MainShopItemInfo itemInfo in MainShopItemInfoDictionary.GetParamList())
        {
            if (itemInfo.Money > 0)
            {
                productIDs.Add(itemInfo.GoogleProductID);
                if (itemInfo.Type == MainShopItemType.Gem)
                {
                    consumeProductIDs.Add(itemInfo.GoogleProductID);
                }
            }
        }
        inAppPurchase.InitIAP(string.Join(",", productIDs), string.Join(",", consumeProductIDs));
    }

    public void CheckUnFinished()
    {
        inAppPurchase.UnFinishPurchase();
    }

    public void Restore()
    {
        inAppPurchase.GetAllPurchase();
    }

    public void Rate()
    {
        Utils_NetWork.JunpToURL(RateURL);
    }

    /// <summary>
    /// The store's display price of a real-money item, or Global.ItemNotAvailableKey while the
    /// store has sent none.
    /// </summary>
    public string GetItemPrice(MainShopItemInfo itemInfo)
    {
        string price;
        if (itemInfo.GoogleProductID != null && prices.TryGetValue(itemInfo.GoogleProductID, out price))
        {
            return price;
        }
        return Global.ItemNotAvailableKey;
    }

    /// <summary>
    /// Starts a real-money purchase. The item is delivered through GameManager.BuyItem, and
    /// onBought runs, only when the store answers paid.
    /// </summary>
    public void BuyItemByMoney(MainShopItemInfo itemInfo, UnityAction onBought)
    {
        buyingItem = itemInfo;
        buyingCallBack = onBought;
        Debug.Log("SDKHelper BuyItemByMoney " + itemInfo.GoogleProductID);
        inAppPurchase.BuyProduct(itemInfo.GoogleProductID);
    }

    /// <summary>
    /// Receives the store's answers: "PL_IAP:PL_GetInfo,0,id,$price,id,$price..." keeps the
    /// prices and "PL_IAP:PL_Buy,code,id" ends a purchase; any other text is an Android reply
    /// ("flag:info") and goes to the purchase class's CallBack, where flag 4 ends a purchase
    /// (info "0" = paid).
    /// </summary>
    public void SDKCallback(string message)
    {
        Debug.Log("SDKCallback " + message);
        if (message.StartsWith("PL_IAP:"))
        {
            string[] infos = message.Substring("PL_IAP:".Length).Split(',');
            switch (infos[0])
            {
                case "PL_GetInfo":
                    if (infos[1] == "0")
                    {
                        for (int i = 2; i + 1 < infos.Length; i += 2)
                        {
                            prices[infos[i]] = infos[i + 1];
                        }
                    }
                    break;
                case "PL_Buy":
                    EndPurchase(infos[1] == "0" && buyingItem != null && infos[2] == buyingItem.GoogleProductID);
                    break;
                default:
                    break;
            }
            return;
        }
        inAppPurchase.CallBack(message);
        int index = message.IndexOf(':');
        if (index > 0 && message.Substring(0, index) == "4")
        {
            EndPurchase(message.Substring(index + 1) == "0");
        }
    }

    void EndPurchase(bool paid)
    {
        MainShopItemInfo itemInfo = buyingItem;
        UnityAction callBack = buyingCallBack;
        buyingItem = null;
        buyingCallBack = null;
        if (itemInfo == null)
        {
            return;
        }
        if (paid)
        {
            Debug.Log("SDKHelper purchase paid " + itemInfo.GoogleProductID);
            GameManager.BuyItem(itemInfo, callBack);
        }
        else
        {
            Debug.Log("SDKHelper purchase not paid " + itemInfo.GoogleProductID);
        }
    }

    /// <summary>
    /// Analytics event; the analytics service is not part of this build, so it is logged.
    /// </summary>
    public void Event(string eventName, string value)
    {
        Debug.Log("Analytics Event " + eventName + " " + value);
    }

    public static void StartLevel(string levelId)
    {
        Debug.Log("Analytics StartLevel " + levelId);
    }

    public static void FinishLevel(string levelId)
    {
        Debug.Log("Analytics FinishLevel " + levelId);
    }

    public static void FailLevel(string levelId)
    {
        Debug.Log("Analytics FailLevel " + levelId);
    }

    public static void Event_BuyItem(string itemId, int count, int gold)
    {
        Debug.Log("Analytics BuyItem " + itemId + " " + count + " " + gold);
    }
}
