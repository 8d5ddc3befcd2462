using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Issue 20: each opening of the map saves the run; a new start on the same folder restores it
/// (GameManager.Refresh, AdventureControl.LoadAdventure) and opens the map where it stopped.
/// </summary>
public class SaveTests
{
    [Fact]
    public void ARunStoppedOnTheMapResumesWithTheSameDeckCoinsAndPosition()
    {
        string dir = TutorialTests.FinishedTutorialDataDir();
        string header, map;
        using (HostProcess host = new HostProcess(dir))
        {
            Steps.StartRun(host);
            // The first layer holds battles only.
            host.Click(", next");
            host.Click("BodyPanel/ConfirmButton");
            Steps.Fight(host);
            Steps.TakeRewardCard(host);
            Assert.Contains("[MapView]", host.Screen);
            header = Header(host.Screen);
            map = Points(host.Screen);
        }
        Save saved = Steps.ReadSave(dir);
        Assert.Equal("InAdventure", saved.BattleDatas[0].name);
        int deck = saved.BattleDatas.Count(x => x.name.StartsWith("Card_"));

        using (HostProcess host = new HostProcess(dir))
        {
            // Back on the map, at the same point, with the same coins, health, action points and level.
            Assert.Contains("[MapView]", host.Screen);
            Assert.Equal(header, Header(host.Screen));
            Assert.Equal(map, Points(host.Screen));

            // The map's opening saved the restored run again: every record comes back the same
            // (the deck, relics, events, map, stage, boss team, random state), the time has gone on.
            Save resaved = Steps.ReadSave(dir);
            Assert.Equal(Records(saved), Records(resaved));
            Assert.Equal(saved.RandomData, resaved.RandomData);
            Assert.True(Steps.Value(resaved.BattleDatas, "Time") >= Steps.Value(saved.BattleDatas, "Time"));

            // The run goes on: the next battle deals from the same deck.
            host.Click(", next");
            host.Click("BodyPanel/ConfirmButton");
            Assert.Contains("[Battle]", host.Screen);
            int hand = host.Screen.Split('\n').Count(l => l.TrimStart().StartsWith("hand "));
            int pile = int.Parse(Regex.Match(host.Screen, "DrawCardDeck/Deck_Back1\\s*\n\\s*\"(\\d+)\"").Groups[1].Value);
            Assert.Equal(deck, hand + pile);
        }
    }

    /// <summary>The screen's first line without the clock.</summary>
    static string Header(string screen)
    {
        string line = screen.Split('\n').First(l => l.StartsWith("==== "));
        return line.Substring(line.IndexOf(' ', 5));
    }

    static string Points(string screen)
    {
        return string.Join("\n", screen.Split('\n').Where(l => l.Contains("point ")).Select(l => l.Substring(l.IndexOf("point "))));
    }

    static List<string> Records(Save save)
    {
        return save.BattleDatas.Where(x => x.name != "Time").Select(x => x.name + "=" + x.value).ToList();
    }
}
