using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Issue 15: battle. Playing cards (damage, ammo, a pick-card effect that discards and draws), a card
/// that cannot be played going back to the hand, ending the turn (the enemy acts, a new hand is
/// dealt), winning (the reward screen) and losing (the end of the trip); the other pick-card effects
/// (clone, free ammo, transform, fuse) and running away, which also ends a battle.
/// </summary>
public class BattleTests
{
    [Fact]
    public void PlayingCardsAndEndingTheTurn()
    {
        string dir = RunSetup.StartedRun();
        // Five cards: the whole deck is the first hand. The first layer's battle is a single Brawler.
        RunSetup.Edit(dir, save =>
        {
            RunSetup.SetMap(save, RunSetup.Map, 0);
            RunSetup.SetDeck(save, 2001, 2001, 1001, 3006, 3002);
        });
        using (HostProcess host = new HostProcess(dir))
        {
            Steps.Sail(host, "1_1");
            Assert.Contains("[Battle] PlayerTurn turn 0 ammo 3/3", host.Screen);
            Assert.Equal(5, Hand(host));
            int hero = host.Character(": hero ");
            int enemy = host.Character(": enemy ");
            int health = Health(host, enemy);
            Assert.Contains("intent 1 6", host.Screen);

            // The harmless mistake: a melee card dropped on the hero goes back to the hand.
            host.Send("play " + host.Hand("Cutlass Slash") + " " + hero);
            Assert.Equal(5, Hand(host));
            Assert.Equal(health, Health(host, enemy));

            // A melee card: 6 damage, to the discard pile; a ranged one: 5 damage for 1 ammo.
            host.Send("play " + host.Hand("Cutlass Slash") + " " + enemy);
            Assert.Equal(health - 6, Health(host, enemy));
            Assert.Equal("1", RunSetup.Shown(host, "DisCardDeck/Deck_Back1"));
            host.Send("play " + host.Hand("Pistol Shot") + " " + enemy);
            Assert.Equal(health - 11, Health(host, enemy));
            Assert.Contains("[Battle] PlayerTurn turn 0 ammo 2/3", host.Screen);

            // Jettison: the Brace is picked into the slot and discarded, then two cards are drawn
            // from the reshuffled discard pile.
            host.Send("play " + host.Hand("Jettison") + " none");
            Assert.Contains("(slot 1)", host.Screen);
            Assert.DoesNotContain("EndTurnButton", host.Screen);
            host.Send("drag " + host.Hand("Brace") + " 1");
            host.Click("PickCardView/BodyPanel/Button");
            Assert.Equal(3, Hand(host));
            Assert.Equal("2", RunSetup.Shown(host, "DrawCardDeck/Deck_Back1"));
            Assert.Equal("0", RunSetup.Shown(host, "DisCardDeck/Deck_Back1"));

            // Ending the turn: the Brawler hits for 6, then a full hand of five is dealt.
            host.Click("EndTurnButton");
            Assert.Contains("[Battle] PlayerTurn turn 1 ammo 2/3", host.Screen);
            Assert.Equal(5, Hand(host));
            Assert.Contains("hero Captain hp 49/55", host.Screen);
            Assert.Equal(health - 11, Health(host, enemy));
        }
    }

    [Fact]
    public void WinningABattleOpensTheRewardsAndLosingOneEndsTheTrip()
    {
        string dir = RunSetup.StartedRun();
        string losing = TutorialTests.CopyDataDir(dir);
        RunSetup.Edit(dir, save =>
        {
            RunSetup.SetMap(save, RunSetup.Map, 0);
            RunSetup.Set(save, "Health", 40);
        });
        using (HostProcess host = new HostProcess(dir))
        {
            Steps.Sail(host, "1_1");
            Steps.Fight(host);
            Assert.Contains("[RewardView]", host.Screen);
            // The coins of the reward are added; the health left after the battle stays with the run.
            int coins = int.Parse(Regex.Match(host.Screen, "\"\\+(\\d+) coins\"").Groups[1].Value);
            Assert.Contains("| run: coins=" + (60 + coins) + " ", host.Screen);
            string health = Regex.Match(host.Screen, " hp=(\\d+/55) ").Groups[1].Value;
            Assert.Equal(health, RunSetup.Shown(host, "Top/HeroState"));
            Assert.True(int.Parse(health.Split('/')[0]) <= 40);
        }

        // A hero with 1 health and only skills falls to the first blow.
        RunSetup.Edit(losing, save =>
        {
            RunSetup.SetMap(save, RunSetup.Map, 0);
            RunSetup.SetDeck(save, 3002, 3001, 3001, 3001, 3001);
            RunSetup.Set(save, "Health", 1);
        });
        using (HostProcess host = new HostProcess(losing))
        {
            Steps.Sail(host, "1_1");
            host.Click("EndTurnButton");
            Assert.Contains("[EndoftripView]", host.Screen);
            Assert.DoesNotContain("[Battle]", host.Screen);
            Assert.Empty(Steps.ReadSave(losing).BattleDatas);
        }
    }

