using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 23 (and issue 8's paid purchase): the main shop. Real-money items show the store's price
/// and end unpaid; a package and a talent bought with gold take the gold, unlock their items and
/// apply the talent at the next run's start; too little repute only shows its tip. In-process: a
/// purchase the billing stand-in answers paid is delivered through SDKHelper.BuyItemByMoney.
/// </summary>
[Collection("InProcess")]
public class MainShopTests
{
    [Fact]
    public void GoldBuysAPackageAndATalentWhileRealMoneyEndsUnpaid()
    {
        string dir = TutorialTests.FinishedTutorialDataDir();
        Save save = Steps.ReadSave(dir);
        MenuTests.SetRecord(save.SingleDatas, "Gold", 240);
        MenuTests.SetRecord(save.SingleDatas, "Repute", 10);
        MenuTests.SetRecord(save.SingleDatas, "PlayGames", 10);
        Steps.WriteSave(dir, save);

        using (HostProcess host = new HostProcess(dir))
        {
            // Ten runs played: the menu asks once for support (the Admiral).
            Assert.Contains("[SupportView]", host.Screen);
            host.Click("BodyPanel/Button_Close");
            host.Click("BodyPanel/ShopButton");
            Assert.Contains("[MainShopView]", host.Screen);
            Assert.Contains("\"$0.99\"", host.Screen);

            // A gold pouch for real money: the store answers unpaid, nothing is granted.
            host.Send("click " + host.Items("CoinsContent/MainShopItem(Clone)/Button")[0]);
            Assert.Contains("purchase not paid", host.Screen);
            Assert.Contains("gold=240 ", host.Screen);

            // The package: its contents, then bought with gold, it opens.
            host.Send("click " + host.Items("ExtraContent/MainShopItem(Clone)/Image")[0]);
            Assert.Contains("\"Unlocks the card Whirlwind and the relic Golden Compass.\"", host.Screen);
            host.Click("Message_Package(Clone)/Button_Detal");
            Assert.Contains("card Whirlwind", host.Screen);
            Assert.Contains("relic Golden Compass", host.Screen);
            host.Send("click " + host.Items("BodyPanel/Button_Back").Last());
            host.Click("Message_Package(Clone)/Button_Buy");
            Assert.Contains("gold=90 ", host.Screen);
            Assert.Contains("[PackageGetView]", host.Screen);
            host.Click("Shuffle/Card_Type");
            Assert.Contains("card Whirlwind", host.Screen);
            // Tapping the box again shows its rewards once, not a second set beside them.
            host.Click("Shuffle/Card_Type");
            Assert.Single(host.Items("card Whirlwind"));
            Assert.Single(host.Items("relic Golden Compass"));
            host.Send("click " + host.Items("BodyPanel/Button_Back").Last());
            Assert.DoesNotContain("[PackageGetView]", host.Screen);

            // The talent (30 more coins at each run's start) for 80 gold; the next one needs
            // repute 20, so its buy button only shows the tip.
            host.Send("click " + host.Items("UpgradeContent/MainShopItem(Clone)/Button_Icon")[0]);
            Assert.Contains("\"Start every voyage with 30 extra coins.\"", host.Screen);
            host.Click("Message_BuyUpgrade(Clone)/Button_Buy");
            Assert.Contains("gold=10 ", host.Screen);
            host.Send("click " + host.Items("UpgradeContent/MainShopItem(Clone)/Button_Icon")[0]);
            host.Click("Message_BuyUpgrade(Clone)/Button_Buy");
            Assert.Contains("\"Not enough repute.\"", host.Screen);
            Assert.Contains("gold=10 ", host.Screen);
            host.Send("tap");
            host.Click("Message_BuyUpgrade(Clone)/Button_Close");

            Save bought = Steps.ReadSave(dir);
            foreach (string unlock in new[] { "Shop_301", "UnlockCard_2005", "FoundCard_2005", "Shop_401" })
            {
                Assert.Equal(1, Steps.Value(bought.UnlockDatas, unlock));
            }
            Assert.Equal(0, Steps.Value(bought.UnlockDatas, "Shop_101"));

            // The next run starts with the Captain's 60 coins and the talent's 30.
            host.Click("BodyPanel/Button_Back");
            Assert.DoesNotContain("[SupportView]", host.Screen);
            Steps.StartRun(host);
            Assert.Contains("coins=90 ", host.Screen);
        }
    }

    [Fact]
    public void APurchaseAnsweredPaidIsDelivered()
    {
        // No scene: the GameManager that runs the item's effect is made on demand (its start-up
        // stops at the missing Canvas); the menu's skin is set as the start sets it.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", HostProcess.NewDataDir());
        Global.CurrentSelectSkin = SkinDictionary.GetParamAll()[1];
        SDKHelper.Instance.InitSDK();
        MainShopItemInfo pouch = MainShopItemInfoDictionary.GetParam(101);
        int gold = Global.Gold;
        bool delivered = false;

        SDKHelper.Instance.BuyItemByMoney(pouch, () => delivered = true);
        Engine.RunUntilIdle();
        Assert.False(delivered);
        Assert.Equal(gold, Global.Gold);

        BillingStandIn.AnswerPaid = true;
        try
        {
            SDKHelper.Instance.BuyItemByMoney(pouch, () => delivered = true);
            Engine.RunUntilIdle();
        }
        finally
        {
            BillingStandIn.AnswerPaid = false;
        }
        Assert.True(delivered);
        Assert.Equal(gold + 200, Global.Gold);
    }
}
