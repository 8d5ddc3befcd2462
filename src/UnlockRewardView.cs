/*
 * Shows unlocked rewards: gold and repute amounts, plus one closed package for each LevelConfig,
 * holding either a card or a relic. AddCardToReward and AddRelicsToReward build each package,
 * register its contents with one SelectGroup, and wire its cover button to ClickOneReward. The
 * submit button stays hidden until every package has been clicked open. Pressing it runs Close,
 * which records the reward tutorial flag and then calls the caller's CloseEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 该界面可以调过初始资源进行渲染
/// </summary>
public class UnlockRewardView : ViewBase<UnlockRewardView>
{
    private Transform HorizontalLayoutGroup;
    public LocalizationListener buttonText;
    private Button submitButton;
    private UnityEngine.Events.UnityAction CloseEvent;
    private SelectGroup selectGroup;
    private int unopenedRewardCount = 0;//解锁奖励的数量，点击一件奖励，该值就减1
    public void Open(int Gold, int repute, List<LevelConfig> levelConfigs, UnityEngine.Events.UnityAction OnInit = null, UnityEngine.Events.UnityAction CloseEvent = null)
    {//开启界面，并显示奖励
        this.CloseEvent = CloseEvent;
        // The countdown starts at the number of configs. It is reset on each Open, but packages
        // from an earlier Open aren't removed here.
        unopenedRewardCount = levelConfigs.Count;
        transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");

        if (!isInit)
        {
            submitButton = transform.Find("Button").GetComponent<Button>();
            // The method group binds to the overridden Close, so the submit button also sets the
            // tutorial flag and fires CloseEvent.
            submitButton.onClick.AddListener(Close);
            buttonText = transform.Find("Button/Text").GetComponent<LocalizationListener>();
            HorizontalLayoutGroup = transform.Find("Horizontal");
            selectGroup = this.gameObject.AddComponent<SelectGroup>();
            // One selection slot, with TipView.OnUnselectElement passed as the unselect handler
            // for every reward element added later.
            selectGroup.InitCompent(1, 1, TipView.OnUnselectElement, null);
        }
        // Gold and repute text is written on every Open, so a later one shows its own amounts.
        transform.Find("Horizontal/Gold/Num").GetComponent<Text>().text = "+" + Gold;
        transform.Find("Horizontal/Repute/Num").GetComponent<Text>().text = "+" + repute;
        HeroStateView.StaticRefresh();
        base.Open(OnInit);


        // With no configs the submit button isn't hidden, so it keeps its current visibility.
        if (unopenedRewardCount > 0)
        {//有奖励

            submitButton.gameObject.SetActive(false);
            for (int i = 0; i < levelConfigs.Count; i++)
            {
                // Type 1 builds a card package. Every other Type value is treated as a relic ID.
                if (levelConfigs[i].Type == 1)
                {//卡牌

                    AddCardToReward(CardDictionary.GetParam(levelConfigs[i].UnlockItemID));
                }
                else
                {
                    AddRelicsToReward(RelicsDictionary.GetParam(levelConfigs[i].UnlockItemID));
                }
            }

        }
        else
        {//没有奖励
        }
    }

    public void AddCardToReward(Card card)
    {
        // Each package is created as a child of the Horizontal transform, so its layout group
        // lines the packages up in config order.
        GameObject package = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Unlock_Reward", Vector3.zero, Vector3.one, HorizontalLayoutGroup.transform);
        BattleCardModel battleCardModel = new BattleCardModel(card, BattleCardState.DECK, true);
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(battleCardModel, Vector3.zero, Vector3.one, package.transform.Find("Shuffle/Image"));
        SelectComponent cardSelectComponent = cardView.gameObject.AddComponent<SelectComponent>();
        selectGroup.AddElement(cardSelectComponent);
        // Assignment first, then +=, so any handler already on a newly added component is
        // replaced, and both the card's reaction and the component's own state change run on each
        // selection.
        cardSelectComponent.OnSelected = cardView.OnSelected;
        cardSelectComponent.OnSelected += cardSelectComponent.ChangeState;
        // The second argument is 1 for cards and 2 for relics, matching which of the card and
        // relic arguments is non-null.
        cardView.GetComponent<TipViewHelper>().Init(GameFlow.Reward, 1, card, null);
        package.transform.Find("Shuffle/Card_Type/Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element_big", "World_Package_0" + Global.World);
        package.transform.Find("Shuffle/Card_Type").GetComponent<Button>().onClick.AddListener(delegate
        {
            package.GetComponent<Animator>().SetTrigger("on");
            // Each click on the cover calls ClickOneReward once, so the count goes down per click.
            ClickOneReward();
        });

    }
    public void AddRelicsToReward(Relics relics)
    {
        GameObject package = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Unlock_Reward", Vector3.zero, Vector3.one, HorizontalLayoutGroup.transform);
        GameObject relicsObject = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(Vector3.zero, Vector3.one, package.transform.Find("Shuffle/Image"));
        RelicsView relicsView = relicsObject.AddComponent<RelicsView>();
        relicsView.SetRelices(relics);
        SelectComponent relicsSelectComponent = relicsObject.gameObject.AddComponent<SelectComponent>();
        selectGroup.AddElement(relicsSelectComponent);
        relicsSelectComponent.OnSelected = relicsView.OnSelected;
        relicsSelectComponent.OnSelected += relicsSelectComponent.ChangeState;
        // Turned on so the raycaster can hit the relic image and it can be selected.
        relicsObject.GetComponent<Image>().raycastTarget = true;
        relicsObject.GetComponent<TipViewHelper>().Init(GameFlow.Reward, 2, null, relics);
        package.transform.Find("Shuffle/Card_Type/Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element_big", "World_Package_0" + Global.World);
        package.transform.Find("Shuffle/Card_Type").GetComponent<Button>().onClick.AddListener(delegate
        {
            package.GetComponent<Animator>().SetTrigger("on");
            ClickOneReward();
        });
    }


    public void ClickOneReward()
    {
        // The check is "<= 0", so a count that drops below zero still shows the button.
        unopenedRewardCount--;
        if (unopenedRewardCount <= 0)
        {
            submitButton.gameObject.SetActive(true);
        }
    }
    public override void Close()
    {
        // The flag is written before CloseEvent runs, so the caller's handler already sees
        // Tutorial_Reward as 1.
        Global.SingleDatas.SetData("Tutorial_Reward", 1);
        TipView.HideTip();
        if (CloseEvent != null)
        {
            CloseEvent();
        }
        base.Close();
    }
}
