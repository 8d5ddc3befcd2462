/*
 * Row of Table/CardsFall.txt, parsed from one JSON line by CardsFallDictionary and looked up there
 * by its ID.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CardsFall
{
	public int ID;
	public int CardRareDegree;
	public int Price;
	public int UpGradePrice;
	public int GetByEnemy;
	public int GetByBoss;
	public int GetByShop;
	public int GetByEvent;
	public int GetByCurseEvent;
	public int GetInBattle;
	public int GetInFusion;
	public int UnlockState;
	public List<int> Worlds;
}
