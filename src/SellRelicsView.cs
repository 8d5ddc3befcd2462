/*
 * Lets the player sell relics. Open builds one slot for each relic, holding a selectable relic and
 * a sell button below it, and selecting a relic shows its button. RefreshItems gives each button a
 * price state and a sell state whose confirm calls SellRelics. SellRelics removes the relic,
 * grants its Sell value in coins and hides the slot. allShopItem and the SelectGroup hold the
 * current slots and are reset on every Open. Close runs the stored CallBack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SellRelicsView : ViewBase<SellRelicsView>
{
    GameObject NoRelicsTipTitle;
    Transform horizontal;
    Button confirmButton;
    UnityAction CallBack;

    SelectGroup SelectGroup;

    List<Item> allShopItem;
    public override void Refresh()
    {

        // Only hides any open tip; the panel's contents are built by Open.
        TipView.HideTip();
        base.Refresh();
    }


    public void Open(Relics[] relicss, UnityAction CallBack)
    {
        // First-time setup only; what follows it runs on every Open.
        if (!isInit)
        {
            NoRelicsTipTitle = transform.Find("BodyPanel/Text").gameObject;
            transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            allShopItem = new List<Item>();
            SelectGroup = gameObject.AddComponent<SelectGroup>();

            horizontal = transform.Find("BodyPanel/Horizontal");
            confirmButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            confirmButton.onClick.AddListener(OnCloseEvent);
        }
        // The entries of an earlier Open are dropped before this Open's relics are added.
        SelectGroup.InitCompent(1, 1, TipView.OnUnselectElement, null);
        allShopItem.Clear();
        Utils_Transform.DeleteAllChild(horizontal);
        // The hero bar is used only after it has been set up. HideBottomButton gets false here and
        // true again in OnCloseEvent.
        if (ViewBase<HeroStateView>.isInit)
        {
            ViewBase<HeroStateView>.Instance.HideBottomButton(false);
            HeroStateView.StaticRefresh();
        }
        if (CallBack != null)
        {
            this.CallBack = CallBack;
        }

        base.Open();


        // With no relics only the empty-state text shows, and RefreshItems is skipped.
        if (relicss.Length == 0)
        {
            NoRelicsTipTitle.gameObject.SetActive(true);
            return;
        }
        for (int i = 0; i < relicss.Length; i++)
        {
            // This runs on every pass, so any non-empty list hides the empty-state text.
            NoRelicsTipTitle.gameObject.SetActive(false);
            // Each slot holds the relic item at its origin and a sell button 230 units below it.
            Transform slot = SingletonComponent<PrefabManager>.Instance.GetItemSetPrefab(Vector3.zero, Vector3.one, horizontal).transform;

            RelicsView relicsView = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(new Vector3(0, 0, 0), Vector3.one, slot).AddComponent<RelicsView>();
            relicsView.SetRelices(relicss[i]);
            relicsView.gameObject.name = "Item";



            relicsView.GetComponent<TipViewHelper>().Init(GameFlow.Reward, 2, null, relicss[i]);

            SelectComponent selectComponent = relicsView.gameObject.AddComponent<SelectComponent>();
            selectComponent.canDoubleClick = false;
            this.SelectGroup.AddElement(selectComponent);
            selectComponent.OnSelected += relicsView.GetComponent<RelicsView>().OnSelected;
            selectComponent.OnSelected += selectComponent.ChangeState;


            GameObject sellButton = SingletonComponent<PrefabManager>.Instance.GetItemButtonPrefab(new Vector3(0, -230, 0), Vector3.one, slot);
            sellButton.name = "ItemButton";
            ItemButton itemButton = sellButton.AddComponent<ItemButton>();

            // The Item ties together the relic view, its button and the relic's Sell value as the
            // price.
            Item item = new Item(2, null, relicsView, itemButton, false, relicss[i].Sell);



            allShopItem.Add(item);

            // Selecting shows this item's button and deselecting hides it; RefreshItems starts
            // every button hidden.
            selectComponent.OnSelected += (bool state) => OnSelectItem(state, item);
        }
        RefreshItems();
    }
    void OnSelectItem(bool state, Item item)
    {
        item.ItemButton.SetActiveState(state);
    }
    public void RefreshItems()
    {

        for (int i = 0; i < allShopItem.Count; i++)
        {

            Item item = allShopItem[i];
            ItemButtonState priceState = new ItemButtonState();
            // Both states show the same gain, so a Sell of 25 reads "+25[Icon_Coin]". The price
            // state has no background, and the sell state adds a button image, the larger size and
            // the confirm action.
            priceState.text = "+" + item.Price + "[Icon_Coin]";
            priceState.Color = Utils_Color.Yellow_Text;
            priceState.BackGroundImageName = string.Empty;

            ItemButtonState sellState = new ItemButtonState();
            sellState.text = "+" + item.Price + "[Icon_Coin]";
            sellState.Color = Utils_Color.Black_Text;
            sellState.BackGroundImageName = "Button_02";
            sellState.ConfirmEvent = () =>
            {
                // item is a new local on each pass, so each button sells its own relic.
                SellRelics(item);
            };
            sellState.needBig = true;


            item.ItemButton.InitItemButton(priceState, sellState);
            item.ItemButton.SetActiveState(false);
        }
    }
    public void SellRelics(Item item)
    {
        // The relic is removed before coins are added, and its whole slot is hidden rather than
        // destroyed. Removing the item from allShopItem keeps a later RefreshItems from touching
        // it.
        SingletonComponent<AdventureControl>.Instance.RemoveRelics(item.RelicsView.Relics);
        SingletonComponent<AdventureControl>.Instance.ChangeCoin(item.RelicsView.Relics.Sell);
        item.RelicsView.transform.parent.gameObject.SetActive(false);
        allShopItem.Remove(item);
        HeroStateView.StaticRefresh();

    }
    public void OnCloseEvent()
    {
        ViewBase<HeroStateView>.Instance.HideBottomButton(true);
        Close();
    }

    public override void Close()
    {

        // CallBack runs on every Close, before the tip is hidden, whether or not anything was
        // sold.
        if (CallBack != null)
        {
            CallBack();
        }
        TipView.HideTip();
        base.Close();
    }

}
