/*
 * Plans an enemy's turns as a list with one weighted-random action for each non-null turn slot,
 * and steps through it with an index. GetNextTurnAction looks at the current entry without
 * consuming it, and builds a fresh random plan once the index passes the end. DoNextAction runs
 * that same entry through BattleControl and then advances. SetEnemy must be called first because
 * it creates the list that the other methods read.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

public class EnemyControl : MonoBehaviour {
	private Enemy enemy;
	public Enemy Enemy {
		get {
			return enemy;
		}

		set {
			enemy = value;
		}
	}

	/// <summary>
	/// Position in actionList of the next action; reset to 0 on each rebuild.
	/// </summary>
	private int indexofAction;
	private List<EnemyAction> actionList;

	public void SetEnemy (Enemy enemy) {
		this.Enemy = enemy;
		BuildEnemyActionList ();
	}

	public void InsertAction (EnemyAction enemyAction) {
		// Inserting at the current index makes the new action the next one to run.
		actionList.Insert (indexofAction, enemyAction);
	}

    /// <summary>
    /// 播放下回合一定会执行的动画
    /// </summary>
    /// <param name="source">Source.</param>
    public float PlayNextTurnAnimation(CharacterView source)
    {
        // Types 3 to 5 return 0.3 s; no action, or any other type, returns the default 0.5 s.
        float animationTime = 0.5f;
        EnemyAction enemyAction = GetNextTurnAction();
        if (enemyAction == null)
            return animationTime;
        switch (enemyAction.actionType)
        {
            case 1:
            case 2:
                source.PlayAnimation("Trigger_RightAttack");
                break;

            case 3:
                animationTime = 0.3f;
                source.PlayAnimation("Trigger_Skill");
                break;

            case 4:
                animationTime = 0.3f;
                source.PlayAnimation("Trigger_Skill");
                break;

            case 5:
                animationTime = 0.3f;
                source.PlayAnimation("Trigger_Skill");
                break;

            case 6:
                source.PlayAnimation("Trigger_RightAttack");
                break;

            case 7:
                break;
        }
        return animationTime;
    }

	public void DoNextAction (CharacterView source, CharacterView target, UnityAction Callback) {
		// Reads the same entry that PlayNextTurnAnimation showed; the index advances right after
		// the call, not when Callback fires.
		EnemyAction nextaction = GetNextTurnAction ();
		SingletonComponent<BattleControl>.Instance.InterPreterMultiHighAction (nextaction.TurnActions, source, target, null, Callback);
		indexofAction++;
	}

	/// <summary>
	/// 获取下一次回合行动
	/// </summary>
	/// <returns>The next turn action.</returns>
	public EnemyAction GetNextTurnAction () {
		// Once the plan is used up, a new random plan is built and the index returns to 0.
		if (indexofAction >= actionList.Count) {
			BuildEnemyActionList ();
		}
		// An empty plan makes the index out of range, and null is returned.
		try {
			return actionList[indexofAction];
		} catch (Exception) {
			return null;
		}
	}

	/// <summary>
	/// 生成随机临时行动组
	/// </summary>
	private void BuildEnemyActionList () {
		indexofAction = 0;
		actionList = new List<EnemyAction> ();
		// Null turn slots, and slots that yield no action, are skipped, so the plan is as long as
		// the number of configured slots that hold a chosen action.
		if (Enemy.ActionTurn1 != null) {
			actionList.Add (GetRandomEnemyAction (Enemy.ActionTurn1));
		}
		if (Enemy.ActionTurn2 != null) {
			actionList.Add (GetRandomEnemyAction (Enemy.ActionTurn2));
		}
		if (Enemy.ActionTurn3 != null) {
			actionList.Add (GetRandomEnemyAction (Enemy.ActionTurn3));
		}
		if (Enemy.ActionTurn4 != null) {
			actionList.Add (GetRandomEnemyAction (Enemy.ActionTurn4));
		}
		if (Enemy.ActionTurn5 != null) {
			actionList.Add (GetRandomEnemyAction (Enemy.ActionTurn5));
		}
		if (Enemy.ActionTurn6 != null) {
			actionList.Add (GetRandomEnemyAction (Enemy.ActionTurn6));
		}
		if (Enemy.ActionTurn7 != null) {
			actionList.Add (GetRandomEnemyAction (Enemy.ActionTurn7));
		}
		if (Enemy.ActionTurn8 != null) {
			actionList.Add (GetRandomEnemyAction (Enemy.ActionTurn8));
		}
		if (Enemy.ActionTurn9 != null) {
			actionList.Add (GetRandomEnemyAction (Enemy.ActionTurn9));
		}
		if (Enemy.ActionTurn10 != null) {
			actionList.Add (GetRandomEnemyAction (Enemy.ActionTurn10));
		}
		actionList.RemoveAll (x => x == null);
	}

	public EnemyAction GetRandomEnemyAction (EnemyAction[] EnemyActions) {
		EnemyAction ret = null;
		int actionAll = 0;
		// Weights are taken as absolute values, so a negative probability counts like a positive
		// one.
		foreach (EnemyAction item in EnemyActions) {
			actionAll += Mathf.Abs (item.ActionProbability);
		}
		// Picks a point in the summed weights. Example: weights 3 and 7 give a total of 10. A roll
		// below 3 picks the first action; otherwise 3 is subtracted and the roll is checked
		// against 7.
		int randomint = Utils_Mathf.Range (0, actionAll);
		for (int i = 0; i < EnemyActions.Length; i++) {
			if (randomint < Mathf.Abs (EnemyActions[i].ActionProbability)) {
				ret = EnemyActions[i];
				break;
			} else {
				randomint -= Mathf.Abs (EnemyActions[i].ActionProbability);
			}
		}
		// Null when no weight range contains the roll.
		return ret;
	}
}
