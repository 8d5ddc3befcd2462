/*
 * Presents one battle character in the world: its sprite, animator, an intent icon with a number
 * and a health bar that the battle UI creates during Awake. InitCharacter has to run after Awake,
 * since it fills that bar and wires the model's max-health, health, armour and condition callbacks
 * to it. Update keeps the bar following the character horizontally, PlayAnimation maps generic
 * trigger names to side-specific ones by the Enemy tag, and ShowNextTurnAction sets the intent
 * icon and damage text for the coming turn. Three flags track selection, pre-selection and
 * not-pre-selectable, and the select methods keep the sprite tint and the bar highlight in line
 * with them.
 */
using UnityEngine;
public class CharacterView : MonoBehaviour
{
    public SpriteRenderer CharacterImage;
    public Animator m_animator;
    public SpriteRenderer acionIcon;
    public TextMesh actionNum;

    public bool SelectedState; //选中
    public bool PreSelectedState;//预选中
    /// <summary>
    /// Set by OnCanNotPreSelect; OnSelect reads it to choose the tint when a selection is removed.
    /// </summary>
    public bool CannotPreSelectedState;

    public CharacterStateBar healthBar;

    public CharacterInBattleModel characterInBattleModel;

    /// <summary>
    /// Position at the last bar update; Update moves the bar only when the character has moved
    /// since then.
    /// </summary>
    private Vector3 lastPos;

    /// <summary>
    /// Intent code last resolved by ShowNextTurnAction, kept even when that code hid the icon.
    /// </summary>
    public int EnemyIntentions;

    private void Awake()
    {
        m_animator = GetComponent<Animator>();
        CharacterImage = transform.Find("Character_Sprite").GetComponent<SpriteRenderer>();
        acionIcon = transform.Find("AcionIcon").GetComponent<SpriteRenderer>();
        actionNum = acionIcon.transform.Find("NumText").GetComponent<TextMesh>();
        acionIcon.gameObject.SetActive(false);
        // Each CharacterView gets its own bar from the battle view; DestoryView destroys that bar
        // along with this object.
        healthBar = ViewBase<BattleMainView>.Instance.AddOneCharacterStateBar();
    }
    /// <summary>
    /// 初始化角色页面
    /// </summary>
    /// <param name="isHero"></param>
    /// <param name="characterInBattleModel"></param>
    public void InitCharacter(bool isHero, CharacterInBattleModel characterInBattleModel)
    {
        this.characterInBattleModel = characterInBattleModel;

        healthBar.InitCharacterStateBar(isHero, characterInBattleModel.health.GetMaxValue(), characterInBattleModel.health.GetValue());

        CharacterImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(characterInBattleModel.Character.SpritePackage, characterInBattleModel.Character.Sprite);
        //绑定事件
        characterInBattleModel.bindEvent(healthBar.OnChangeHealthMax, healthBar.OnChangeHealth, healthBar.OnChangeDefendsValue);

        // Condition list updates from the model go straight to the bar's OnConditionChange.
        characterInBattleModel.UpdataConditionView = healthBar.OnConditionChange;

        // Characters of race item have the animator's Float_Idle parameter set to 0.
        if (characterInBattleModel.Character.Race == "item")
        {
            m_animator.SetFloat("Float_Idle", 0);
        }

        lastPos = transform.localPosition;
        // The icon goes above the sprite: the sprite's pixel height divided by 100, plus 0.8, is
        // added to the configured y, so a 200-pixel sprite with y 0.5 puts it at 0.5 + 2 + 0.8 =
        // 3.3.
        acionIcon.transform.localPosition = new Vector3(characterInBattleModel.Character.ActionIconPos.x, characterInBattleModel.Character.ActionIconPos.y + CharacterImage.sprite.rect.height / 100f + 0.8f, -1);
    }

    private void Update()
    {
        if (healthBar != null && lastPos != transform.localPosition)
        {
            // The character's x is multiplied by 100 for the bar's local position at a fixed
            // height of 450, so x 2.5 gives 250.
            healthBar.transform.localPosition = new Vector3(transform.localPosition.x * 100, 450, 0);
            lastPos = transform.localPosition;
        }
    }

    public void PlayAnimation(string triggerName)
    {
        // Attack and Hurt resolve to Right or Left triggers by the Enemy tag; any other name
        // reaches the animator unchanged.
        if (triggerName == "Attack") //通用动画Attack代表左右攻击
        {
            if (gameObject.CompareTag("Enemy"))
            {
                m_animator.SetTrigger("Trigger_RightAttack");
            }
            else
            {
                m_animator.SetTrigger("Trigger_LeftAttack");
            }
        }
        else if (triggerName == "Hurt")
        {
            if (gameObject.CompareTag("Enemy"))
            {
                m_animator.SetTrigger("Trigger_RightHunt");
            }
            else
            {
                m_animator.SetTrigger("Trigger_LeftHunt");
            }
        }
        else
        {
            m_animator.SetTrigger(triggerName);
        }
    }

    public void RageSwitch(int state) //切换狂暴/基础状态 state 1狂暴 0基础
    {

    }

