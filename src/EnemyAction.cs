/*
 * Serializable enemy action: probability, type and the HighActions for a turn.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyAction
{
    public int ActionProbability;
    public int actionType;
    public HighAction[] TurnActions;
}
