/*
 * Debug panel whose buttons read an id or amount from one input field and apply it to the game. It
 * can add relics, cards, coins, enemies and actions, restore health and ammo, change hero health
 * and set action points. Start finds each child by name and wires its click handler, so the child
 * names must match. AddRelics, AddCard and DoAction parse the field with int.Parse, which throws
 * on empty or non-numeric text. KillSelf and AddEnemy use Utils_Mathf.StrToInt instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheatView : ViewBase<CheatView>
{
    public Button addRelics;
    public Button addcard;
    public InputField cardid;
    public Button Curebutton;
    public Button addCoin;
    public Button KillSelfButton;
    public Button AddEnemyButton;
    public Button DoActionButton;
    public Button AddActionPointButton;
    public void Start()
    {
        cardid = transform.Find("InputField").GetComponent<InputField>();
        addRelics = transform.Find("addRelics").GetComponent<Button>();
        addcard = transform.Find("addCard").GetComponent<Button>();
        Curebutton = transform.Find("Cure").GetComponent<Button>();
        addCoin = transform.Find("AddCoin").GetComponent<Button>();
        KillSelfButton = transform.Find("KillSelf").GetComponent<Button>();
        AddEnemyButton = transform.Find("AddEnemy").GetComponent<Button>();
        DoActionButton = transform.Find("DoAction").GetComponent<Button>();
        AddActionPointButton = transform.Find("AddActionPoint").GetComponent<Button>();
        addRelics.onClick.AddListener(AddRelics);
        addcard.onClick.AddListener(AddCard);
        Curebutton.onClick.AddListener(Cure);
        addCoin.onClick.AddListener(AddCoin);
        KillSelfButton.onClick.AddListener(KillSelf);
        AddEnemyButton.onClick.AddListener(AddEnemy);
        DoActionButton.onClick.AddListener(DoAction);
        AddActionPointButton.onClick.AddListener(AddAction);
    }
    public void AddRelics()
    {
        SingletonComponent<AdventureControl>.Instance.AddRelics(RelicsDictionary.GetParam(int.Parse(cardid.text)));
    }
    public void AddCard()
    {
        BattleCardModel card;
        // In battle the new card is put straight into the hand; outside it is built in DECK state
        // and added to the adventure deck.
        if (Global.Inbattle)
        {
            card = new BattleCardModel(CardDictionary.GetNewParam(int.Parse(cardid.text)), BattleCardState.MIDDLE, false, 0);
            ViewBase<BattleDeckView>.Instance.AddOneNewCard(card, BattleCardState.M_HAND);
        }
        else
        {
            card = new BattleCardModel(CardDictionary.GetNewParam(int.Parse(cardid.text)), BattleCardState.DECK, true, 0);
            SingletonComponent<AdventureControl>.Instance.AddCard(card);
        }
    }
    public void Cure()
    {
        BattleHelper.GetHeroData().health.ChangeValue(999);
        SingletonComponent<BattleControl>.Instance.Ammo.ChangeValue(9);
    }
    public void AddCoin()
    {
        SingletonComponent<AdventureControl>.Instance.ChangeCoin(100);
    }
    public void KillSelf()
    {
        // The field's number goes to ChangeValue, and HeroStateView is refreshed so the display
        // matches the new health.
        BattleHelper.GetHeroData().health.ChangeValue(Utils_Mathf.StrToInt(cardid.text));
        HeroStateView.StaticRefresh();
    }
    public void AddEnemy()
    {
        int freeSlot = -1;
        // The loop runs downward and overwrites freeSlot, so it ends on the lowest free slot out of
        // 0..2; freeSlot stays -1 when all three slots are taken.
        for (int i = 2; i >= 0; i--)
        {

            if (BattleHelper.EnemySetViews[i]== null)
            {
                freeSlot = i;
            }

        }
        if (freeSlot > -1)
        {
            // The enemy parameters are fetched twice for the same id: once to spawn in the free
            // slot, once to run its CharacterAbilitys with the new view as both source and target.
            CharacterView enemyView = SingletonComponent<BattleControl>.Instance.InsEnemy(freeSlot, EnemyDictionary.GetNewParam(Utils_Mathf.StrToInt(cardid.text)), 0, 0);
            SingletonComponent<BattleControl>.Instance.InterPreterMultiHighAction(EnemyDictionary.GetNewParam(Utils_Mathf.StrToInt(cardid.text)).CharacterAbilitys, enemyView, enemyView);
        }
    }
    public void DoAction()
    {
        // Outside battle this button does nothing.
        if (Global.Inbattle)
        {
            HighAction action = HighActionDictionary.GetNewParam(int.Parse(cardid.text));
            // An action with trigger "None" runs on the hero at once; any other trigger is
            // registered as a listener on the hero data with BuffDuration 1.
            if (action.WorkTriggerName == "None")
            {
                SingletonComponent<BattleControl>.Instance.InterPreterHighAction(action, BattleHelper.GetHeroView(), BattleHelper.GetHeroView());
            }
            else
            {
                action.BuffDuration = 1;
                BattleHelper.GetHeroData().AddListener(action);
            }
        }
    }
    public void AddAction()
    {
        // Sets the value outright rather than adding to it.
        AdventureData.actionPoint = 100;
    }
}
