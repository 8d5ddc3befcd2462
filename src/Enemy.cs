/*
 * Data row for one enemy, filled by JsonUtility from one line of Table/Enemy.txt in
 * EnemyDictionary; it holds ten separate per-turn action arrays, ActionTurn1 to ActionTurn10.
 */
using System;

[Serializable]
public class Enemy  {
    public int ID;
	public int CharacherID;
	public HighAction[] CharacterAbilitys;
	public int maxHealth;
	public int HealthFloat;
	public EnemyAction[] ActionTurn1;
	public EnemyAction[] ActionTurn2;
	public EnemyAction[] ActionTurn3;
	public EnemyAction[] ActionTurn4;
	public EnemyAction[] ActionTurn5;
	public EnemyAction[] ActionTurn6;
	public EnemyAction[] ActionTurn7;
	public EnemyAction[] ActionTurn8;
	public EnemyAction[] ActionTurn9;
	public EnemyAction[] ActionTurn10;
}
