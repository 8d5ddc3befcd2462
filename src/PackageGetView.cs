/*
 * Shows a purchased package as one closed card and reveals its contents when that card is tapped.
 * OpenPackage stores the package, sets the cover sprite, binds the cover to PlayPackageAnimation,
 * and hides the back button. PlayPackageAnimation fires the Animator trigger and fills the reward
 * slots in the same call through ShowRewardPanel. ExtraInfo holds type/ID pairs separated by '-'.
 * Type "1" is a card and any other type is a relic, and pair N goes into slot Card_Type_N.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class PackageGetView : ViewBase<PackageGetView>
{
    private Transform Unlock_Reward;
    private SelectGroup selectGroup;
    private MainShopItemInfo mainShopItemInfo;
    private Button CloseBtn;
    /// <summary>
    /// The first open adds the SelectGroup component, loads the background, and wires the back
    /// button to Close. Later opens skip this and only call the base open.
    /// </summary>
    public void Open(UnityAction OnInit = null, UnityAction CloseEvent = null)
    {
        if (isInit == false)
        {
            CloseBtn = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
            Unlock_Reward = transform.Find("BodyPanel/Unlock_Reward_Package");
            selectGroup = gameObject.AddComponent<SelectGroup>();
            Image backgroundImage = transform.Find("BackgroundImage").GetComponent<Image>();
            backgroundImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            selectGroup.InitCompent(1, 1, TipView.OnUnselectElement);
            CloseBtn.onClick.AddListener(() => { this.Close(); });
        }

        base.Open(OnInit);

    }

    public void OpenPackage(MainShopItemInfo mainShopItemInfo)
    {
        // Open runs first because Unlock_Reward and CloseBtn are assigned during the first-open
        // setup.
        Open();

        this.mainShopItemInfo = mainShopItemInfo;
        var btn = Unlock_Reward.Find("Shuffle/Card_Type").GetComponent<Button>();

        var img = Unlock_Reward.Find("Shuffle/Card_Type").GetComponent<Image>();

        // Earlier handlers are removed first, so opening another package in the same view leaves
        // one handler that runs the reveal once.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(PlayPackageAnimation);

        img.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", mainShopItemInfo.SpriteName);


        // The back button stays hidden until the contents are revealed, and ShowRewardPanel turns
        // it back on. The player can leave only after opening the package.
        CloseBtn.gameObject.SetActive(false);
    }
    public void PlayPackageAnimation()
    {
        // The "on" trigger is set and the rewards are placed right away, in the same call, not
        // after the animation finishes.
        Unlock_Reward.GetComponent<Animator>().SetTrigger("on");
        ShowRewardPanel();
    }

    public void ShowRewardPanel()
    {

        // ExtraInfo needs an even number of fields, because infos[i + 1] is read for each i. For
        // example, "1-101-2-5" puts card 101 in Card_Type_1 and relic 5 in Card_Type_2.
        var infos = mainShopItemInfo.ExtraInfo.Split('-');
        CloseBtn.gameObject.SetActive(true);
        // The rewards of an earlier reveal leave the group with their slots (below).
        selectGroup.InitCompent(1, 1, TipView.OnUnselectElement);
        for (int i = 0; i < infos.Length; i += 2)
        {
            var slotImage = Unlock_Reward.Find("Shuffle/Card_Type_" + (i / 2 + 1) + "/Image");
            // A slot keeps only the reward of this reveal; an earlier one is removed first.
            Utils_Transform.DeleteAllChild(slotImage);

            var ID = Utils_Mathf.StrToInt(infos[i + 1]);
            if (infos[i] == "1")
            {
                var card = CardDictionary.GetNewParam(ID);
                AddCardToReward(card, slotImage);
            }
            else
            {
                var relics = RelicsDictionary.GetParam(ID);
                AddRelicsToReward(relics, slotImage);
            }
        }
    }


    /// <summary>
    /// The card is wrapped as a BattleCardModel in the DECK state and its prefab is created in the
    /// slot. OnSelected is replaced by the card view's handler, and then ChangeState is appended,
    /// so the view's handler runs before the state toggles. The tip is set up as reward type 1.
    /// </summary>
    public void AddCardToReward(Card card, Transform transformParent)
    {
        var battleCard = new BattleCardModel(card, BattleCardState.DECK, true);
        var cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(battleCard, Vector3.zero, Vector3.one, transformParent);


        var selectComponent = cardView.gameObject.AddComponent<SelectComponent>();
        selectGroup.AddElement(selectComponent);

        selectComponent.OnSelected = cardView.OnSelected;

        selectComponent.OnSelected += selectComponent.ChangeState;

        cardView.GetComponent<TipViewHelper>().Init(GameFlow.Reward, 1, card: card);

    }
    /// <summary>
    /// This works like the card version, but the relic view is added to the set-relics prefab and
    /// the tip uses reward type 2. raycastTarget is turned on so the relic's Image receives pointer
    /// events.
    /// </summary>
    public void AddRelicsToReward(Relics relics, Transform transformParent)
    {
        var relicsGO = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(Vector3.zero, Vector3.one, transformParent);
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
