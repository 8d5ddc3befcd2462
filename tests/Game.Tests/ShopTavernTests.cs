using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Issue 17: the tavern and the shop take their prices in coins. A cure heals for its price, which
/// then rises; the shop sells an item it can afford, marks it sold out, and refuses one that is too
/// dear with the not-enough tip, taking nothing.
/// </summary>
public class ShopTavernTests
{
    [Fact]
    public void TavernCureAndShopPurchaseTakeTheirPrices()
    {
        string dir = RunSetup.StartedRun();
        // A tavern, then a shop; 130 coins and 10 health.
        RunSetup.Edit(dir, save =>
        {
            RunSetup.SetMap(save, "0,1,0,0|1,1,4,0|2,1,4,0|5,1,7", 0);
            RunSetup.Set(save, "Coin", 130);
            RunSetup.Set(save, "Health", 10);
        });
        int deck = Steps.ReadSave(dir).BattleDatas.Count(x => x.name.StartsWith("Card_"));
        using (HostProcess host = new HostProcess(dir))
        {
            Steps.Sail(host, "1_0");
            Assert.Contains("[TavernView]", host.Screen);
            Assert.Equal("30", RunSetup.Shown(host, "BodyPanel/ItemSet2"));
            host.Click("BodyPanel/ItemSet2");
            host.Click("ItemSet2/ItemButton");
            Assert.Contains("coins=100 hp=30/", host.Screen);
            Assert.Equal("60", RunSetup.Shown(host, "BodyPanel/ItemSet2"));
            host.Click("BodyPanel/Leave");

            Steps.Sail(host, "2_0");
            Assert.Contains("[ShopView]", host.Screen);
            var items = Regex.Matches(host.Screen, @"\] select (\d+/Item : .*)")
                .Select(m => new { line = m.Groups[1].Value.TrimEnd(), price = int.Parse(RunSetup.Shown(host, m.Groups[1].Value.TrimEnd())) })
                .OrderBy(x => x.price).ToList();
            var cheap = items.First();
            Assert.True(cheap.price <= 100, "nothing affordable:\n" + host.Screen);
            host.Click(cheap.line);
            host.Click("/ItemButton");
            int coins = 100 - cheap.price;
            Assert.Contains("coins=" + coins + " ", host.Screen);
            Assert.Equal("Sold out", RunSetup.Shown(host, cheap.line));

            // The harmless mistake: an item dearer than the coins left.
            var dear = items.Last();
            Assert.True(dear.price > coins, "nothing too dear:\n" + host.Screen);
            host.Click(dear.line);
            host.Click("/ItemButton");
            Assert.Contains("\"Not enough coins.\"", host.Screen);
            Assert.Contains("coins=" + coins + " ", host.Screen);
            Assert.Equal(dear.price.ToString(), RunSetup.Shown(host, "/ItemButton"));

            host.Click("BodyPanel/Leave");
            Assert.Contains("[MapView]", host.Screen);
            Save save = Steps.ReadSave(dir);
            Assert.Equal(coins, Steps.Value(save.BattleDatas, "Coin"));
            Assert.Equal(30, Steps.Value(save.BattleDatas, "Health"));
            if (cheap.line.Contains(": card ")) Assert.Equal(deck + 1, save.BattleDatas.Count(x => x.name.StartsWith("Card_")));
            else Assert.Contains(save.BattleDatas, x => x.name.StartsWith("Relics_"));
        }
    }
}
