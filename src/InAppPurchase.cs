using UnityEngine;

/// <summary>
/// Empty base type shared by the Apple and Google purchase classes.
/// </summary>
public class InAppPurchase : MonoBehaviour {

}

public class ApplePurchase : InAppPurchase
{
    /// <summary>
    /// ConsumeProductIDs is not used here.
    /// </summary>
    public  void InitIAP(string ProductIDs, string ConsumeProductIDs)
    {
        MetaUnity.GetProductsInfo(ProductIDs);
    }

    public  void BuyProduct(string id)
    {
        MetaUnity.BuyItem(id);
    }

    /// <summary>
    /// Apple callback messages are ignored.
    /// </summary>
    public  void CallBack(string msg)
    {
    }

    public  void ConsumePurchase(string id)
    {
        
    }

    //获取所有的产品
    public  void GetAllProduct(string ProductIDs, string ConsumeProductIDs)
    {
        MetaUnity.GetProductsInfo(ProductIDs);
    }

    //获取所有购买的item信息
    public  void GetAllPurchase()
    {
        MetaUnity.Restore();
    }

    public  void UnFinishPurchase()
    {
        MetaUnity.UnFinished();
    }
}
