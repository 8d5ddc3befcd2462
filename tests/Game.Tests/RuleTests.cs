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
        return new CharacterInBattleModel(new Character { Race = "hero" }, health, health);
    }

    [Fact]
    public void ArmourTakesAHitFirstAndOnlyTheRestReachesHealth()
    {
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
        target.Damage(4);
        Assert.Equal(22, AttributeInterPreter.ConvorStringToInt("(<C_HealthCur:1>+3)*2", source, target));
        Assert.Equal(33, AttributeInterPreter.ConvorStringToInt("<C_HealthCur:0>+<C_HealthCur:1>-5", source, target));
    }

    static bool Holds(string name, CharacterInBattleModel source, CharacterInBattleModel target, params string[] values)
    {
        return DetermineInterPreter.InterPreter(new Determine { name = name, values = values }, source, target);
    }

    [Fact]
    public void ConditionsCompareTheirResolvedValuesWithInclusiveBounds()
    {
        CharacterInBattleModel hero = Fighter(30);
        CharacterInBattleModel enemy = Fighter(12);
        Assert.True(DetermineInterPreter.InterPreter(null));
        Assert.True(DetermineInterPreter.InterPreter(new Determine { name = "null" }));
        Assert.True(Holds("Between", hero, enemy, "<C_HealthCur:1>", "12", "20"));
        Assert.True(Holds("Between", hero, enemy, "<C_HealthCur:1>", "5", "12"));
        Assert.False(Holds("Between", hero, enemy, "<C_HealthCur:1>", "13", "20"));
        Assert.True(Holds("LessThan", hero, enemy, "<C_HealthCur:1>", "<C_HealthCur:0>"));
        Assert.False(Holds("GreaterThan", hero, enemy, "<C_HealthCur:1>", "12"));
        Assert.True(Holds("NotEqualsThan", hero, enemy, "<C_HealthCur:0>", "<C_HealthCur:1>"));
    }

    [Fact]
    public void EveryGeneratedCheckpointIsReachableAndLeadsOn()
    {
        List<StageConfig> generated = StageConfigDictionary.GetParamList().FindAll(s => s.FixedMapIDs.Length == 0);
        Assert.NotEmpty(generated);
        foreach (StageConfig stage in generated)
        {
            AdventureData.layerConfigs = LayerConfigDictionary.GetParamList().FindAll(x => x.MapID == stage.ID);
            List<Layer> layers = MapGenerator.CreateMap(stage);
            for (int i = 0; i < layers.Count; i++)
            {
                foreach (CheckPoint cp in layers[i].m_CheckPoints)
                {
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
        Engine.TakeLog();
        MapGenerator.FindAllSameWay(layers);
        List<string> routes = Engine.TakeLog();
        Assert.Equal(ways.Sum(), routes.Count);
        foreach (string route in routes)
        {
            string[] stops = route.Substring("[Log] ".Length).TrimEnd('|').Split('|');
            Assert.Equal(layers.Count, stops.Length);
            for (int i = 0; i < stops.Length - 1; i++)
            {
                Assert.Contains(int.Parse(stops[i + 1].Split('_')[1]), layers[i].m_CheckPoints[int.Parse(stops[i].Split('_')[1])].connectPointIndexs);
            }
        }
    }
}
