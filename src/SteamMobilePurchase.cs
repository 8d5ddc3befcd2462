/*
 * Implements InAppPurchase by answering requests through SDKHelper callbacks built from local shop
 * data. Product info comes from MainShopItemInfoDictionary entries matched on GoogleProductID.
 * Purchases are handed to the Android side through UnityCallAndroid.
 */
using System;
using UnityEngine;
public class SteamMobilePurchase : InAppPurchase
{

    public SteamMobilePurchase() { }

    public void InitIAP(string ProductIDs, string ConsumeProductIDs)
    {
        string[] allItems = ProductIDs.Split(',');
        string result = string.Empty;
        for (int i = 0; i < allItems.Length; i++)
        {
            // For ProductIDs "a,b" with Money 1.99 and 4.99, this builds ",a,$1.99,b,$4.99", which
            // is appended after the status 0 in the info callback.
            result += "," + allItems[i] + ",$" + MainShopItemInfoDictionary.GetParamList().Find(x => x.GoogleProductID == allItems[i]).Money;
        }
        SDKHelper.Instance.SDKCallback("PL_IAP:PL_IAPINIT,0");
        SDKHelper.Instance.SDKCallback("PL_IAP:PL_GetInfo,0" + result);
    }

    public void BuyProduct(string id)
    {
        MainShopItemInfo mainShopItemInfo = MainShopItemInfoDictionary.GetParamList().Find(x => x.GoogleProductID == id);
        // Money is multiplied by 100 before being sent as a string, so a price of 2.5 is passed as
        // "250".
        UnityCallAndroid.Instance().CallAndroid("BuyProduct", id, (mainShopItemInfo.Money * 100f).ToString(), LocalizationManager.GetParam(mainShopItemInfo.Des));
    }

    public void ConsumePurchase(string id)
    {
    }

    public void GetAllProduct(string ProductIDs, string ConsumeProductIDs)
    {
        string[] allItems = ProductIDs.Split(',');
        string result = string.Empty;
        for (int i = 0; i < allItems.Length; i++)
        {
            result += "," + allItems[i] + ",$" + MainShopItemInfoDictionary.GetParamList().Find(x => x.GoogleProductID == allItems[i]).Money;
        }
        SDKHelper.Instance.SDKCallback("PL_IAP:PL_GetInfo,0" + result);
    }

    public void GetAllPurchase()
    {
        SDKHelper.Instance.SDKCallback("PL_IAP:PL_Restore,0");
    }

    public void UnFinishPurchase()
    {
        SDKHelper.Instance.SDKCallback("PL_IAP:PL_UnFinish,0");
    }

    public void CallBack(string msg)
    {
    }
}
