/*
 * Holds the string keys under which settings, currency, progress flags, counters and tutorial
 * states are stored and read. Plain keys name one value; keys ending in an underscore are prefixes
 * that callers complete with an id, such as an enemy, world, card or hero number. Every key is a
 * const, so its text is copied into each caller when compiled.
 */
using UnityEngine;

public class PlayDataKeyDictionary {

    /// <summary>
    /// Each value is the saved key itself, so changing a string stops earlier saved data from being
    /// found under it.
    /// </summary>
    public const string langeuageID = "langeuageID";//语言ID
    public const string BgmVolume = "BgmVolume";//BGM音量
    public const string SoundVolume = "SoundVolume";//音效音量

    public const string Gold = "Gold";//游戏币
    public const string Repute = "Repute";//声望

    public const string FinishEvent = "FinishEvent"; //布尔值--事件是否已完结
    public const string FinishGame = "FinishGame"; //布尔值--游戏是否已完结

    /// <summary>
    /// These names start with the FinishGame text but are full keys of their own, not a prefix
    /// joined with an id.
    /// </summary>
    public const string FinishGame_CardOver30 = "FinishGame_CardOver30"; //布尔值--卡牌数量超过30
    public const string FinishGame_CoinsOver30 = "FinishGame_CoinsOver30";//布尔值--金币超过30
    public const string FinishGame_Hero = "FinishGame_Hero";//布尔值--使用了奖励英雄
    public const string FinishGame_In30Minutes = "FinishGame_In30Minutes";//布尔值--在30分钟内
    public const string FinishGame_NeverWasteActionPoint = "FinishGame_NeverWasteActionPoint";// 布尔值--未浪费行动点
    public const string FinishGame_NoMeleeCard = "FinishGame_NoMeleeCard";// 布尔值--未获得近战卡牌
    public const string FinishGame_NoRangeCard = "FinishGame_NoRangeCard";//  布尔值--未获得远程卡牌
    public const string FinishGame_UpgradeCardNeverInMarket = "FinishGame_UpgradeCardNeverInMarket";//  布尔值--未在商店升级卡牌
    public const string FinishGame_Use1001With5MeleeCard = "FinishGame_Use1001With5MeleeCard";// 布尔值--样板英雄1001卡牌全部获得
    public const string FinishGame_Use1003AndNeverGetRelics = "FinishGame_Use1003AndNeverGetRelics";// 布尔值--未获得圣器3001
    public const string FinishGame_Use1004AndNoCurseCard = "FinishGame_Use1004AndNoCurseCard";// 布尔值--样板英雄1004，未获得咒语卡牌
    public const string FinishGame_Use1005NoNormalCard = "FinishGame_Use1005NoNormalCard";// 布尔值--样板英雄1005，未获得初级卡牌
    public const string FinishGame_Use1006AndCoinLess100 = "FinishGame_Use1006AndCoinLess100";// 布尔值--样板英雄1006，通关时金币低于100
    public const string FinishGame_UseSwordMastAndNoCureInTavern = "FinishGame_UseSwordMastAndNoCureInTavern";// 布尔值--样板英雄1002，在酒馆队友未增加过诅咒

    public const string FinishStage = "FinishStage"; //布尔值--当前关卡已完成
    public const string SingleAttackDamageGreaterThan100 = "SingleAttackDamageGreaterThan100";

    /// <summary>
    /// Counters such as these hold totals, while KillEnemy_ keeps one count per enemy id beside the
    /// overall KillEnemyCount.
    /// </summary>
    public const string PlayGames = "PlayGames"; //关卡数量
    public const string KillEnemyCount = "KillEnemyCount"; //杀敌数量
    public const string KillEnemy_ = "KillEnemy_";//杀死怪物数量Int--例：击杀100只“史莱姆”怪"KillEnemy_2001"
    public const string Island = "Island";//已经通关的岛屿数量--已进入岛屿数量
    public const string Playtime = "Playtime";//总统计--游戏时长
    public const string BeatTheGame = "BeatTheGame"; //通关次数
    public const string DefeatBosses = "DefeatBosses"; //击杀BOSS数量
    public const string DefeatEnemies = "DefeatEnemies"; //击杀怪物总数
    public const string Failures = "Failures"; //失败次数
    public const string FastestVictory = "FastestVictory"; //最快通关天数 settlePathPoint.turn
    public const string TotalDamageCount = "TotalDamageCount"; //牌库中所有卡牌造成伤害总和
    public const string HasNewVersion = "HasNewVersion"; //有新版本需要触发弹窗
    /// <summary>
    /// NewVersion_ and RemoveNews_ are prefixes; RemoveNews_ completed with 5 yields exactly
    /// RemoveNews_5, so both forms name the same stored entry.
    /// </summary>
    public const string NewVersion_ = "NewVersion_";//玩家本地版本
    public const string RemoveNews_ = "RemoveNews_";//版本公告已被读取
    public const string RemoveNews_5 = "RemoveNews_5";//需要弹出5.0公告
    public const string ShowChapterEndingOnce = "ShowChapterEndingOnce";//是否已出现过 第一章结局界面
    public const string ShowSupportOnce = "ShowSupportOnce";//是否已出现过互动按钮
    public const string UnlockNewAchievement = "UnlockNewAchievement"; //新解锁过成就

