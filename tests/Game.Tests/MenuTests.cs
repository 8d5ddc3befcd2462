using Xunit;

/// <summary>
/// Issue 13: from the main menu, choose a hero and a skin (bought with gold), try a world the gold
/// does not cover, and start a run in the first world with the chosen skin; the next start keeps
/// the choice.
/// </summary>
public class MenuTests
{
    [Fact]
    public void ChoosingAHeroAndSkinStartsARunWithThem()
    {
        // Past the tutorial, with the Swordmaster (hero 1002, skins 1002 and 1012) recruited earlier.
        string dir = TutorialTests.FinishedTutorialDataDir();
        Save save = Steps.ReadSave(dir);
        SetRecord(save.SingleDatas, "Gold", 100);
        SetRecord(save.SingleDatas, "Repute", 20);
        SetRecord(save.UnlockDatas, "Hero_1002", 1);
        SetRecord(save.UnlockDatas, "Skin_1002", 1);
        Steps.WriteSave(dir, save);

        using (HostProcess host = new HostProcess(dir))
        {
            Assert.Contains("\"Captain\"", host.Screen);
            host.Click("BodyPanel/HeroSelectButton");
            host.Click("HeroSelect/Viewport/Content/1002");
            Assert.Contains("selected BodyPanel/HeroSelect/Viewport/Content/1002", host.Screen);
            Assert.Contains("\"Swordmaster\"", host.Screen);
            Assert.Contains("card Heavy Blow", host.Screen);

            // Its second skin costs 80 gold: picking it offers the buy button, which takes the gold.
            host.Send("click " + host.Items("Content_Skins/SkinItem(Clone)/Image")[1]);
            Assert.Contains("\"Swordmaster (Night)\"", host.Screen);
            host.Click("BodyPanel/Button_Buy");
            Assert.Contains("gold=20 ", host.Screen);
            host.Click("BodyPanel/Button_Back");
            Assert.Contains("[ModeView]", host.Screen);
            Assert.Contains("\"Swordmaster (Night)\"", host.Screen);
        }

        using (HostProcess host = new HostProcess(dir))
        {
            // The purchase saved the choice: the next start shows it.
            Assert.Contains("\"Swordmaster (Night)\"", host.Screen);

            // The second world (100 gold, repute 15) is more than the gold left: only the tip shows.
            host.Click("BodyPanel/Mode1/Button");
            host.Click("worldElement2/ConfirmButton");
            host.Click("WorldInfoPanel/GoButton");
            Assert.Contains("[FreeSizeTipView]", host.Screen);
            Assert.Contains("gold=20 ", host.Screen);
            host.Click("WorldInfoPanel/CloseButton");

            // The first world starts a run with the skin's health and coins.
            host.Click("worldElement1");
            host.Click("WorldInfoPanel/GoButton");
            Assert.Contains("[MapView]", host.Screen);
            Assert.Contains("coins=50 hp=65/65 ", host.Screen);
        }
    }

    /// <summary>Sets a record of a saved register, adding it when missing.</summary>
    internal static void SetRecord(System.Collections.Generic.List<stringIntKV> records, string name, int value)
    {
        stringIntKV kv = records.Find(x => x.name == name);
        if (kv == null) records.Add(new stringIntKV(name, value));
        else kv.value = value;
    }
}
