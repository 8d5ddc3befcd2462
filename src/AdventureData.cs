/*
 * Keeps the state of the current adventure run in static fields that the rest of the program reads
 * and writes directly: the skin, the hero, cards, relics, action points, stage and layer progress,
 * and the bonuses that events grant. Each derived cap (hand size, ammo, relics, action points)
 * adds a base value to its matching Event_ bonus, so an event raises a cap by raising that bonus
 * field. SetTotalLevel and StageID both index AllStageID by Stage, so AllStageID must be filled
 * and Stage kept inside its bounds before either is used.
 */
using System.Collections.Generic;
using UnityEngine;
public class AdventureData
{
    public static Skin CurrentSkin;//当前冒险技能和场景
    public static CharacterInBattleModel heroData = null;

    public static List<EnemyTeam> AllCanUseEnemyTeam = null;//本地图内，unlock的所有战斗

    //统计
    public static System.TimeSpan startTime;
    public static int cardsNum = 0;

    //卡牌
    public static List<BattleCardModel> Cards;

    //遗物，显示的遗物和隐藏的遗物分开存储
    public static List<Relics> Relics;
    public static List<Relics> HideRelics;
    public static List<Relics> ShowRelics;

    //行动点
    public static int actionPoint = 0;

    //冒险进度：层数信息(已完成的)  关卡信息(正在进行的)
    public static List<Layer> Layers;
    //关卡信息
    public static CheckPoint currentPoint;
    //层数信息
    public static List<LayerConfig> layerConfigs;
    //奖励配置文件
    public static List<RewardConfig> rewardConfigs;

    public static int level = 0;//总关卡数
    public static int Stage = 0;//大关卡
    public static int[] AllStageID;//本局所有stageID
    public static int TotalLevel;


    /// <summary>
    /// Adds the LayerCount of every stage before the current one to currentLevel. For example, with
    /// Stage 2, stage layer counts of 3 and 4 and currentLevel 1, TotalLevel becomes 8; with Stage
    /// 0 it stays equal to currentLevel.
    /// </summary>
    public static void SetTotalLevel(int currentLevel)
    {
        //计算Total
        TotalLevel = currentLevel;
        for (int i = 0; i < Stage; i++)
        {
            TotalLevel += StageConfigDictionary.GetParam(AllStageID[i]).LayerCount;
        }
    }


    //--------------------------------------数据读取
    public static int HandCardNum
    {
        get
        {
            return handCardNum + Event_HandCardMaxImprove;
        }
    }
    public static int AmmoMax
    {
        get
        {
            // CurrentSkin must be set before this is read, or the read throws.
            return CurrentSkin.StartAmmo + Event_AmmoMaxImprove;
        }
    }
    public static int RelicsMax
    {
        get
        {
            // Clamped to 0..7: a base of 5 with a bonus of 4 gives 7, and a bonus of -6 gives 0.
            return Mathf.Clamp(RelicsNum + Event_RelicsMaxImprove, 0, 7);
        }
    }
    public static int ActionPointMax
    {
        get
        {
            return actionPointMax + Event_ActionPointMaxImprove;
        }
    }
    public static int StageID
    {
        get
        {
            // Throws if Stage is not a valid index into AllStageID.
            return AllStageID[Stage];
        }
    }

    #region 活动属性
    //属性参数
    public static CharacterAttribute Coins = null;//金币
                                                  //活动参数
    public static int Event_ShopDiscountsImprove = 0;//商店商品打折幅度提升
    public static int Event_CureImproveInTavern = 0;//酒馆治疗量提升

    public static int Event_CoinImprove = 0;//战斗金币提升
    public static int Event_HandCardMaxImprove = 0;//手牌上限提升
    public static int Event_AmmoMaxImprove = 0;//弹药上限提升
    public static int Event_RelicsMaxImprove = 0;//遗物上限
    public static int Event_RewardCardImprove = 0;//战斗完成后奖励卡牌数量提升


    public static int Event_RewardcanSelectCardImprove = 0;//卡牌奖励卡牌数量
    public static int Event_ActionPointMaxImprove = 0;//行动点上限提升
    public static int Event_GoldImprove = 0;//战斗金币提升
    public static int Event_ReputeImprove = 0;//战斗声望提升
    public static int Event_ExpImprove = 0;//经验提升
    #endregion

    #region 常参数
    public static int rewardCardNum = 2;//+2  绝望之环不|包括，牌组变更，随征
    public static int rewardcanSelectCard = 3;//+3  绝望之环不|包括，随征
    #endregion

    /// <summary>
    /// Base values that are only reachable through the HandCardNum, RelicsMax and ActionPointMax
    /// properties above.
    /// </summary>
    private static int handCardNum = 5;//5+1
    private static int RelicsNum = 5;//0~7   5+0   遗物总数
    private static int actionPointMax = 100;//100+0
}
