/*
 * Runs data-driven battle effects. InterPreterHighActionTree uses a Determine check to pick one of
 * two action lists. InterPreterMultiHighAction steps through that list: an action whose
 * WorkTriggerName is TB_None runs at once through InterPreterHighAction, and any other action is
 * registered as a listener on its BuffTarget characters. InterPreterHighAction resolves targets,
 * the repeat count and the VFX layout, then calls InterPreterBaseAction for each hit.
 * InterPreterBaseAction picks BaseAction1 or BaseAction2 and routes each entry by its name prefix
 * to the TA, TB, TC, TD, TE, TH or DR handler. Each step reports completion through a callback
 * that the waiting coroutine polls, and the static isAction/actionCount pair is shared by every
 * run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using DG.Tweening;

/// <summary>
/// The class calls StartCoroutine on itself, so every effect chain it starts runs on this component
/// and stops if the component is destroyed or its GameObject is deactivated.
/// </summary>
public class BattleActionInterPreter : SingletonComponent<BattleActionInterPreter>
{
    /// <summary>
    /// TB_None is matched against HighAction.WorkTriggerName, not against a base action name.
    /// InterPreterMultiHighAction and TA_AddAction run an action carrying it right away instead of
    /// attaching it as a listener. Every dispatch switch below matches string literals, not these
    /// constants, so changing a constant's value does not change which case runs.
    /// </summary>
    public const string TB_None = "None";

    /// <summary>
    /// The TB group covers damage, health, armor, attack stats and visuals. InterPreterBaseAction
    /// sends it to TB_Inter because the text before the first underscore is "TB". A TB name with no
    /// case in TB_Inter changes nothing and only fires the callback.
    /// </summary>
    public const string TB_Damage_Extra = "TB_Damage_Extra";

    public const string TB_Damage_Back = "TB_Damage_Back";

    public const string TB_Damage_Skill = "TB_Damage_Skill";

    public const string TB_Damage_Melee = "TB_Damage_Melee";

    public const string TB_Damage_Range = "TB_Damage_Range";

    public const string TB_SetHealthMax = "TB_SetHealthMax";

    public const string TB_AddHealth = "TB_AddHealth";

    public const string TB_LoseHealth = "TB_LoseHealth";

    public const string TB_AddArmor = "TB_AddArmor";

    public const string TB_LoseArmor = "TB_LoseArmor";

    public const string TB_AddAttackbase = "TB_AddAttackbase";

    public const string TB_RangeAttackbase = "TB_RangeAttackbase";

    public const string TB_MeleeAttackbase = "TB_MeleeAttackbase";

    public const string TB_AttackTemporary = "TB_AttackTemporary";

    public const string TB_AddAttackFactor = "TB_AddAttackFactor";

    public const string TB_RangeAttackTemporary = "TB_RangeAttackTemporary";

    public const string TB_RangeAttacFactor = "TB_RangeAttacFactor";

    public const string TB_MeleeAttackTemporary = "TB_MeleeAttackTemporary";

    public const string TB_MeleeAttackFactor = "TB_MeleeAttackFactor";

    public const string TB_CritAttack = "TB_CritAttack";

    public const string TB_CritMeleeAttack = "TB_CritMeleeAttack";

    public const string TB_CritRangeAttack = "TB_CritRanleAttack";

    public const string TB_AddArmorbase = "TB_AddArmorbase";

    public const string TB_AddArmorFactor = "TB_AddArmorFactor";

    public const string TB_AddHealthbase = "TB_AddHealthbase";

    public const string TB_AddHealthFactor = "TB_AddHealthFactor";

    public const string TB_Dizziness = "TB_Dizziness";

    public const string TB_PlayAnimation = "TB_PlayAnimation";

    public const string TB_ClearAllCondition = "TB_ClearAllCondition";

    public const string TB_PlayVfx = "TB_PlayVfx";

    /// <summary>
    /// The TE group acts on the target character's view: slot movement, sprite and enemy data
    /// swaps, inserted intents, spawning an ally and fleeing. All of it is handled in TE_Inter.
    /// </summary>
    public const string TE_Push = "TE_Push";

    public const string TE_Pull = "TE_Pull";

    public const string TE_UpdateCharacter = "TE_UpdateCharacter";

    public const string TE_UpgradeCharacter = "TE_UpgradeCharacter";

    public const string TE_InsertAction = "TE_InsertAction";

    public const string TE_EnemyFriend = "TE_EnemyFriend";

    public const string TE_EnemyRunAway = "TE_EnemyRunAway";

    public const string TE_ChangeMoveState = "TE_ChangeMoveState";

    /// <summary>
    /// The TA group edits buffs and conditions, the triggering action's keywords and durations, and
    /// builds new actions from inline field blocks. All of it is handled in TA_Inter.
    /// </summary>
    public const string TA_ChangeBuffDuration = "TA_ChangeBuffDuration";

    public const string TA_RemoveBuff = "TA_RemoveBuff";

    public const string TA_PlayRemoveBuff = "TA_PlayRemoveBuff";

    public const string TA_DefenseBuff = "TA_DefenseBuff";

    public const string TA_ConsumeBuff = "TA_ConsumeBuff";

    public const string TA_AddKeyword = "TA_AddKeyword";

    public const string TA_AddCondition = "TA_AddCondition";

    public const string TA_AddAction = "TA_AddAction";

    public const string TA_ChangeActionDuration = "TA_ChangeActionDuration";

    /// <summary>
    /// The TC group changes the card that triggered the effect (TriggerCard), so these names only
    /// work when a card is present. TC_Inter handles them.
    /// </summary>
    public const string TC_Consume = "TC_Consume";

    public const string TC_Destroy = "TC_Destroy";

    public const string TC_Transform = "TC_Transform";

    public const string TC_AddKeyword = "TC_AddKeyword";

    public const string TC_FreeAmmo = "TC_FreeAmmo";

    public const string TC_FreeAmmoTemporary = "TC_FreeAmmoTemporary";

    public const string TC_CloneCard = "TC_CloneCard";

    public const string TC_UpgradeCard = "TC_UpgradeCard";

    public const string TC_ChangeCardState = "TC_ChangeCardState";

    /// <summary>
    /// The TD group moves, adds, upgrades and picks cards across the piles. TD_Inter runs as a
    /// coroutine because some cases wait for a selection dialog to close.
    /// </summary>
    public const string TD_Deck_ScrambleSort = "TD_Deck_ScrambleSort";

    public const string TD_Deck_GetTheTop = "TD_Deck_GetTheTop";

    public const string TD_Deck_DealCard = "TD_Deck_DealCard";

    public const string TD_Deck_DrawCard = "TD_Deck_DrawCard";

    public const string TD_Transform = "TD_Transform";

    public const string TD_FreeAmmo = "TD_FreeAmmo";

    public const string TD_Hand_DropSomeCard = "TD_Hand_DropSomeCard";

    public const string TD_Hand_ConsumeSomeCard = "TD_Hand_ConsumeSomeCard";

    public const string TD_Hand_Upgrade = "TD_Hand_Upgrade";

    public const string TD_Hand_Clone = "TD_Hand_Clone";

    public const string TD_Hand_Fusion = "TD_Hand_Fusion";

    public const string TD_Common_AddNewCardForever = "TD_Common_AddNewCardForever";

    public const string TD_Common_AddNewCardByRandom = "TD_Common_AddNewCardByRandom";

    public const string TD_Common_AddNewCard = "TD_Common_AddNewCard";

    public const string TD_Common_GetOneCard = "TD_Common_GetOneCard";

    public const string TD_Common_ChangeCardState = "TD_Common_ChangeCardState";

    /// <summary>
    /// The TH group covers ammo, coins, relics, fleeing, ending the battle or turn, and a relic
    /// popup. TH_Inter handles them.
    /// </summary>
    public const string TH_AddAmmo = "TH_AddAmmo";

    public const string TH_LoseAmmo = "TH_LoseAmmo";

    public const string TH_FreeAmmo = "TH_FreeAmmo";

    public const string TH_UseAmmo = "TH_UseAmmo";

    public const string TH_AddMoney = "TH_AddMoney";

    public const string TH_LoseMoney = "TH_LoseMoney";

    public const string TH_ReplcaeRelics = "TH_ReplcaeRelics";

    public const string TH_RemoveRelics = "TH_RemoveRelics";

    public const string TH_RunAway = "TH_RunAway";

    public const string TH_EndBattle = "TH_EndBattle";

    public const string TH_EndTurn = "TH_EndTurn";

    public const string TH_RelicsActivation = "TH_RelicsActivation";

    /// <summary>
    /// The DR group reads and writes named integers in the fight-scoped and adventure-scoped stores
    /// on Global. The "Spe" variants prefix the key with the source card. DR_Inter handles them.
    /// </summary>
    public const string DR_Fight_AddData = "DR_Fight_AddData";

    public const string DR_Fight_UpdateData = "DR_Fight_UpdateData";

    public const string DR_Adventure_AddData = "DR_Adventure_AddData";

    public const string DR_Adventure_UpdateData = "DR_Adventure_UpdateData";

    public const string DR_Fight_GetValueThenRemove = "DR_Fight_GetValueThenRemove";

    public const string DR_Adventure_GetValueThenRemove = "DR_Adventure_GetValueThenRemove";

    public const string DR_Fight_AddSpeData = "DR_Fight_AddSpeData";

    public const string DR_Adventure_AddSpeData = "DR_Adventure_AddSpeData";

    public const string DR_Fight_UpdateSpeData = "DR_Fight_UpdateSpeData";

    public const string DR_Adventure_UpdateSpeData = "DR_Adventure_UpdateSpeData";

    public const string DR_Fight_UpdateHighActionValue = "DR_Fight_UpdateHighActionValue";

    /// <summary>
    /// Set on entry to InterPreterMultiHighAction. It is cleared only when the last overlapping run
    /// finishes and actionCount returns to 0.
    /// </summary>
    public static bool isAction = false;

    // The chains running at once. A chain that starts while isAction is clear counts from 1, so a
    // reset of isAction elsewhere also restarts the count.
    private static int actionCount = 0;

    /// <summary>
    /// Evaluates the tree's Determine once against the source and the selected character (a null
    /// selection passes null). True runs middleActions1 and false runs middleActions2.
    /// sourceCharacter is dereferenced here, so it must not be null.
    /// </summary>
    public void InterPreterHighActionTree(HighActionTree highActionTree, CharacterView sourceCharacter, CharacterView SelectCharacter, BattleCardModel card, UnityEngine.Events.UnityAction CallBack)
    {
        HighAction[] branch = (DetermineInterPreter.InterPreter(highActionTree.Determine, sourceCharacter.characterInBattleModel, SelectCharacter == null ? null : SelectCharacter.characterInBattleModel, card, null, null) ? highActionTree.middleActions1 : highActionTree.middleActions2);
        // An empty or missing branch finishes synchronously. The callback fires before this method
        // returns, and isAction and actionCount are left untouched because no chain was started.
        if (branch == null || branch.Length == 0)
        {
            if (CallBack != null)
            {
                CallBack();
            }
        }
        else
        {
            // The callback is handed to the coroutine and fires only after every action in the
            // branch has completed and ActionsFinish has been raised.
            StartCoroutine(InterPreterMultiHighAction(branch, sourceCharacter, SelectCharacter, card, CallBack));
        }
    }

    /// <summary>
    /// Runs the actions one after another, waiting for each to report completion before starting
    /// the next. isAction stays true for the whole run, and until every chain started meanwhile
    /// has ended too, so other code can tell an effect chain is in progress.
    /// </summary>
    public IEnumerator InterPreterMultiHighAction(HighAction[] highActions, CharacterView sourceCharacter, CharacterView SelectCharacter, BattleCardModel card, UnityEngine.Events.UnityAction CallBack)
    {
        // Example: chain A starts while isAction is false, so the count becomes 1. Chain B starts
        // during A and the count becomes 2. A ends and the count drops to 1, so isAction stays
        // true. B ends, the count reaches 0 and isAction becomes false.
        actionCount = isAction ? actionCount + 1 : 1;
        isAction = true;
        bool actionOver = false;
        for (int i = 0; i < highActions.Length; i++)
        {
            // The flag is shared by the callbacks below and reset per action. The wait at the end
            // of the loop therefore waits only for the current action, never for one already
            // finished.
            actionOver = false;
            // An action without a work trigger fires now. Its keywords are merged with the
            // triggering card's keywords using Union, which drops duplicates, so a keyword held by
            // both appears once. The resulting object is passed to InterPreterHighAction as both
            // the action and the TriggerAction.
            if (highActions[i].WorkTriggerName == TB_None)
            {
                HighAction item = HighActionTree.CloneHighAction(highActions[i]);
                if (card != null)
                {
                    item.Keywords = item.Keywords.Union(card.Card.KeyWords).ToList();
                }
                // The coroutine is started without being yielded. The loop then resumes only when
                // this delegate sets actionOver, which happens after every repetition and target
                // of the action has run.
                StartCoroutine(InterPreterHighAction(item, sourceCharacter, SelectCharacter, card, item, delegate
                {
                    actionOver = true;
                }));
            }
            else
            {
                // An action with a work trigger is attached to each character picked by
                // BuffTarget. BuffDuration is evaluated per target from PreBuffDuration, so a
                // formula that reads the target can give each target a different duration.
                CharacterView[] targetViews = BattleHelper.GetActionTarget(sourceCharacter, SelectCharacter, highActions[i].BuffTarget).ToArray();
                foreach (CharacterView characterView in targetViews)
                {
                    // Unity's overloaded == treats destroyed views as null, so such views are
                    // skipped without registering anything.
                    if (!(characterView == null))
                    {
                        actionOver = false;
                        HighAction clone = HighActionTree.CloneHighAction(highActions[i]);
                        clone.BuffDuration = AttributeInterPreter.ConvorStringToInt(clone.PreBuffDuration, sourceCharacter.characterInBattleModel, characterView.characterInBattleModel, null, clone, null);
                        // If AddListener throws, the exception is swallowed and the target counts
                        // as done, so the WaitUntil below still ends and the chain moves on to the
                        // next target.
                        try
                        {
                            characterView.characterInBattleModel.AddListener(clone, sourceCharacter, characterView, card, delegate
                            {
                                actionOver = true;
                            });
                        }
                        catch
                        {
                            actionOver = true;
                        }
                        // Targets are registered one at a time. The next target is processed only
                        // after AddListener's callback has fired for the current one.
                        yield return new WaitUntil(() => actionOver == true);
                    }
                }
                // Setting the flag after the target loop lets the shared wait below pass at once
                // for this branch, including when BuffTarget resolved to no targets at all.
                actionOver = true;
            }
            yield return new WaitUntil(() => actionOver == true);
        }
        // Cleanup after the whole list, in this order: the source raises ActionsFinish, the hero's
        // conditions are refreshed, and the run leaves the count. isAction is updated before
        // CallBack, so a chain started from the callback sees the flag already cleared and counts
        // from 1 if no other run is active.
        sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.ActionsFinish, sourceCharacter, sourceCharacter, card, null, null);
        BattleHelper.GetHeroData().RefreshConditions();
        actionCount--;
        isAction = actionCount > 0;
        if (CallBack != null)
        {
            CallBack();
        }
    }

    /// <summary>
    /// Runs one action. It plays an optional preheating VFX, waits StartDelay, evaluates the repeat
    /// count, and applies the action's base actions to each resolved target in an order set by
    /// VfxType. Every hit waits for InterPreterBaseAction's callback before the next one starts.
    /// CallBack fires once at the end, after all repetitions.
    /// </summary>
    public IEnumerator InterPreterHighAction(HighAction highAction, CharacterView sourceCharacter, CharacterView SelectCharacter, BattleCardModel TriggerCard, HighAction TriggerAction, UnityEngine.Events.UnityAction CallBack)
    {
        if (!string.IsNullOrEmpty(highAction.PreheatingVfx))
        {
            // A PreheatingVfxPos of 1 plays the effect at the source. Any other value places it at
            // the view in enemy slot 1.
            Vector3 pos = ((highAction.PreheatingVfxPos == 1) ? sourceCharacter.transform.position : BattleHelper.EnemySetViews[1].transform.position);
            EffectManager.CreateEffect(highAction.PreheatingVfx, pos, Quaternion.identity, null, null);
        }
        if (highAction.StartDelay > 0f)
        {
            yield return new WaitForSeconds(highAction.StartDelay);
        }
        // VfxType packs two digits. The tens digit picks the family and the units digit picks the
        // layout. For example, 23 gives vfxType 2 and vfxDis 3, which selects the per-target
        // branch further down. 12 gives vfxType 1 and vfxDis 2, which selects case 2 of the first
        // switch.
        int vfxType = highAction.VfxType / 10;
        int vfxDis = highAction.VfxType % 10;
        CharacterView[] targetViews = BattleHelper.GetActionTarget(sourceCharacter, SelectCharacter, highAction.ActionTarget).ToArray();
        // This snapshot of the keywords is copied back before every hit. Keywords added during one
        // hit, for example by TA_AddKeyword when TriggerAction is this same object, do not carry
        // over to the next target or repetition.
        List<string> highActionKeyword = new List<string>(highAction.Keywords);
        // The repeat count is evaluated once, against SelectCharacter rather than each target, and
        // stored on the action so formulas can read it. A value of 0 or less skips every hit loop.
        // Only the VFX that some layouts create outside their loops, and the final callback, still
        // run.
        highAction.actionWorkTime = AttributeInterPreter.ConvorStringToInt(highAction.PreActionWorkTime, (sourceCharacter == null) ? null : sourceCharacter.characterInBattleModel, (SelectCharacter == null) ? null : SelectCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
        if (vfxType != 2)
        {
            switch (vfxDis)
            {
                // Default layout, used when vfxDis is neither 2 nor 3. In each repetition, targets
                // are hit in order. A target's VFX plays only when Determine holds for it. The hit
                // itself still runs either way, and InterPreterBaseAction evaluates Determine
                // again to choose BaseAction1 or BaseAction2.
                default:
                    {
                        for (int j = 0; j < highAction.actionWorkTime; j++)
                        {
                            for (int i = 0; i < targetViews.Length; i++)
                            {
                                // A hit needs a live target and a live source. If the source dies
                                // mid-sequence, for example from a reaction to an earlier hit, the
                                // remaining hits are skipped. Dead or destroyed targets are passed
                                // over.
                                if (!(targetViews[i] == null) && !targetViews[i].characterInBattleModel.isDead && !(sourceCharacter == null) && !sourceCharacter.characterInBattleModel.isDead)
                                {
                                    bool deterRet = DetermineInterPreter.InterPreter(highAction.Determine, sourceCharacter.characterInBattleModel, targetViews[i].characterInBattleModel, TriggerCard, TriggerAction, TriggerAction);
                                    if (deterRet)
                                    {
                                        // The VFX is raised by the sprite's pixel height divided
                                        // by 200, and z is set to -1. For example, a
                                        // 400-pixel-tall sprite puts the effect 2 units above the
                                        // target's pivot.
                                        Vector3 pos = new Vector3(0f, targetViews[i].CharacterImage.sprite.rect.height / 200f, -1f);
                                        EffectManager.CreateEffect(highAction.TargetVfx, targetViews[i].transform.position + pos, Quaternion.identity, null, null);
                                    }
                                    if (highAction.ActionDelay > 0f)
                                    {
                                        yield return new WaitForSeconds(highAction.ActionDelay);
                                    }
                                    bool baseOver = false;
                                    highAction.Keywords = new List<string>(highActionKeyword);
                                    InterPreterBaseAction(highAction, sourceCharacter, targetViews[i], TriggerCard, delegate
                                    {
                                        baseOver = true;
                                    }, TriggerAction);
                                    // Waiting here serializes hits. A base action can finish later
                                    // than its call, for example when a TD card dialog or the
                                    // TE_EnemyRunAway tween is involved, and the next target is
                                    // not touched until it does.
                                    yield return new WaitUntil(() => baseOver == true);
                                    if (highAction.ActionInterval > 0f)
                                    {
                                        yield return new WaitForSeconds(highAction.ActionInterval);
                                    }
                                }
                            }
                            // EffectWorkOnce is raised on the source once per repetition, after
                            // all targets, even if none of them was alive to be hit.
                            sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.EffectWorkOnce, sourceCharacter, sourceCharacter, TriggerCard, TriggerAction);
                        }
                        break;
                    }
                // Layout 2 plays one VFX per repetition at enemy slot position 1, raised 2 units.
                // It then hits every live target without per-target VFX. ActionInterval is waited
                // once per repetition, after the EffectWorkOnce event, not once per target.
                case 2:
                    {
                        for (int j = 0; j < highAction.actionWorkTime; j++)
                        {
                            EffectManager.CreateEffect(highAction.TargetVfx, BattleHelper.EnemyPos[1] + new Vector3(0f, 2f, 0f), Quaternion.identity, null, null);
                            if (highAction.ActionDelay > 0f)
                            {
                                yield return new WaitForSeconds(highAction.ActionDelay);
                            }
                            for (int i = 0; i < targetViews.Length; i++)
                            {
                                if (!(targetViews[i] == null) && !targetViews[i].characterInBattleModel.isDead && !(sourceCharacter == null) && !sourceCharacter.characterInBattleModel.isDead)
                                {
                                    bool baseOver = false;
                                    highAction.Keywords = new List<string>(highActionKeyword);
                                    InterPreterBaseAction(highAction, sourceCharacter, targetViews[i], TriggerCard, delegate
                                    {
                                        baseOver = true;
                                    }, TriggerAction);
                                    yield return new WaitUntil(() => baseOver == true);
                                }
                            }
                            sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.EffectWorkOnce, sourceCharacter, sourceCharacter, TriggerCard, TriggerAction);
                            if (highAction.ActionInterval > 0f)
                            {
                                yield return new WaitForSeconds(highAction.ActionInterval);
                            }
                        }
                        break;
                    }
                // Layout 3 resolves the targets again at the start of every repetition. Characters
                // that moved slots, fled, or were summoned since the previous repetition are
                // picked up, and each target's VFX plays without a Determine check.
                case 3:
                    {
                        for (int j = 0; j < highAction.actionWorkTime; j++)
                        {
                            targetViews = BattleHelper.GetActionTarget(sourceCharacter, SelectCharacter, highAction.ActionTarget).ToArray();
                            for (int i = 0; i < targetViews.Length; i++)
                            {
                                if (!(targetViews[i] == null) && !targetViews[i].characterInBattleModel.isDead && !(sourceCharacter == null) && !sourceCharacter.characterInBattleModel.isDead)
                                {
                                    Vector3 pos = new Vector3(0f, targetViews[i].CharacterImage.sprite.rect.height / 200f, -1f);
                                    EffectManager.CreateEffect(highAction.TargetVfx, targetViews[i].transform.position + pos, Quaternion.identity, null, null);
                                    if (highAction.ActionDelay > 0f)
                                    {
                                        yield return new WaitForSeconds(highAction.ActionDelay);
                                    }
                                    bool baseOver = false;
                                    highAction.Keywords = new List<string>(highActionKeyword);
                                    InterPreterBaseAction(highAction, sourceCharacter, targetViews[i], TriggerCard, delegate
                                    {
                                        baseOver = true;
                                    }, TriggerAction);
                                    yield return new WaitUntil(() => baseOver == true);
                                }
                            }
                            sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.EffectWorkOnce, sourceCharacter, sourceCharacter, TriggerCard, TriggerAction);
                            if (highAction.ActionInterval > 0f)
                            {
                                yield return new WaitForSeconds(highAction.ActionInterval);
                            }
                        }
                        break;
                    }
            }
        }
        else if (vfxDis != 2)
        {
            for (int i = 0; i < targetViews.Length; i++)
            {
                Vector3 pos = new Vector3(0f, targetViews[i].CharacterImage.sprite.rect.height / 200f, -1f);
                EffectManager.CreateEffect(highAction.TargetVfx, targetViews[i].transform.position + pos, Quaternion.identity, targetViews[i].transform, null);
                for (int j = 0; j < highAction.actionWorkTime; j++)
                {
                    if (!(targetViews[i] == null) && !targetViews[i].characterInBattleModel.isDead && !(sourceCharacter == null) && !sourceCharacter.characterInBattleModel.isDead)
                    {
                        if (highAction.ActionDelay > 0f)
                        {
                            yield return new WaitForSeconds(highAction.ActionDelay);
                        }
                        bool baseOver = false;
                        highAction.Keywords = new List<string>(highActionKeyword);
                        InterPreterBaseAction(highAction, sourceCharacter, targetViews[i], TriggerCard, delegate
                        {
                            baseOver = true;
                        }, TriggerAction);
                        yield return new WaitUntil(() => baseOver == true);
                    }
                }
                // Here the interval separates targets rather than repetitions. It is waited after
                // each target's full run of hits.
                if (highAction.ActionInterval > 0f)
                {
                    yield return new WaitForSeconds(highAction.ActionInterval);
                }
            }
        }
        else
        {
            // With VfxType family 2 and layout 2, a single VFX plays for the whole action, before
            // any delay. Each repetition then hits every live target and raises EffectWorkOnce, as
            // in case 2 of the first switch.
            EffectManager.CreateEffect(highAction.TargetVfx, BattleHelper.EnemyPos[1] + new Vector3(0f, 2f, 0f), Quaternion.identity, null, null);
            for (int j = 0; j < highAction.actionWorkTime; j++)
            {
                if (highAction.ActionDelay > 0f)
                {
                    yield return new WaitForSeconds(highAction.ActionDelay);
                }
                for (int i = 0; i < targetViews.Length; i++)
                {
                    if (!(targetViews[i] == null) && !targetViews[i].characterInBattleModel.isDead && !(sourceCharacter == null) && !sourceCharacter.characterInBattleModel.isDead)
                    {
                        bool baseOver = false;
                        highAction.Keywords = new List<string>(highActionKeyword);
                        InterPreterBaseAction(highAction, sourceCharacter, targetViews[i], TriggerCard, delegate
                        {
                            baseOver = true;
                        }, TriggerAction);
                        yield return new WaitUntil(() => baseOver == true);
                    }
                }
                sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.EffectWorkOnce, sourceCharacter, sourceCharacter, TriggerCard, TriggerAction);
                if (highAction.ActionInterval > 0f)
                {
                    yield return new WaitForSeconds(highAction.ActionInterval);
                }
            }
        }
        if (CallBack != null)
        {
            CallBack();
        }
    }

    /// <summary>
    /// Applies one hit to one target. Determine, evaluated for this target, chooses BaseAction1 or
    /// BaseAction2. Each entry is routed by its prefix. Only the first entry receives CallBack.
    /// Later entries run with a null callback, so the caller resumes when the first entry reports,
    /// while later entries such as a TD draw may still be in progress.
    /// </summary>
    private void InterPreterBaseAction(HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityEngine.Events.UnityAction CallBack, HighAction TriggerAction)
    {
        if (highAction == null)
        {
            CallBack();
            return;
        }
        // Determine is evaluated with TriggerAction passed in both of its last two parameters, so
        // conditions see the same action there either way.
        BaseAction[] baseActions = (DetermineInterPreter.InterPreter(highAction.Determine, sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, TriggerAction, TriggerAction) ? highAction.BaseAction1 : highAction.BaseAction2);
        try
        {
            if (baseActions != null && baseActions.Length > 0)
            {
                foreach (BaseAction baseAction in baseActions)
                {
                    // The prefix is the text before the first underscore. For example,
                    // "TB_Damage_Melee" splits to "TB". An unknown prefix fires the callback at
                    // once, so the waiting coroutine does not stall.
                    switch (baseAction.name.Split('_')[0])
                    {
                        case "TA":
                            TA_Inter(baseAction, highAction, sourceCharacter, targetCharacter, TriggerCard, CallBack, TriggerAction);
                            break;
                        case "TB":
                            TB_Inter(baseAction, highAction, sourceCharacter, targetCharacter, TriggerCard, CallBack, TriggerAction);
                            break;
                        case "TC":
                            TC_Inter(baseAction, highAction, sourceCharacter, targetCharacter, TriggerCard, CallBack, TriggerAction);
                            break;
                        case "TD":
                            // TD is started as a separate coroutine and is not yielded. This
                            // method returns right away, and the callback fires whenever the TD
                            // case finishes, which can be after a card dialog closes.
                            StartCoroutine(TD_Inter(baseAction, highAction, sourceCharacter, targetCharacter, TriggerCard, CallBack, TriggerAction));
                            break;
                        case "TE":
                            TE_Inter(baseAction, highAction, sourceCharacter, targetCharacter, TriggerCard, CallBack, TriggerAction);
                            break;
                        case "TH":
                            TH_Inter(baseAction, highAction, sourceCharacter, targetCharacter, TriggerCard, CallBack, TriggerAction);
                            break;
                        case "DR":
                            DR_Inter(baseAction, highAction, sourceCharacter, targetCharacter, TriggerCard, CallBack, TriggerAction);
                            break;
                        default:
                            CallBack();
                            break;
                    }
                    // Clearing after the first dispatch is what makes only the first base action
                    // report. If the first handler throws before returning, this line is skipped
                    // and CallBack is still set for the catch below.
                    CallBack = null;
                }
            }
            else if (CallBack != null)
            {
                CallBack();
            }
        }
        catch (System.Exception ex)
        {
            // The exception is logged with the action's ID and then swallowed. If no base action
            // has been dispatched yet, the catch fires the callback, so the hit counts as finished
            // and the chain continues.
            Debug.LogError(ex + "----" + highAction.ID);
            if (CallBack != null)
            {
                CallBack();
            }
        }
        // With logging enabled, each hit logs the source name, the target name or a placeholder,
        // the action ID, and the trigger card ID or a placeholder. It also logs after a caught
        // exception.
        if (Utils_Log.OpenLog)
        {
            Debug.Log(string.Format("执行效果：{0}--{1}--{2}--{3}", sourceCharacter.characterInBattleModel.Character.Name, (targetCharacter == null) ? "无" : targetCharacter.characterInBattleModel.Character.Name, highAction.ID, (TriggerCard == null) ? "无" : TriggerCard.Card.ID.ToString()));
        }
    }

    /// <summary>
    /// Edits buffs and the triggering action. A null target reports done at once without changing
    /// anything. Every case is synchronous, and the callback fires at the end.
    /// </summary>
    private void TA_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityEngine.Events.UnityAction CallBack, HighAction TriggerAction = null)
    {
        if (targetCharacter == null)
        {
            CallBack();
            return;
        }
        int conditionID = 0;
        switch (baseAction.name)
        {
            // Changes the duration of TriggerAction itself, not of a buff on the target. It needs
            // TriggerAction to be non-null.
            case "TA_ChangeActionDuration":
                {
                    int value = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    TriggerAction.BuffDuration = value;
                    break;
                }
            case "TA_ChangeBuffDuration":
                {
                    conditionID = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    // The buff is found by its ID on the target; an absent ID is ignored. The second
                    // value is evaluated against that buff, so a formula can read the buff's
                    // current duration.
                    HighAction buff = targetCharacter.characterInBattleModel.list_CharacterCondition.Find((HighAction x) => x.ID == conditionID);
                    if (buff != null)
                    {
                        int duration = AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, buff);
                        buff.BuffDuration = duration;
                        targetCharacter.characterInBattleModel.RefreshConditions();
                    }
                    break;
                }
            case "TA_ConsumeBuff":
                // The buff ID comes from a formula in values[0], and the amount to subtract from
                // another in values[1].
                conditionID = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                // Subtracts from the buff's remaining duration; RefreshConditions then removes any
                // buff that has run out. An absent ID is ignored.
                HighAction consumed = targetCharacter.characterInBattleModel.list_CharacterCondition.Find((HighAction x) => x.ID == conditionID);
                if (consumed != null)
                {
                    consumed.BuffDuration -= AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    targetCharacter.characterInBattleModel.RefreshConditions();
                }
                break;
            case "TA_DefenseBuff":
                TriggerAction.Name = null;
                break;
            case "TA_RemoveBuff":
                conditionID = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                HighAction removed = targetCharacter.characterInBattleModel.list_CharacterCondition.Find((HighAction x) => x.ID == conditionID);
                if (removed != null)
                {
                    // Setting the duration to 0 and refreshing removes the buff. An absent ID is
                    // ignored, as in ChangeBuffDuration and ConsumeBuff.
                    removed.BuffDuration = 0;
                    targetCharacter.characterInBattleModel.RefreshConditions();
                }
                break;
            // Looks for the target's first condition whose name, lowercased, contains "buff". For
            // example, "AttackBuff" matches. If one is found, highAction's TargetVfx plays above
            // the target. The condition itself is not removed here.
            case "TA_PlayRemoveBuff":
                {
                    HighAction buffAction = targetCharacter.characterInBattleModel.list_CharacterCondition.Find((HighAction x) => x.Name.ToLower().Contains("buff"));
                    if (buffAction != null)
                    {
                        Vector3 pos = new Vector3(0f, targetCharacter.CharacterImage.sprite.rect.height / 200f, -1f);
                        EffectManager.CreateEffectAndReturnEffect(highAction.TargetVfx, targetCharacter.transform.position + pos, Quaternion.identity, null, null);
                    }
                    break;
                }
            case "TA_AddKeyword":
                // List.Add keeps duplicates, so the same keyword can appear more than once on
                // TriggerAction.
                TriggerAction.Keywords.Add(baseAction.values[0]);
                break;
            // Builds a fresh condition from the dictionary by ID and sets its duration from
            // values[1]. It registers the condition on the target without a completion callback,
            // so this handler does not wait for the registration.
            case "TA_AddCondition":
                conditionID = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, TriggerAction);
                HighAction condition = HighActionDictionary.GetNewParam(conditionID);
                condition.BuffDuration = AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                targetCharacter.characterInBattleModel.AddListener(condition, sourceCharacter, targetCharacter, TriggerCard);
                break;
            // values holds whole HighAction definitions, each packed into 8 consecutive fields. A
            // trailing partial block is ignored. For example, with 20 values, blocks start at 0
            // and 8, and the block at 16 is skipped because 24 exceeds 20.
            case "TA_AddAction":
                {
                    int blockSize = 8;
                    for (int j = 0; j < baseAction.values.Length; j += blockSize)
                    {
                        if (baseAction.values.Length >= j + blockSize)
                        {
                            string[] block = baseAction.values.Skip(j).Take(blockSize).ToArray();
                            HighAction blockAction = ReadTable.BuildHighAction(block);
                            if (blockAction.WorkTriggerName == TB_None)
                            {
                                // A block without a work trigger runs at once, with the target as
                                // both source and selected character. It is not awaited, so
                                // TA_Inter's callback fires before that action's hits finish.
                                StartCoroutine(InterPreterHighAction(blockAction, targetCharacter, targetCharacter, TriggerCard, blockAction, null));
                                continue;
                            }
                            // Other blocks are attached as listeners to BuffTarget, resolved from
                            // the original source and this target.
                            CharacterView[] targetViews = BattleHelper.GetActionTarget(sourceCharacter, targetCharacter, blockAction.BuffTarget).ToArray();
                            foreach (CharacterView characterView in targetViews)
                            {
                                if (!(characterView == null))
                                {
                                    // Each target gets its own instance built from the block, with
                                    // its own duration; field 1 of the block is the duration
                                    // formula.
                                    HighAction buff = ReadTable.BuildHighAction(block);
                                    buff.BuffDuration = AttributeInterPreter.ConvorStringToInt(block[1], sourceCharacter.characterInBattleModel, characterView.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                                    characterView.characterInBattleModel.AddListener(buff, sourceCharacter, characterView, TriggerCard, null);
                                }
                            }
                        }
                    }
                    break;
                }
        }
        if (CallBack != null)
        {
            CallBack();
        }
    }

    /// <summary>
    /// Applies the health, armor, damage, stat and visual effects. amount is evaluated from
    /// values[0] before the switch, for every case. showText is true when there is only one value.
    /// Otherwise it is true only when values[1] is exactly "1".
    /// </summary>
    private void TB_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityEngine.Events.UnityAction CallBack, HighAction TriggerAction = null)
    {
        if (targetCharacter == null)
        {
            CallBack();
            return;
        }
        bool isMiss = false;
        bool isCrit = false;
        int amount = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
        bool showText = true;
        if (baseAction.values.Length > 1)
        {
            showText = baseAction.values[1] == "1";
        }
        switch (baseAction.name)
        {
            case "TB_PlayVfx":
                {
                    // An amount of 0 plays the VFX on the source, and any other amount plays it on
                    // the target. values[1] is the effect name here, so in this case it is not the
                    // text flag.
                    CharacterView vfxTarget = ((amount == 0) ? sourceCharacter : targetCharacter);
                    Vector3 pos = new Vector3(0f, vfxTarget.CharacterImage.sprite.rect.height / 200f, -1f);
                    EffectManager.CreateEffect(baseAction.values[1], vfxTarget.transform.position + pos, Quaternion.identity, null, null);
                    break;
                }
            case "TB_PlayAnimation":
                targetCharacter.PlayAnimation(baseAction.values[0]);
                break;
            // Deals the amount to the source character, with no attack events, modifiers, crit or
            // miss handling.
            case "TB_Damage_Back":
                sourceCharacter.characterInBattleModel.Damage(amount);
                if (showText)
                {
                    AdventureControl.ShowText(amount.ToString(), Utils_Color.Damage_White, targetCharacter, 60);
                }
                break;
            // Plain damage to the target. No attack events fire, and no modifier, crit, miss or
            // true-damage keyword is applied.
            case "TB_Damage_Extra":
                targetCharacter.characterInBattleModel.Damage(amount);
                if (showText)
                {
                    AdventureControl.ShowText(amount.ToString(), Utils_Color.Damage_White, targetCharacter, 60);
                }
                break;
            // Skill damage honours AK_TrueDamage and plays the hurt animation but raises no attack
            // events.
            case "TB_Damage_Skill":
                if (highAction.Keywords.Contains("AK_TrueDamage"))
                {
                    targetCharacter.characterInBattleModel.Damage_True(amount);
                }
                else
                {
                    targetCharacter.characterInBattleModel.Damage(amount);
                }
                if (showText)
                {
                    AdventureControl.ShowText(amount.ToString(), Utils_Color.Damage_White, targetCharacter, 60);
                }
                targetCharacter.PlayAnimation("Hurt");
                break;
            case "TB_Damage_Melee":
                // The four attack events fire before the amount is modified or applied, so their
                // listeners run before the hit lands.
                sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Attack, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.BeAttacked, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Melee_Attack, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Melee_BeAttacked, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                targetCharacter.PlayAnimation("Hurt");
                // The melee modifier is applied first, then a crit doubles the result. For
                // example, a base of 6 that the modifier turns into 8 becomes 16 on a crit. The
                // crit check receives 1 here and 2 in the ranged case.
                amount = sourceCharacter.characterInBattleModel.GetMeleeAttackNum(amount);
                isCrit = BattleHelper.ChecckCrit(sourceCharacter, (TriggerCard == null) ? null : TriggerCard.Card, TriggerAction, 1);
                amount = (isCrit ? (amount * 2) : amount);
                // AK_Miss makes the hit miss unless the action also carries AK_CrackShot or
                // CK_CrackShot. A miss sets the amount to 0 and shows the miss text, but Damage is
                // still called with 0.
                if (highAction.Keywords.Contains("AK_Miss"))
                {
                    isMiss = true;
                    if (highAction.Keywords.Contains("AK_CrackShot") || highAction.Keywords.Contains("CK_CrackShot"))
                    {
                        isMiss = false;
                    }
                }
                if (isMiss)
                {
                    amount = 0;
                    if (showText)
                    {
                        AdventureControl.ShowText(LocalizationManager.GetParam("UI_Text_Miss"), Utils_Color.Damage_Black, targetCharacter, 60);
                    }
                }
                else if (showText)
                {
                    AdventureControl.ShowText(amount.ToString(), (isCrit ? Utils_Color.Damage_Orgine : Utils_Color.Damage_White), targetCharacter, (!isCrit) ? 60 : 120);
                }
                // Records the final amount, 0 on a miss, so later formulas and
                // DR_Fight_UpdateHighActionValue can read what this hit dealt.
                highAction.currentWordActionValue = amount;
                // Only hits from the hero on a character other than the hero count toward the
                // achievement.
                if (sourceCharacter == BattleHelper.GetHeroView() && targetCharacter != BattleHelper.GetHeroView())
                {
                    SingletonComponent<AchievementControl>.Instance.MakeAttack(amount);
                }
                if (highAction.Keywords.Contains("AK_TrueDamage"))
                {
                    targetCharacter.characterInBattleModel.Damage_True(amount);
                }
                else
                {
                    targetCharacter.characterInBattleModel.Damage(amount);
                }
                // Crit is raised only on a crit that landed. AttackAfter and Melee_AttackAfter
                // always fire. The target's after-events fire only when the hit did not miss.
                if (isCrit && !isMiss)
                {
                    sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Crit, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                }
                sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.AttackAfter, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Melee_AttackAfter, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                if (!isMiss)
                {
                    targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.BeAttackedAfter, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                    targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Melee_BeAttackedAfter, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                }
                break;
            // Same flow as the melee case, but with Range_ events, GetRangeAttackNum as the
            // modifier, and crit check type 2.
            case "TB_Damage_Range":
                sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Attack, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.BeAttacked, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Range_Attack, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Range_BeAttacked, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                targetCharacter.PlayAnimation("Hurt");
                amount = sourceCharacter.characterInBattleModel.GetRangeAttackNum(amount);
                isCrit = BattleHelper.ChecckCrit(sourceCharacter, (TriggerCard == null) ? null : TriggerCard.Card, TriggerAction, 2);
                amount = (isCrit ? (amount * 2) : amount);
                if (highAction.Keywords.Contains("AK_Miss"))
                {
                    isMiss = true;
                    if (highAction.Keywords.Contains("AK_CrackShot") || highAction.Keywords.Contains("CK_CrackShot"))
                    {
                        isMiss = false;
                    }
                }
                if (isMiss)
                {
                    amount = 0;
                    if (showText)
                    {
                        AdventureControl.ShowText(LocalizationManager.GetParam("UI_Text_Miss"), Utils_Color.Damage_Black, targetCharacter, 60);
                    }
                }
                else if (showText)
                {
                    AdventureControl.ShowText(amount.ToString(), (isCrit ? Utils_Color.Damage_Orgine : Utils_Color.Damage_White), targetCharacter, (!isCrit) ? 60 : 120);
                }
                highAction.currentWordActionValue = amount;
                if (sourceCharacter == BattleHelper.GetHeroView() && targetCharacter != BattleHelper.GetHeroView())
                {
                    SingletonComponent<AchievementControl>.Instance.MakeAttack(amount);
                }
                if (highAction.Keywords.Contains("AK_TrueDamage"))
                {
                    targetCharacter.characterInBattleModel.Damage_True(amount);
                }
                else
                {
                    targetCharacter.characterInBattleModel.Damage(amount);
                }
                if (isCrit && !isMiss)
                {
                    sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Crit, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                }
                sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.AttackAfter, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Range_AttackAfter, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                if (!isMiss)
                {
                    targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.BeAttackedAfter, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                    targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Range_BeAttackedAfter, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                }
                break;
            // Sets the maximum health to the modified amount by changing it by the difference. For
            // example, with a maximum of 50 and a modified amount of 60, ChangeMaxValue receives
            // 10. The health bar is then rebuilt, using the Hero tag to choose its style.
            case "TB_SetHealthMax":
                amount = targetCharacter.characterInBattleModel.GetHealthNum(amount);
                targetCharacter.characterInBattleModel.health.ChangeMaxValue(amount - targetCharacter.characterInBattleModel.health.GetMaxValue());
                highAction.currentWordActionValue = amount;
                targetCharacter.healthBar.InitCharacterStateBar(targetCharacter.tag == "Hero", targetCharacter.characterInBattleModel.health.GetMaxValue(), targetCharacter.characterInBattleModel.health.GetValue());
                break;
            // Healing passes through GetHealthNum before it is applied. The AddHealth event fires
            // after the change, and the text shows the modified amount.
            case "TB_AddHealth":
                amount = targetCharacter.characterInBattleModel.GetHealthNum(amount);
                targetCharacter.characterInBattleModel.ChangeHealth(amount);
                targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.AddHealth, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                highAction.currentWordActionValue = amount;
                if (showText)
                {
                    AdventureControl.ShowText("+" + amount, Utils_Color.Damage_Green, targetCharacter, 60);
                }
                break;
            // Health loss uses the raw amount with no modifier. The event fires after the change.
            case "TB_LoseHealth":
                targetCharacter.characterInBattleModel.ChangeHealth(-amount);
                targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.LoseHealth, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                highAction.currentWordActionValue = amount;
                if (showText)
                {
                    AdventureControl.ShowText("-" + amount, Utils_Color.White, targetCharacter, 60);
                }
                break;
            // Armor gain is modified by GetArmorNum. Armor loss at the next case uses the raw
            // amount. In both cases the event fires after the change.
            case "TB_AddArmor":
                amount = targetCharacter.characterInBattleModel.GetArmorNum(amount);
                targetCharacter.characterInBattleModel.ChangeArmor(amount);
                highAction.currentWordActionValue = amount;
                targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.AddArmor, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                break;
            case "TB_LoseArmor":
                targetCharacter.characterInBattleModel.ChangeArmor(-amount);
                highAction.currentWordActionValue = amount;
                targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.LoseArmor, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                break;
            // The base attack stats are changed by adding the amount, so a negative amount lowers
            // them. UpdateActionView then refreshes the character's displayed action.
            case "TB_MeleeAttackbase":
                targetCharacter.characterInBattleModel.MeleeAttackbase += amount;
                targetCharacter.characterInBattleModel.UpdateActionView();
                break;
            case "TB_RangeAttackbase":
                targetCharacter.characterInBattleModel.RangeAttackbase += amount;
                targetCharacter.characterInBattleModel.UpdateActionView();
                break;
            // Applies the same amount to both the melee and the ranged base.
            case "TB_AddAttackbase":
                targetCharacter.characterInBattleModel.MeleeAttackbase += amount;
                targetCharacter.characterInBattleModel.RangeAttackbase += amount;
                targetCharacter.characterInBattleModel.UpdateActionView();
                break;
            case "TB_Dizziness":
                break;
            case "TB_ClearAllCondition":
                targetCharacter.characterInBattleModel.ClearCharacterConditons();
                break;
        }
        // Every TB case is synchronous, so the callback fires before this method returns.
        if (CallBack != null)
        {
            CallBack();
        }
    }

    /// <summary>
    /// Acts on TriggerCard, so every case needs a triggering card. FreeAmmo and FreeAmmoTemporary
    /// read values[0] as a plain integer, not a formula.
    /// </summary>
    private void TC_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityEngine.Events.UnityAction CallBack, HighAction TriggerAction = null)
    {
        switch (baseAction.name)
        {
            case "TC_AddKeyword":
                TriggerCard.Card.KeyWords.Add(baseAction.values[0]);
                break;
            case "TC_FreeAmmo":
                TriggerCard.FreeAmmo = Utils_Mathf.StrToInt(baseAction.values[0]);
                break;
            case "TC_FreeAmmoTemporary":
                TriggerCard.FreeAmmoTem = Utils_Mathf.StrToInt(baseAction.values[0]);
                break;
            // Adds a fresh card with the trigger card's ID in the state given by the formula in
            // values[0], without raising add-card events.
            case "TC_CloneCard":
                {
                    int stateValue = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    BattleCardState nextState = (BattleCardState)stateValue;
                    ViewBase<BattleDeckView>.Instance.AddOneNewCardNoEvent(CardDictionary.GetNewParam(TriggerCard.Card.ID), nextState, CallBack);
                    break;
                }
            // An UpgradeCardID of 0 or less leaves the card as it is. Otherwise the card data is
            // replaced by the upgrade's data.
            case "TC_UpgradeCard":
                if (TriggerCard.Card.UpgradeCardID > 0)
                {
                    TriggerCard.Card = CardDictionary.GetNewParam(TriggerCard.Card.UpgradeCardID);
                }
                break;
            // Finds the card by DeckID among all battle cards and moves it to the state from
            // values[1]. A DeckID that is not found is ignored.
            case "TC_ChangeCardState":
                {
                    int deckID = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    int stateValue = AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    BattleCardModel battleCardModel = ViewBase<BattleDeckView>.Instance.GetAllCard().Find((BattleCardModel x) => x.DeckID == deckID);
                    if (battleCardModel != null)
                    {
                        BattleCardState nextState = (BattleCardState)stateValue;
                        ViewBase<BattleDeckView>.Instance.ChangeCardDeckState(battleCardModel, null, nextState, null);
                    }
                    break;
                }
        }
        if (CallBack != null)
        {
            CallBack();
        }
    }

    /// <summary>
    /// Handles deck and hand operations. Each case either passes CallBack to a deck or dialog
    /// operation that fires it later, or fires it directly. The pile selector used by several cases
    /// is 5 for GetAllDeckCard, 6 for GetAllHandCard, 7 for GetAllDisCard and 10 for GetAllCard.
    /// Any other selector leaves the list null.
    /// </summary>
    private IEnumerator TD_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityEngine.Events.UnityAction CallBack, HighAction TriggerAction = null)
    {
        int value0 = 0;
        int value1 = 0;
        int value2 = 0;
        int value3 = 0;
        int value4 = 0;
        BattleCardState nextState = BattleCardState.M_DECK;
        switch (baseAction.name)
        {
            case "TD_Deck_ScrambleSort":
                ViewBase<BattleDeckView>.Instance.Shuffle(true, CallBack);
                break;
            // Draws value0 cards into the DECK state. values[1] is parsed into nextState, but the
            // draw call is given DECK.
            case "TD_Deck_GetTheTop":
                value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
                nextState = (BattleCardState)value1;
                ViewBase<BattleDeckView>.Instance.DrawCardToOtherDeck(value0, BattleCardState.DECK, CallBack);
                break;
            // DrawCard moves cards to M_HAND, and DealCard at the next case moves them to HAND.
            // Both use the count from the formula in values[0].
            case "TD_Deck_DrawCard":
                value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                ViewBase<BattleDeckView>.Instance.DrawCardToOtherDeck(value0, BattleCardState.M_HAND, CallBack);
                break;
            case "TD_Deck_DealCard":
                value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                ViewBase<BattleDeckView>.Instance.DrawCardToOtherDeck(value0, BattleCardState.HAND, CallBack);
                break;
            // Discards from the hand. values[0] is the count formula, values[1] set to 1 records
            // the count, values[2] is the card-type filter, values[3] set to 0 picks at random and
            // any other value lets the player choose, and values[4] is the destination state.
            case "TD_Hand_DropSomeCard":
                {
                    value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
                    value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
                    value3 = Utils_Mathf.StrToInt(baseAction.values[3]);
                    value4 = Utils_Mathf.StrToInt(baseAction.values[4]);
                    List<CardView> cardViews = ViewBase<BattleDeckView>.Instance.ShowCanDisCard(value2, false);
                    // In easy mode, when the requested count covers every candidate, the player is
                    // not asked. Every candidate would go anyway, so the random path is forced.
                    if (Global.EasyModel && value0 >= cardViews.Count)
                    {
                        value3 = 0;
                    }
                    // The count is clamped to the number of candidates, and surplus candidates are
                    // removed at random. For example, with 5 candidates and a count of 2, three
                    // random removals leave 2 cards to discard.
                    if (value0 > cardViews.Count)
                    {
                        value0 = cardViews.Count;
                    }
                    else if (value0 < cardViews.Count)
                    {
                        int surplus = cardViews.Count - value0;
                        for (int i = 0; i < surplus; i++)
                        {
                            cardViews.RemoveAt(Utils_Mathf.Range(0, cardViews.Count));
                        }
                    }
                    if (value3 == 0)
                    {
                        nextState = (BattleCardState)value4;
                        ViewBase<BattleDeckView>.Instance.DisCards(cardViews.ToArray(), nextState, CallBack);
                    }
                    else if (value0 > 0)
                    {
                        // Mode 10 opens the picker for value0 cards of type value2, going to the
                        // state in value4. The picker fires CallBack when it finishes. With a
                        // count of 0, the callback fires directly instead.
                        ViewBase<PickCardView>.Instance.InitView(value0, value2, 10, value4, CallBack);
                    }
                    else if (CallBack != null)
                    {
                        CallBack();
                    }
                    // The recorded value is the count after clamping. For example, a request for 3
                    // with 2 candidates records 2.
                    if (value1 == 1)
                    {
                        highAction.currentWordActionValue = value0;
                    }
                    break;
                }
            case "TD_Hand_ConsumeSomeCard":
                break;
            case "TD_Hand_Upgrade":
                {
                    value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
                    value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
                    value3 = Utils_Mathf.StrToInt(baseAction.values[3]);
                    // value1 == 6 means the hand. It uses the on-screen card views, either picked at
                    // random (value3 0) or chosen by the player.
                    if (value1 == 6)
                    {
                        if (value3 == 0)
                        {
                            List<CardView> cardViews = ViewBase<BattleDeckView>.Instance.ShowCanUpGradeCard(value2, false);
                            if (value0 > cardViews.Count)
                            {
                                value0 = cardViews.Count;
                            }
                            else if (value0 < cardViews.Count)
                            {
                                int surplus = cardViews.Count - value0;
                                for (int j = 0; j < surplus; j++)
                                {
                                    cardViews.RemoveAt(Utils_Mathf.Range(0, cardViews.Count));
                                }
                            }
                            nextState = (BattleCardState)value1;
                            ViewBase<BattleDeckView>.Instance.UpGradeCard(cardViews.ToArray(), BattleCardState.M_HAND, nextState, CallBack);
                        }
                        else
                        {
                            ViewBase<PickCardView>.Instance.InitView(value0, value2, 11, value1, CallBack);
                        }
                    }
                    else
                    {
                        // Outside the hand, upgrades work on card models, not views. The random
                        // path replaces each chosen card's data in place and fires the callback at
                        // once. The other path opens UpgradeOrRemoveCardsView in mode 21 for
                        // value0 cards.
                        List<BattleCardModel> targetCards = null;
                        switch (value1)
                        {
                            case 5:
                                targetCards = ViewBase<BattleDeckView>.Instance.GetAllDeckCard();
                                break;
                            case 6:
                                targetCards = ViewBase<BattleDeckView>.Instance.GetAllHandCard();
                                break;
                            case 7:
                                targetCards = ViewBase<BattleDeckView>.Instance.GetAllDisCard();
                                break;
                            case 10:
                                targetCards = ViewBase<BattleDeckView>.Instance.GetAllCard();
                                break;
                        }
                        // Only cards with an upgrade ID greater than 0 qualify; type 9 matches every
                        // card type.
                        targetCards = targetCards.FindAll((BattleCardModel x) => x.Card.UpgradeCardID > 0 && ((int)x.Card.CardType == value2 || value2 == 9));
                        if (targetCards.Count > 0)
                        {
                            // Clamping here happens before the choice. The dialog is never asked
                            // for more cards than qualify.
                            if (value0 > targetCards.Count)
                            {
                                value0 = targetCards.Count;
                            }
                            if (value3 == 0)
                            {
                                if (value0 < targetCards.Count)
                                {
                                    int surplus = targetCards.Count - value0;
                                    for (int j = 0; j < surplus; j++)
                                    {
                                        targetCards.RemoveAt(Utils_Mathf.Range(0, targetCards.Count));
                                    }
                                }
                                nextState = (BattleCardState)value1;
                                foreach (BattleCardModel item in targetCards)
                                {
                                    item.Card = CardDictionary.GetNewParam(item.Card.UpgradeCardID);
                                }
                                if (CallBack != null)
                                {
                                    CallBack();
                                }
                            }
                            else
                            {
                                ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(targetCards, 21, value0, nextState, CallBack);
                            }
                        }
                        else if (CallBack != null)
                        {
                            CallBack();
                        }
                    }
                    break;
                }
            // Clones one card from the hand. The count is fixed at 1. The picker in mode 12 opens
            // only if the hand holds a card matching type value2, and otherwise the action reports
            // done at once.
            case "TD_Hand_Clone":
                {
                    value0 = 1;
                    value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
                    value4 = Utils_Mathf.StrToInt(baseAction.values[4]);
                    if (BattleDeckView.GetCardInListByType(ViewBase<BattleDeckView>.Instance.GetAllHandCard(), value2).Count > 0)
                    {
                        ViewBase<PickCardView>.Instance.InitView(value0, value2, 12, value4, CallBack);
                    }
                    else if (CallBack != null)
                    {
                        CallBack();
                    }
                    break;
                }
            // Fusion needs at least two matching cards. The first ShowCanDisCard call with false
            // only counts the candidates. The second call with true comes before the picker in
            // mode 13 opens, which lets the player pick two.
            case "TD_Hand_Fusion":
                {
                    value0 = 2;
                    value2 = AttributeInterPreter.ConvorStringToInt(baseAction.values[2], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    List<CardView> cardViews = ViewBase<BattleDeckView>.Instance.ShowCanDisCard(value2, false);
                    value4 = Utils_Mathf.StrToInt(baseAction.values[4]);
                    if (cardViews.Count >= 2)
                    {
                        ViewBase<BattleDeckView>.Instance.ShowCanDisCard(value2, true);
                        ViewBase<PickCardView>.Instance.InitView(value0, value2, 13, value4, CallBack);
                    }
                    else if (CallBack != null)
                    {
                        CallBack();
                    }
                    break;
                }
            // Creates the card from the ID in the formula in values[0], with true passed as the
            // third constructor argument. It adds the card to the battle in the state from
            // values[1] and also hands the same model to AdventureControl.AddCard.
            case "TD_Common_AddNewCardForever":
                {
                    value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
                    nextState = (BattleCardState)value1;
                    BattleCardModel card = new BattleCardModel(CardDictionary.GetNewParam(value0), BattleCardState.MIDDLE, true);
                    ViewBase<BattleDeckView>.Instance.AddOneNewCard(card, nextState, CallBack);
                    SingletonComponent<AdventureControl>.Instance.AddCard(card, null);
                    break;
                }
            // values[1] through values[3] are not read here. Only the card ID in values[0] and the
            // destination state in values[4] are used.
            case "TD_Common_AddNewCard":
                value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                value4 = Utils_Mathf.StrToInt(baseAction.values[4]);
                nextState = (BattleCardState)value4;
                ViewBase<BattleDeckView>.Instance.AddOneNewCard(new BattleCardModel(CardDictionary.GetNewParam(value0), BattleCardState.MIDDLE), nextState, CallBack);
                break;
            // Adds value0 random reward cards drawn by type (values[2]) and the second parameter
            // in values[3]. Each addition reports to waitFinish.UpdateNum rather than to CallBack.
            // The handle was built with CallBack and the count value0.
            case "TD_Common_AddNewCardByRandom":
                {
                    value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
                    value3 = Utils_Mathf.StrToInt(baseAction.values[3]);
                    value4 = Utils_Mathf.StrToInt(baseAction.values[4]);
                    nextState = (BattleCardState)value4;
                    WaitAllFinishHandle waitFinish = new WaitAllFinishHandle(CallBack, value0);
                    for (int i = 0; i < value0; i++)
                    {
                        Card rewardCardByType = Utils_Reward.GetRewardCardByType(value2, value3, 4);
                        ViewBase<BattleDeckView>.Instance.AddOneNewCard(new BattleCardModel(rewardCardByType, BattleCardState.MIDDLE), nextState, waitFinish.UpdateNum);
                    }
                    break;
                }
            // In this case value0 is a card-type filter, not a count. With value3 at 0 the player
            // picks one card in dialog mode 5. Otherwise one card is chosen at random. Either way
            // the card moves to the state in values[2].
            case "TD_Common_GetOneCard":
                {
                    value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
                    value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
                    value3 = Utils_Mathf.StrToInt(baseAction.values[3]);
                    List<BattleCardModel> targetCards = null;
                    switch (value1)
                    {
                        case 5:
                            targetCards = ViewBase<BattleDeckView>.Instance.GetAllDeckCard();
                            break;
                        case 6:
                            targetCards = ViewBase<BattleDeckView>.Instance.GetAllHandCard();
                            break;
                        case 7:
                            targetCards = ViewBase<BattleDeckView>.Instance.GetAllDisCard();
                            break;
                        case 10:
                            targetCards = ViewBase<BattleDeckView>.Instance.GetAllCard();
                            break;
                    }
                    nextState = (BattleCardState)value2;
                    targetCards = BattleDeckView.GetCardInListByType(targetCards, value0);
                    if (targetCards.Count > 0)
                    {
                        if (value3 == 0)
                        {
                            ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(targetCards, 5, 1, nextState, CallBack);
                        }
                        else
                        {
                            ViewBase<BattleDeckView>.Instance.ChangeCardDeckState(targetCards[Utils_Mathf.Range(0, targetCards.Count)], null, nextState, CallBack);
                        }
                    }
                    else if (CallBack != null)
                    {
                        CallBack();
                    }
                    break;
                }
            case "TD_Common_ChangeCardState":
                {
                    value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
                    value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
                    List<BattleCardModel> targetCards = null;
                    switch (value1)
                    {
                        case 5:
                            targetCards = ViewBase<BattleDeckView>.Instance.GetAllDeckCard();
                            break;
                        case 6:
                            targetCards = ViewBase<BattleDeckView>.Instance.GetAllHandCard();
                            break;
                        case 7:
                            targetCards = ViewBase<BattleDeckView>.Instance.GetAllDisCard();
                            break;
                        case 10:
                            targetCards = ViewBase<BattleDeckView>.Instance.GetAllCard();
                            break;
                    }
                    nextState = (BattleCardState)value2;
                    // A card ID below 1 falls back to the DeckID stored in the action's
                    // SourceCard, read from the text after the first underscore. For example,
                    // "1203_7" gives 7. That "cardID_deckID" form is the one the DR Spe cases
                    // write.
                    if (value0 < 1)
                    {
                        value0 = int.Parse(highAction.SourceCard.Split('_')[1]);
                    }
                    BattleCardModel battleCardModel = targetCards.Find((BattleCardModel x) => x.DeckID == value0);
                    if (battleCardModel != null)
                    {
                        ViewBase<BattleDeckView>.Instance.ChangeCardDeckState(battleCardModel, null, nextState, CallBack);
                    }
                    else if (CallBack != null)
                    {
                        CallBack();
                    }
                    break;
                }
            case "TD_FreeAmmo":
                {
                    value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
                    value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
                    value3 = Utils_Mathf.StrToInt(baseAction.values[3]);
                    value4 = Utils_Mathf.StrToInt(baseAction.values[4]);
                    // value5 is the amount of free ammo to grant. It comes from a formula, while
                    // the other fields are plain integers.
                    int value5 = AttributeInterPreter.ConvorStringToInt(baseAction.values[5], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                    List<BattleCardModel> targetCards = null;
                    switch (value1)
                    {
                        case 5:
                            targetCards = ViewBase<BattleDeckView>.Instance.GetAllDeckCard();
                            break;
                        case 6:
                            targetCards = ViewBase<BattleDeckView>.Instance.GetAllHandCard();
                            break;
                        case 7:
                            targetCards = ViewBase<BattleDeckView>.Instance.GetAllDisCard();
                            break;
                        case 10:
                            targetCards = ViewBase<BattleDeckView>.Instance.GetAllCard();
                            break;
                    }
                    targetCards = BattleDeckView.GetCardInListByType(targetCards, value2);
                    // value3 0 lets the player choose through the dialog; the callback below is
                    // fired only once the dialog has closed, after the player has chosen.
                    if (value3 == 0 && targetCards.Count > 0)
                    {
                        if (value0 > targetCards.Count)
                        {
                            value0 = targetCards.Count;
                        }
                        if (value4 == 0)
                        {
                            ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(targetCards, 11, value0, value5, CallBack);
                        }
                        else
                        {
                            ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(targetCards, 12, value0, value5, CallBack);
                        }
                        // The coroutine stays here while the dialog's isInit flag is true, so the
                        // code after the dialog runs only once the player has chosen.
                        yield return new WaitUntil(() => !ViewBase<UpgradeOrRemoveCardsView>.isInit);
                    }
                    else
                    {
                        // The random path clamps and trims as in the other cases. For example,
                        // with 4 matching cards and a count of 1, three random removals leave one
                        // card to receive the free ammo.
                        if (value0 > targetCards.Count)
                        {
                            value0 = targetCards.Count;
                        }
                        else if (value0 < targetCards.Count)
                        {
                            int surplus = targetCards.Count - value0;
                            for (int j = 0; j < surplus; j++)
                            {
                                targetCards.RemoveAt(Utils_Mathf.Range(0, targetCards.Count));
                            }
                        }
                        foreach (BattleCardModel card in targetCards)
                        {
                            // value4 0 gives temporary free ammo; any other value gives permanent
                            // free ammo.
                            if (value4 == 0)
                            {
                                card.FreeAmmoTem = value5;
                            }
                            else
                            {
                                card.FreeAmmo = value5;
                            }
                        }
                    }
                    if (CallBack != null)
                    {
                        CallBack();
                    }
                    break;
                }
            // Transforms hand cards through the picker in mode 14 with state 6. values[2] is
            // written into the picker's values[2] after InitView, so it replaces anything InitView
            // placed in that slot. An empty hand reports done at once.
            case "TD_Transform":
                value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
                value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
                value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
                if (ViewBase<BattleDeckView>.Instance.GetAllHandCard().Count > 0)
                {
                    ViewBase<BattleDeckView>.Instance.ShowCanDisCard(value1, true);
                    ViewBase<PickCardView>.Instance.InitView(value0, value1, 14, 6, CallBack);
                    ViewBase<PickCardView>.Instance.values[2] = value2;
                }
                else if (CallBack != null)
                {
                    CallBack();
                }
                break;
        }
        // The short wait ends the coroutine and does not gate any callback. Every case has already
        // handed CallBack off or called it.
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Changes target characters. A null target reports done at once. Every case except
    /// TE_EnemyRunAway fires the callback synchronously at the end.
    /// </summary>
    private void TE_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityEngine.Events.UnityAction CallBack, HighAction TriggerAction = null)
    {
        if (targetCharacter == null)
        {
            CallBack();
            return;
        }
        switch (baseAction.name)
        {
            case "TE_Push":
                MoveEnemy(true, targetCharacter);
                break;
            case "TE_Pull":
                MoveEnemy(false, targetCharacter);
                break;
            // Only the sprite changes. The character's battle data and actions are left as they
            // were.
            case "TE_UpdateCharacter":
                {
                    Character character = CharacterDictionary.GetNewParam(Utils_Mathf.StrToInt(baseAction.values[0]));
                    targetCharacter.CharacterImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(character.SpritePackage, character.Sprite);
                    break;
                }
            // Replaces the enemy's data and sprite, then starts the new enemy's abilities as a
            // separate chain. That chain is not awaited, but it raises isAction while it runs. The
            // intent icon is placed above the sprite at its pixel height divided by 100, plus 0.8,
            // plus the character's offset. For example, a 300-pixel sprite gives a height of 3.8
            // before the offset.
            case "TE_UpgradeCharacter":
                {
                    Enemy enemy = EnemyDictionary.GetNewParam(Utils_Mathf.StrToInt(baseAction.values[0]));
                    targetCharacter.gameObject.GetComponent<EnemyControl>().SetEnemy(enemy);
                    Character character = CharacterDictionary.GetNewParam(enemy.CharacherID);
                    targetCharacter.CharacterImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(character.SpritePackage, character.Sprite);
                    if (enemy.CharacterAbilitys != null)
                    {
                        StartCoroutine(InterPreterMultiHighAction(enemy.CharacterAbilitys, targetCharacter, targetCharacter, null, null));
                    }
                    targetCharacter.characterInBattleModel.UpdateActionView();
                    targetCharacter.acionIcon.transform.localPosition = new Vector2(0f, targetCharacter.CharacterImage.sprite.rect.height / 100f + 0.8f) + character.ActionIconPos;
                    break;
                }
            // Each value is a HighAction ID parsed with int.Parse, so a non-numeric value throws
            // FormatException, which InterPreterBaseAction catches and logs. The inserted action
            // has probability 100.
            case "TE_InsertAction":
                {
                    EnemyAction enemyAction = new EnemyAction();
                    enemyAction.ActionProbability = 100;
                    enemyAction.TurnActions = new HighAction[baseAction.values.Length];
                    for (int i = 0; i < baseAction.values.Length; i++)
                    {
                        enemyAction.TurnActions[i] = HighActionDictionary.GetNewParam(int.Parse(baseAction.values[i]));
                    }
                    targetCharacter.gameObject.GetComponent<EnemyControl>().InsertAction(enemyAction);
                    targetCharacter.characterInBattleModel.UpdateActionView();
                    break;
                }
            // Only "1" enables movement. Any other text disables it. MoveEnemy reads this flag
            // both for the mover and for the neighbour it would swap with.
            case "TE_ChangeMoveState":
                if (baseAction.values[0] == "1")
                {
                    targetCharacter.characterInBattleModel.CanMove = true;
                }
                else
                {
                    targetCharacter.characterInBattleModel.CanMove = false;
                }
                break;
            // The loop runs from slot 2 down to 0 and overwrites the result on every empty slot,
            // so it keeps the lowest empty index. For example, with slots [A, empty, empty], it
            // records 2 and then 1. With all three slots filled, nothing is spawned.
            case "TE_EnemyFriend":
                {
                    int emptySlot = -1;
                    for (int j = 2; j >= 0; j--)
                    {
                        if (BattleHelper.EnemySetViews[j] == null)
                        {
                            emptySlot = j;
                        }
                    }
                    if (emptySlot > -1)
                    {
                        CharacterView characterView = SingletonComponent<BattleControl>.Instance.InsEnemy(emptySlot, EnemyDictionary.GetNewParam(Utils_Mathf.StrToInt(baseAction.values[0])), AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction), AttributeInterPreter.ConvorStringToInt(baseAction.values[2], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
                        // The new enemy's abilities run through BattleControl's
                        // InterPreterMultiHighAction rather than this class's version, using a
                        // second dictionary lookup of the same enemy ID.
                        SingletonComponent<BattleControl>.Instance.InterPreterMultiHighAction(EnemyDictionary.GetNewParam(Utils_Mathf.StrToInt(baseAction.values[0])).CharacterAbilitys, characterView, characterView, null, null);
                    }
                    break;
                }
            // The target turns around, hides its intent icon and health bar, and slides off over
            // one second. The callback is moved into onfinish and cleared, so the end-of-method
            // call is skipped and the waiting hit resumes only when the slide finishes.
            case "TE_EnemyRunAway":
                targetCharacter.transform.Find("Character_Sprite").eulerAngles = new Vector3(0f, 180f, 0f);
                targetCharacter.transform.Find("AcionIcon").gameObject.SetActive(value: false);
                targetCharacter.healthBar.gameObject.SetActive(value: false);
                UnityEngine.Events.UnityAction onfinish = CallBack;
                CallBack = null;
                targetCharacter.transform.DOLocalMoveX(15f, 1f).OnComplete(delegate
                {
                    // On arrival the slot is emptied and EnemyViews is rebuilt from the remaining
                    // slots in slot order. The character is then treated as dead, and the battle
                    // is won if no enemy is left. Only then does the waiting hit resume.
                    BattleHelper.EnemySetViews[BattleHelper.EnemySetViews.IndexOf(targetCharacter)] = null;
                    BattleHelper.EnemyViews.Clear();
                    for (int k = 0; k < 3; k++)
                    {
                        if (!(BattleHelper.EnemySetViews[k] == null))
                        {
                            BattleHelper.EnemyViews.Add(BattleHelper.EnemySetViews[k]);
                        }
                    }
                    targetCharacter.OnDead();
                    if (BattleHelper.EnemyViews.Count == 0)
                    {
                        SingletonComponent<BattleControl>.Instance.OnWin();
                    }
                    onfinish();
                });
                break;
        }
        if (CallBack != null)
        {
            CallBack();
        }
    }

    /// <summary>
    /// Handles hero-side and global effects. amount is evaluated from values[0] before the switch,
    /// which dereferences targetCharacter, so a target is needed for every case, including those
    /// that never use amount.
    /// </summary>
    private void TH_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityEngine.Events.UnityAction CallBack, HighAction TriggerAction = null)
    {
        int amount = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
        switch (baseAction.name)
        {
            // The AddAmmo and LoseAmmo events fire before the ammo value changes, so their
            // listeners see the count from before the change.
            case "TH_AddAmmo":
                sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.AddAmmo, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                SingletonComponent<BattleControl>.Instance.Ammo.ChangeValue(amount);
                break;
            case "TH_LoseAmmo":
                sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.LoseAmmo, sourceCharacter, targetCharacter, TriggerCard, TriggerAction);
                SingletonComponent<BattleControl>.Instance.Ammo.ChangeValue(-amount);
                break;
            case "TH_UseAmmo":
                {
                    // UseAmmo listeners receive a new HighAction that carries only the amount, in
                    // place of TriggerAction. A formula reading currentWordActionValue there gets
                    // the ammo spent.
                    HighAction eventAction = new HighAction
                    {
                        currentWordActionValue = amount
                    };
                    sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.UseAmmo, sourceCharacter, targetCharacter, TriggerCard, eventAction);
                    SingletonComponent<BattleControl>.Instance.Ammo.ChangeValue(-amount);
                    break;
                }
            // The coin change is recorded on the action so later formulas can read the amount
            // gained or lost.
            case "TH_AddMoney":
                SingletonComponent<AdventureControl>.Instance.ChangeCoin(amount);
                highAction.currentWordActionValue = amount;
                break;
            case "TH_LoseMoney":
                SingletonComponent<AdventureControl>.Instance.ChangeCoin(-amount);
                highAction.currentWordActionValue = amount;
                break;
            // Only the first relic with the old ID is replaced, and it keeps its position in the
            // list. A missing ID is ignored. RemoveRelics at the next case likewise removes only
            // the first match.
            case "TH_ReplcaeRelics":
                {
                    int oldID = Utils_Mathf.StrToInt(baseAction.values[0]);
                    int replaceID = Utils_Mathf.StrToInt(baseAction.values[1]);
                    Relics relics = AdventureData.Relics.Find((Relics x) => x.ID == oldID);
                    if (relics != null)
                    {
                        AdventureData.Relics[AdventureData.Relics.IndexOf(relics)] = RelicsDictionary.GetParam(replaceID);
                    }
                    break;
                }
            case "TH_RemoveRelics":
                {
                    int removeID = Utils_Mathf.StrToInt(baseAction.values[0]);
                    Relics relics = AdventureData.Relics.Find((Relics x) => x.ID == removeID);
                    if (relics != null)
                    {
                        AdventureData.Relics.Remove(relics);
                    }
                    break;
                }
            // The callback fires at once, without waiting for the one-second slide. The battle
            // switches to BattleEnd and DoProcess runs only when the slide completes. The hand is
            // disabled at the start so no cards can be played meanwhile.
            case "TH_RunAway":
                targetCharacter.transform.Find("Character_Sprite").eulerAngles = new Vector3(0f, 180f, 0f);
                targetCharacter.transform.Find("AcionIcon").gameObject.SetActive(value: false);
                targetCharacter.healthBar.gameObject.SetActive(value: false);
                ViewBase<BattleDeckView>.Instance.ChangeHandDeckCanvasGroupState(false);
                targetCharacter.transform.DOLocalMoveX(-15f, 1f).OnComplete(delegate
                {
                    SingletonComponent<BattleControl>.Instance.m_battleProcess = BattleProcess.BattleEnd;
                    SingletonComponent<BattleControl>.Instance.DoProcess();
                });
                break;
            // Hides the hero's and every enemy's health bar, disables the hand, and moves the
            // target off to the left. The battle ends when that move completes.
            case "TH_EndBattle":
                BattleHelper.GetHeroView().healthBar.gameObject.SetActive(value: false);
                foreach (CharacterView enemyView in BattleHelper.EnemyViews)
                {
                    enemyView.healthBar.gameObject.SetActive(value: false);
                }
                ViewBase<BattleDeckView>.Instance.ChangeHandDeckCanvasGroupState(false);
                targetCharacter.transform.DOLocalMoveX(-15f, 1f).OnComplete(delegate
                {
                    SingletonComponent<BattleControl>.Instance.m_battleProcess = BattleProcess.BattleEnd;
                    SingletonComponent<BattleControl>.Instance.DoProcess();
                });
                break;
            case "TH_EndTurn":
                ViewBase<BattleMainView>.Instance.EndTurn();
                break;
            // values[1] names the prefab under Prefab/ViewElement, values[2] and values[3] give
            // the sprite's package and name, and values[4] gives the localization key for the
            // label. The popup is destroyed after four seconds.
            case "TH_RelicsActivation":
                {
                    GameObject prefabIns = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/" + baseAction.values[1], Vector3.zero, Vector3.one, Utils_Transform.GetCanvasRectTransform());
                    prefabIns.transform.Find("Relic_Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(baseAction.values[2], baseAction.values[3]);
                    prefabIns.transform.Find("flag1/flag_small/Txt_1").GetComponent<LocalizationListener>().Key = baseAction.values[4];
                    UnityEngine.Object.Destroy(prefabIns, 4f);
                    break;
                }
        }
        if (CallBack != null)
        {
            CallBack();
        }
    }

    /// <summary>
    /// The key name comes from values[0] through ConvorStringAttribute, so it can be built from a
    /// formula. Fight cases use FightData and Adventure cases use AdventureData. Add cases call
    /// AddData and Update cases call SetData with the integer formula in values[1].
    /// </summary>
    private void DR_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityEngine.Events.UnityAction CallBack, HighAction TriggerAction = null)
    {
        string name = AttributeInterPreter.ConvorStringAttribute(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction);
        switch (baseAction.name)
        {
            case "DR_Fight_AddData":
                Global.FightData.AddData(name, AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
                break;
            case "DR_Fight_UpdateData":
                Global.FightData.SetData(name, AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
                break;
            case "DR_Adventure_AddData":
                Global.AdventureData.AddData(name, AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
                break;
            case "DR_Adventure_UpdateData":
                Global.AdventureData.SetData(name, AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
                break;
            // GetValueThenRemove is called for its removal. The value it returns is discarded.
            case "DR_Fight_GetValueThenRemove":
                Global.FightData.GetValueThenRemove(name);
                break;
            case "DR_Adventure_GetValueThenRemove":
                Global.AdventureData.GetValueThenRemove(name);
                break;
            case "DR_Fight_UpdateHighActionValue":
                // The key joins the card ID, an underscore, the DeckID and the action ID, with no
                // separator before the action ID. For example, card 1203, deck 7 and action 55
                // give "1203_755".
                Global.FightData.SetData(TriggerCard.Card.ID + "_" + TriggerCard.DeckID + highAction.ID, highAction.currentWordActionValue);
                break;
            case "DR_Fight_AddSpeData":
                // SourceCard is filled from the trigger card only when it is empty, in the form
                // "cardID_deckID". Later runs of the same action object reuse that key even with a
                // different trigger card. For example, card 1203 in deck slot 7 with the name
                // "hits" gives "1203_7_hits".
                if (string.IsNullOrEmpty(highAction.SourceCard))
                {
                    highAction.SourceCard = TriggerCard.Card.ID + "_" + TriggerCard.DeckID;
                }
                Global.FightData.AddData(highAction.SourceCard + "_" + name, AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
                break;
            case "DR_Adventure_AddSpeData":
                if (string.IsNullOrEmpty(highAction.SourceCard))
                {
                    highAction.SourceCard = TriggerCard.Card.ID + "_" + TriggerCard.DeckID;
                }
                Global.AdventureData.AddData(highAction.SourceCard + "_" + name, AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
                break;
            case "DR_Fight_UpdateSpeData":
                if (string.IsNullOrEmpty(highAction.SourceCard))
                {
                    highAction.SourceCard = TriggerCard.Card.ID + "_" + TriggerCard.DeckID;
                }
                Global.FightData.SetData(highAction.SourceCard + "_" + name, AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
                break;
            case "DR_Adventure_UpdateSpeData":
                if (string.IsNullOrEmpty(highAction.SourceCard))
                {
                    highAction.SourceCard = TriggerCard.Card.ID + "_" + TriggerCard.DeckID;
                }
                Global.AdventureData.SetData(highAction.SourceCard + "_" + name, AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
                break;
        }
        if (CallBack != null)
        {
            CallBack();
        }
    }

    /// <summary>
    /// Pushes an enemy toward the higher slot index or pulls it toward the lower one. Slot contents
    /// change in EnemySetViews at once, while the tweens only animate the result. A character with
    /// 0 or less health is ignored.
    /// </summary>
    private void MoveEnemy(bool isPush, CharacterView enemyView)
    {
        if (enemyView.characterInBattleModel.health.GetValue() <= 0)
        {
            return;
        }
        // The three fixed slot positions are x = -1.2 + i * 4.05, which gives -1.2, 2.85 and 6.9
        // at y -1.1.
        Vector3[] slotPositions = new Vector3[3];
        for (int i = 0; i < slotPositions.Length; i++)
        {
            slotPositions[i] = new Vector3(-1.2f + i * 4.05f, -1.1f, 0f);
        }
        Vector3 nudge = (isPush ? new Vector3(0.5f, 0f, 0f) : new Vector3(-0.5f, 0f, 0f));
        int index = BattleHelper.EnemySetViews.IndexOf(enemyView);
        // An immobile character stays put and only plays BeAttack.
        if (!enemyView.characterInBattleModel.CanMove)
        {
            enemyView.PlayAnimation("BeAttack");
        }
        else if ((isPush && index == 2) || (!isPush && index == 0))
        {
            Tweener tweener = enemyView.transform.DOMove(slotPositions[index] + nudge, 0.3f);
            enemyView.characterInBattleModel.Damage_True(3);
            AdventureControl.ShowText(3.ToString(), Utils_Color.Damage_Black, enemyView);
            tweener.OnComplete(delegate
            {
                enemyView.transform.DOMove(slotPositions[index], 0.2f);
            });
        }
        else
        {
            int nextIndex = (isPush ? (index + 1) : (index - 1));
            CharacterView neighbour = BattleHelper.EnemySetViews[nextIndex];
            if (neighbour != null)
            {
                // A movable neighbour trades slots with the mover. Both entries are swapped in
                // EnemySetViews before any tween starts, and after the bump both views slide to
                // their new positions.
                if (neighbour.characterInBattleModel.CanMove)
                {
                    BattleHelper.EnemySetViews[nextIndex] = enemyView;
                    BattleHelper.EnemySetViews[index] = neighbour;
                    Tweener tweener2 = enemyView.transform.DOMove(slotPositions[nextIndex] + nudge, 0.3f);
                    tweener2.OnComplete(delegate
                    {
                        enemyView.transform.DOMove(slotPositions[nextIndex], 0.2f);
                        neighbour.transform.DOMove(slotPositions[index], 0.2f);
                    });
                }
                else
                {
                    // Against an immobile neighbour, the mover stops short of the neighbour's slot
                    // by three nudges. For example, pushing from slot 0 stops at x 2.85 - 1.5 =
                    // 1.35. On arrival both characters take 3 true damage and the mover returns
                    // home.
                    Tweener tweener3 = enemyView.transform.DOMove(slotPositions[nextIndex] - 3f * nudge, 0.3f);
                    tweener3.OnComplete(delegate
                    {
                        enemyView.characterInBattleModel.Damage_True(3);
                        AdventureControl.ShowText(3.ToString(), Utils_Color.Damage_Black, enemyView);
                        neighbour.characterInBattleModel.Damage_True(3);
                        AdventureControl.ShowText(3.ToString(), Utils_Color.Damage_Black, neighbour);
                        enemyView.transform.DOMove(slotPositions[index], 0.2f);
                    });
                }
            }
            else
            {
                // An empty neighbouring slot is taken over directly. Writing the null neighbour
                // into the old index leaves that slot empty.
                BattleHelper.EnemySetViews[nextIndex] = enemyView;
                BattleHelper.EnemySetViews[index] = neighbour;
                Tweener tweener4 = enemyView.transform.DOMove(slotPositions[nextIndex] + nudge, 0.3f);
                tweener4.OnComplete(delegate
                {
                    enemyView.transform.DOMove(slotPositions[nextIndex], 0.2f);
                });
            }
            // EnemyViews is rebuilt from the slots in slot order right away, before the tweens
            // finish, so target lists resolved afterwards already follow the new arrangement.
            BattleHelper.EnemyViews.Clear();
            for (int j = 0; j < 3; j++)
            {
                if (!(BattleHelper.EnemySetViews[j] == null))
                {
                    BattleHelper.EnemyViews.Add(BattleHelper.EnemySetViews[j]);
                }
            }
        }
    }
}
