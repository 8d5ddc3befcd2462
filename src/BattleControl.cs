/*
 * Drives a single battle from setup to teardown. Init stores the enemy team and the win and defeat
 * callbacks, creates the turn flag and starts a coroutine that opens the battle views, spawns the
 * hero and enemies, and runs enemy and relic start effects before entering the phase loop.
 * DoProcess acts on the current BattleProcess phase, and a coroutine, tween or card-view callback
 * then calls DoNextProcess to step the phase forward by one; EnemyTurnEnd jumps back to Shuffle so
 * rounds repeat. Health-zero hooks lead to OnCharacterDie, which calls OnWin when no enemy slot is
 * filled or OnFailed for the hero, and both go through EndBattle, which copies the hero's health
 * back into AdventureData, destroys the views and calls the stored callback. Global.Inbattle is
 * the shared flag that DoProcess, IE_EnemyTurn and OnCharacterDie check, so queued callbacks stop
 * acting once the battle has ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
/// <summary>
/// Singleton battle controller whose fields hold the state of the current battle; Init resets them
/// before each battle.
/// </summary>
public class BattleControl : SingletonComponent<BattleControl> {
    //state
    public int TurnCount;
    /// <summary>
    /// Current phase. DoNextProcess adds one to its integer value, so the phase flow follows the
    /// declared order of the BattleProcess enum.
    /// </summary>
    public BattleProcess m_battleProcess;
    //data
    public CharacterAttribute Ammo;
    //view
    public List<CharacterView> _battleHeroViews;
    /// <summary>
    /// Living-order view of enemies, rebuilt in slot order from BattleHelper.EnemySetViews each
    /// time InsEnemy fills a slot, skipping empty slots.
    /// </summary>
    public List<CharacterView> _battleEnemyViews;
    /// <summary>
    /// Turn banner instanced on the canvas in Init and destroyed in IE_BattleEnd; FlagSetAnimation
    /// fires triggers on its Animator.
    /// </summary>
    GameObject TirnFlag;
    //event
    private UnityAction WinEvent;
    /// <summary>
    /// Stored defeat callback, invoked by IE_BattleEnd after teardown when OnFailed ends the
    /// battle.
    /// </summary>
    private UnityAction DefateEvent;
    EnemyTeam battleEnemyTeam;
    /// <summary>
    /// Set by OnWin and read by IE_BattleEnd to choose the victory animation and the chapter
    /// ending.
    /// </summary>
    bool isWin = false;
    /// <summary>
    /// Must run before any other member: it creates the turn flag and the view lists that
    /// IE_BattleEnd destroys and clears, then starts the battle coroutine.
    /// </summary>
    public void Init(EnemyTeam battleEnemyTeam, UnityAction WinEvent, UnityAction DefateEvent) {
        isWin = false;
        ViewBase<HeroStateView>.TryClose();
        this.battleEnemyTeam = battleEnemyTeam;
        this.WinEvent = WinEvent;
        this.DefateEvent = DefateEvent;
        TirnFlag = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Battleflag", new Vector3(0, 100, 0), Vector3.one, Utils_Transform.GetCanvasRectTransform());
        m_battleProcess = BattleProcess.BattleStart;
        TurnCount = 0;
        _battleHeroViews = new List<CharacterView>();
        _battleEnemyViews = new List<CharacterView>();
        // EnemySetViews is indexed by team position and filled with three nulls in IE_BattleStart;
        // EnemyPos gives the world position for each of those three slots, so positive enemy IDs
        // must sit at team indices 0 to 2.
        BattleHelper.EnemySetViews = new List<CharacterView>();
        BattleHelper.EnemyPos = new Vector3[]{ new Vector3(-1.2f, -1.1f, 0) ,
                                                new Vector3(2.85f, -1.1f, 0) ,
                                                new Vector3(6.9f, -1.1f, 0)
                                                };
        SDKHelper.Instance.Event("BattleStart", "BattleEnemyTeam" + battleEnemyTeam.ID);
        StartBattle();
    }
    /// <summary>
    /// 进度条后移一个
    /// </summary>
    public void DoNextProcess() {
        // Example: from PlayerTurn this moves to the next declared enum value and runs it at once
        // through DoProcess.
        m_battleProcess = (BattleProcess)((int)m_battleProcess + 1);
        DoProcess();
    }
    /// <summary>
    /// 进入当前进度
    /// </summary>
    public void DoProcess() {
        // After EndBattle clears Inbattle, any WaitFrame, tween or card callback still queued
        // reaches here and does nothing, which stops the phase loop.
        if (!Global.Inbattle) {
            return;
        }
        switch (m_battleProcess) {
            case BattleProcess.BattleStart:
                BattleHelper.CallAllCharacter(EventTriggerEnum.BattleStart, EventTriggerEnum.BattleStart);
                // Advances after three frames rather than in the same call.
                StartCoroutine(Utils_Time.WaitFrame(3, DoNextProcess));
                break;
            case BattleProcess.Shuffle:
                BattleHelper.CallAllCharacter(EventTriggerEnum.Shuffle, EventTriggerEnum.Shuffle);
                StartCoroutine(Utils_Time.WaitFrame(3, DoNextProcess));
                break;
            case BattleProcess.Deal:
                // Deals only the shortfall: with HandCardNum 5 and 2 cards still in hand it deals
                // 3; the phase advances from the callback once dealing finishes.
                ViewBase<BattleDeckView>.Instance.DealCard(AdventureData.HandCardNum - ViewBase<BattleDeckView>.Instance.GetAllHandCard().Count, new UnityAction(() => { DoNextProcess(); }));
                break;
            case BattleProcess.PlayerTurnStart:
                BattleHelper.CallAllCharacter(EventTriggerEnum.SelfTurnStart, EventTriggerEnum.OpponentTurnStart);
                FlagSetAnimation("playerturn");
                TirnFlag.transform.DOLocalMoveX(0, 0.66f).OnComplete(() => { });
                StartCoroutine(Utils_Time.WaitFrame(3, DoNextProcess));
                break;
            // PlayerTurn does not advance on its own; the loop waits here until EndPlayerTurn is
            // called.
            case BattleProcess.PlayerTurn:
                BattleActionInterPreter.isAction = false;
                // TurnCount starts at 0 and rises after each enemy turn, so TurnCount 1 is the
                // second player turn of a boss fight; setting Tutorial_Boss to 1 keeps this
                // tutorial to one showing.
                if (AdventureData.currentPoint.type == (int)CheckPointType.BOSS && TurnCount == 1 && Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Boss") == 0) {
                    ViewBase<BattleDeckView>.Instance.gameObject.SetActive(false);
                    ViewBase<TutorialView>.Instance.Open("Tutorial_Battle_Boss", new Vector2(285, 370), () => {
                        ViewBase<BattleDeckView>.Instance.gameObject.SetActive(true);
                    });
                    // The arrow is placed over the hero's condition view by converting its
                    // RectTransform position into a canvas point.
                    Vector2 p = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), BattleHelper.GetHeroView().healthBar.transform.Find("conditionBar").GetComponentInChildren<ConditionView>().GetComponent<RectTransform>());
                    TutoArrow = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Tuto_Arrow", p + new Vector2(0, 0), Vector3.one, Utils_Transform.GetCanvasRectTransform());
                    TutoArrow.GetComponent<Button>().onClick.AddListener(ClickTutoArrow);
                    Global.SingleDatas.SetData("Tutorial_Boss", 1);
                }
                break;
            case BattleProcess.DisCards:
                BattleHelper.CallAllCharacter(EventTriggerEnum.AutoDisCard, EventTriggerEnum.AutoDisCard);
                // DisAllCard's callback moves the loop on to PlayerTurnEnd after the hand is
                // discarded.
                ViewBase<BattleDeckView>.Instance.DisAllCard(new UnityAction(() => { DoNextProcess(); }));
                break;
            case BattleProcess.PlayerTurnEnd:
                ViewBase<BattleDeckView>.Instance.ClearAllCardFreeAmmo();
                BattleHelper.CallAllCharacter(EventTriggerEnum.SelfTurnEnd, EventTriggerEnum.OpponentTurnEnd);
                // Uses the same condition as the tutorial setup, so an arrow the player never
                // clicked is removed when the turn ends.
                if (AdventureData.currentPoint.type == (int)CheckPointType.BOSS && TurnCount == 1 && TutoArrow != null) {
                    Destroy(TutoArrow);
                }
                StartCoroutine(Utils_Time.WaitFrame(3, DoNextProcess));
                break;
            case BattleProcess.EnemyTurnStart:
                BattleHelper.CallAllCharacter(EventTriggerEnum.OpponentTurnStart, EventTriggerEnum.SelfTurnStart);
                FlagSetAnimation("enemyturn");
                // Advances from the tween's completion, which starts after the 1 second delay set
                // below, instead of after a frame wait.
                Tweener t = TirnFlag.transform.DOLocalMoveX(0, 0.66f).OnComplete(() => {
                    DoNextProcess();
                });
                t.SetDelay(1f);
                break;
            case BattleProcess.EnemyTurn:
                // IE_EnemyTurn increments TurnCount before invoking this callback.
                StartCoroutine(IE_EnemyTurn(() => {
                    DoNextProcess();
                }));
                break;
            case BattleProcess.EnemyTurnEnd:
                BattleHelper.CallAllCharacter(EventTriggerEnum.OpponentTurnEnd, EventTriggerEnum.SelfTurnEnd);
                // Sets the phase to Shuffle and calls DoProcess directly, so BattleStart runs only
                // once and each later round runs Shuffle through EnemyTurnEnd; enemy intents are
                // refreshed first so the coming actions show for the player turn.
                m_battleProcess = BattleProcess.Shuffle;
                foreach (CharacterView cv in _battleEnemyViews)
                    cv.characterInBattleModel.UpdateActionView();
                DoProcess();
                break;
            case BattleProcess.BattleEnd:
                BattleHelper.CallAllCharacter(EventTriggerEnum.BattleEnd, EventTriggerEnum.BattleEnd);
                EndBattle(0.0f, WinEvent);
                break;
        }
    }
    /// <summary>
    /// Fires the named trigger on the turn flag's Animator; TirnFlag must exist, so this is valid
    /// only between Init and IE_BattleEnd.
    /// </summary>
    public void FlagSetAnimation(string str) {
        TirnFlag.GetComponent<Animator>().SetTrigger(str);
    }

    /// <summary>
    /// 开始对战
    /// </summary>
    void StartBattle() {
        // Inbattle is set before the coroutine so DoProcess accepts the phase it starts at the
        // end.
        Global.Inbattle = true;
        StartCoroutine(IE_BattleStart());
    }
    IEnumerator IE_BattleStart() {
        // Music depends on the world number and on whether the checkpoint is a boss; a world other
        // than 1, 2 or 3 starts no battle music here.
        if (AdventureData.currentPoint.type == (int)CheckPointType.BOSS) {
            if (Global.World == 1) {
                SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/PIRATE_BOSS");
            }
            else if (Global.World == 2) {
                SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/UNDEAD_BOSS");
            }
            else if (Global.World == 3) {
                SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/SOUL_BOSS");
            }
        }
        else {
            if (Global.World == 1) {
                SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/PIRATE_FIGHT");
            }
            else if (Global.World == 2) {
                SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/UNDEAD_FIGHT");
            }
            else if (Global.World == 3) {
                SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/SOUL_FIGHT");
            }
        }

        SingletonComponent<BackgroundManager>.Instance.LoadBackGroundSprite_Name("backgrounds_images", battleEnemyTeam.BackGround);
        //setup view
        ViewBase<BattleMainView>.Instance.Open();
        ViewBase<BattleDeckView>.Instance.Open();
        ViewBase<MaskView>.Instance.Open();
        //init data
        Ammo = new CharacterAttribute(AdventureData.AmmoMax, AdventureData.AmmoMax, null, ViewBase<BattleMainView>.Instance.UpdateAmmoNum);
        FlagSetAnimation("startbattle");
        TirnFlag.transform.DOLocalMoveX(0, 0.66f).OnComplete(() => { });
        yield return new WaitForSeconds(1.5f);//等待进入动画
        bool canContuine = false;

        InsHero();//生成英雄
        // On the first battle before the tutorials are finished, the coroutine waits until the
        // tutorial's close callback sets canContuine.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Battle") == 0) {
            yield return new WaitForSeconds(0.5f);
            ViewBase<TutorialView>.Instance.Open("Tutorial_Battle_Hero", new Vector2(-650, 370), () => {
                canContuine = true;
            });
            yield return new WaitUntil(() => { return canContuine; });
        }
        //生成敌人
        EnemyTeam enemyTeam = battleEnemyTeam;
        // Three null placeholders let InsEnemy assign by slot index and let empty slots stay null.
        for (int t = 0; t < 3; t++) {
            BattleHelper.EnemySetViews.Add(null);
        }
        // Enemies appear 0.3 seconds apart; an ID of 0 or less leaves its slot empty, so EnemyIDs
        // {0, 5, 0} fills only slot 1 at EnemyPos[1].
        for (int i = 0; i < enemyTeam.EnemyIDs.Length; i++) {
            yield return new WaitForSeconds(0.3f);
            if (enemyTeam.EnemyIDs[i] > 0) {
                Enemy enemy = EnemyDictionary.GetNewParam(enemyTeam.EnemyIDs[i]);
                InsEnemy(i, enemy);
            }
        }
        canContuine = false;
        //显示敌人的词条//教程
        canContuine = false;
        // MaskView closes on both branches; on the tutorial branch it closes only after the enemy
        // tutorial is dismissed.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Battle") == 0) {
            yield return new WaitForSeconds(0.5f);
            ViewBase<TutorialView>.Instance.Open("Tutorial_Battle_Enemy", new Vector2(285, 370), () => {
                canContuine = true;
            });
            yield return new WaitUntil(() => { return canContuine; });
            ViewBase<MaskView>.TryClose();
        }
        else {
            ViewBase<MaskView>.TryClose();
        }
        //敌人早期效果
        for (int i = 0; i < enemyTeam.EnemyIDs.Length; i++) {
            // Each enemy's start abilities run with the view in its own slot as both source and
            // target.
            if (enemyTeam.EnemyIDs[i] > 0) {
                InterPreterMultiHighAction(EnemyDictionary.GetNewParam(enemyTeam.EnemyIDs[i]).CharacterAbilitys, BattleHelper.EnemySetViews[i], BattleHelper.EnemySetViews[i], null, null);
            }
        }
        //遗物 战斗开始效果
        foreach (Relics relics in AdventureData.HideRelics) {
            if (relics.FightAction != null && relics.FightAction.Length > 0) {
                InterPreterMultiHighAction(relics.FightAction, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), null, null);
            }
        }
        foreach (Relics relics in AdventureData.Relics) {
            if (relics.FightAction != null && relics.FightAction.Length > 0) {
                InterPreterMultiHighAction(relics.FightAction, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), null, null);
            }
        }
        yield return new WaitForSeconds(1f);
        // The phase is set to BattleStart explicitly before the loop begins.
        m_battleProcess = BattleProcess.BattleStart;
        DoProcess();
    }
    /// <summary>
    /// 结束玩家回合
    /// </summary>
    public void EndPlayerTurn() {
        DoNextProcess();
    }
    IEnumerator IE_EnemyTurn(UnityAction Onfinish) {
        bool canDoNext = true;
        // Iterates a snapshot array so the enemy list changing mid-turn cannot break the loop.
        CharacterView[] enemys = _battleEnemyViews.ToArray();
        foreach (CharacterView cv in enemys) {
            EnemyControl ec = cv.GetComponent<EnemyControl>();
            // Each enemy first plays its turn animation and the coroutine waits for the duration
            // it returns.
            float waitTime = ec.PlayNextTurnAnimation(cv);
            yield return new WaitForSeconds(waitTime);
            // With no queued action or once the battle has ended, canDoNext stays true and the
            // wait below passes at once; otherwise the next enemy waits until this action's
            // callback fires.
            if ((cv.GetComponent<EnemyControl>().GetNextTurnAction() != null) && Global.Inbattle) {
                canDoNext = false;
                ec.DoNextAction(cv, BattleHelper.GetHeroView(), () => {
                    canDoNext = true;
                });
            }
            yield return new WaitUntil(() => { return canDoNext; });
        }
        // TurnCount counts completed enemy turns.
        TurnCount++;
        if (Onfinish != null)
            Onfinish();
    }
    void EndBattle(float waitTime, UnityAction OnFinish) {
        // Marked on every battle ending, win or loss, so the battle tutorials in IE_BattleStart
        // show only in the first battle.
        Global.SingleDatas.SetData("Tutorial_Battle", 1);
        // Only the first call acts, because Inbattle is cleared here; a later call during teardown
        // does nothing.
        if (Global.Inbattle) {
            Global.Inbattle = false;
            ViewBase<BattleMainView>.Instance.gameObject.SetActive(false);
            ViewBase<BattleDeckView>.Instance.ChangeHandDeckCanvasGroupState(false);
            StartCoroutine(IE_BattleEnd(waitTime, OnFinish));
        }
    }
    /// <summary>
    /// True while the chapter ending is on screen; Update clears it, which releases the wait in
    /// IE_BattleEnd.
    /// </summary>
    bool isFinalWin = false;
    float ChapterEndingStartTime;
    IEnumerator IE_BattleEnd(float waitTime, UnityAction OnFinish) {
        Global.Inbattle = false;
        if (isWin) {
            FlagSetAnimation("BossVictory");
            // The chapter ending plays once, after a boss win on the last stage of an adventure
            // with more than one stage: with 3 stage IDs that is Stage 2.
            if (AdventureData.currentPoint.type == (int)CheckPointType.BOSS && Global.SingleDatas.GetValue("ShowChapterEndingOnce") == 0 && AdventureData.Stage == AdventureData.AllStageID.Length - 1 && AdventureData.AllStageID.Length != 1) {
                yield return new WaitForSeconds(1.2f);
                SingletonComponent<BackgroundManager>.Instance.LoadBackGroundSprite_Name("backgrounds_images", "ending");
                BattleHelper.GetHeroView().gameObject.SetActive(false);
                ViewBase<BattleDeckView>.Instance.Close();
                SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/VICTORY_CR");
                FlagSetAnimation("ChapterEnding");
                Global.SingleDatas.SetData("ShowChapterEndingOnce", 1);
                ChapterEndingStartTime = Time.time;
                isFinalWin = true;
                yield return new WaitUntil(() => { return isFinalWin == false; });
            }
        }
        Global.FightData.ClearAll();
        ViewBase<TipView>.TryClose();
        BattleHelper.CallAllCharacter(EventTriggerEnum.BattleEnd, EventTriggerEnum.BattleEnd);
        yield return new WaitForSeconds(waitTime);
        Destroy(TirnFlag);
        // Copies battle health into adventure data by applying differences: adventure max 50 and
        // battle max 55 gives ChangeMaxValue(5), then the current value is shifted the same way.
        AdventureData.heroData.health.ChangeMaxValue(_battleHeroViews[0].characterInBattleModel.health.GetMaxValue() - AdventureData.heroData.health.GetMaxValue());
        AdventureData.heroData.health.ChangeValue(_battleHeroViews[0].characterInBattleModel.health.GetValue() - AdventureData.heroData.health.GetValue());
        yield return new WaitForSeconds(0.1f);
        ViewBase<CardBrowseView>.TryClose();
        ViewBase<BattleDeckView>.TryClose();
        ViewBase<BattleMainView>.Instance.Close();

        // Views are destroyed and both lists cleared before OnFinish, so the callback runs with no
        // battle characters left.
        foreach (CharacterView c in _battleHeroViews) {
            Destroy(c.gameObject);
        }
        foreach (CharacterView c in _battleEnemyViews) {
            Destroy(c.gameObject);
        }
        _battleHeroViews.Clear();
        _battleEnemyViews.Clear();
        if (OnFinish != null)
            OnFinish();
    }
    private void Update() {
        if (isFinalWin) {
            // Ends the chapter ending on a click or touch made more than 2 seconds after it
            // started, or on its own after 25 seconds.
            if ((InputHelper.MouseDownOrTouchPoint() && (ChapterEndingStartTime + 2f < Time.time)) || (ChapterEndingStartTime + 25f < Time.time)) {
                isFinalWin = false;
            }
        }
    }
    #region spawn
    CharacterView InsHero() {
        // The battle model starts from the adventure hero's current and max health, which
        // IE_BattleEnd writes back after the battle.
        CharacterInBattleModel bc = new CharacterInBattleModel(AdventureData.heroData.Character, AdventureData.heroData.health.GetValue(), AdventureData.heroData.health.GetMaxValue());
        GameObject characterObject = InsCharacter(bc, new Vector3(-6.5f, -1.1f, 0), false, "Hero");
        CharacterView cv = characterObject.GetComponent<CharacterView>();
        cv.InitCharacter(true, bc);
        this._battleHeroViews.Add(cv);
        // The hero's UpdateActionView refreshes the hand cards instead of showing an enemy intent.
        bc.UpdateActionView = ViewBase<BattleDeckView>.Instance.RefreshHandCard;
        return cv;
    }
    /// <summary>
    /// Returns null and changes no slot when enemy is null. pos must be 0 to 2 and EnemySetViews
    /// must already hold three entries. A health or max of 0 means use the rolled value.
    /// </summary>
    public CharacterView InsEnemy(int pos, Enemy enemy, int health = 0, int max = 0) {
        if (enemy != null) {
            // Random.Range with ints excludes the upper bound, so maxHealth 40 with HealthFloat 5
            // rolls 35 to 44, then the result is clamped to 0 through 9999.
            int cHealth = Mathf.Clamp(enemy.maxHealth + UnityEngine.Random.Range(-enemy.HealthFloat, enemy.HealthFloat), 0, 9999);//决定了敌人在战斗中的血量
            health = health == 0 ? cHealth : health;
            max = max == 0 ? cHealth : max;

            CharacterInBattleModel cibm = new CharacterInBattleModel(CharacterDictionary.GetNewParam(enemy.CharacherID), health, max);
            GameObject characterObject = InsCharacter(cibm, BattleHelper.EnemyPos[pos], true, "Enemy");
            CharacterView cv = characterObject.GetComponent<CharacterView>();
            cv.InitCharacter(false, cibm);
            BattleHelper.EnemySetViews[pos] = cv;
            // Rebuilds the list in slot order from the three slots, skipping empty ones.
            _battleEnemyViews.Clear();
            for (int i = 0; i < 3; i++) {
                if (BattleHelper.EnemySetViews[i] != null)
                    _battleEnemyViews.Add(BattleHelper.EnemySetViews[i]);
            }
            EnemyControl ec = characterObject.AddComponent<EnemyControl>();
            ec.SetEnemy(enemy);
            // An enemy's UpdateActionView shows its next intent when one exists; it runs once now
            // and again at each EnemyTurnEnd.
            cibm.UpdateActionView = () => {
                EnemyAction next = ec.GetNextTurnAction();
                if (next != null)
                    cv.ShowNextTurnAction(next);
            };
            cibm.UpdateActionView();
            return cv;
        }
        return null;
    }
    #endregion
    /// <summary>
    /// Creates the character prefab, starts it 10 units off its side (right when flipped for
    /// enemies, left for the hero) and tweens it into place over 0.5 seconds. The tag set here
    /// tells the health-zero and death handlers enemies from the hero.
    /// </summary>
    GameObject InsCharacter(CharacterInBattleModel battlecharacter, Vector3 pos, bool isflip, string tag) {
        GameObject characterObject = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Character_Prefab", pos, Vector3.one);
        characterObject.name = battlecharacter.Character.Name;
        CharacterView cv = characterObject.AddComponent<CharacterView>();
        characterObject.transform.Find("Character_Sprite").GetComponent<SpriteRenderer>().flipX = isflip;
        Tweener t = null;
        characterObject.transform.localPosition = isflip? (pos + new Vector3(10, 0, 0)):(pos - new Vector3(10, 0, 0));
        t = characterObject.transform.DOMove(pos, 0.5f);
        t.OnComplete(() => {
            // After the tween ends, the health bar is placed at x scaled by 100 from the world
            // position, at a fixed height.
            cv.healthBar.transform.localPosition = new Vector3(pos.x * 100, 450, 0);
        });
        // The health-zero hook routes through this component so listeners can react before death
        // is settled.
        battlecharacter.OnHealthZeroEvent = () => {
            OnCharacterHealthZero(cv);
        };
        characterObject.tag = tag;
        return characterObject;
    }
    /// <summary>
    /// 角色血量小于0
    /// </summary>
    /// <param name="characterView"></param>
    private void OnCharacterHealthZero(CharacterView characterView) {
        // For an enemy, the hero's listener runs first and its callback runs the enemy's own
        // listener, whose callback settles the death; the hero runs only its own listener.
        if (characterView.gameObject.CompareTag("Enemy")) {
            BattleHelper.GetHeroData().EventListener(EventTriggerEnum.EnemyHealthZero, characterView, characterView, null, null, () => {
                characterView.characterInBattleModel.EventListener(EventTriggerEnum.EnemyHealthZero, characterView, characterView, null, null, () => {
                    OnCharacterDie(characterView);
                });
            });
        }
        else {
            characterView.characterInBattleModel.EventListener(EventTriggerEnum.HeroHealthZero, characterView, characterView, null, null, () => {
                OnCharacterDie(characterView);
            });
        }
    }
    /// <summary>
    /// 角色死亡
    /// </summary>
    /// <param name="characterView"></param>
    private void OnCharacterDie(CharacterView characterView) {
        // The isDead check stops a second death handling for the same character.
        if (!Global.Inbattle || characterView.characterInBattleModel.isDead)
            return;
        // If a health-zero listener raised health above zero, the character survives and nothing
        // further happens.
        if (characterView.characterInBattleModel.health.GetValue() > 0) {
        }
        else if (characterView.gameObject.CompareTag("Enemy")) {
            // 计算击败敌人数
            Global.AdventureData.AddData("EnemyCount", 1);
            SingletonComponent<AchievementControl>.Instance.KillEnemy(characterView.GetComponent<EnemyControl>().Enemy.ID);
            BattleHelper.GetHeroData().EventListener(EventTriggerEnum.EnemyDead, BattleHelper.GetHeroView(), characterView);
            characterView.characterInBattleModel.EventListener(EventTriggerEnum.EnemyDead, characterView, characterView);
            characterView.characterInBattleModel.isDead = true;
            // Empties the dead enemy's slot and rebuilds BattleHelper.EnemyViews from the slots
            // still filled; when none remain the battle is won.
            BattleHelper.EnemySetViews[BattleHelper.EnemySetViews.IndexOf(characterView)] = null;
            BattleHelper.EnemyViews.Clear();
            for (int i = 0; i < 3; i++) {
                if (BattleHelper.EnemySetViews[i] != null)
                    BattleHelper.EnemyViews.Add(BattleHelper.EnemySetViews[i]);
            }
            characterView.OnDead();
            if (BattleHelper.EnemyViews.Count == 0) {
                OnWin();
            }
        }
        else {
            // Any character not tagged Enemy is the hero, so its death loses the battle.
            OnFailed();
        }
    }
    /// <summary>
    /// 玩家战败
    /// </summary>
    public void OnFailed() {
        // Reports the loss with the team ID, plays the defeat animation and ends the battle after
        // a 1 second delay with the defeat callback.
        SDKHelper.Instance.Event("BattleFail", "BattleEnemyTeam" + battleEnemyTeam.ID);
        ViewBase<BattleDeckView>.Instance.CommonPlayAnimation("Defeat");
        EndBattle(1f, DefateEvent);
    }

    /// <summary>
    /// 战胜敌人
    /// </summary>
    public void OnWin() {
        // isWin is set before EndBattle so IE_BattleEnd picks the victory branch.
        isWin = true;
        SDKHelper.Instance.Event("BattleWin", "BattleEnemyTeam" + battleEnemyTeam.ID);
        EndBattle(1f, WinEvent);
    }

    GameObject TutoArrow;
    private void ClickTutoArrow() {
        // Opens the hero's condition tip, then destroys the arrow and nulls the field so
        // PlayerTurnEnd does not destroy it again.
        BattleHelper.GetHeroView().healthBar.transform.Find("conditionBar").GetComponentInChildren<ConditionView>().gameObject.SendMessage("ShowTipDetail");
        Destroy(TutoArrow);
        TutoArrow = null;
    }
    #region 触发能力树
    /// <summary>
    /// 解释一个完整高级能力的功能树
    /// </summary>
    /// <param name="highActionTree"></param>
    public void InterPreterHighActionTree(HighActionTree highActionTree, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel card, UnityAction CallBack = null) {
        // Forwards to the BattleActionInterPreter singleton unchanged.
        SingletonComponent<BattleActionInterPreter>.Instance.InterPreterHighActionTree(highActionTree, sourceCharacter, targetCharacter, card, CallBack);
    }
    /// <summary>
    /// 解释一个人物全部高级能力
    /// </summary>
    /// <param name="highActions"></param>
    public void InterPreterMultiHighAction(HighAction[] highActions, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel card = null, UnityAction CallBack = null) {
        // With nothing to run, the callback fires synchronously; otherwise the work runs as a
        // coroutine on the interpreter's own MonoBehaviour and the callback fires from there.
        if (highActions == null || highActions.Length == 0) {
            if (CallBack != null)
                CallBack();
            return;
        }
        SingletonComponent<BattleActionInterPreter>.Instance.StartCoroutine(SingletonComponent<BattleActionInterPreter>.Instance.InterPreterMultiHighAction(highActions, sourceCharacter, targetCharacter, card, CallBack));
    }
    /// <summary>
    /// 解释一个具体的能力
    /// </summary>
    /// <param name="highAction"></param>
    public void InterPreterHighAction(HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel card = null, UnityAction CallBack = null,HighAction TriggerAcion = null) {
        // A null action calls the callback at once; the interpreter's method takes TriggerAcion
        // before CallBack, so the arguments are reordered here.
        if (highAction == null) {
            if (CallBack != null)
                CallBack();
        }
        else {
            SingletonComponent<BattleActionInterPreter>.Instance.StartCoroutine(SingletonComponent<BattleActionInterPreter>.Instance.InterPreterHighAction(highAction, sourceCharacter, targetCharacter, card, TriggerAcion, CallBack));
        }
    }
    #endregion
}
