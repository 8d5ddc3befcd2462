/*
 * Lists a package's cards and relics side by side under BodyPanel/Horizontal, with no reveal step.
 * ShowPackagePanel and ShowRewardPanel run the same steps: open the view, clear the row, and read
 * ExtraInfo as '-' separated type/ID pairs. Type "1" adds a card and any other type adds a relic.
 * Each item gets a SelectComponent registered in selectGroup and a TipViewHelper set up for
 * rewards.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class PackageView : ViewBase<PackageView>
{
    private Transform HorizontalLayoutGroup;
    private SelectGroup selectGroup;
    private Button CloseBtn;
    /// <summary>
    /// The first open adds the SelectGroup component, loads the background, and wires the back
    /// button to Close. Later opens only call the base open.
    /// </summary>
    public void Open(UnityAction OnInit = null, UnityAction CloseEvent = null)
    {
        if (isInit == false)
        {
            CloseBtn = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
            HorizontalLayoutGroup = transform.Find("BodyPanel/Horizontal");
            selectGroup = gameObject.AddComponent<SelectGroup>();
            Image backgroundImage = transform.Find("BackgroundImage").GetComponent<Image>();
            backgroundImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            selectGroup.InitCompent(1, 1, TipView.OnUnselectElement);
            CloseBtn.onClick.AddListener(() => { this.Close(); });
        }

        base.Open(OnInit);

    }

    public void ShowPackagePanel(MainShopItemInfo mainShopItemInfo)
    {
        // Open comes first because HorizontalLayoutGroup is assigned in the first-open setup.
        Open();


        var infos = mainShopItemInfo.ExtraInfo.Split('-');
        // The row is cleared so that items from a previously shown package do not remain alongside
        // the new ones.
        Utils_Transform.DeleteAllChild(HorizontalLayoutGroup.transform);
        // The loop steps through the pairs. For example, "1-101-2-5" adds card 101 and then relic
        // 5, and an odd field count would read past the array.
        for (int i = 0; i < infos.Length; i += 2)
        {
            var ID = Utils_Mathf.StrToInt(infos[i + 1]);
            if (infos[i] == "1")
            {
                var card = CardDictionary.GetNewParam(ID);
                AddCardToReward(card);
            }
            else
            {
                var relics = RelicsDictionary.GetParam(ID);
                AddRelicsToReward(relics);
            }
        }
    }

    /// <summary>
    /// Runs the same steps as ShowPackagePanel, so the result is identical for the same package.
    /// </summary>
    public void ShowRewardPanel(MainShopItemInfo mainShopItemInfo)
    {
        Open();

        var infos = mainShopItemInfo.ExtraInfo.Split('-');
        Utils_Transform.DeleteAllChild(HorizontalLayoutGroup.transform);
        for (int i = 0; i < infos.Length; i += 2)
        {
            var ID = Utils_Mathf.StrToInt(infos[i + 1]);
            if (infos[i] == "1")
            {
                var card = CardDictionary.GetNewParam(ID);
                AddCardToReward(card);
            }
            else
            {
                var relics = RelicsDictionary.GetParam(ID);
                AddRelicsToReward(relics);
            }
        }
    }


    /// <summary>
    /// The card is created as a DECK-state BattleCardModel in the row. OnSelected is replaced by
    /// the card view's handler and ChangeState is appended, so the view reacts before the selection
    /// state toggles.
    /// </summary>
    public void AddCardToReward(Card card)
    {
        var battleCard = new BattleCardModel(card, BattleCardState.DECK, true);
        var cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(battleCard, Vector3.zero, Vector3.one, HorizontalLayoutGroup.transform);

        var selectComponent = cardView.gameObject.AddComponent<SelectComponent>();
        selectGroup.AddElement(selectComponent);

        selectComponent.OnSelected = cardView.OnSelected;

        selectComponent.OnSelected += selectComponent.ChangeState;

        cardView.GetComponent<TipViewHelper>().Init(GameFlow.Reward, 1, card: card);

    }
    /// <summary>
    /// Added the same way as a card, using tip type 2. raycastTarget is set to true so the relic
    /// image can be clicked.
    /// </summary>
    public void AddRelicsToReward(Relics relics)
    {
        var relicsGO = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(Vector3.zero, Vector3.one, HorizontalLayoutGroup.transform);
        var relicsView = relicsGO.AddComponent<RelicsView>();

        relicsView.SetRelices(relics);

        var selectComponent = relicsGO.gameObject.AddComponent<SelectComponent>();

        selectComponent.OnSelected = relicsView.OnSelected;

        selectComponent.OnSelected += selectComponent.ChangeState;

        selectGroup.AddElement(selectComponent);

        relicsGO.GetComponent<Image>().raycastTarget = true;

        relicsGO.GetComponent<TipViewHelper>().Init(GameFlow.Reward, 2, relics: relics);
    }

    public override void Close()
    {
        base.Close();
    }


}
