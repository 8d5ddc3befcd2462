/*
 * Holds program-wide static state and constants: run flags, screen data, resource paths, sound and
 * card-description keys, and split characters. Gold, Repute, volumes and the selected skin ID are
 * stored in the SingleDatas DataRegister under fixed string keys, so those properties read back
 * whatever that store holds. The four DataRegister stores are also the sources that
 * AttributeInterPreter reads through its DR_ keys. UpdateUnlockData and UpdateBattleData store a
 * "Prefix_ID" key and then push the value into the matching config dictionary entry. InAdventure
 * and Inbattle decide which values AttributeInterPreter reports.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Global
{
    public const string CurrencySymbol = "$";
    public const string ItemNotAvailableKey = "UI_Text_NoNetWork";

    #region 战斗临时值

    /// <summary>
    /// Battle-time values shared across the program while a fight is set up or running.
    /// </summary>
    public static EnemyTeam BossTeam;
    public static HuntConfig CurrentHuntConfig;//战斗猎装备


    #endregion

    #region 数据本地化
    public static bool loadingFinish = false;

    /// <summary>
    /// Raised by UpdateUnlockData for found cards and relics.
    /// </summary>
    public static int FoundCount = 0;//发现未解锁的卡牌或遗物
    /// <summary>
    /// Both flags gate the values that AttributeInterPreter returns, which read 0 or fall back when
    /// they are false.
    /// </summary>
    public static bool InAdventure = false;
    public static bool Inbattle = false;
    //mode    1等于控制模式    2等于征服模式
    public static int Mode = 1;

    private static Skin currentselectSkin;

    public static Skin CurrentSelectSkin
    {
        set
        {
            // The skin ID is stored before the field is assigned. A null skin throws at value.ID
            // before either step happens.
            SingleDatas.SetData("SkinID", value.ID);
            currentselectSkin = value;
        }
        get
        {
            return currentselectSkin;
        }
    }

    /// <summary>
    /// 游戏内金币
    /// </summary>
    public static int Gold
    {
        set
        {
            // Gold is stored as given, with no clamp, unlike Repute.
            SingleDatas.SetData("Gold", value);
        }
        get
        {
            return SingleDatas.GetValue("Gold");
        }
    }

    /// <summary>
    /// 游戏内声望
    /// </summary>
    public static int Repute
    {
        set
        {
            // Clamped to 0..NumMax: 12000 is stored as 9999 and -5 as 0.
            SingleDatas.SetData("Repute", Mathf.Clamp(value, 0, NumMax));
        }
        get
        {
            return SingleDatas.GetValue("Repute");
        }
    }


    /// <summary>
    /// Key-value stores: SingleDatas holds settings and currencies, UnlockDatas holds unlock and
    /// found flags, AdventureData and FightData hold values that AttributeInterPreter reads.
    /// </summary>
    public static DataRegister SingleDatas = new DataRegister();
    public static DataRegister UnlockDatas = new DataRegister();
    public static DataRegister AdventureData = new DataRegister();//冒险参数
    public static DataRegister FightData = new DataRegister();//战斗参数


    /// <summary>
    /// Achievement values share the SingleDatas store, so their keys must not collide with "Gold",
    /// "Repute" and the other settings keys.
    /// </summary>
    public static void SetAchievementsData(string key,int value)
    {
        SingleDatas.SetData(key, value);
    }


    /// <summary>
    ///         //key  1.key0  解锁类型   key1  ID       value  0/1/num
        //RelicsDictionary       解锁遗物   关联excel表格
        //CardsFallDictionary    解锁卡牌   关联excel表格
        //HuntConfigDictionary   解锁狩猎     关联事件表格
        //MainShopItemInfoDictionary 解锁Event   关联事件表格 V解锁多个firstkey=shop*****
        //UI  解锁角色主页              相关角色ID表格
        //UI  解锁世界主页
        //UI  解锁GameTips H
        //GameTipConfigDictionary           无关联ID
     /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void UpdateUnlockData(string key, int value)
    {
        // The value is stored before the key is parsed, so it stays recorded even when the rest of
        // the method fails.
        UnlockDatas.SetData(key, value);
        // The key is "Prefix_ID": "UnlockCard_37" sets UnlockState on card entry 37. A key without
        // '_' or with a non-numeric ID throws inside the try and is ignored silently.
        string[] parameters = key.Split('_');
        try
        {
            int ID = int.Parse(parameters[1]);
            switch (parameters[0])
            {
                case "FoundCard":
                    // Only IDs 1..8999 count. Each call increments the counter, whether or not the
                    // key was stored before.
                    if (ID > 0 && ID < 9000)
                        FoundCount++;
                    break;
                case "FoundRelics":
                    if (ID > 0 && ID < 9000)
                        FoundCount++;
                    break;
                case "UnlockRelics":
                    RelicsDictionary.GetParam(ID).UnlockState = value;
                    break;
                case "UnlockCard":
                    CardsFallDictionary.GetParam(ID).UnlockState = value;
                    break;
                case "UnlockHunt":
                    HuntConfigDictionary.GetParam(ID).UnlockState = value;
                    break;
                case "Shop":
                    MainShopItemInfoDictionary.GetParam(ID).Enable = value;
                    break;
                // Hero and World keys are only recorded in UnlockDatas.
                case "Hero":
                    break;
                case "World":
                    break;
                case "GameTip":
                    GameTipConfigDictionary.GetParam(ID).IsUsed = value;
                    break;
            }
        }
        catch { }
    }


    /// <summary>
    /// 战斗中遇到需要解锁的物件
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void UpdateBattleData(string key, int value)
    {
        UnlockDatas.SetData(key, value);
        string[] parameters = key.Split('_');
        // The ID is parsed outside the try, so a malformed key throws to the caller here, after
        // the value has already been stored.
        int ID = int.Parse(parameters[1]);
        try
        {
            // Unknown prefixes are only recorded in UnlockDatas.
            switch (parameters[0])
            {
                case "Relics":
                   RelicsDictionary.GetParam(ID).UnlockState = value;
                    break;
                case "Card":
                    CardsFallDictionary.GetParam(ID).UnlockState = value;
                    break;
                case "HideRelics":
                    HuntConfigDictionary.GetParam(ID).UnlockState = value;
                    break;
                case "Event":
                    MainShopItemInfoDictionary.GetParam(ID).Enable = value;
                    break;
            }
        }
        catch { }

    }

    /// <summary>
    /// 音效音量
    /// </summary>
    public static int SoundVolume
    {
        set
        {
            SingleDatas.SetData("SoundVolume", value);
        }
        get
        {
            return SingleDatas.GetValue("SoundVolume");
        }
    }

    /// <summary>
    /// 背景音乐音量
    /// </summary>
    public static int BgmVolume
    {
        set
        {
            SingleDatas.SetData("BgmVolume", value);
        }
        get
        {
            return SingleDatas.GetValue("BgmVolume");
        }
    }
    #endregion



    /// <summary>
    ////////////////////////////////////////////构造
    /// </summary>
    public static bool raycastUI = false;//是否射线到UI
    public static bool EasyModel = false;//简易模式
    public static bool CannotAutoUnselect = false;//取消自动撤销init
    /// <summary>
    /// Read by AttributeInterPreter's World key during an adventure.
    /// </summary>
    public static int World = 1;//当前游戏内世界ID
    public static int PhoneID = 0;//手机型号ID


    public const string SaveFileName = "save1.sav";

    //--------------------------------------游戏基础参数
    public const int limitDeckNum = 2;//牌组上限
    /// <summary>
    /// Upper bound used when Repute is set.
    /// </summary>
    public const int NumMax = 9999;
    public const int ExtraDamage = 3;//减速减护甲时，增加的额外伤害
    public static string version = "1.0";//本地版本号
    public static string OnlineVersion = "0";//在线版本号
    public static string StreamingAssetsPath = Application.streamingAssetsPath;


    /// ----  全局屏幕数据
    //刘海参数
    public static FringeConfig PhoneFringe;
    public static Vector2 Fringe;
    public static Vector2 ScreenRealSize;
    public static Vector2 ScreenSize;

    #region UI预制体位置
    public const string ViewPath = "Prefab/View/";
    public const string ViewElementPath = "Prefab/ViewElement/";
    #endregion
    #region Battle地图预制体位置
    public const string World1Path = "Prefab/Map/World1";
    public const string World2Path = "Prefab/Map/World2";
    public const string World3Path = "Prefab/Map/World3";
    #endregion
    #region 音效位置
    public const string AK_Crit = "AK_Crit";
    public const string AK_CrackShot = "AK_CrackShot";
    public const string AK_Miss = "AK_Miss";

    public const string AK_TrueDamage = "AK_TrueDamage";
    public const string AK_BuffNoNumber = "AK_BuffNoNumber";

    public const string MS_Promotion = "MS_Promotion";
    #endregion
    #region 卡牌描述配置
    public const string CK_Crit = "CK_Crit";
    public const string CK_CrackShot = "CK_CrackShot";
    //消耗时无法使用
    public const string CK_CannotUse = "CK_CannotUse";
    //打出时消耗
    public const string CK_Consume = "CK_Consume";
    //打出时移除游戏
    public const string CK_Remove = "CK_Remove";
    //自动打出时消耗
    public const string CK_AUTOConsume = "CK_AUTOConsume";
    //自动打出时移除游戏
    public const string CK_AUTORemove = "CK_AUTORemove";
    //不可消耗
    public const string CK_CannotConsume = "CK_CannotConsume";
    //不可移除游戏
    public const string CK_CannotRemove = "CK_CannotRemove";
    //不可自动弃牌时
    public const string CK_CannotAutoDrop = "CK_CannotAutoDrop";
    //首回合在手牌中{攻击|技能}
    public const string CK_FirstTurnInHand = "CK_FirstTurnInHand";
    //等待
    public const string CK_Wait = "CK_Wait";
    //弹药补充{value}发
    public const string CK_AmmoRandom = "CK_AmmoRandom";
    //战斗内无限制（随机一个攻击牌）
    public const string CK_AttackRandomInBattle = "CK_AttackRandomInBattle";
    //冒险无限制（随机一个攻击牌）
    public const string CK_AttackRandomWithOutBattle = "CK_AttackRandomWithOutBattle";
    //战斗内无限制（随机一个作用牌）
    public const string CK_WorkTimeRandomInBattle = "CK_WorkTimeRandomInBattle";
    //冒险无限制（随机一个作用牌）
    public const string CK_WorkTimeRandomWithOutBattle = "CK_WorkTimeRandomWithOutBattle";
    #endregion

    //危险分割符
    public const char MulitHighActionSplitChar = '&';
    public const char BuildHighActionTreeSplitChar = '|';
    public const char HighActionBuildSplitChar = ',';
    public const char HighActionBaseValueSplitChar = '!';
    /// <summary>
    /// Separates the fields inside an AttributeInterPreter placeholder, as in
    /// &lt;Check:1:30:10&gt;.
    /// </summary>
    public const char AttributeValuesSplitChar = ':';
}
