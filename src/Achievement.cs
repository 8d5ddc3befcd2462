/*
 * Achievement table row, parsed from one JSON line by AchievementDictionary through Unity's
 * JsonUtility.
 */
using UnityEngine;

[System.Serializable]
public class Achievement
{
	public int ID;
	public string Name;
	public string Des;
	public string NameNote;
	public string DesNote;
	public string Image;
	public string DetermineName;
	public int DetermineValue;
	public int CurrentValue;
	public int Enable;
}
