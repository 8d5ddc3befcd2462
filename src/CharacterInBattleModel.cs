/*
 * Holds one combatant's battle state: health and armor counters, attack, armor and health
 * modifiers, and a list of HighAction conditions. Damage goes through armor first and then health,
 * via ChangeArmor and ChangeHealth. Each of these adds non-hero losses to the adventure's damage
 * tally and, during battle, fires a trigger through EventListener. Conditions enter through
 * AddListener, and RefreshConditions resets every modifier and rebuilds it from the Duration
 * conditions before notifying the bound views. EventListener runs the conditions that match a
 * trigger, ticks down the ones whose cost trigger matches, and drops expired ones.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class CharacterInBattleModel {
	public Character Character;
	public CharacterAttribute health;
	public CharacterAttribute armor;
	public int MeleeAttackbase;
	/// <summary>
	/// Factors are percentages where 100 means unchanged; the Get*Num methods multiply by them and
	/// divide by 100.
	/// </summary>
	public int MeleeAttackFactor = 100;
	/// <summary>
	/// Added next to the base value before the factor is applied; RefreshFactor resets it to 0 each
	/// time.
	/// </summary>
	public int MeleeAttackTemporary;

	public int RangeAttackbase;
	public int RangeAttackFactor = 100;
	public int RangeAttackTemporary;
	/// <summary>
	/// Sum of the TH_FreeAmmo condition values, rebuilt by RefreshFactor.
	/// </summary>
	public int FreeAmmo;

	public int Armorbase;
	public int ArmorFactor = 100;

	public int Healthbase;
	public int HealthFactor = 100;

	public bool CanMove = true;
	public bool CritAttack;
	public bool CritMeleeAttack;
	public bool CritRangeAttack;

	public bool isDead;

	/// <summary>
	/// Invoked by ChangeHealth only in battle, when a loss takes health from above zero to zero or
	/// below.
	/// </summary>
	public UnityAction OnHealthZeroEvent;
	public List<HighAction> list_CharacterCondition;
	public UnityAction UpdateActionView;
	/// <summary>
	/// Receives the whole condition list after each RefreshConditions.
	/// </summary>
	public UnityAction<List<HighAction>> UpdataConditionView;

	public CharacterInBattleModel (Character _character, int currentHealth, int MaxHealthValue) {
		isDead = false;
		Character = _character;
		if (MaxHealthValue == 0) {
			// Clamping 0 into 1..9999 gives 1, so a zero maximum becomes 1; negative maxima skip
			// this branch unchanged.
			MaxHealthValue = Mathf.Clamp (MaxHealthValue, 1, 9999);
		}
		// A non-positive current health means start full, e.g. (0, max 30) gives 30/30.
		if (currentHealth <= 0) {
			currentHealth = MaxHealthValue;
		}
		health = new CharacterAttribute (MaxHealthValue, currentHealth);
		// Armor starts at 0 with a ceiling of 9999.
		armor = new CharacterAttribute (9999, 0);
		CanMove = true;
		list_CharacterCondition = new List<HighAction> ();
		// Must run after the list is created because it iterates it; with no conditions it only
		// restores default modifiers.
		RefreshFactor ();
	}

	public void Damage (int value) {
		// Armor absorbs first. Example: armor 5, damage 8 takes armor to 0 and health down by 3.
		// When armor is larger, only armor drops; when they are equal, armor empties and
		// ChangeHealth is called with 0.
		int currentSheid = armor.GetValue ();
		if (currentSheid > value) {
			ChangeArmor (-value);
		}
		else {
			ChangeArmor (-currentSheid);
			value -= currentSheid;
			ChangeHealth (-value);
		}
	}

	public void Damage_True (int value) {
		// Skips armor entirely.
		ChangeHealth (-value);
	}

	public void ChangeHealth (int value) {
		int nowHealth = health.GetValue ();
		// Non-hero losses go to the adventure's "DamgeCount", capped at the health left: health 4
		// and value -10 records 4.
		if (value < 0 && Character.Race != "hero") {
			int realvalue = value;
			if (nowHealth + realvalue<0) {
				realvalue = nowHealth;
			}
			Global.AdventureData.AddData ("DamgeCount", Mathf.Abs (realvalue));
		}
		health.ChangeValue (value);
		// Only fires when health was above zero before the change, so an already-dead character
		// gets no further AnyLoseHealth or zero-health call. The event carries the full requested
		// loss, not the capped amount.
		if (value < 0 && nowHealth > 0) {
			HighAction high = new HighAction ();
			high.currentWordActionValue = Mathf.Abs (value);
			if (Global.Inbattle) {
				EventListener (EventTriggerEnum.AnyLoseHealth, BattleHelper.GetCharacterViewByModel (this), BattleHelper.GetCharacterViewByModel (this), null, high, null);
				// Health is read again after the listeners ran, so their changes count toward the
				// zero check.
				if (health.GetValue () <= 0&&OnHealthZeroEvent!=null) {
					OnHealthZeroEvent ();
				}
			}
		}
	}

	public void ChangeArmor (int value) {
		// Same capped damage tally as ChangeHealth, measured against the current armor.
		if (value < 0 && Character.Race != "hero") {
			int realvalue = value;
			if (armor.GetValue () + realvalue<0) {
				realvalue = armor.GetValue ();
			}
			Global.AdventureData.AddData ("DamgeCount", Mathf.Abs (realvalue));
		}
		// A zero change neither touches armor nor fires ArmorChange.
		if (value != 0) {
			armor.ChangeValue (value);
			HighAction high = new HighAction ();
			high.currentWordActionValue = Mathf.Abs (value);
			if (Global.Inbattle) {
				EventListener (EventTriggerEnum.ArmorChange, BattleHelper.GetCharacterViewByModel (this), BattleHelper.GetCharacterViewByModel (this), null, high, null);
			}
		}
	}

	public int GetMeleeAttackNum (int value) {
		// Adds base and temporary bonuses, scales by the factor, rounds half up and clamps to
		// 0..9999. Example: (7 + 2 + 0) * 150 = 1350; remainder 50 rounds up to 14.
		value = (value + MeleeAttackbase + MeleeAttackTemporary) * MeleeAttackFactor;
		value = value % 100 >= 50 ? value / 100 + 1 : value / 100;
		value = Mathf.Clamp (value, 0, 9999);
		return value;
	}

	public int GetRangeAttackNum (int value) {
		// Same arithmetic as the melee version, using the range fields.
		value = (value + RangeAttackbase + RangeAttackTemporary) * RangeAttackFactor;
		value = value % 100 >= 50 ? value / 100 + 1 : value / 100;
		value = Mathf.Clamp (value, 0, 9999);
		return value;
	}

	public int GetArmorNum (int value) {
		// No temporary term here. Example: (3 + 2) * 50 = 250, remainder 50, result 3.
		value = (value + Armorbase) * ArmorFactor;
		value = value % 100 >= 50 ? value / 100 + 1 : value / 100;
		value = Mathf.Clamp (value, 0, 9999);
		return value;
	}

	public int GetHealthNum (int value) {
		// Same rounding and clamp as GetArmorNum, using the health fields.
		value = (value + Healthbase) * HealthFactor;
		value = value % 100 >= 50 ? value / 100 + 1 : value / 100;
		value = Mathf.Clamp (value, 0, 9999);
		return value;
	}

	public void bindEvent (UnityAction<int> MaxHealthChange = null, UnityAction<int> HealthChange = null, UnityAction<int> DefendsChange = null) {
		// Each call overwrites all three callbacks; an omitted argument sets that callback to
		// null.
		health.OnMaxValueChange = MaxHealthChange;
		health.OnValueChange = HealthChange;
		armor.OnValueChange = DefendsChange;
	}

	private void RefreshFactor () {
		//Reset
		FreeAmmo = 0;
		MeleeAttackTemporary = 0;
		MeleeAttackFactor = 100;
		RangeAttackTemporary = 0;
		RangeAttackFactor = 100;
		Armorbase = 0;
		ArmorFactor = 100;
		Healthbase = 0;
		HealthFactor = 100;
		CritAttack = false;
		CritMeleeAttack = false;
		CritRangeAttack = false;
		//ReCalculate
		foreach (var item in list_CharacterCondition.ToArray()) {
			if (item.WorkTriggerName == EventTriggerEnum.Duration.ToString () && item.BuffDuration > 0) {
				BaseAction[] runActions;
				// The Determine expression picks the action set: BaseAction1 when true, otherwise
				// BaseAction2.
				if (DetermineInterPreter.InterPreter (item.Determine, this, this, null, null))
					runActions = item.BaseAction1;
				else
					runActions = item.BaseAction2;
				for (int i = 0; i < runActions.Length; i++) {
					// Only the first value of each action is read, evaluated with this model as
					// both source and target.
					int value=AttributeInterPreter.ConvorStringToInt(runActions[i].values[0],this,this,null,item,null);
					// Names not listed are ignored; the crit cases set a flag and ignore the
					// value.
					switch (runActions[i].name) {
					case "TB_AttackTemporary":
						MeleeAttackTemporary += value;
						RangeAttackTemporary += value;
						break;
					case "TB_AddAttackFactor":
						MeleeAttackFactor += value;
						RangeAttackFactor += value;
						break;
					case "TB_RangeAttackTemporary":
						RangeAttackTemporary += value;
						break;
					case "TB_RangeAttacFactor":
						RangeAttackFactor += value;
						break;
					case "TB_MeleeAttackTemporary":
						MeleeAttackTemporary += value;
						break;
					case "TB_MeleeAttackFactor":
						MeleeAttackFactor += value;
						break;
					case "TB_AddArmorbase":
						Armorbase += value;
						break;
					case "TB_AddArmorFactor":
						ArmorFactor += value;
						break;
					case "TB_CritAttack":
						CritAttack = true;
						break;
					case "TB_CritMeleeAttack":
						CritMeleeAttack = true;
						break;
					case "TB_CritRanleAttack":
						CritRangeAttack = true;
						break;
					case "TB_AddHealthbase":
						Healthbase += value;
						break;
					case "TB_AddHealthFactor":
						HealthFactor += value;
						break;
					case "TH_FreeAmmo":
						FreeAmmo += value;
						break;
					}
				}
			}
			// Expired conditions are removed here whatever their trigger.
			if (item.BuffDuration <= 0) {
				RemoveCondition (item);
			}
		}
	}

	/// <summary>
	/// 刷新所有的Condition表现
	/// </summary>
	public void RefreshConditions () {
		// Modifiers are rebuilt first so the views below see the new values.
		RefreshFactor ();
		if (UpdataConditionView != null) {
			UpdataConditionView (list_CharacterCondition);
		}
		if (UpdateActionView != null) {
			UpdateActionView ();
		}
	}

	/// <summary>
	/// Gets the condition by ID.
	/// </summary>
	/// <returns>The condition.</returns>
	/// <param name="id">Identifier.</param>
	public HighAction GetCondition (int id) {
		// Returns the first condition with that ID, or null.
		return list_CharacterCondition.Find ((x) => x.ID == id);
	}

	/// <summary>
	/// 清楚所有Condition及其表现
	/// </summary>
	public void ClearCharacterConditons () {
		// Clears the list without RemoveCondition, so attached effect objects are not destroyed by
		// this call.
		list_CharacterCondition.Clear ();
		RefreshConditions ();
	}

	public void AddListener (HighAction highAction, CharacterView sourceCharacter = null, CharacterView targetCharacter = null, BattleCardModel card = null, UnityAction CallBack = null) {
		bool hasContain = false;
		// Card-bound conditions get an ID unique per card copy: card 12, deck 3, action 5 gives 12
		// + 30000 + 5 = 30017.
		if (highAction.Name.ToLower ().Contains ("alonehighaction") && card != null) {
			highAction.ID = card.Card.ID + card.DeckID * 10000 + highAction.ID;
			highAction.SourceCard = card.Card.ID + "_" + card.DeckID;
		}
		if (highAction != null) {
			if (highAction.BuffOnVfx != null && highAction.BuffOnVfx != "null") {
				if (!(string.IsNullOrEmpty (highAction.PreheatingVfx))) {
					// Placed above the character by its sprite's pixel height divided by 200, with
					// z offset -1.
					Vector3 pos = BattleHelper.GetCharacterViewByModel (this).transform.position + new Vector3 (0, BattleHelper.GetCharacterViewByModel (this).CharacterImage.sprite.rect.height / 200f, -1);
					EffectManager.CreateEffect (highAction.PreheatingVfx, pos, Quaternion.identity);
				}
			}
		}
		if (highAction.Name.ToLower ().Contains ("buff")) {
			// Fired before the new condition is stored, so only existing conditions can react to
			// it.
			EventListener (EventTriggerEnum.AddCondition, sourceCharacter, targetCharacter, card, highAction, null);
		}
		if (!(string.IsNullOrEmpty (highAction.Name))) {
			if (highAction.Name.ToLower ().Contains ("buff")) {
				AdventureControl.ShowAddCondition (highAction.IconName, BattleHelper.GetCharacterViewByModel (this));
			}
			// A matching ID stacks duration onto the stored entry, e.g. 2 + 3 = 5; the passed
			// object itself is not added.
			foreach (var item in list_CharacterCondition) {
				if (item.ID == highAction.ID) {
					hasContain = true;
					item.BuffDuration += highAction.BuffDuration;
					item.SourceCard = highAction.SourceCard;
				}
			}
			if (!hasContain) {
				// Only one buff is kept: a new buff removes the last buff found in the list.
				if (list_CharacterCondition.Count > 0 && highAction.Name.ToLower ().Contains ("buff")) {
					HighAction buffaction = null;
					foreach (HighAction item in list_CharacterCondition) {
						if (item.Name.ToLower ().Contains ("buff")) {
							buffaction = item;
						}
					}
					if (buffaction != null) {
						RemoveCondition (buffaction);
					}
				}
				if (!(string.IsNullOrEmpty (highAction.BuffOnVfx))) {
					Vector3 pos = BattleHelper.GetCharacterViewByModel (this).transform.position + new Vector3 (0, BattleHelper.GetCharacterViewByModel (this).CharacterImage.sprite.rect.height / 200f, -1);
					EffectManager.CreateEffect (highAction.BuffOnVfx, pos, Quaternion.identity, BattleHelper.GetCharacterViewByModel (this).transform);
				}
				// Marks the entry as fresh; EventListener later overwrites this with the previous
				// duration when it ticks down.
				highAction.PreBuffDuration = "new";
				list_CharacterCondition.Add (highAction);
			}
		}
		// The callback runs before the refresh below.
		if (CallBack != null) {
			CallBack ();
		}
		RefreshConditions ();
	}

	/// <summary>
	/// 监听Trigger发生时调用所有表达式
	/// </summary>
	/// <param name="eventTrigger">Event trigger.</param>
	/// <param name="sourceCharacter">Source character.</param>
	/// <param name="targetCharacter">Target character.</param>
	/// <param name="card">Card.</param>
	/// <param name="CallBack">Call back.</param>
	public void EventListener (EventTriggerEnum eventTrigger, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel card = null, HighAction highAction = null, UnityAction CallBack = null) {
		// Trigger names are compared as enum strings against WorkTriggerName and CostTriggerName.
		string triggerName = eventTrigger.ToString ();
		HighAction[] highActions = list_CharacterCondition.ToArray ();
		bool hasHightAction = false;
		if (highActions.Length > 0) {
			// The handle is built with the number of matching conditions, and each interpreted
			// condition gets its UpdateNum.
			int allNum = list_CharacterCondition.FindAll ((x) => x.WorkTriggerName == triggerName).Count;
			WaitAllFinishHandle waitAllFinishHandle = new WaitAllFinishHandle (CallBack, allNum, 0);
			for (int i = 0; i < highActions.Length; i++) {
				if (highActions[i].WorkTriggerName == triggerName) {
					SingletonComponent<BattleControl>.Instance.InterPreterHighAction (highActions[i], sourceCharacter, targetCharacter, card, waitAllFinishHandle.UpdateNum, highAction);
					hasHightAction = true;
				}
			}
		}
		// With no matching condition, CallBack is called directly.
		if (!hasHightAction && CallBack != null) {
			CallBack ();
		}
		bool hasLess = false;
		// Re-snapshots because interpreted actions may have added or removed conditions.
		highActions = list_CharacterCondition.ToArray ();
		for (int j = 0; j < highActions.Length; j++) {
			if (highActions[j].CostTriggerName == triggerName) {
				// The duration before the decrement is saved as text.
				highActions[j].PreBuffDuration = highActions[j].BuffDuration.ToString ();
				hasLess = true;
				highActions[j].BuffDuration--;
			}
			// Any condition at zero or below is removed, matched or not.
			if (highActions[j].BuffDuration <= 0) {
				RemoveCondition (highActions[j]);
			}
		}
		// Refreshes only when something was decremented; removals alone do not trigger it.
		if (hasLess) {
			RefreshConditions ();
		}
	}

	/// <summary>
	/// 删除Condition并刷新表现
	/// </summary>
	/// <param name="highAction">High action.</param>
	public void RemoveConditionAndRefresh (HighAction highAction) {
		// Removes from the list only; unlike RemoveCondition, it leaves any effect object in
		// place.
		list_CharacterCondition.Remove (highAction);
		RefreshConditions ();
	}

	/// <summary>
	/// 删除Condition
	/// </summary>
	/// <param name="highAction">High action.</param>
	public void RemoveCondition (HighAction highAction) {
		// Does not refresh; callers run RefreshConditions when modifiers must update.
		list_CharacterCondition.Remove (highAction);
		if (highAction.BuffOnVfx != null && highAction.BuffOnVfx.Length > 0) {
			//remove
			Transform referTrans = BattleHelper.GetCharacterViewByModel (this).gameObject.transform;
			// The effect is looked up as a child of the character view by the last path segment,
			// e.g. "a/b/fire" looks for "fire".
			string[] paths = highAction.BuffOnVfx.Split ('/');
			string endPath = paths[paths.Length - 1];
			Transform targetVFXTrans = referTrans.Find (endPath);
			if (targetVFXTrans != null) {
				Utils_Transform.DestroyGameObject (targetVFXTrans.gameObject, 0);
			}
		}
	}
}
