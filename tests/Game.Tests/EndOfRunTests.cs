using Xunit;

/// <summary>
/// Issue 19: the end of a run. Giving up keeps 70 % of the score's gold, repute and experience,
/// saves them with the statistics, and leads through the rewards to the menu with no run left;
/// a win after a boss (Leave) ends the run too, and FastestVictory keeps the fastest win. The
/// summary counts the cards consumed in battle (issue 26).
/// </summary>
public class EndOfRunTests
{
    [Fact]
    public void GivingUpSavesTheTotalsAndReturnsToTheMenu()
    {
        string dir = TutorialTests.FinishedTutorialDataDir();
        Save before = Steps.ReadSave(dir);
        using (HostProcess host = new HostProcess(dir))
        {
            Steps.StartRun(host);
            // The first layer holds battles only; entering it makes the score (TotalLevel) 1.
            host.Click(", next");
            host.Click("BodyPanel/ConfirmButton");
            Assert.Contains("[Battle]", host.Screen);
            host.Click("] button SettingButton");
            host.Click("Button_Quit");
            Assert.Contains("[EndoftripView]", host.Screen);

            // Score 1: gold 4, repute 1, experience 10 on a win; 70 %, truncated, on a loss.
            Save after = Steps.ReadSave(dir);
            int gold = Steps.Value(before.SingleDatas, "Gold") + 2;
            Assert.Equal(gold, Steps.Value(after.SingleDatas, "Gold"));
            Assert.Equal(Steps.Value(before.SingleDatas, "Repute"), Steps.Value(after.SingleDatas, "Repute"));
            Assert.Equal(Steps.Value(before.SingleDatas, "Exp_World_1") + 7, Steps.Value(after.SingleDatas, "Exp_World_1"));
            Assert.Equal(1, Steps.Value(after.SingleDatas, "Failures"));
            Assert.Equal(0, Steps.Value(after.SingleDatas, "FastestVictory"));
            Assert.Contains(after.SingleDatas, x => x.name == "Playtime");
            Assert.Empty(after.BattleDatas);

            Steps.CollectRewardsToMenu(host);
            Assert.Contains("gold=" + gold + " ", host.Screen);
            Assert.Contains("[PlayerStateView]\n  \"" + gold + "\"", host.Screen.Replace("\r", ""));
        }
        using (HostProcess host = new HostProcess(dir))
        {
            Assert.Contains("[ModeView]", host.Screen);
            Assert.DoesNotContain("| run:", host.Screen);
        }
    }

    [Fact]
    public void TheSummaryCountsTheCardsConsumedInBattle()
    {
        string dir = RunSetup.StartedRun();
        // Five cards, the whole first hand: two Field Dressings, which are consumed when played.
        RunSetup.Edit(dir, save =>
        {
            RunSetup.SetMap(save, RunSetup.Map, 0);
            RunSetup.SetDeck(save, 3003, 3003, 2001, 2001, 2001);
        });
        using (HostProcess host = new HostProcess(dir))
        {
            Steps.Sail(host, "1_1");
            int hero = host.Character(": hero ");
            host.Send("play " + host.Hand("Field Dressing") + " " + hero);
            host.Send("play " + host.Hand("Field Dressing") + " " + hero);
            Assert.DoesNotContain("Field Dressing", host.Screen);
            host.Click("] button SettingButton");
            host.Click("Button_Quit");
            Assert.Contains("Cards consumed </color> 2\"", host.Screen);
        }
    }

    [Fact]
    public void FastestVictoryKeepsTheFastestOfTwoWins()
    {
        string dir = TutorialTests.FinishedTutorialDataDir();
        foreach (int sailed in new[] { 600, 300 })
        {
            using (HostProcess host = new HostProcess(dir))
            {
                Steps.StartRun(host);
            }
            // The saved run is moved next to its boss, with the given time already sailed and the
            // health to outlast the boss.
            Save save = Steps.ReadSave(dir);
            stringIntKV map = save.BattleDatas.Find(x => x.name.StartsWith("Map_"));
            map.value = (map.name.Split('|').Length - 2) * 10;
            save.BattleDatas.Find(x => x.name == "Time").value = sailed;
            save.BattleDatas.Find(x => x.name == "Health").value = 999;
            save.BattleDatas.Find(x => x.name == "HealthMax").value = 999;
            Steps.WriteSave(dir, save);

            using (HostProcess host = new HostProcess(dir))
            {
                host.Click(" BOSS cost");
                host.Click("BodyPanel/ConfirmButton");
                Steps.Fight(host);
                Steps.TakeRewardCard(host);
                Assert.Contains("[BossOverView]", host.Screen);
                host.Click("Leave/Button");
                Assert.Contains("[EndoftripView]", host.Screen);
                int fastest = Steps.Value(Steps.ReadSave(dir).SingleDatas, "FastestVictory");
                Assert.InRange(fastest, sailed, sailed + 60);
                Steps.CollectRewardsToMenu(host);
            }
        }
        Assert.Equal(2, Steps.Value(Steps.ReadSave(dir).SingleDatas, "DefeatBosses"));
    }
}
