using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Issue 14: the map. Moving to a next checkpoint takes its action points and opens its screen; a
/// point that cannot be reached only shows its label; each opening of the map saves the run; with
/// no action points left a move may sink the ship, which ends the run.
/// </summary>
public class MapTests
{
    [Fact]
    public void MovingAlongTwoCheckpointsTakesTheirActionPointsAndOpensTheirScreens()
    {
        string dir = RunSetup.StartedRun();
        RunSetup.Edit(dir, save => RunSetup.SetMap(save, RunSetup.Map, 0));
        using (HostProcess host = new HostProcess(dir))
        {
            Assert.Contains("action points=100 ", host.Screen);
            Assert.Equal("100", RunSetup.Shown(host, "Bottom/ActionPoint"));

            // The harmless mistake: a point two layers on only shows its label.
            host.Click("point 2_0 ");
            Assert.Contains("\"Event\"", host.Screen);
            Assert.DoesNotContain("BodyPanel/ConfirmButton", host.Screen);

            // A next point shows its cost on the confirm button; confirming sails there.
            host.Click("point 1_0 ");
            Assert.Equal("4", RunSetup.Shown(host, "BodyPanel/ConfirmButton"));
            host.Click("BodyPanel/ConfirmButton");
            Assert.Contains("[ShopView]", host.Screen);
            Assert.Contains("action points=96 ", host.Screen);

            // The shop's map button shows the map and comes back.
            host.Click("BodyPanel/CheckMapButton");
            host.Click("BodyPanel/BackButton");
            Assert.Contains("[ShopView]", host.Screen);

            host.Click("BodyPanel/Leave");
            Assert.Contains("point 2_0 EVENT cost 5, next", host.Screen);
            Assert.Equal("96", RunSetup.Shown(host, "Bottom/ActionPoint"));
            // The map's opening saved the run at the new point.
            Save saved = Steps.ReadSave(dir);
            Assert.Equal(96, Steps.Value(saved.BattleDatas, "ActionPoints"));
            Assert.Equal(10, saved.BattleDatas.Find(x => x.name.StartsWith("Map_")).value);

            // The bar's Cards button shows the run's deck.
            host.Click("Bottom/Cards");
            Assert.Equal(saved.BattleDatas.Count(x => x.name.StartsWith("Card_")), host.Items("ScrollView/Viewport/Content/").Count);
            host.Click("BodyPanel/CloseButton");

            Steps.Sail(host, "2_0");
            Assert.Contains("[EventView]", host.Screen);
            Assert.Contains("action points=91 ", host.Screen);
        }
    }

    [Fact]
    public void SailingWithNoActionPointsLeftSinksTheShipSoonerOrLater()
    {
        string dir = RunSetup.StartedRun();
        RunSetup.Edit(dir, save =>
        {
            RunSetup.SetMap(save, "0,1,0,0|2,1,4,0|2,1,4,0|2,1,4,0|2,1,4,0|5,1,7", 0);
            RunSetup.Set(save, "ActionPoints", 0);
        });
        using (HostProcess host = new HostProcess(dir))
        {
            // Each move risks sinking; one that gets through reaches a shop with still no points.
            for (int layer = 1; layer < 5 && host.Has("[MapView]"); layer++)
            {
                host.Click("point " + layer + "_0 ");
                Assert.Contains("75% chance to sink", host.Screen);
                host.Click("BodyPanel/ConfirmButton");
                if (host.Has("[ShopView]"))
                {
                    Assert.Contains("action points=0 ", host.Screen);
                    host.Click("BodyPanel/Leave");
                }
            }
            Assert.Contains("[EndoftripView]", host.Screen);
            Assert.Empty(Steps.ReadSave(dir).BattleDatas);
        }
    }
}

/// <summary>
/// Set-up of a run for the map, battle and reward job tests: a run started from the main menu
/// (saved on the map's first opening), then its save changed to a known map, deck or state.
/// </summary>
public static class RunSetup
{
    /// <summary>
    /// Layer 1: a shop (cost 4) and a battle (cost 6); then an event, a tavern, a battle, the boss.
    /// </summary>
    public const string Map = "0,1,0,0,1|2,1,4,0&0,1,6,0|3,1,5,0|1,1,5,0|0,1,5,0|5,1,7";

    /// <summary>A folder past the tutorial holding a run just started on stage 1 of world 1.</summary>
    public static string StartedRun()
    {
        string dir = TutorialTests.FinishedTutorialDataDir();
        using (HostProcess host = new HostProcess(dir))
        {
            Steps.StartRun(host);
        }
        return dir;
    }

    /// <summary>Changes the saved run; the random state is fixed so that rolls repeat.</summary>
    public static void Edit(string dir, Action<Save> edit)
    {
        Save save = Steps.ReadSave(dir);
        edit(save);
        save.RandomData = 1;
        Steps.WriteSave(dir, save);
    }

    public static void Set(Save save, string name, int value)
    {
        MenuTests.SetRecord(save.BattleDatas, name, value);
    }

    /// <summary>The map (MapGenerator.SerializableMap form) and the ship's point (layer * 10 + index).</summary>
    public static void SetMap(Save save, string map, int position)
    {
        stringIntKV kv = save.BattleDatas.Find(x => x.name.StartsWith("Map_"));
        kv.name = "Map_" + map;
        kv.value = position;
    }

    public static void SetDeck(Save save, params int[] cards)
    {
        save.BattleDatas.RemoveAll(x => x.name.StartsWith("Card_"));
        for (int i = 0; i < cards.Length; i++) Set(save, "Card_" + (i + 1), cards[i]);
        Set(save, "LastDeckID", cards.Length);
    }

    /// <summary>The text printed on the line after the first item whose line holds the text.</summary>
    public static string Shown(HostProcess host, string item)
    {
        string[] lines = host.Screen.Replace("\r", "").Split('\n');
        int at = Array.FindIndex(lines, l => Regex.IsMatch(l, @"^\s*\[\d+\] ") && l.Contains(item));
        Assert.True(at >= 0 && at + 1 < lines.Length, "no " + item + " on the screen:\n" + host.Screen);
        return Regex.Match(lines[at + 1], "^\\s*\"(.*)\"$").Groups[1].Value;
    }
}
