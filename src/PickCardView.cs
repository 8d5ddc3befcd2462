/*
 * Runs a battle overlay where the player places cards into empty slots, and confirming hands them
 * to BattleDeckView's DisCards, UpGradeCard, CloneCard, FusionCard or TransformCard. InitView
 * opens the view, caps the slot count at the number of cards the chosen function can use, builds
 * the slots, and stores the settings. If no slots result, it runs the callback and closes instead.
 * AddorRemoveOneElement counts the placed cards and shows the confirm button only when every slot
 * is filled. HideView and Recovery swap the hide button's single listener back and forth.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PickCardView : ViewBase<PickCardView>
{
    public int[] values;
    private Transform MaskImage;
    private Transform Horizontal;
    private Button Button_confirm;
    private Button Button_Hide;
    private GameObject HideFlag;
    private Transform[] slots;
    private int useCardCount = 0;
    private int UseCardType;
    private int UseCardFunction;
    private int selectCardNum = 0;
    UnityAction CallBack;

    /// <summary>
    /// Horizontal, the parent of the new slots, is looked up in Refresh, not here.
    /// </summary>
    public void InitView(int selectCardNum, int selectCardType, int UseCardFunction, int UseCardType, UnityAction CallBack)
    {
        Open();

        var cardCount = 0;
        // Codes 10 and 11 count the hand cards of selectCardType that can be discarded or
        // upgraded, and codes 12 to 14 count every hand card. Any other code leaves the count at
        // 0, so the view goes straight to the callback-and-close branch.
        switch (UseCardFunction)
        {
            case 10:
                cardCount = ViewBase<BattleDeckView>.Instance.ShowCanDisCard(selectCardType, true).Count;
                break;
            case 11:
                cardCount = ViewBase<BattleDeckView>.Instance.ShowCanUpGradeCard(selectCardType, true).Count;
                break;
            case 12:
                cardCount = ViewBase<BattleDeckView>.Instance.GetAllHandCard().Count;
                break;
            case 13:
                cardCount = ViewBase<BattleDeckView>.Instance.GetAllHandCard().Count;
                break;
            case 14:
                cardCount = ViewBase<BattleDeckView>.Instance.GetAllHandCard().Count;
                break;
            default:
                break;
        }

        // Asking for more cards than are eligible is capped. For example, requesting 3 with 2
        // eligible cards builds 2 slots.
        if (selectCardNum >= cardCount)
        {
            selectCardNum = cardCount;
        }

        if (selectCardNum > 0)
        {
            slots = new Transform[selectCardNum];
            for (int i = 0; i < selectCardNum; i++)
            {
                var slot = SingletonComponent<PrefabManager>.Instance.GetCardSlotPerfab(Vector3.zero, Vector3.one, Horizontal);
                slot.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "Empty_01");
                slot.name = "CardSlot";
                slots[i] = slot.transform;
            }
            // raycastUI stays true while picking and is reset to false in Close.
            Global.raycastUI = true;
            this.useCardCount = 0;
            this.selectCardNum = selectCardNum;
            this.UseCardFunction = UseCardFunction;
            this.UseCardType = UseCardType;
            this.CallBack = CallBack;
        }
        else
        {
            // With no cards to pick, the callback runs at once and the view closes without
            // building any slots.
            CallBack();
            Close();
        }

    }
    public override void Refresh()
    {
        // Each refresh looks up the view's parts again and clears values to five zeros; index 2 is
        // the value passed to TransformCard.
        MaskImage = transform.Find("BackgroundImage");
        Horizontal = transform.Find("BodyPanel/Horizontal");
        Button_confirm = transform.Find("BodyPanel/Button").GetComponent<Button>();
        Button_Hide = transform.Find("BodyPanel/Button_Hide").GetComponent<Button>();
        HideFlag = transform.Find("BodyPanel/Button_Hide/Image").gameObject;
        Button_confirm.onClick.AddListener(Discard);
        Button_Hide.onClick.AddListener(HideView);
        HideFlag.SetActive(false);
        values = new int[5];
        SetButtonState(1);
        // The view is reparented under BattleDeckView and given the hand deck's sibling index.
        // Because SetParent placed it last, the hand deck moves one place later and draws above
        // this view.
        transform.SetParent(ViewBase<BattleDeckView>.Instance.transform);
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 200);
        transform.SetSiblingIndex(ViewBase<BattleDeckView>.Instance.HandCardDeck.transform.GetSiblingIndex()); 
        // The end-turn button is hidden only when BattleDeckView is initialised, and Close shows
        // it again under the same test.
        if (ViewBase<BattleDeckView>.isInit)
        {
            ViewBase<BattleMainView>.Instance.EndTurnButton.gameObject.SetActive(false);
        }
    }

    public override void Close()
    {
        // The hand cards are restored before raycastUI is cleared and the base close runs.
        ViewBase<BattleDeckView>.Instance.RecoveryAllHandCard();
        if (ViewBase<BattleDeckView>.isInit)
        {
            ViewBase<BattleMainView>.Instance.EndTurnButton.gameObject.SetActive(true);
        }
        Global.raycastUI = false;
        base.Close();
    }

    public void Discard()
    {
        // The placed cards are the CardView children of this view. Each one loses its DragCompent
        // and is moved to this view's parent, so it is no longer a child when the view closes.
        CardView[] cardViews = GetComponentsInChildren<CardView>();
        for (int i = 0; i < cardViews.Length; i++)
        {
            Destroy(cardViews[i].GetComponent<DragCompent>());
            cardViews[i].transform.SetParent(transform.parent);
        }

        // UseCardType values 5 to 9 map to M_DECK, M_HAND, M_DIS, M_CONSUME and M_Destroy, and any
        // other value keeps M_HAND.
        BattleCardState battleCardState = BattleCardState.M_HAND;
        switch (UseCardType)
        {
            case 5:
                battleCardState = BattleCardState.M_DECK;
                break;
            case 6:
                battleCardState = BattleCardState.M_HAND;
                break;
            case 7:
                battleCardState = BattleCardState.M_DIS;
                break;
            case 8:
                battleCardState = BattleCardState.M_CONSUME;
                break;
            case 9:
                battleCardState = BattleCardState.M_Destroy;
                break;
        }

        if (UseCardFunction == 11)
        {
            ViewBase<BattleDeckView>.Instance.UpGradeCard(cardViews, BattleCardState.M_HAND, battleCardState, CallBack);
        }
        else if (UseCardFunction == 12)
        {
            ViewBase<BattleDeckView>.Instance.CloneCard(cardViews, BattleCardState.M_HAND, battleCardState, CallBack);
        }
        else if (UseCardFunction == 13)
        {
            // Fusion uses the first two cards found, so it expects at least two placed cards,
            // which means selectCardNum of at least 2.
            ViewBase<BattleDeckView>.Instance.FusionCard(cardViews[0], cardViews[1], BattleCardState.M_HAND, battleCardState, CallBack);
        }
        else if (UseCardFunction == 14)
        {
            ViewBase<BattleDeckView>.Instance.TransformCard(cardViews, values[2], BattleCardState.M_HAND, battleCardState, CallBack);
        }
        else
        {
            // Code 10, and any code not matched above, discards the placed cards into the chosen
            // state.
            ViewBase<BattleDeckView>.Instance.DisCards(cardViews, battleCardState, CallBack);
        }
        Close();
    }

    /// <summary>
    /// state is added to the running count. For example, with 2 slots, +1 and +1 reach 2 and show
    /// confirm, and a following -1 hides it again.
    /// </summary>
    public void AddorRemoveOneElement(int state)
    {
        useCardCount += state;

        if (useCardCount == selectCardNum)
        {
            SetButtonState(3);

        }
        else
        {
            SetButtonState(1);
        }
    }

    /// <summary>
    /// State 1 hides the confirm button and state 3 shows it. State 2 and any other value leave it
    /// unchanged.
    /// </summary>
    public void SetButtonState(int state)
    {
        switch (state)
        {
            case 1:
                Button_confirm.gameObject.SetActive(false);
                break;
            case 2:
                break;
            case 3:
                Button_confirm.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The hide button stays visible so the player can look at the battle behind the overlay. Its
    /// listener is swapped, so the next click calls Recovery. RemoveAllListeners keeps exactly one
    /// listener on it.
    /// </summary>
    public void HideView()
    {
        HideFlag.SetActive(true);

        MaskImage.gameObject.SetActive(false);
        Horizontal.gameObject.SetActive(false);
        Button_confirm.gameObject.SetActive(false);
        Button_Hide.onClick.RemoveAllListeners();
        Button_Hide.onClick.AddListener(Recovery);
    }

    public void Recovery()
    {
        HideFlag.SetActive(false);
        MaskImage.gameObject.SetActive(true);
        Horizontal.gameObject.SetActive(true);
        // Confirm comes back only if every slot is filled, the same rule AddorRemoveOneElement
        // uses.
        Button_confirm.gameObject.SetActive(useCardCount == selectCardNum);

        Button_Hide.onClick.RemoveAllListeners();
        Button_Hide.onClick.AddListener(HideView);
    }
}
