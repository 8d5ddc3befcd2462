using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 12: the first start on a new data folder plays the fixed tutorial run through the host, hint
/// by hint, to the end screen and the menu; the next start on that folder opens the menu.
/// Also the shared helpers: a data folder past the tutorial, the save file, sailing and fighting.
/// </summary>
public class TutorialTests
{
    [Fact]
    public void TutorialPlaysThroughAndTheNextStartOpensTheMenu()
    {
        string dir = FinishedTutorialDataDir();

        Save save = Steps.ReadSave(dir);
        Assert.Equal(1, Steps.Value(save.SingleDatas, "Tutorial_AllFinish"));
        Assert.Equal(1, Steps.Value(save.SingleDatas, "Tutorial_FirstFinish"));
        foreach (string step in new[] { "Map", "Battle", "PlayCard", "Reward", "FirstEvent", "Shop", "Shop_Upgrade", "Tavern", "Tavern_Remove", "FirstModePanel" })
        {
            Assert.Equal(1, Steps.Value(save.SingleDatas, "Tutorial_" + step));
        }
        Assert.Empty(save.BattleDatas);
        Assert.True(Steps.Value(save.SingleDatas, "Gold") > 0);

        using (HostProcess host = new HostProcess(dir))
        {
            Assert.Contains("[ModeView]", host.Screen);
            Assert.DoesNotContain("[TutorialView]", host.Screen);
            Assert.DoesNotContain("[Chapter1_Image]", host.Screen);
            Assert.DoesNotContain("| run:", host.Screen);
        }
    }

    static readonly Lazy<string> finished = new Lazy<string>(PlayTutorialOnce, LazyThreadSafetyMode.ExecutionAndPublication);

    /// <summary>
    /// A copy of a data folder in which the tutorial was played through once (per test run, on a
    /// fresh folder); the host started on it opens the main menu.
    /// </summary>
    public static string FinishedTutorialDataDir()
    {
        return CopyDataDir(finished.Value);
    }

    /// <summary>A fresh copy of a data folder (save and PlayerPrefs).</summary>
    public static string CopyDataDir(string from)
    {
        string dir = HostProcess.NewDataDir();
        foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
        return dir;
    }

    static string PlayTutorialOnce()
    {
        using (HostProcess host = new HostProcess())
        {
            PlayTutorial(host);
            return host.DataDir;
        }
    }

    static void PlayTutorial(HostProcess host)
    {
        // The map: "Tutorial_Map" (OpenNoClose) waits for its button, which opens "Tutorial_Map1".
        Assert.Contains("[TutorialView]", host.Screen);
        Assert.Contains("(under an overlay)", host.Screen);
        string hint = HintText(host);
        host.Send("tap");
        Assert.Equal(hint, HintText(host));
        host.Click("BottomPanel/Button");
        Assert.NotEqual(hint, HintText(host));
        host.Click("BottomPanel/Button");
        Assert.DoesNotContain("[TutorialView]", host.Screen);

        // The first battle: the action point tip, the hero and enemy hints, the drag-a-card hint.
        host.Click("point 1_0");
        Assert.Contains("[TipView]", host.Screen);
        host.Click("BodyPanel/ConfirmButton");
        Assert.Contains("[TutorialView]", host.Screen);
        host.Click("BottomPanel/Button");
        Assert.Contains("[TutorialView]", host.Screen);
        host.Click("BottomPanel/Button");
        Assert.Contains("[DragAndDrop]", host.Screen);
        Steps.Fight(host);

        // Rewards, with their hint (OpenNoMask: the view below stays usable).
        Assert.Contains("[RewardView]", host.Screen);
        Assert.Contains("[TutorialView]", host.Screen);
        host.Click("BottomPanel/Button");
        Steps.TakeRewardCard(host);
        Assert.Contains("[MapView]", host.Screen);

        // The forced first event (99).
        Steps.Sail(host, "2_0");
        Assert.Contains("[EventView]", host.Screen);
        host.Click("OptionsPanel/1");
        host.Click("ItemButton(Clone)");

        // The shop: its hint hides Leave until closed; the upgrade hint.
        Steps.Sail(host, "3_0");
        Assert.Contains("[ShopView]", host.Screen);
        Assert.DoesNotContain("BodyPanel/Leave", host.Screen);
        host.Click("BottomPanel/Button");
        host.Click("BodyPanel/upgrade");
        Assert.Contains("[UpgradeOrRemoveCardsView]", host.Screen);
        Assert.Contains("[TutorialView]", host.Screen);
        host.Click("BottomPanel/Button");
        host.Click("BodyPanel/CloseButton");
        host.Click("BodyPanel/Leave");

        // The tavern: its hint, then the remove hint.
        Steps.Sail(host, "4_0");
        Assert.Contains("[TavernView]", host.Screen);
        Assert.Contains("[TutorialView]", host.Screen);
        host.Click("BottomPanel/Button");
        host.Click("BodyPanel/ItemSet4");
        Assert.Contains("[UpgradeOrRemoveCardsView]", host.Screen);
        Assert.Contains("[TutorialView]", host.Screen);
        host.Click("BottomPanel/Button");
        host.Click("BodyPanel/CloseButton");
        host.Click("BodyPanel/Leave");

        // The boss, whose hint comes on the second turn; then the end screen.
        Steps.Sail(host, "5_0");
        Steps.Fight(host);
        Assert.Contains("[EndoftripView]", host.Screen);
        Steps.CollectRewardsToMenu(host);
    }

