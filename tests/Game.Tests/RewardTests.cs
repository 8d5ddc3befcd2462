using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Issue 16: the rewards after a battle, replacing a relic when the slots are full, and the end of a
/// stage (BossOverView's Continue, the last stage's boss ending the trip as a win).
/// </summary>
public class RewardTests
{
    [Fact]
    public void TakingARewardCardAddsItToTheRunsDeck()
    {
        string dir = RunSetup.StartedRun();
        RunSetup.Edit(dir, save =>
        {
            RunSetup.SetMap(save, RunSetup.Map, 0);
            RunSetup.SetDeck(save, 2001, 2001, 2001, 2001, 2001);
        });
        using (HostProcess host = new HostProcess(dir))
        {
            Steps.Sail(host, "1_1");
            Steps.Fight(host);
            Assert.Contains("[RewardView]", host.Screen);
            int coins = int.Parse(Regex.Match(host.Screen, "\"\\+(\\d+) coins\"").Groups[1].Value);
            Assert.Contains("| run: coins=" + (60 + coins) + " ", host.Screen);
            Assert.Equal(3, host.Items("select BodyPanel/Horizontal/").Count);

            // One may be taken: picking a second offer drops the first.
            host.Send("click " + host.Items("select BodyPanel/Horizontal/")[0]);
            host.Send("click " + host.Items("select BodyPanel/Horizontal/")[1]);
            Assert.Single(host.Items("selected BodyPanel/Horizontal/"));
            if (host.Items("selected BodyPanel/Horizontal/Card(Clone) : card").Count == 0) host.Click("select BodyPanel/Horizontal/Card(Clone) : card");
            Assert.Single(host.Items("selected BodyPanel/Horizontal/"));
            string taken = Regex.Match(host.Screen, @"selected BodyPanel/Horizontal/Card\(Clone\) : card ([^(]+) \(").Groups[1].Value;
            host.Click("Card(Clone)/Button");

            Assert.Contains("[MapView]", host.Screen);
            Assert.Equal("6", RunSetup.Shown(host, "Bottom/Cards"));
            Assert.Equal(6, Steps.ReadSave(dir).BattleDatas.Count(x => x.name.StartsWith("Card_")));
            host.Click("Bottom/Cards");
            Assert.Equal(taken == "Cutlass Slash" ? 6 : 1, Count(host, taken));
        }
    }

    [Fact]
    public void ANewRelicWithTheSlotsFullReplacesAChosenOne()
    {
        string dir = RunSetup.StartedRun();
        // Five relics (the most a run holds) and coins enough for the shop's relics.
        RunSetup.Edit(dir, save =>
        {
            RunSetup.SetMap(save, RunSetup.Map, 0);
            int[] relics = { 1, 2, 3, 4, 6 };
            for (int i = 0; i < relics.Length; i++) RunSetup.Set(save, "Relics_" + i, relics[i]);
            RunSetup.Set(save, "Coin", 999);
        });
        using (HostProcess host = new HostProcess(dir))
        {
            Assert.Contains("\"5/5\"", host.Screen);
            Steps.Sail(host, "1_0");
            Assert.Contains("[ShopView]", host.Screen);
            host.Click(": relic ");
            host.Click("/ItemButton");
            Assert.Contains("[RelicsBrowseView]", host.Screen);
            Assert.Equal(5, host.Items("BodyPanel/Horizontal/Relics(Clone) : relic").Count);

            // The harmless mistake: confirming with nothing picked leaves; nothing changes.
            Assert.Equal("Leave", Leave(host));
            host.Click("BodyPanel/Button");
            Assert.DoesNotContain("[RelicsBrowseView]", host.Screen);
            Assert.Contains("| run: coins=999 ", host.Screen);

            // Buying again and picking Lucky Coin replaces it.
            host.Click("/ItemButton");
            host.Click("relic Lucky Coin");
            Assert.Equal("Replace", Leave(host));
            host.Click("BodyPanel/Button");
            Assert.DoesNotContain("[RelicsBrowseView]", host.Screen);
            Assert.DoesNotContain("| run: coins=999 ", host.Screen);
            Assert.Contains("\"Sold out\"", host.Screen);
            Assert.Contains("\"5/5\"", host.Screen);

            host.Click("BodyPanel/Leave");
            Save saved = Steps.ReadSave(dir);
            int[] kept = Enumerable.Range(0, 5).Select(i => Steps.Value(saved.BattleDatas, "Relics_" + i)).ToArray();
            Assert.DoesNotContain(kept[0], new[] { 0, 1, 2, 3, 4, 6 });
            Assert.Equal(new[] { 2, 3, 4, 6 }, kept.Skip(1));
        }
    }

    [Fact]
    public void AfterABossContinueOpensTheNextStageAndTheLastBossWinsTheTrip()
    {
        string dir = RunSetup.StartedRun();
        Assert.True(Steps.Value(Steps.ReadSave(dir).BattleDatas, "StageID_1") > 0, "the run has two stages");
        // The boss next to the ship; its team is the light one (1, a Deckhand) to keep the fight short.
        RunSetup.Edit(dir, save =>
        {
            RunSetup.SetMap(save, "0,1,0,0|5,1,7", 0);
            RunSetup.Set(save, "BossTeam", 1);
            RunSetup.Set(save, "Health", 30);
            RunSetup.Set(save, "ActionPoints", 50);
        });
        using (HostProcess host = new HostProcess(dir))
        {
            Steps.Sail(host, "1_0");
            Steps.Fight(host);
            Steps.TakeRewardCard(host);
            Assert.Contains("[BossOverView]", host.Screen);
            host.Click("Continue/Image");
            host.Click("Continue/Button");
            // The next stage's map: health refilled, the stage's 30 action points added to 50 - 7.
            Assert.Contains("[MapView]", host.Screen);
            Assert.Contains("\"Stage 2\"", host.Screen);
            Assert.Contains("hp=55/55 action points=73 stage=1 level=0", host.Screen);
        }

        RunSetup.Edit(dir, save =>
        {
            RunSetup.SetMap(save, "0,1,0,0|5,1,7", 0);
            RunSetup.Set(save, "BossTeam", 1);
        });
        using (HostProcess host = new HostProcess(dir))
        {
            Steps.Sail(host, "1_0");
            Steps.Fight(host);
            // The last stage's boss: the chapter ending plays until a tap, then the trip ends as a win.
            Assert.DoesNotContain("[EndoftripView]", host.Screen);
            host.Send("wait 3");
            host.Send("tap");
            Assert.Contains("[EndoftripView]", host.Screen);
            Assert.Matches("Bosses defeated .* 2\"", host.Screen);
            Save saved = Steps.ReadSave(dir);
            Assert.Equal(1, Steps.Value(saved.SingleDatas, "ShowChapterEndingOnce"));
            Assert.Empty(saved.BattleDatas);
        }
    }

    static string Leave(HostProcess host)
    {
        string view = host.Screen.Substring(host.Screen.IndexOf("[RelicsBrowseView]"));
        return Regex.Match(view, "BodyPanel/Button\\s*\n\\s*\"([^\"]*)\"").Groups[1].Value;
    }

    static int Count(HostProcess host, string card)
    {
        return host.Screen.Split('\n').Count(l => l.Contains("ScrollView/Viewport/Content/") && l.Contains(": card " + card + " ("));
    }
}
