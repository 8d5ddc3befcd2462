/*
 * Shows one battle card in a Unity UI and lets the player drag it, either to play it in battle or
 * to place it into slots. Awake caches the child widgets by fixed hierarchy paths. RefreshCard
 * binds a BattleCardModel and fills in the name, description, the main value with its buff or
 * debuff arrow, and the ammo cost. BindDragEvent must run before any drag: it records the home
 * parent and routes the DragCompent begin, drag and end callbacks to BeginDragCard,
 * WorkTargetDecision and UseTargetDecision. When Global.raycastUI is set, a drop moves the card
 * between "CardSlot" objects and other cards. Otherwise the drag height and CheckCardCanUse decide
 * whether to spend ammo, run the card's UseEvent and hand the card to BattleDeckView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardView : MonoBehaviour {

    /// <summary>
    /// Public, but Awake overwrites it with the Animator on this object. The view only fires its
    /// "Selected" and "UnSelected" triggers.
    /// </summary>
    public Animator m_animator;

    GameObject maskImage;
    Transform cardBody;
    Image backImage;

    Image Attack;
    Image AttackIcon;
    Text AttackText;


    Image AmmoIcon;
    Text AmmoText;

    Text nameText;
    Text ShotDis;
    GameObject up;
    GameObject down;

    /// <summary>
    /// Only RefreshCard sets this. _card, GetCardModel and every drag handler dereference it, so
    /// using the view before RefreshCard throws a NullReferenceException.
    /// </summary>
    BattleCardModel _battlecard;

    public Card _card { get { return _battlecard.Card; } }

    /// <summary>
    /// The home parent, captured in BindDragEvent. ReSetCard puts the card back under it. The drag
    /// handlers compare the current parent with it to tell whether the card is away from home, for
    /// example sitting in a slot.
    /// </summary>
    public Transform setTransform;

    Image CardBack_normal;
    Image CardBack_transform;

    /// <summary>
    /// Every child path is fixed. If a child is missing, Find returns null and the chained
    /// GetComponent throws, so the prefab must keep this hierarchy. The two back sprites are loaded
    /// once here and are never touched by RefreshCard.
    /// </summary>
    private void Awake() {
        m_animator = GetComponent<Animator>();
        cardBody = transform.Find("Shuffle/Card_Type");
        backImage = cardBody.GetComponent<Image>();

        Attack = cardBody.Find("Attack").GetComponent<Image>();
        AttackIcon = cardBody.Find("Attack/Icon").GetComponent<Image>();
        AttackText = cardBody.Find("Attack/Text").GetComponent<Text>();

        AmmoIcon = cardBody.Find("AmmoIcon").GetComponent<Image>();

        AmmoText = cardBody.Find("AmmoIcon/Text").GetComponent<Text>();

        nameText = cardBody.Find("NameText").GetComponent<Text>();

        ShotDis = cardBody.Find("ShotDis").GetComponent<Text>();

        up = cardBody.Find("Attack/Image_up").gameObject;
        down = cardBody.Find("Attack/Image_down").gameObject;

        CardBack_normal = transform.Find("Shuffle/Card01").GetComponent<Image>();
        CardBack_normal.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "Card_back_OnCard_02");
        CardBack_transform = transform.Find("Card_VFX/Card_Transform").GetComponent<Image>();
        CardBack_transform.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "Card_random");
    }

    /// <summary>
    /// State 0 hides both arrows, 1 shows only the up arrow and 2 shows only the down arrow. Any
    /// other value leaves both arrows as they were.
    /// </summary>
    void SetUpOrDown(int state) {
        //0 default,1 up,2 down
        switch (state) {
            case 0:
                up.gameObject.SetActive(false);
                down.gameObject.SetActive(false);
                break;
            case 1:
                up.gameObject.SetActive(true);
                down.gameObject.SetActive(false);
                break;
            case 2:
                up.gameObject.SetActive(false);
                down.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// OnSelected sets this flag and OnRelease clears it. LateUpdate reads it to decide whether a
    /// press elsewhere should drop the selection.
    /// </summary>
    bool isSelect = false;

    /// <summary>
    /// Turns raycasting back on for the card's own Image and removes any DragCompent. The card then
    /// ignores drags until BindDragEvent adds a new one. Unity's Destroy removes the component at
    /// the end of the frame, not at once.
    /// </summary>
    public void OnRelease() {
        isSelect = false;
        transform.GetComponent<Image>().raycastTarget = true;
        DragCompent dragCompent = transform.GetComponent<DragCompent>();
        if (dragCompent != null) {
            Destroy(dragCompent);
        }
    }

    /// <summary>
    /// Runs only while selected, while Global.CannotAutoUnselect is false, and on a frame with a
    /// press. A press that is not over any game object forwards a null click to SelectComponent
    /// straight away. A press over an object is first raycast against the UI.
    /// </summary>
    public void LateUpdate() {
        //当前情况若存在选中目标，且点击设备上的其他部分
        if (isSelect && !Global.CannotAutoUnselect && InputHelper.MouseDownOrTouchPoint()) {
            if (InputHelper.isMouseDownOrTouchPointOnGameObject()) {
                PointerEventData pointerData = new PointerEventData(Utils_Transform.GetEventSystem());
                pointerData.pressPosition = InputHelper.GetMouseOrTouchPoint();
                pointerData.position = InputHelper.GetMouseOrTouchPoint();
                List<RaycastResult> results = new List<RaycastResult>();
                Utils_Transform.GetGraphicRaycaster().Raycast(pointerData, results);
                // GraphicRaycaster returns hits ordered front to back, so only the frontmost
                // graphic's tag counts. An empty result, or a front hit not tagged Card, Relics or
                // ConfirmButton, forwards the null click. Presses on those three tags keep the
                // selection.
                if (results.Count == 0 || (results[0].gameObject.tag != "Card" && results[0].gameObject.tag != "Relics" && results[0].gameObject.tag != "ConfirmButton")) {
                    GetComponent<SelectComponent>().OnPointerClick(null);
                }
            } else {
                GetComponent<SelectComponent>().OnPointerClick(null);
            }
        }
    }

    /// <summary>
    /// A selected card is scaled to 1.1 and an unselected one back to 1. ReSetCard also restores
    /// scale 1, so a drag-reset never leaves the card enlarged.
    /// </summary>
    public void OnSelected(bool state) {
        isSelect = state;
        if (state) {
            transform.localScale = Vector3.one * 1.1f;
        } else {
            transform.localScale = Vector3.one;
        }
    }

    public BattleCardModel GetBattleCardModel() {
        return _battlecard;
    }

    public Card GetCardModel() {
        return _battlecard.Card;
    }

    /// <summary>
    /// 根据传入的卡牌数据初始化或刷新卡牌
    /// </summary>
    /// <param name="battlecard"></param>
    public void RefreshCard(BattleCardModel battlecard) {
        // The model is stored before its Card is replaced. From then on _card reads through this
        // model.
        _battlecard = battlecard;
        // The passed model is changed in place: its Card becomes whatever
        // CardDictionary.GetNewParam returns for the same ID. If that is null, the private
        // overload destroys this view.
        battlecard.Card = CardDictionary.GetNewParam(battlecard.Card.ID);
        RefreshCard(_card);
    }

    /// <summary>
    /// The parameter is used only for the unlock bookkeeping; every later step reads _card. The
    /// public overload passes _card itself, so both name the same object there.
    /// </summary>
    void RefreshCard(Card card) {
        // The arrows are cleared before recomputing. Only the melee, range, heal and armor
        // branches set them again, and only when hero data exists.
        SetUpOrDown(0);

        // The first time a card ID is shown during an adventure, it is marked as found and
        // unlocked once. Later refreshes skip this because the stored value is already 1 or more.
        // A card missing from the table is left to the null check below.
        if (Global.InAdventure && card != null) {
            if (Global.UnlockDatas.GetValue("FoundCard_" + card.ID) < 1) {
                Global.UnlockDatas.SetData("FoundCard_" + card.ID, 1);
                SingletonComponent<AchievementControl>.Instance.UnlockItem(1, card.ID);
            }
        }

        // Everything is turned visible and white first, so a reused view starts clean. The ammo
        // and attack sections further down switch off whatever does not apply.
        backImage.color = Color.white;
        backImage.enabled = true;

        Attack.enabled = true;
        AttackIcon.enabled = true;
        AttackText.enabled = true;
        AmmoIcon.enabled = true;
        AmmoText.enabled = true;
        nameText.enabled = true;
        // A missing card destroys the whole card object and stops the refresh. Unity applies
        // Destroy after the current frame's updates, so the object still exists until then.
        if (_card == null) {
            Destroy(this.gameObject);
            return;
        }

        // Any exception while loading the card's own sprite falls back to the "Card_MissingAsset"
        // sprite from the "cards" bundle.
        try {
            backImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(_card.CardSpritePackage, _card.CardSprite);
        } catch {
            backImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "Card_MissingAsset");
        }

        nameText.text = LocalizationManager.GetParam(_card.CardName);

        // Strictly greater than 10000 appends "*" and turns the name green. An ID of exactly 10000
        // stays white with no star.
        if (_card.ID > 10000) {
            nameText.text += "*";
            nameText.color = Color.green;
        } else {
            nameText.color = Color.white;
        }

        // The rich-text colour tag wraps the name after the star was added, so the star is inside
        // the tag. For the wrapped text, the tag's colour overrides nameText.color, including the
        // green.
        if (_battlecard.IsClone) {
            nameText.text = "<Color=#D3A581FF>" + nameText.text + "</color>";
        }

        ShotDis.text = LocalizationManager.GetParam(_card.CardShotDescription);

        //加载卡片的攻击类型
        Attack.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_back");
        AmmoIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "Ammo_InCard");
        // This starts true. Every branch that cannot produce a displayable value sets it to false.
        // It stays true only when a UseEvent action tree exists, its main action has no work
        // trigger, and the first base action has one of the six handled names.
        bool showAttack = true;

        int weight = 0;
        CharacterInBattleModel hero = BattleHelper.GetHeroData();

        if (_card.UseEvent.middleActions1 != null || _card.UseEvent.middleActions2 != null)//如果存在原子事件
        {
            // The card-level Determine chooses between middleActions1 (true) and middleActions2
            // (false). The hero and this battle card are the context for the evaluation.
            bool determine = DetermineInterPreter.InterPreter(_card.UseEvent.Determine, hero, null, _battlecard, null, null);
            // weight is filled as an out argument but not read afterwards.
            HighAction mainAction = determine ? BattleHelper.GetMainAction(_card.UseEvent.middleActions1, out weight) : BattleHelper.GetMainAction(_card.UseEvent.middleActions2, out weight);
            if (mainAction != null) {
                // Only main actions with an empty or "None" WorkTriggerName get a value shown. Any
                // triggered action hides the attack block.
                if (string.IsNullOrEmpty(mainAction.WorkTriggerName) || mainAction.WorkTriggerName == "None") {
                    // A second Determine, this time with mainAction as context, picks BaseAction1
                    // when true or BaseAction2 when false. A null or empty result hides the attack
                    // block.
                    BaseAction[] baseActions = DetermineInterPreter.InterPreter(mainAction.Determine, hero, null, _battlecard, mainAction, null) ? mainAction.BaseAction1 : mainAction.BaseAction2;

                    if (baseActions != null && baseActions.Length > 0) {

                        // Only the first base action decides the icon and the number. Any later
                        // base actions in the array are not shown.
                        BaseAction firstAction = baseActions[0];
                        int value = 0;
                        int fixvalue = 0;
                        switch (firstAction.name) {
                            // The raw number comes from values[0], and GetMeleeAttackNum turns it
                            // into the hero-modified number. The arrow compares the two: raw 6
                            // becoming 8 shows up, 6 becoming 4 shows down, and an unchanged 6
                            // shows none. Without a hero, the raw number is shown with no arrow.
                            case "TB_Damage_Melee":
                                AttackIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_melee");
                                value = AttributeInterPreter.ConvorStringToInt(firstAction.values[0], hero, null, _battlecard, mainAction, null);
                                if (hero != null) {
                                    fixvalue = value;
                                    value = hero.GetMeleeAttackNum(value);

                                    if (value == fixvalue) {
                                        SetUpOrDown(0);
                                    } else if (value > fixvalue) {
                                        SetUpOrDown(1);
                                    } else if (value < fixvalue) {
                                        SetUpOrDown(2);
                                    }
                                }
                                break;
                            // Same flow as melee, but through GetRangeAttackNum and the range
                            // icon.
                            case "TB_Damage_Range":
                                AttackIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_range");
                                value = AttributeInterPreter.ConvorStringToInt(firstAction.values[0], hero, null, _battlecard, mainAction, null);
                                if (hero != null) {
                                    fixvalue = value;
                                    value = hero.GetRangeAttackNum(value);

                                    if (value == fixvalue) {
                                        SetUpOrDown(0);
                                    } else if (value > fixvalue) {
                                        SetUpOrDown(1);
                                    } else if (value < fixvalue) {
                                        SetUpOrDown(2);
                                    }

                                }

                                break;
                            // Skill damage shows the raw evaluated number with no hero modifier,
                            // so no arrow is ever shown for it.
                            case "TB_Damage_Skill":
                                AttackIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_skill");
                                value = AttributeInterPreter.ConvorStringToInt(firstAction.values[0], hero, null, _battlecard, mainAction, null);
                                break;
                            // Healing goes through GetHealthNum, with the same arrow comparison as
                            // the damage cases.
                            case "TB_AddHealth":
                                AttackIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_heal");
                                value = AttributeInterPreter.ConvorStringToInt(firstAction.values[0], hero, null, _battlecard, mainAction, null);
                                if (hero != null) {
                                    fixvalue = value;
                                    value = hero.GetHealthNum(value);

                                    if (value == fixvalue) {
                                        SetUpOrDown(0);
                                    } else if (value > fixvalue) {
                                        SetUpOrDown(1);
                                    } else if (value < fixvalue) {
                                        SetUpOrDown(2);
                                    }
                                }

                                break;
                            // The heal icon is reused, and the number is negated, so an evaluated
                            // 3 displays as -3. No arrow is shown.
                            case "TB_LoseHealth":
                                AttackIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_heal");
                                value = -AttributeInterPreter.ConvorStringToInt(firstAction.values[0], hero, null, _battlecard, mainAction, null);
                                break;
                            // Armor goes through GetArmorNum, with the same up, down or none arrow
                            // rule.
                            case "TB_AddArmor":
                                AttackIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_protect");
                                value = AttributeInterPreter.ConvorStringToInt(firstAction.values[0], hero, null, _battlecard, mainAction, null);
                                if (hero != null) {
                                    fixvalue = value;
                                    value = hero.GetArmorNum(value);

                                    if (value == fixvalue) {
                                        SetUpOrDown(0);
                                    } else if (value > fixvalue) {
                                        SetUpOrDown(1);
                                    } else if (value < fixvalue) {
                                        SetUpOrDown(2);
                                    }
                                }
                                break;
                            default:
                                showAttack = false;
                                break;
                        }

                        // For action names not handled here, value stays 0, but showAttack is
                        // false so the attack block is hidden anyway.
                        string valueText = value.ToString();

                        // In battle and out of battle each check their own random keyword. A match
                        // replaces only the number with "?", not the repeat count below.
                        if (Global.Inbattle) {
                            if (_card.KeyWords.Contains("CK_AttackRandomInBattle")) {
                                valueText = "?";
                            }
                        } else {
                            if (_card.KeyWords.Contains("CK_AttackRandomWithOutBattle")) {
                                valueText = "?";
                            }
                        }

                        // A PreActionWorkTime of exactly "1" shows the number alone. Anything else
                        // is evaluated, with the hero as both sides and no battle card, and
                        // appended as a count: value 5 with a count of 3 reads "5X3", and a
                        // random-count keyword gives "5X?".
                        if (mainAction.PreActionWorkTime == "1") {
                            AttackText.text = valueText;
                        } else {
                            string timestr = AttributeInterPreter.ConvorStringToInt(mainAction.PreActionWorkTime, hero, hero, null, mainAction, null).ToString();

                            if (Global.Inbattle) {
                                if (_card.KeyWords.Contains("CK_WorkTimeRandomInBattle")) {
                                    timestr = "?";
                                }
                            } else {
                                if (_card.KeyWords.Contains("CK_WorkTimeRandomWithOutBattle")) {
                                    timestr = "?";
                                }
                            }
                            AttackText.text = string.Format("{0}X{1}", valueText, timestr);
                        }
                    } else {
                        showAttack = false;
                    }
                } else {
                    showAttack = false;
                }
            } else {
                showAttack = false;
            }
        } else {
            showAttack = false;
        }

        // This compares the raw CardAmmo string, not its value. Only the literal "0" hides the
        // ammo badge; a formula that evaluates to 0 still shows the badge with 0. CK_AmmoRandom
        // shows "X" instead of the computed cost.
        if (_card.CardAmmo != "0") {
            if (_card.KeyWords.Contains("CK_AmmoRandom"))
                AmmoText.text = "X";
            else
                AmmoText.text = CalCardAmmo().ToString();
            AmmoIcon.enabled = true;
            AmmoText.enabled = true;
        } else {
            AmmoIcon.enabled = false;
            AmmoText.enabled = false;
        }

        // This runs last, so it overrides the enabling done at the top of the refresh.
        if (!showAttack) {
            Attack.enabled = false;
            AttackIcon.enabled = false;
            AttackText.enabled = false;
        }
    }

    /// <summary>
    /// 给卡片绑定拖拽事件
    /// </summary>
    /// <param name="canvsGroup"></param>
    public void BindDragEvent(CanvasGroup canvsGroup) {
        //这里检查是否已经挂载了拖拽脚本，没有则挂载
        DragCompent _drag = this.gameObject.GetComponent<DragCompent>();
        // An existing DragCompent is reused, so repeated binding does not stack components. It
        // just overwrites the image, canvas group and callbacks.
        if (_drag == null) {
            _drag = this.gameObject.AddComponent<DragCompent>();
        }

        _drag.image = transform.GetComponent<Image>();
        _drag.canvsGroup = canvsGroup;
        _drag.OnBeginDragAction = BeginDragCard;
        _drag.OnDragAction = WorkTargetDecision;
        _drag.OnEndDragAction = UseTargetDecision;

        // The home parent is whatever holds the card at bind time. Binding must therefore happen
        // while the card is in its hand or home container, because ReSetCard returns it there.
        setTransform = transform.parent;
    }

    /// <summary>
    /// Called when a drag begins. In raycastUI mode, a card lifted from somewhere other than its
    /// home broadcasts -1 to the canvas; this pairs with the +1 sent when a card is dropped into a
    /// CardSlot. Otherwise the card's possible targets are pre-selected. In both modes the card is
    /// reparented to the canvas root, the "Selected" trigger fires and the pick sound plays.
    /// </summary>
    void BeginDragCard(GameObject gameObject) {

        if (Global.raycastUI) {
            bool parentchange = transform.parent != setTransform;

            if (parentchange) {
                //Main的计数器减一
                Utils_Transform.GetCanvas().gameObject.BroadcastMessage("AddorRemoveOneElement", -1);
            }
        } else {
            //获取预选数据
            List<CharacterView> preSelectGroup = BattleHelper.GetPreSelectGroup((int)_card.CardTargetType, _card.CardTarget);
            //预选
            BattleHelper.PreSelect(preSelectGroup);
        }
        //脱离
        transform.SetParent(Utils_Transform.GetCanvasRectTransform());
        m_animator.SetTrigger("Selected");

        SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/deck_pick_select", 0f);
    }

    /// <summary>
    /// Called on every drag update. While neither tutorial flag is set, the play-card hint is
    /// switched off. In raycastUI mode nothing else happens, since slot placement is decided on
    /// drop.
    /// </summary>
    void WorkTargetDecision(GameObject selectTarget) {
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_PlayCard") == 0) {
            ViewBase<BattleDeckView>.Instance.ChangePlayCardTutorial(false);
        }

        if (Global.raycastUI) {
            return;
        }

        //当鼠标高度大于该卡片的一半，则确认使用（这样做的好处是可以保证卡片一直指向了某一个事件单位，发射的小箭头可以出现）
        if ((transform.position.y - setTransform.position.y) * 100f > transform.GetComponent<RectTransform>().sizeDelta.y / 2f) {
            // A CK_CannotUse card breaks the drag and snaps home, but the method goes on.
            // CheckCardCanUse returns false for that keyword, so the else branch clears the
            // selection.
            if (_card.KeyWords.Contains("CK_CannotUse")) {
                this.gameObject.GetComponent<DragCompent>().BreakDrag();
                ReSetCard();
            }

            // 判断卡片是否可用
            if (CheckCardCanUse(selectTarget) && _card.CardTargetType != CardTargetEnum.DoNotNeed) {
                CharacterView aimView = null;
                if (_card.CardTargetType == CardTargetEnum.TargetSelf)
                    aimView = BattleHelper.GetHeroView();
                else
                    aimView = selectTarget.GetComponent<CharacterView>();

                List<CharacterView> targetGroup = BattleHelper.GetActionTarget(BattleHelper.GetHeroView(), aimView, _card.CardTarget);

                BattleHelper.Select(targetGroup);
            } else {
                BattleHelper.UnSelectAll();
            }

        } else {
            //这种情况下可以重置所有选择
            BattleHelper.UnSelectAll();
        }
    }

    /// <summary>
    /// 执行使用操作
    /// </summary>
    void UseTargetDecision(GameObject selectTarget) {
        // In slot mode, the drop target's name decides the outcome. A "CardSlot" takes the card,
        // centred, and counts +1. A "Card(Clone)" that is away from its own home swaps places with
        // this card: this card takes its parent and the other goes home. Any other drop returns
        // the card home.
        if (Global.raycastUI) {
            if (selectTarget != null && selectTarget.name == "CardSlot") {
                transform.SetParent(selectTarget.transform);

                transform.localPosition = Vector3.zero;

                m_animator.SetTrigger("UnSelected");

                Utils_Transform.GetCanvas().gameObject.BroadcastMessage("AddorRemoveOneElement", 1);
            } else if (selectTarget != null && selectTarget.name == "Card(Clone)") {
                CardView otherCard = selectTarget.GetComponent<CardView>();

                bool parentchange = selectTarget.transform.parent != otherCard.setTransform;

                if (parentchange) {
                    transform.SetParent(selectTarget.transform.parent);

                    transform.localPosition = Vector3.zero;

                    m_animator.SetTrigger("UnSelected");

                    otherCard.transform.SetParent(otherCard.setTransform);

                    otherCard.transform.localPosition = Vector3.zero;
                } else {
                    //归位
                    ReSetCard();
                }
            } else {
                //归位
                ReSetCard();
            }
        } else {
            // While BattleActionInterPreter.isAction is set, every drop is refused and the card
            // snaps back.
            if (BattleActionInterPreter.isAction) {
                ReSetCard();
                return;
            }

            //当有目标才使用，否则不行
            bool belowHalf = (transform.position.y - setTransform.position.y) * 100f < transform.GetComponent<RectTransform>().sizeDelta.y / 2f;

            //这里检查是否可以使用
            if (!belowHalf && CheckCardCanUse(selectTarget)) {
                // The strict < here means a card at exactly half height counts as played, while
                // WorkTargetDecision needs strictly more than half to highlight. With &&
                // short-circuiting, a low drop skips CheckCardCanUse. The ammo cost is recomputed,
                // taken from BattleControl's Ammo, and reported through a UseAmmo event carrying
                // the amount. Random-ammo cards spend nothing.
                int curammo = 0;
                if (!_card.KeyWords.Contains("CK_AmmoRandom")) {
                    curammo = CalCardAmmo();
                    SingletonComponent<BattleControl>.Instance.Ammo.ChangeValue(-curammo);
                    HighAction ammoaction = new HighAction();
                    ammoaction.currentWordActionValue = curammo;
                    BattleHelper.GetHeroData().EventListener(EventTriggerEnum.UseAmmo, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), _battlecard, ammoaction, null);
                }

                // For CK_Wait cards, UseCard is handed to InterPreterHighActionTree as its last
                // argument rather than called here. Other cards pass null and call UseCard
                // directly once the tree has been started.
                if (_card.KeyWords.Contains("CK_Wait")) {
                    BattleHelper.GetHeroData().EventListener(EventTriggerEnum.UseCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), _battlecard, null, null);
                    // Targeted cards aim at the CharacterView on the drop target. CheckCardCanUse
                    // only passes such cards when the target has a CharacterView, so the lookup
                    // finds one. DoNotNeed and TargetSelf cards aim at the hero.
                    if (_card.CardTargetType != CardTargetEnum.DoNotNeed && _card.CardTargetType != CardTargetEnum.TargetSelf) {
                        //执行攻击过程
                        CharacterView aimView = selectTarget.GetComponent<CharacterView>();

                        SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(_card.UseEvent, BattleHelper.GetHeroView(), aimView, _battlecard, UseCard);
                    } else {
                        //这种情况下，选取中的和事件执行对象均为自己
                        SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(_card.UseEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), _battlecard, UseCard);
                    }
                } else {
                    BattleHelper.GetHeroData().EventListener(EventTriggerEnum.UseCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), _battlecard, null, null);
                    if (_card.CardTargetType != CardTargetEnum.DoNotNeed && _card.CardTargetType != CardTargetEnum.TargetSelf) {
                        //执行攻击过程
                        CharacterView aimView = selectTarget.GetComponent<CharacterView>();

                        SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(_card.UseEvent, BattleHelper.GetHeroView(), aimView, _battlecard, null);
                    } else {
                        //这种情况下，选取中的和事件执行对象均为自己
                        SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(_card.UseEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), _battlecard, null);
                    }

                    UseCard();
                }

                // After a successful play, all highlighting is cleared, the lift animation is
                // reversed, and the tutorial releases its play-card step.
                BattleHelper.UnPreSelectAll();
                BattleHelper.UnSelectAll();

                m_animator.SetTrigger("UnSelected");

                if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_PlayCard") == 0) {
                    ViewBase<BattleDeckView>.Instance.ReleasePlayCardTutorial();
                }
            } else {
                // CannotUseRet is only refreshed when CheckCardCanUse actually ran. After a low
                // drop it keeps the value from the last WorkTargetDecision check, so a 3 from then
                // still shows "NotEnoughAmmo".
                if (CannotUseRet == 3) {
                    SingletonComponent<BattleControl>.Instance.FlagSetAnimation("NotEnoughAmmo");
                }

                //重置
                if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_PlayCard") == 0) {
                    ViewBase<BattleDeckView>.Instance.ChangePlayCardTutorial(true);
                }

                ReSetCard();
            }
        }
    }

    /// <summary>
    /// 打出卡片
    /// </summary>
    void UseCard() {
        // CK_Consume is checked before CK_Remove, so a card carrying both is consumed. A card with
        // neither goes to the DIS state.
        if (_card.KeyWords.Contains("CK_Consume")) {
            ViewBase<BattleDeckView>.Instance.UseCard(GetBattleCardModel(), this, BattleCardState.M_CONSUME, null);
        } else if (_card.KeyWords.Contains("CK_Remove")) {
            ViewBase<BattleDeckView>.Instance.UseCard(GetBattleCardModel(), this, BattleCardState.M_Destroy, null);
        } else {
            ViewBase<BattleDeckView>.Instance.UseCard(GetBattleCardModel(), this, BattleCardState.DIS, null);
        }
    }

    /// <summary>
    /// Selection is cleared only in battle. The card then goes back under setTransform with zero
    /// local position and rotation and unit scale.
    /// </summary>
    void ReSetCard() {
        if (Global.Inbattle) {
            BattleHelper.UnPreSelectAll();
            BattleHelper.UnSelectAll();
        }

        m_animator.SetTrigger("UnSelected");

        transform.SetParent(setTransform);

        transform.localPosition = Vector3.zero;

        transform.localScale = Vector3.one;

        transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Each check resets this and every failing step overwrites it in order. When both the
    /// condition and the ammo fail, it ends as 3.
    /// </summary>
    int CannotUseRet = 0; //1为CK_CannotUse判定,2为使用条件判定,3为子弹判定
    /// <summary>
    /// Both flags are reset at the start of each CheckCardCanUse call and are combined only inside
    /// it.
    /// </summary>
    bool targetValid = false;
    bool ammoEnough = false;

    /// <summary>
    /// Checks run in a fixed order: the CK_CannotUse keyword (which returns early), the target, the
    /// use condition, and last the ammo. A target counts only if the dragged-over object has a
    /// CharacterView whose CannotPreSelectedState is false; DoNotNeed and TargetSelf cards need no
    /// target.
    /// </summary>
    private bool CheckCardCanUse(GameObject selectGO) {
        CannotUseRet = 0;
        targetValid = false;
        ammoEnough = false;
        CharacterView selectCharacter = null;

        if (_card.KeyWords.Contains("CK_CannotUse")) {
            CannotUseRet = 1;
            return false;
        }

        if (_card.CardTargetType == CardTargetEnum.DoNotNeed || _card.CardTargetType == CardTargetEnum.TargetSelf) {
            targetValid = true;
        } else if (selectGO != null) {
            selectCharacter = selectGO.GetComponent<CharacterView>();

            if (selectCharacter != null && selectCharacter.CannotPreSelectedState == false) {
                targetValid = true;
            }
        }

        // The use condition is evaluated even when the target check already failed, so
        // CannotUseRet can be 2 while targetValid was already false. The picked character's model is
        // passed only when a CharacterView was found on the dragged-over object.
        if (!DetermineInterPreter.InterPreter(_card.Determine, BattleHelper.GetHeroData(), selectCharacter != null ? selectCharacter.characterInBattleModel : null, _battlecard, null, null)) {
            CannotUseRet = 2;
            Debug.Log(_card.Determine.name);
            targetValid = false;
        }

        // Random-ammo cards always pass the ammo check. Otherwise the check fails only when the
        // cost is greater than the current ammo, so a cost of 2 with 2 ammo passes.
        if (_card.KeyWords.Contains("CK_AmmoRandom")) {
            ammoEnough = true;
        } else {
            if (CalCardAmmo() > SingletonComponent<BattleControl>.Instance.Ammo.GetValue()) {
                CannotUseRet = 3;
                ammoEnough = false;
            } else {
                ammoEnough = true;
            }
        }

        return targetValid && ammoEnough;
    }

    public int CalCardAmmo() {
        CharacterInBattleModel hero = BattleHelper.GetHeroData();
        // The CardAmmo string is evaluated with the hero on both sides and this battle card as
        // context.
        int ammo = AttributeInterPreter.ConvorStringToInt(_card.CardAmmo, hero, hero, _battlecard, null, null);

        // Ammo cost is the evaluated CardAmmo minus all three free-ammo sources, clamped to 0..99.
        // For example, a base of 3 with 1 temporary free ammo and 1 from the hero costs 1, and a
        // base of 2 with 3 free ammo costs 0, never negative. With no hero data, the hero frees none.
        return Mathf.Clamp(ammo - (_battlecard.FreeAmmoTem + _battlecard.FreeAmmo + (hero != null ? hero.FreeAmmo : 0)), 0, 99);
    }
}
