using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Issue 21: the top bar's collection and achievement counts, the collection's tabs with their
/// found/total counts and tips, the achievement list, and an achievement unlocked by a purchase
/// (its pop-up, the menu's tip and the count).
/// </summary>
public class CollectionTests
{
    [Fact]
    public void CollectionTabsCountTheFindsAndRecruitingUnlocksAnAchievement()
    {
        string dir = TutorialTests.FinishedTutorialDataDir();
        Save save = Steps.ReadSave(dir);
        MenuTests.SetRecord(save.SingleDatas, "Gold", 200);
        MenuTests.SetRecord(save.SingleDatas, "Repute", 10);
        Steps.WriteSave(dir, save);
        // What the tutorial found: cards and relics 1..8999 marked in the save.
        int finds = save.UnlockDatas.Count(x => Regex.IsMatch(x.name, "^Found(Card|Relics)_[1-8]?[0-9]{1,3}$") && x.value == 1);

        using (HostProcess host = new HostProcess(dir))
        {
            string[] bar = Counts(host, "PlayerStateView")[0].Split('/');
            Assert.Equal(finds, int.Parse(bar[0]));
            Assert.Equal("1/8", Counts(host, "PlayerStateView")[1]);

            // The tabs: found items as themselves, the others as card or relic 0 ("???").
            host.Click("Top/CollectButton");
            Assert.Contains("toggle on BodyPanel/AllCards", host.Screen);
            Assert.Contains("card ???", host.Screen);
            string cards = Counts(host, "CollectionView")[0];
            host.Send("toggle " + host.Item("BodyPanel/Relics") + " on");
            Assert.Contains("relic ???", host.Screen);
            Assert.DoesNotContain("card ", Section(host, "CollectionView"));
            string relics = Counts(host, "CollectionView")[0];
            Assert.Equal(finds, int.Parse(cards.Split('/')[0]) + int.Parse(relics.Split('/')[0]));
            Assert.Equal(int.Parse(bar[1]), int.Parse(cards.Split('/')[1]) + int.Parse(relics.Split('/')[1]));
            host.Send("toggle " + host.Item("BodyPanel/Melee") + " on");
            Assert.All(Section(host, "CollectionView").Split('\n').Where(l => l.Contains("card ")), l => Assert.Matches(@"\(Melee, |card \?\?\?", l));

            // A found card's tip; a tap closes it, and a tap with no tip open changes nothing.
            host.Click("card Cutlass Slash");
            Assert.Contains("Deal 6 melee damage to the front enemy.", Section(host, "TipView"));
            host.Send("tap");
            Assert.DoesNotContain("[TipView]", host.Screen);
            string screen = Section(host, "CollectionView");
            host.Send("tap");
            Assert.Equal(screen, Section(host, "CollectionView"));

            // The achievements replace the collection; each shows its tip.
            host.Click("Top/AchievementsButton");
            Assert.DoesNotContain("[CollectionView]", host.Screen);
            Assert.Equal(8, host.Items("AchievementItem(Clone)").Count);
            host.Send("click " + host.Items("AchievementItem(Clone)")[7]);
            Assert.Contains("\"Recruit the Swordmaster.\"", Section(host, "TipView"));
            host.Send("tap");
            host.Click("BodyPanel/CloseButton");

            // Recruiting the Swordmaster unlocks "New Crew": the pop-up, the tip, the count.
            host.Click("BodyPanel/HeroSelectButton");
            host.Click("HeroSelect/Viewport/Content/1002");
            host.Click("BodyPanel/Button_Buy");
            host.Click("Message_BuyHero(Clone)/Button_Buy");
            Assert.Contains("gold=0 ", host.Screen);
            Assert.Contains("AchievementUnlockView", host.Screen);
            Assert.Contains("\"New achievement!\"", Section(host, "FreeSizeTipView"));
            Assert.Equal("2/8", Counts(host, "PlayerStateView")[1]);
        }
    }

    /// <summary>The printed part of one view, up to the next view.</summary>
    static string Section(HostProcess host, string view)
    {
        Match m = Regex.Match(host.Screen, @"\n\[" + view + @"\][^\n]*\n(.*?)(?=\n\[|\n[a-z]+: |$)", RegexOptions.Singleline);
        return m.Success ? m.Groups[1].Value : "";
    }

    /// <summary>The "n/m" texts of one view, in order.</summary>
    static string[] Counts(HostProcess host, string view)
    {
        return Regex.Matches(Section(host, view), "\"(\\d+/\\d+)\"").Select(m => m.Groups[1].Value).ToArray();
    }
}
