using UnityEngine;

/// <summary>
/// This is a plain serializable record. No table loader for it appears in this file.
/// </summary>
[System.Serializable]
public class RewardConfig
{
	/// <summary>
	/// An ID field is present so the record can be keyed the same way as the other tables.
	/// </summary>
	public int ID;
	/// <summary>
	/// This keeps the same MapID name as the field in LayerConfig.
	/// </summary>
	public int MapID;
	/// <summary>
	/// 普通卡
	/// </summary>
	public int commonCard;
	/// <summary>
	/// 稀有卡
	/// </summary>
	public int rareCard;
	/// <summary>
	/// 传说卡
	/// </summary>
	public int legendaryCard;
	/// <summary>
	/// 普通遗物
	/// </summary>
	public int commonRelics;
	/// <summary>
	/// 稀有遗物
	/// </summary>
	public int rareRelics;
	/// <summary>
	/// 传说遗物
	/// </summary>
	public int legendaryRelics;
	/// <summary>
	/// 治愈
	/// </summary>
	public int cure;
	/// <summary>
	/// 升级
	/// </summary>
	public int upgrade;
	/// <summary>
	/// 移除
	/// </summary>
	public int remove;
	/// <summary>
	/// 金币最小值
	/// </summary>
	public int minCoin;
	/// <summary>
	/// 金币最大值
	/// </summary>
	public int maxCoin;
	/// <summary>
	/// 可选数量
	/// </summary>
	public int selectNum;
	/// <summary>
	/// 可获得次数
	/// </summary>
	public int canGetNum;
	/// <summary>
	/// 升级概率
	/// </summary>
	public int upgradeChance;
}
