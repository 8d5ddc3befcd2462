using UnityEngine;

/// <summary>
/// The purchase contract that the Apple, Google and Steam purchase classes implement.
/// Every method returns nothing; results come back only as text through CallBack.
/// </summary>
public interface InAppPurchase
{
    ///<summary>
    /// 初始化IAP 传商品表
    ///</summary>
    void InitIAP(string ProductIDs, string ConsumeProductIDs);

    /// <summary>
    /// 购买商品
    /// </summary>
    /// <param name="id"></param>
    void BuyProduct(string id);

    /// <summary>
    /// 消费指定Id商品
    /// </summary>
    /// <param name="id"></param>
    void ConsumePurchase(string id);


    /// <summary>
    /// 获取所有商品
    /// </summary>
    /// <param name="ProductIDs"></param>
    /// <param name="ConsumeProductIDs"></param>
    void GetAllProduct(string ProductIDs, string ConsumeProductIDs);

    
    /// <summary>
    /// 获取正在购买的商品列表
    /// </summary>
    void GetAllPurchase();
 

    void UnFinishPurchase(); 

    /// <summary>
    /// 内购回调
    /// </summary>
    /// <param name="msg"></param>
    void CallBack(string msg);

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
