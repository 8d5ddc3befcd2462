using System.Linq;
using Xunit;

/// <summary>
/// Issue 18: a random event on the map. An option whose price cannot be paid stays unselectable;
/// the battle option starts its battle, whose win chains the follow-up event, whose option gives a
/// relic to the run; then the map returns.
/// </summary>
public class EventTests
{
    [Fact]
    public void BattleOptionChainsTheFollowUpEventAndItsRelic()
    {
        string dir = RunSetup.StartedRun();
        // An event point; of world 1's events only the merchant ship (1) is left; 20 coins.
        RunSetup.Edit(dir, save =>
        {
            RunSetup.SetMap(save, "0,1,0,0|3,1,4,0|5,1,7", 0);
            foreach (int id in new[] { 99, 2, 3 }) RunSetup.Set(save, "Event_" + id, 0);
            RunSetup.Set(save, "Coin", 20);
        });
        using (HostProcess host = new HostProcess(dir))
        {
            Steps.Sail(host, "1_0");
            Assert.Contains("[EventView]", host.Screen);
            Assert.Contains("A merchant ship hails you", host.Screen);

            // The harmless mistake: the 30-coin option shows no price and will not stay selected.
            host.Click("OptionsPanel/3");
            Assert.Contains("] select BodyPanel/OptionsPanel/3", host.Screen);
            Assert.DoesNotContain("OptionsPanel/3/ItemButton", host.Screen);
            Assert.Contains("coins=20 ", host.Screen);

            host.Click("OptionsPanel/4");
            host.Click("OptionsPanel/4/ItemButton");
            Assert.Contains("[Battle]", host.Screen);
            Steps.Fight(host);

            Assert.Contains("[EventView]", host.Screen);
            Assert.Contains("The merchant's guards are beaten.", host.Screen);
            host.Click("OptionsPanel/5");
            host.Click("OptionsPanel/5/ItemButton");
            host.Click("MessageView/Relics(Clone) : relic Powder Keg");
            host.Send("click " + host.Items("MessageView/Button").Last());
            Assert.Contains("[MapView]", host.Screen);
            Assert.Contains("\"1/5\"", host.Screen);

            Save save = Steps.ReadSave(dir);
            Assert.Equal(5, Steps.Value(save.BattleDatas, "Relics_0"));
            Assert.Equal(0, Steps.Value(save.BattleDatas, "Event_1"));
        }
    }
}
