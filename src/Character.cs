/*
 * Serializable character row that JsonUtility can fill, including a Vector2 icon position.
 */
using UnityEngine;

[System.Serializable]
public class Character
{
	public int ID;
	public string Name;
	public string Race;
	public string Icon;
	public string SpritePackage;
	public string Sprite;
	public Vector2 ActionIconPos;
}
