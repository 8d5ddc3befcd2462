/*
 * In-process checks of the rules the battle, map and loading code rest on. They cover armour and
 * attack arithmetic, the formula and condition interpreters, target choice, the enemy's turn plan,
 * map generation and route walking, table-row parsing, prefab lookup and bundle loading. Several
 * tests set static state before calling in, such as Global.FightData, Global.World, BattleHelper's
 * view lists and AdventureData.layerConfigs. The "InProcess" collection keeps them from running
 * alongside other tests of that collection that touch the same statics.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the battle and the map rest on, called in-process on the game's own classes.
/// </summary>
[Collection("InProcess")]
public class RuleTests
{
    static CharacterInBattleModel Fighter(int health)
    {
        // The same health value is passed twice, so the fighter starts unhurt with no armour
        // unless a test adds some.
        return new CharacterInBattleModel(new Character { Race = "hero" }, health, health);
    }

    [Fact]
    public void ArmourTakesAHitFirstAndOnlyTheRestReachesHealth()
    {
        // Trace: 5 armour takes a hit of 3 and keeps 2. A hit of 2 then empties it with health
        // untouched. With 4 new armour, a hit of 10 loses 4 to armour and 6 to health, giving 24.
        // Damage_True of 5 skips armour, leaving it at 4 and health at 19.
        CharacterInBattleModel fighter = Fighter(30);
        fighter.ChangeArmor(5);
        fighter.Damage(3);
        Assert.Equal(2, fighter.armor.GetValue());
        Assert.Equal(30, fighter.health.GetValue());
        fighter.Damage(2);
        Assert.Equal(0, fighter.armor.GetValue());
        Assert.Equal(30, fighter.health.GetValue());
        fighter.ChangeArmor(4);
        fighter.Damage(10);
        Assert.Equal(0, fighter.armor.GetValue());
        Assert.Equal(24, fighter.health.GetValue());
        fighter.ChangeArmor(4);
        fighter.Damage_True(5);
        Assert.Equal(4, fighter.armor.GetValue());
        Assert.Equal(19, fighter.health.GetValue());
    }

    [Fact]
    public void AttackFactorsRoundHalfUp()
    {
        CharacterInBattleModel fighter = Fighter(30);
        // The expected numbers fit (6 + 2) × 150% = 12 and (8 + 2) × 125% = 12.5, where the half
        // rounds up to 13.
        fighter.MeleeAttackbase = 2;
        fighter.MeleeAttackFactor = 150;
        Assert.Equal(12, fighter.GetMeleeAttackNum(6));
        fighter.MeleeAttackFactor = 125;
        Assert.Equal(13, fighter.GetMeleeAttackNum(8));
    }

    [Fact]
    public void AFormulaResolvesItsTagsThenItsArithmetic()
    {
        CharacterInBattleModel source = Fighter(30);
        CharacterInBattleModel target = Fighter(12);
        // The target has no armour, so its current health drops from 12 to 8.
        target.Damage(4);
        // Tag argument 1 reads the target and 0 reads the source: (8 + 3) * 2 = 22, and 30 + 8 - 5
        // = 33.
        Assert.Equal(22, AttributeInterPreter.ConvorStringToInt("(<C_HealthCur:1>+3)*2", source, target));
        Assert.Equal(33, AttributeInterPreter.ConvorStringToInt("<C_HealthCur:0>+<C_HealthCur:1>-5", source, target));
    }

    [Fact]
    public void ATagReadsTheActionsCardDataAndABrokenFormulaFallsBackWithoutACard()
    {
        CharacterInBattleModel hero = Fighter(30);
        // A value stored under the action's SourceCard ("cardID_deckID") is read back by its tag.
        Global.FightData.SetData("2001_7_Hits", 4);
        HighAction action = new HighAction { SourceCard = "2001_7" };
        Assert.Equal(4, AttributeInterPreter.ConvorStringToInt("<DR_Fight_GetSpeData:Hits>", hero, hero, null, action));
        // A stray bracket gives the text back, and text that is no number gives 0.
        Assert.Equal("5>", AttributeInterPreter.ConvorStringAttribute("5>", hero, hero, null, null));
        Assert.Equal(0, AttributeInterPreter.ConvorStringToInt("abc", hero, hero));
    }

    static bool Holds(string name, CharacterInBattleModel source, CharacterInBattleModel target, params string[] values)
    {
        // The condition's values are passed as written; the interpreter resolves any tags in them
        // against source and target.
        return DetermineInterPreter.InterPreter(new Determine { name = name, values = values }, source, target);
    }

    [Fact]
    public void ConditionsCompareTheirResolvedValuesWithInclusiveBounds()
    {
        CharacterInBattleModel hero = Fighter(30);
        CharacterInBattleModel enemy = Fighter(12);
        // A missing condition and one named "null" both hold, so effects without a condition
        // always apply.
        Assert.True(DetermineInterPreter.InterPreter(null));
        Assert.True(DetermineInterPreter.InterPreter(new Determine { name = "null" }));
        // The enemy's current health is 12, so the first two ranges holding and 13..20 failing
        // show that both bounds are inclusive.
        Assert.True(Holds("Between", hero, enemy, "<C_HealthCur:1>", "12", "20"));
        Assert.True(Holds("Between", hero, enemy, "<C_HealthCur:1>", "5", "12"));
        Assert.False(Holds("Between", hero, enemy, "<C_HealthCur:1>", "13", "20"));
        Assert.True(Holds("LessThan", hero, enemy, "<C_HealthCur:1>", "<C_HealthCur:0>"));
        // 12 is not greater than 12, so GreaterThan is strict.
        Assert.False(Holds("GreaterThan", hero, enemy, "<C_HealthCur:1>", "12"));
        Assert.True(Holds("NotEqualsThan", hero, enemy, "<C_HealthCur:0>", "<C_HealthCur:1>"));
        // A card without crack shot is left to the roll, which hits at some point in a hundred.
        BattleCardModel card = new BattleCardModel(new Card { KeyWords = new List<string>() }, BattleCardState.HAND, true, 1);
        Determine hitRate = new Determine { name = "CalHitrate", values = new[] { "50" } };
        // At a rate of 50, a hundred independent rolls all missing is so unlikely that the test
        // treats at least one hit as certain.
        Assert.Contains(true, Enumerable.Range(0, 100).Select(i => DetermineInterPreter.InterPreter(hitRate, hero, enemy, card)));
    }

    static CharacterView View()
    {
        // In Unity, a component added to an inactive GameObject has no Awake or OnEnable run, so
        // CharacterView needs no scene.
        GameObject go = new GameObject();
        go.SetActive(false);
        return go.AddComponent<CharacterView>();
    }

    [Fact]
    public void NeighboursOfAChosenHeroAreNoEnemies()
    {
        CharacterView hero = View();
        CharacterView enemy = View();
        BattleHelper.HeroViews = new List<CharacterView> { hero };
        BattleHelper.EnemyViews = new List<CharacterView> { enemy };
        // The enemy also sits in the set list beside two null slots, so the choice must both skip
        // the nulls and leave the enemy out.
        BattleHelper.EnemySetViews = new List<CharacterView> { enemy, null, null };
        // With the hero as both actor and chosen target, target type 347 yields only the hero.
        Assert.Equal(new[] { hero }, BattleHelper.GetActionTarget(hero, hero, 347));
    }

    [Fact]
    public void AnEmptyTurnSlotIsSkippedInTheEnemysPlan()
    {
        EnemyAction strike = new EnemyAction { ActionProbability = 1, TurnActions = new HighAction[0] };
        EnemyControl control = new GameObject().AddComponent<EnemyControl>();
        // ActionTurn1 has no actions, so the plan must pass over it to turn 2 instead of failing
        // or returning nothing.
        control.SetEnemy(new Enemy { ActionTurn1 = new EnemyAction[0], ActionTurn2 = new[] { strike } });
        Assert.Same(strike, control.GetNextTurnAction());
    }

    [Fact]
    public void EveryGeneratedCheckpointIsReachableAndLeadsOn()
    {
        List<StageConfig> generated = StageConfigDictionary.GetParamList().FindAll(s => s.FixedMapIDs.Length == 0);
        Assert.NotEmpty(generated);
        foreach (StageConfig stage in generated)
        {
            // CreateMap reads the layer configs from this static field, so it has to be set for
            // each stage before generating.
            AdventureData.layerConfigs = LayerConfigDictionary.GetParamList().FindAll(x => x.MapID == stage.ID);
            List<Layer> layers = MapGenerator.CreateMap(stage);
            for (int i = 0; i < layers.Count; i++)
            {
                foreach (CheckPoint cp in layers[i].m_CheckPoints)
                {
                    // The last layer has nowhere to lead, and layer 0 has no earlier layer to be
                    // reached from.
                    if (i < layers.Count - 1)
                    {
                        Assert.NotEmpty(cp.connectPointIndexs);
                        Assert.All(cp.connectPointIndexs, n => Assert.Contains(layers[i + 1].m_CheckPoints, next => next.pointIndex == n));
                    }
                    if (i > 0)
                    {
                        Assert.Contains(layers[i - 1].m_CheckPoints, prev => prev.connectPointIndexs.Contains(cp.pointIndex));
                    }
                }
            }
            string saved = MapGenerator.SerializableMap(layers);
            // Serialising, parsing back and serialising again must give identical text, which is
            // what keeps a saved map stable.
            Assert.Equal(saved, MapGenerator.SerializableMap(MapGenerator.DeSerializableMap(saved)));
        }
    }

    [Fact]
    public async Task AMapOfOneWidthIsMadeAndEveryRouteIsWalkedToItsTop()
    {
        // A stage whose layers may only be two wide: three equal layers in a row cannot be avoided.
        StageConfig stage = StageConfigDictionary.GetNewParam(101);
        stage.LayerCheckPointLimit = new[] { 2, 2 };
        AdventureData.layerConfigs = LayerConfigDictionary.GetParamList().FindAll(x => x.MapID == stage.ID);
        Task<List<Layer>> making = Task.Run(() => MapGenerator.CreateMap(stage));
        // CreateMap runs on a worker task raced against a 10-second delay, so a generator stuck
        // retrying fails the test instead of hanging it.
        Assert.Same(making, await Task.WhenAny(making, Task.Delay(10000)));
        List<Layer> layers = await making;
        Assert.All(layers.Skip(1).Take(layers.Count - 2), l => Assert.Equal(2, l.m_CheckPoints.Length));

        // Each route from layer 0 is logged once, from point to linked point, up to the top.
        int[] ways = { 1 };
        for (int i = 0; i < layers.Count - 1; i++)
        {
            int[] next = new int[layers[i + 1].m_CheckPoints.Length];
            for (int j = 0; j < ways.Length; j++) foreach (int n in layers[i].m_CheckPoints[j].connectPointIndexs) next[n] += ways[j];
            ways = next;
        }
        // Discards log lines left from earlier work, so only the routes FindAllSameWay prints are
        // counted.
        Engine.TakeLog();
        MapGenerator.FindAllSameWay(layers);
        List<string> routes = Engine.TakeLog();
        Assert.Equal(ways.Sum(), routes.Count);
        foreach (string route in routes)
        {
            // A route line has the form "[Log] a_b|c_d|…|". After the prefix and last bar are
            // removed, each stop's part after '_' is its point index in that layer.
            string[] stops = route.Substring("[Log] ".Length).TrimEnd('|').Split('|');
            Assert.Equal(layers.Count, stops.Length);
            for (int i = 0; i < stops.Length - 1; i++)
            {
                Assert.Contains(int.Parse(stops[i + 1].Split('_')[1]), layers[i].m_CheckPoints[int.Parse(stops[i].Split('_')[1])].connectPointIndexs);
            }
        }
    }

    [Fact]
    public void ATableRowWithAnEmptyFirstCellOrAQuoteStillParses()
    {
        string[] types = { "int", "string", "string" };
        string[] names = { "ID", "Name", "Race" };
        // The empty int cell must become 0, and quotes and backslashes must be escaped in the
        // built JSON so they survive parsing.
        Character row = JsonUtility.FromJson<Character>(ReadTable.AppendJson(types, names, new[] { "", "Say \"Aye\"", "C:\\sea" }));
        Assert.Equal(0, row.ID);
        Assert.Equal("Say \"Aye\"", row.Name);
        Assert.Equal("C:\\sea", row.Race);
        // A Name cell of a single space comes back as null rather than as text.
        Assert.Null(JsonUtility.FromJson<Character>(ReadTable.AppendJson(types, names, new[] { "", " ", "null" })).Name);
    }

    [Fact]
    public void TheFirstMapPointAskedForIsFoundOnceTheWorldsMapsAreLoaded()
    {
        // GetMapPrefab looks within the current world's maps, so the world is set first.
        Global.World = 1;
        PrefabManager prefabs = new GameObject("PrefabManager").AddComponent<PrefabManager>();
        Assert.Equal("Island3", prefabs.GetMapPrefab("Island3").name);
    }

    [Fact]
    public void ABundleWhoseAsyncLoadIsCancelledOrOvertakenLoadsAgain()
    {
        AssetbundleLoader loader = new GameObject("AssetbundleLoader").AddComponent<AssetbundleLoader>();
        // A loading screen cancels the queue while "shop" is in flight.
        loader.LoadAsset("shop", true);
        loader.StopAllAsync();
        loader.LoadAsset("shop");
        Assert.True(loader.AssetDir["shop"].isFinish);
        // A synchronous load of the bundle in flight takes its place.
        loader.LoadAsset("relics", true);
        loader.LoadAsset("relics");
        Assert.True(loader.AssetDir["relics"].isFinish);
    }
}