    /// <summary>
    /// 显示下回合所让的动作
    /// </summary>
    /// <param name="enemyAction"></param>
    public void ShowNextTurnAction(EnemyAction enemyAction)
    {
        //类型，数量（Num，±Damege）；
        int num = 0;
        string numText = string.Empty;

        //运用行动的是动作（0无， 1攻击， 2防御， 3强化， 4弱化， 5治疗，6抽卡，7特殊）
        int intent = 0;
        // GetMainAction picks the action and an intent; an actionType already set on the enemy
        // action wins, otherwise the computed intent is stored back so later calls reuse it.
        var action = BattleHelper.GetMainAction(enemyAction.TurnActions, out intent);

        if (enemyAction.actionType > 0)
        {
            intent = enemyAction.actionType;
        }
        else
        {
            enemyAction.actionType = intent;
        }

        acionIcon.gameObject.SetActive(true);
        switch (intent)
        {
            case 1:
            case 2:
                if (intent == 1)
                {
                    acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_01");
                }
                else
                {
                    acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_02");
                }

                // Needs the action's first base action to hold at least one value; a name that is
                // neither melee nor range damage leaves num at 0, shown as 0.
                var baseValue = AttributeInterPreter.ConvorStringToInt(action.BaseAction1[0].values[0], characterInBattleModel, BattleHelper.GetHeroData(), null, action);

                if (action.BaseAction1[0].name.Equals("TB_Damage_Melee"))
                {
                    num = characterInBattleModel.GetMeleeAttackNum(baseValue);
                }
                else if (action.BaseAction1[0].name.Equals("TB_Damage_Range"))
                {
                    num = characterInBattleModel.GetRangeAttackNum(baseValue);
                }

                // The work time is recomputed from its string on each call; above 1 it shows as a
                // multiplier, so num 6 with time 3 displays 6X3.
                action.actionWorkTime = AttributeInterPreter.ConvorStringToInt(action.PreActionWorkTime, characterInBattleModel, BattleHelper.GetHeroData(), null, action);

                if (action.actionWorkTime > 1)
                {
                    numText = string.Format("{0}X{1}", num, action.actionWorkTime);
                }
                else
                {
                    numText = num.ToString();
                }

                break;
            case 3:
                acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_03");
                break;
            case 4:
                acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_04");
                break;
            case 5:
                acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_05");
                break;
            case 6:
                acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_06");
                break;
            case 7:
                acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_07");
                break;
            // Type 0 and unknown types hide the icon shown just above.
            default:
                acionIcon.gameObject.SetActive(false);
                break;
        }

        EnemyIntentions = intent;

        // The icon stays hidden when the default case hid it for type 0 or an unknown type, so no
        // earlier sprite shows as this turn's intent.
        if (intent >= 1 && intent <= 7)
        {
            acionIcon.gameObject.SetActive(true);
        }

        // Only intents 1 and 2 fill numText, so every other intent hides the number.
        if (numText != string.Empty)
        {
            actionNum.gameObject.SetActive(true);
            actionNum.text = numText;
        }
        else
        {
            actionNum.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 新建预选中的状态
    /// </summary>
    /// <param name="selectState"></param>
    public void OnCanNotPreSelect(bool selectState)
    {
        // A call with the current state returns at once, so the tint is left alone.
        if (CannotPreSelectedState == selectState)
        {
            return;
        }

        if (selectState)
        {
            CannotPreSelectedState = true;

            // The selection is cleared together with the health bar's selection image.
            healthBar.SetSelectState(false);
            SelectedState = false;

            // The green tint marks this state; OnSelect restores it when a selection ends while
            // the flag is still set.
            CharacterImage.color = Utils_Color.Green_Character;
        }
        else
        {
            CannotPreSelectedState = false;
            CharacterImage.color = Color.white;
        }
    }

    public void OnPreSelect(bool selectState)
    {
        if (PreSelectedState == selectState)
        {
            return;
        }

        // Clearing pre-selection also drops SelectedState and whitens the sprite; only OnSelect
        // and OnCanNotPreSelect change the bar highlight.
        if (selectState)
        {
            PreSelectedState = true;
            CharacterImage.color = Utils_Color.Green_Character;
        }
        else
        {
            PreSelectedState = false;

            SelectedState = false;

            CharacterImage.color = Color.white;
        }
    }

    public void OnSelect(bool selectState)
    {
        if (SelectedState == selectState)
        {
            return;
        }

        // The bar highlight follows every real change of selection.
        healthBar.SetSelectState(selectState);

        if (selectState)
        {
            SelectedState = true;
            CharacterImage.color = Color.white;
        }
        else
        {
            SelectedState = false;

            if (CannotPreSelectedState)
            {
                CharacterImage.color = Utils_Color.Green_Character;
            }
            else
            {
                CharacterImage.color = Color.white;
            }
        }
    }

    public void OnDead()
    {
        // Invoke finds DestoryView by its name string half a second later, so renaming that method
        // stops the view being removed.
        Invoke("DestoryView", 0.5f);
    }

    public void DestoryView()
    {
        // The bar came from the battle view in Awake, so it is destroyed here together with this
        // object.
        Destroy(healthBar.gameObject);
        Destroy(gameObject);
    }

}
