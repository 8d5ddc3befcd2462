/*
 * Card table row parsed from one JSON line by CardDictionary. Besides text and sprite fields, it
 * holds typed targeting, a Determine, a keyword list and action trees for events such as draw,
 * use, drop and consume.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Card
{
	/// <summary>
	/// CardDictionary uses this as the lookup key, and a repeated ID is rejected there, so IDs must
	/// be unique in the table.
	/// </summary>
	public int ID;
	public int UpgradeCardID;
	public string CardNameRemarks;
	public string CardShotDescriptionRemarks;
	public string CardDescriptionRemarks;
	public string CardName;
	public string CardShotDescription;
	public string CardDescription;
	public string CardSpritePackage;
	public string CardSprite;
	public CardTypeEnum CardType;
	public CardTargetEnum CardTargetType;
	public int CardTarget;
	public string CardAmmo;
	public Determine Determine;
	public List<string> KeyWords;
	public EventActionTree GetEvent;
	public EventActionTree RemoveEvent;
	public HighActionTree DrawEvent;
	public HighActionTree UseEvent;
	public HighActionTree DropEvent;
	public HighActionTree ConsumeEvent;
	public HighActionTree TurnOffEvent;
	public HighActionTree AddInHandEvent;
	public HighActionTree OutHandEvent;
	public int[] BuffHighActionIDs;
	public int[] FusionTag;
}