    [Fact]
    public void PickCardEffectsAndRunningAway()
    {
        string dir = RunSetup.StartedRun();
        string running = TutorialTests.CopyDataDir(dir);
        RunSetup.Edit(dir, save =>
        {
            RunSetup.SetMap(save, RunSetup.Map, 0);
            RunSetup.SetDeck(save, 3009, 3012, 3011, 3010, 2002);
        });
        using (HostProcess host = new HostProcess(dir))
        {
            Steps.Sail(host, "1_1");
            Assert.Equal(5, Hand(host));

            // Counterfeit: the Heavy Blow picked into the slot comes back with a copy.
            host.Send("play " + host.Hand("Counterfeit") + " none");
            host.Send("drag " + host.Hand("Heavy Blow") + " 1");
            host.Click("PickCardView/BodyPanel/Button");
            Assert.Equal(5, Hand(host));
            Assert.Equal(2, Regex.Matches(host.Screen, @"hand \d+: card Heavy Blow \(Melee, ammo 1\)").Count);

            // Powder Monkey: the attack chosen in the list costs no ammo this turn. The card's
            // effect lasts until the choice, so the turn cannot end while the list is open.
            host.Send("play " + host.Hand("Powder Monkey") + " none");
            host.Click("EndTurnButton");
            Assert.Contains("[Battle] PlayerTurn turn 0 ", host.Screen);
            host.Click("Content/Card(Clone) : card Heavy Blow");
            host.Click("BodyPanel/ConfirmButton");
            Assert.DoesNotContain("[UpgradeOrRemoveCardsView]", host.Screen);
            Assert.Contains("card Heavy Blow (Melee, ammo 0)", host.Screen);

            // Sea Change turns the other Heavy Blow into an attack; Salvage fuses the two left into one
            // card, and the fused pair leaves the screen.
            host.Send("play " + host.Hand("Sea Change") + " none");
            host.Send("drag " + host.Hand("Heavy Blow (Melee, ammo 1)") + " 1");
            host.Click("PickCardView/BodyPanel/Button");
            Assert.Equal(3, Hand(host));
            Assert.Matches(@"hand \d+: card .* \((Melee|Range), ammo \d\)", host.Screen);
            host.Send("play " + host.Hand("Salvage") + " none");
            host.Send("drag 1 1");
            host.Send("drag 1 2");
            host.Click("PickCardView/BodyPanel/Button");
            Assert.Equal(1, Hand(host));
            Assert.DoesNotContain("CommonAnimator/", host.Screen);
            Assert.Equal("4", RunSetup.Shown(host, "DisCardDeck/Deck_Back1"));
            Assert.Contains("EndTurnButton", host.Screen);
        }

        // Powder Monkey with no attack in hand opens nothing; Cut and Run ends the battle once the
        // hero has run off, and the reward screen opens.
        RunSetup.Edit(running, save =>
        {
            RunSetup.SetMap(save, RunSetup.Map, 0);
            RunSetup.SetDeck(save, 3012, 3013, 3002, 3002, 3001);
        });
        using (HostProcess host = new HostProcess(running))
        {
            Steps.Sail(host, "1_1");
            host.Send("play " + host.Hand("Powder Monkey") + " none");
            Assert.DoesNotContain("[UpgradeOrRemoveCardsView]", host.Screen);
            Assert.Equal(4, Hand(host));
            host.Send("play " + host.Hand("Cut and Run") + " none");
            Assert.DoesNotContain("[Battle]", host.Screen);
            Assert.Contains("[RewardView]", host.Screen);
            Assert.Contains("hp=55/55 ", host.Screen);
        }
    }

    static int Hand(HostProcess host)
    {
        return host.Screen.Split('\n').Count(l => Regex.IsMatch(l, @"^\s*hand \d+: "));
    }

    static int Health(HostProcess host, int character)
    {
        return int.Parse(Regex.Match(host.Screen, @"char " + character + @": .* hp (\d+)/").Groups[1].Value);
    }
}

/// <summary>
/// Issue 32: a card dragged outside the player's turn, played on the engine in-process as the host
/// plays a drag: the drag never begins, so its release acts on nothing.
/// </summary>
[Collection("InProcess")]
public class BattleDragTests
{
    [Fact]
    public void ACardDraggedOutsideThePlayerTurnIsNotPlayedOnRelease()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject card = new GameObject("Card");
        DragCompent drag = card.AddComponent<DragCompent>();
        drag.image = card.AddComponent<Image>();
        bool released = false;
        drag.OnEndDragAction = cell => released = true;
        BattleControl battle = SingletonComponent<BattleControl>.Instance;
        battle.m_battleProcess = BattleProcess.EnemyTurn;

        Assert.True(Engine.Drag(card, new Vector2(0, 400), null, null));
        Assert.False(released);

        Object.Destroy(camera);
        Object.Destroy(card);
        Object.Destroy(battle.gameObject);
        Engine.Step();
    }
}
