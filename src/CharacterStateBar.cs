/*
 * Drives the health bar UI for one battle character. A Slider shows the current health at once,
 * while a separate damage fill image trails behind and eases toward the same fraction about half a
 * second after each change. The owning view calls InitCharacterStateBar first, which also resets
 * the condition list that OnConditionChange depends on; model events then feed OnChangeHealth,
 * OnChangeHealthMax and OnChangeDefendsValue. OnConditionChange keeps the condition icons under
 * two child containers in step with the latest list by comparing it with the previous one, and
 * AddNewCondition picks the container from the condition's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class CharacterStateBar : MonoBehaviour
{
    public bool smoothBar = true;

    /// <summary>
    /// Latest health set by Init or SetValue; Update copies it into the slider every frame while
    /// canChange is set.
    /// </summary>
    float targetValue;
    private float healthLoseSpeed = 2f;                     //Speed at which the health drops Off

    private Slider healthSlider;
    private Image filldamage;
    private Text barText;
    private Image SelectImage;

    private GameObject ArmorIcon;
    private Text ArmorText;

    Transform conditionBar;
    Transform conditionBar_Bottom;

    /// <summary>
    /// SetValue stamps damageTime and raises canChange; Update waits 0.5 seconds past that stamp
    /// before moving the damage fill, and only its smooth branch clears canChange, once the
    /// remaining gap is under 0.02.
    /// </summary>
    float damageTime;
    bool canChange;

    /// <summary>
    /// Invoked by OnChangeHealth whenever health arrives at exactly zero; it may be left null,
    /// which is checked before the call.
    /// </summary>
    public UnityAction OnHealthZeroEvent;

    /// <summary>
    /// The lookups by child path need the prefab to contain Select, FillArea/Text, defense,
    /// defense/Text, FillArea/Fill_damage, conditionBar and conditionBar_Bottom; a missing child
    /// makes the chained GetComponent throw.
    /// </summary>
    private void Awake()
    {
        healthSlider = GetComponent<Slider>();
        SelectImage = transform.Find("Select").GetComponent<Image>();
        barText = transform.Find("FillArea/Text").GetComponent<Text>();

        ArmorIcon = transform.Find("defense").gameObject;
        ArmorText = transform.Find("defense/Text").GetComponent<Text>();

        filldamage = transform.Find("FillArea/Fill_damage").GetComponent<Image>();

        conditionBar = transform.Find("conditionBar").GetComponent<Transform>();
        conditionBar_Bottom = transform.Find("conditionBar_Bottom").GetComponent<Transform>();

        ArmorIcon.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "CharacterStateBar_protect");
        ArmorIcon.SetActive(false);
    }

    public void InitCharacterStateBar(bool isHero, int maxHealth, int health)
    {
        // Removes icons left from earlier use so both condition containers start empty.
        Utils_Transform.DeleteAllChild(conditionBar);
        Utils_Transform.DeleteAllChild(conditionBar_Bottom);

        healthSlider.maxValue = maxHealth;
        healthSlider.value = maxHealth;

        targetValue = health;

        healthSlider.value = targetValue;
        // Truncates the fraction to two decimals: health 37 of 120 gives 30.83, cast to 30, so
        // fillAmount is 0.30; Update uses the same truncation, so the two agree.
        filldamage.fillAmount = (int)(targetValue / healthSlider.maxValue * 100) / 100f;
        barText.text = string.Format("{0}/{1}", health, healthSlider.maxValue);

        if (isHero)
        {
            ArmorIcon.transform.localPosition = new Vector3(160, 0, 0);
        }
        else
        {
            ArmorIcon.transform.localPosition = new Vector3(-160, 0, 0);
        }

        // OnConditionChange calls Contains on this list, so it has to exist before the first
        // condition update.
        LastConditionlist = new List<HighAction>();
    }

    /// <summary>
    /// Only stores the target and text; the slider and damage fill are moved later in Update.
    /// </summary>
    public void SetValue(int health)
    {
        damageTime = Time.time;

        targetValue = health;
        canChange = true;
        barText.text = string.Format("{0}/{1}", health, healthSlider.maxValue);
    }

    void Update()
    {
        if (canChange)
        {
            healthSlider.value = targetValue;

            float targetFill = (int)(targetValue / healthSlider.maxValue * 100) / 100f;

            if (Time.time > damageTime + 0.5f)
            {
                if (smoothBar)
                {
                    if (filldamage.fillAmount != targetFill)
                    {
                        float gap = Mathf.Abs((filldamage.fillAmount - targetFill));
                        if (gap < 0.02)
                        {
                            canChange = false;
                            filldamage.fillAmount = targetFill;
                        }
                        else
                        {
                            // Dividing by the gap makes each frame's step equal to deltaTime times
                            // healthLoseSpeed, a steady rate: with gap 0.5 and deltaTime 0.016, t
                            // is 0.064, moving the fill 0.032 in that frame.
                            filldamage.fillAmount = Mathf.Lerp(filldamage.fillAmount, targetFill, Time.deltaTime * healthLoseSpeed / gap);
                        }
                    }
                }
                else
                {
                    filldamage.fillAmount = targetFill;
                }
            }
        }
    }

    /// <summary>
    /// The armour icon shows only for positive values; the text is updated either way.
    /// </summary>
    public void OnChangeDefendsValue(int value)
    {
        if (value > 0)
        {
            ArmorIcon.SetActive(true);
        }
        else
        {
            ArmorIcon.SetActive(false);
        }

        ArmorText.text = value.ToString();
    }

    public void OnChangeHealth(int value)
    {
        SetValue(value);

        // Every call with zero fires the event, so repeated zero updates fire it again.
        if (value == 0)
        {
            if (OnHealthZeroEvent != null)
            {
                OnHealthZeroEvent();
            }
        }

    }

    /// <summary>
    /// Only the slider range changes here; the text waits for the next SetValue.
    /// </summary>
    public void OnChangeHealthMax(int max)
    {
        healthSlider.maxValue = max;
    }

    public void OnDead()
    {
        Destroy(this.gameObject);
    }

    #region Condition

    /// <summary>
    /// Holds the reference passed to the last OnConditionChange, not a copy, so later changes the
    /// caller makes to that list show up here too.
    /// </summary>
    List<HighAction> LastConditionlist;
    public void OnConditionChange(List<HighAction> conditions)
    {
        // The first pass destroys icons whose HighAction is no longer in the new list, tested with
        // List.Contains.
        List<ConditionView> conditionViews = new List<ConditionView>(GetComponentsInChildren<ConditionView>());

        for (int i = 0; i < conditionViews.Count; i++)
        {
            if (!conditions.Contains(conditionViews[i].highAction))
            {
                Destroy(conditionViews[i].gameObject);
            }
        }

        conditionViews = new List<ConditionView>(GetComponentsInChildren<ConditionView>());

        foreach (HighAction condition in conditions)
        {
            // A known condition is refreshed only when its duration is positive and differs from
            // the string kept in PreBuffDuration; an unknown one goes to AddNewCondition.
            if (LastConditionlist.Contains(condition))
            {
                if (condition.BuffDuration > 0 && condition.BuffDuration.ToString() != condition.PreBuffDuration)
                {
                    // Matches the shown icon by ID rather than by reference; when none is found a
                    // new icon is created instead.
                    ConditionView shownView = conditionViews.Find(x => x.highAction.ID == condition.ID);
                    if (shownView != null && condition != null)
                    {
                        shownView.SetCondition(condition);

                        // Recording the shown duration keeps the next call from replaying the
                        // animation for the same value.
                        condition.PreBuffDuration = condition.BuffDuration.ToString();

                        shownView.GetComponent<Animation>().Play();
                    }
                    else
                    {
                        AddNewCondition(condition);
                    }
                }
            }
            else
            {
                AddNewCondition(condition);
            }
        }

        LastConditionlist = conditions;
    }

    public void AddNewCondition(HighAction highAction)
    {
        // An icon animates only when its duration is positive and not yet recorded in
        // PreBuffDuration.
        bool ShowAni = highAction.BuffDuration > 0 && highAction.BuffDuration.ToString() != highAction.PreBuffDuration; //新图标才显示效果；

        // Names containing buff in any case, or the MultBuff debug flag, go to the top container;
        // otherwise names containing bottom go to the lower one; any other name creates no icon
        // but still records its duration.
        if (highAction.Name.ToLower().Contains("buff") || Test_Debug.Instance.MultBuff)
        {
            var tip = SingletonComponent<PrefabManager>.Instance.GetConditionPrefab(Vector2.zero, Vector3.one, conditionBar);

            var conditionView = tip.AddComponent<ConditionView>();
            conditionView.SetCondition(highAction);

            //TipView
            var pos = (Vector2)(transform.localPosition + tip.transform.localPosition + conditionBar.transform.localPosition);
            // The tip opens 400 to the right of the summed bar, icon and container positions and
            // 150 below them; the bottom branch places it 150 above.
            Vector2 rectsize = new Vector2(600, 200);
            var tipHelper = tip.AddComponent<TipViewHelper>();

            tipHelper.Init(highAction.Name, string.Empty, highAction.Description, string.Empty, rectsize, pos + new Vector2(400, -150), Vector2.zero, 5);

            if (ShowAni)
            {
                tip.GetComponent<Animation>().Play();
            }
        }
        else if (highAction.Name.ToLower().Contains("bottom"))
        {
            var tip = SingletonComponent<PrefabManager>.Instance.GetConditionPrefab(Vector2.zero, Vector3.one, conditionBar_Bottom);

            var conditionView = tip.AddComponent<ConditionView>();
            conditionView.SetCondition(highAction);

            //TipView
            var pos = (Vector2)(transform.localPosition + tip.transform.localPosition + conditionBar_Bottom.transform.localPosition);
            Vector2 rectsize = new Vector2(600, 200);
            var tipHelper = tip.AddComponent<TipViewHelper>();

            tipHelper.Init(highAction.Name, string.Empty, highAction.Description, string.Empty, rectsize, pos + new Vector2(400, 150), Vector2.zero, 6);

            if (ShowAni)
            {
                tip.GetComponent<Animation>().Play();
            }
        }

        highAction.PreBuffDuration = highAction.BuffDuration.ToString();
    }

    #endregion

    /// <summary>
    /// CharacterView calls this to show or hide the selection highlight.
    /// </summary>
    public void SetSelectState(bool state)
    {
        SelectImage.gameObject.SetActive(state);
    }
}