    static string HintText(HostProcess host)
    {
        string view = host.Screen.Substring(host.Screen.IndexOf("[TutorialView]"));
        return Regex.Match(view, "\n\\s*\"([^\"]*)\"").Groups[1].Value;
    }
}

/// <summary>Steps through the host that several job tests share, and the save file.</summary>
public static class Steps
{

    /// <summary>From the main menu: the first mode's button, the first world, set sail; the map opens.</summary>
    public static void StartRun(HostProcess host)
    {
        host.Click("BodyPanel/Mode1/Button");
        host.Click("worldElement1");
        host.Click("WorldInfoPanel/GoButton");
        Assert.Contains("[MapView]", host.Screen);
    }

    /// <summary>Clicks a map point, then its confirm button.</summary>
    public static void Sail(HostProcess host, string point)
    {
        host.Click("point " + point + " ");
        host.Click("BodyPanel/ConfirmButton");
    }

    /// <summary>
    /// Plays the battle on the screen to its end: attack cards the ammo allows onto the first enemy,
    /// then skills onto the hero, else ends the turn; a tutorial hint met on the way is closed.
    /// </summary>
    public static void Fight(HostProcess host)
    {
        for (int i = 0; i < 120 && host.Has("[Battle]"); i++)
        {
            if (host.Has("[TutorialView]"))
            {
                if (host.Has("Tuto_Arrow(Clone)")) host.Click("Tuto_Arrow(Clone)");
                else host.Click("BottomPanel/Button");
                host.Send("tap");
                continue;
            }
            if (!host.Has("[Battle] PlayerTurn") || !host.Has("EndTurnButton"))
            {
                host.Send("wait 1");
                continue;
            }
            int ammo = int.Parse(Regex.Match(host.Screen, @"\[Battle\] PlayerTurn turn \d+ ammo (\d+)/").Groups[1].Value);
            int enemy = host.Character(": enemy ");
            var cards = Regex.Matches(host.Screen, @"hand (\d+): card .* \((\w+), ammo (\d+)\)")
                .Select(m => new { n = int.Parse(m.Groups[1].Value), type = m.Groups[2].Value, cost = int.Parse(m.Groups[3].Value) })
                .Where(c => c.cost <= ammo).ToList();
            var attack = cards.FirstOrDefault(c => c.type == "Melee" || c.type == "Range");
            var skill = cards.FirstOrDefault(c => c.type == "Skill");
            string before = Battle(host.Screen);
            string answer = attack != null ? host.Send("play " + attack.n + " " + enemy)
                : skill != null ? host.Send("play " + skill.n + " " + host.Character(": hero "))
                : host.Click("EndTurnButton");
            if (answer.StartsWith("! ") || (host.Has("[Battle] PlayerTurn") && Battle(host.Screen) == before)) host.Click("EndTurnButton");
        }
        Assert.DoesNotContain("[Battle]", host.Screen);
    }

    static string Battle(string screen)
    {
        int at = screen.IndexOf("[Battle]");
        return at < 0 ? "" : screen.Substring(at);
    }

    /// <summary>On the reward screen: takes the first card offered (its select, then its button).</summary>
    public static void TakeRewardCard(HostProcess host)
    {
        host.Click("BodyPanel/Horizontal/Card(Clone) : card");
        host.Click("Card(Clone)/Button");
    }

    /// <summary>From the end-of-trip summary: Continue, open every reward package, then back to the menu.</summary>
    public static void CollectRewardsToMenu(HostProcess host)
    {
        host.Click("ContinueButton");
        Assert.Contains("[UnlockRewardView]", host.Screen);
        int packages = host.Items("Shuffle/Card_Type").Count;
        for (int i = 0; i < packages; i++) host.Send("click " + host.Items("Shuffle/Card_Type")[i]);
        host.Click("] button Button");
        Assert.Contains("[ModeView]", host.Screen);
    }

    // ---- the save file (save1.sav: the Save as JSON, encrypted with the key Utils_GameSave names) ----

    const string SaveKey = "YOUR_SAVE_KEY";

    public static Save ReadSave(string dir)
    {
        return JsonUtility.FromJson<Save>(Utils_Decrypt.Decrypt(File.ReadAllLines(Path.Combine(dir, "save1.sav"))[0], SaveKey));
    }

    public static void WriteSave(string dir, Save save)
    {
        File.WriteAllLines(Path.Combine(dir, "save1.sav"), new[] { Utils_Decrypt.Encrypt(JsonUtility.ToJson(save), SaveKey) });
    }

    /// <summary>The value of a record (0 when missing, as DataRegister.GetValue).</summary>
    public static int Value(List<stringIntKV> records, string name)
    {
        stringIntKV kv = records.Find(x => x.name == name);
        return kv == null ? 0 : kv.value;
    }
}