    /// <summary>
    /// Example: world 2 gives Exp_World_2 and Level_World_2, so experience and level are kept apart
    /// for each world.
    /// </summary>
    public const string Exp_World_ = "Exp_World_";//分世界经验值"Exp_World_1"
    public const string Level_World_ = "Level_World_";//分世界等级"Level_World_1"

    public const string LastSkin_ = "LastSkin_";//英雄最后更换的外观ID
    public const string FoundCard_ = "FoundCard_";// 布尔值--是否已知晓某随机卡牌

    /// <summary>
    /// Unlike the boolean entries, this prefix holds a small state number with the three values
    /// listed in its comment.
    /// </summary>
    public const string FoundRelics_ = "FoundRelics_";// -已知晓某英雄圣器 0=未获取，1=普通，2=遗忘
    public const string UnlockCard_ = "UnlockCard_"; //新解锁卡牌
    public const string UnlockRelics_ = "UnlockRelics_"; //新解锁圣器

    /// <summary>
    /// World_, Hero_, Shop_ and Skin_ are prefixes for unlock states, each joined with the id of
    /// the thing unlocked.
    /// </summary>
    public const string World_ = "World_";//第几世界
    public const string Hero_ = "Hero_"; //英雄被棋解放
    public const string Shop_ = "Shop_";//商店解锁
    public const string Skin_ = "Skin_";//皮肤解锁

    public const string HuntBoss = "HuntBoss"; //烟斗男震慑 触发战斗音乐
    public const string StartStage = "StartStage";//第几关开始战斗

    public const string SkinID = "SkinID"; //当前角色解锁_外观皮肤形象
    public const string LastSkin = "LastSkin";//最后更换的外观皮肤形象ID

    /// <summary>
    /// The only constant whose text differs from its name: it equals Hero_ joined with 1006, so it
    /// reads and writes the same entry as that hero's unlock key.
    /// </summary>
    public const string HasAdmiral_ = "Hero_1006";//关卡内是否存在14号英雄
    public const string Admiral_Ship = "Admiral_Ship";//关卡内船体编号
    public const string Sink_Ship = "Sink_Ship";//本局游戏中该船体沉没过
    /// <summary>
    /// The Tutorial_ keys are full keys, one per lesson, plus this one for all of them together.
    /// </summary>
    public const string Tutorial_AllFinish = "Tutorial_AllFinish";//所有教学已完成
    public const string Tutorial_Battle = "Tutorial_Battle";//战斗中新手教学
    public const string Tutorial_Boss = "Tutorial_Boss";//第一章BOSS教学
    public const string Tutorial_EndTurn = "Tutorial_EndTurn";//结束回合教学
    public const string Tutorial_FirstEvent = "Tutorial_FirstEvent";//第一次触发事件
    public const string Tutorial_FirstFinish = "Tutorial_FirstFinish";//第一次通关
    public const string Tutorial_FirstModePanel = "Tutorial_FirstModePanel";//第一次进入模式面板
    public const string Tutorial_Map = "Tutorial_Map";//地图选择教学
    public const string Tutorial_PlayCard = "Tutorial_PlayCard";//出牌教学
    public const string Tutorial_Reward = "Tutorial_Reward";//战后结算教学
    public const string Tutorial_Shop = "Tutorial_Shop";//商店购买教学
    public const string Tutorial_Shop_Upgrade = "Tutorial_Shop_Upgrade";//升级商品教学
    public const string Tutorial_Tavern = "Tutorial_Tavern";//酒馆战斗教学
    public const string Tutorial_Tavern_Remove = "Tutorial_Tavern_Remove";//移除牌库卡牌教学

    /// <summary>
    /// A full key with no underscore, so it is not the same entry as FoundCard_ joined with 4001,
    /// which gives FoundCard_4001.
    /// </summary>
    public const string FoundCard4001 = "FoundCard4001";//神石盒出现
    public const string GetRelics11006 = "GetRelics11006"; //获取圣器11006
    public const string DamgeCount = "DamgeCount";//单次攻击造成的伤害
    public const string BossCount = "BossCount";//阶段BOSSN次
    public const string EnemyCount = "EnemyCount";//回随机战斗八次
}
