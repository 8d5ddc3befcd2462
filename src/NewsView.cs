/*
 * Builds the scrolling news list from NewsDictionary. Refresh clears the list and keeps each entry
 * that is enabled, not dismissed, and whose Determine expression passes. It sorts the kept entries
 * by priority, sizes the content, and then creates each entry's prefab. Each button's action comes
 * from the entry's ButtonEvent string, which has the form "Type-Argument". A dismissal is stored
 * in Global.UnlockDatas under "RemoveNews_<ID>", so later refreshes leave that entry out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NewsView : ViewBase<NewsView>
{
    public RectTransform content;
    Button BackButton;
    /// <summary>
    /// The background, content and close button are looked up only on the first open. Every open
    /// then opens the player state bar after the base open.
    /// </summary>
    public override void Open(UnityAction OnInit = null)
    {
        if (isInit == false)
        {
            var backgroundImage = transform.Find("BackgroundImage").GetComponent<Image>();
            backgroundImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            content = transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();
            BackButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            BackButton.onClick.AddListener(Close);
        }


        base.Open(OnInit);
        ViewBase<PlayerStateView>.Instance.Open();
    }


    public override void Refresh()
    {
        // Old entry objects are deleted first so that every refresh rebuilds the list from
        // scratch; otherwise entries would pile up.
        Utils_Transform.DeleteAllChild(content);
        var newsList = new List<News>();
        for (int i = 0; i < NewsDictionary.GetParamList().Count; i++)
        {

            // An entry is kept only if all three hold: not dismissed ("RemoveNews_<ID>" is 0),
            // Enable is 1, and its Determine string passes DetermineInterPreter.
            if (Global.UnlockDatas.GetValue("RemoveNews_" + NewsDictionary.GetParamList()[i].ID) == 0 && NewsDictionary.GetParamList()[i].Enable == 1 && DetermineInterPreter.InterPreter(NewsDictionary.GetParamList()[i].Determine))
            {
                newsList.Add(NewsDictionary.GetParamList()[i]);
            }

        }
        // OrderBy sorts ascending and is stable, so lower priority values come first and ties keep
        // dictionary order.
        newsList = newsList.OrderBy(x => x.priority).ToList();
        // Each entry is given 420 units of height plus 15 in total for padding. For example, 3
        // entries make the content 1275 tall.
        content.sizeDelta = new Vector2(0, (420 * newsList.Count) + 15);
        for (int i = 0; i < newsList.Count; i++)
        {
            var news = newsList[i];
            var newsGO = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/" + news.PrefabName, Vector3.zero, Vector3.one, content);

            var button = newsGO.transform.Find("Button").GetComponent<Button>();
            var titleText = newsGO.transform.Find("Text_title").GetComponent<LocalizationListener>();
            var desText = newsGO.transform.Find("Text_Des").GetComponent<LocalizationListener>();
            var buttonText = newsGO.transform.Find("Button/Text").GetComponent<LocalizationListener>();


            titleText.Key = news.TitleText;
            desText.Key = news.DesText;
            buttonText.Key = news.ButtonText;

            // The part before '-' picks the action and the part after it is the argument. For
            // example, "BuyPackage-12" looks up shop item 12. A type that matches no case leaves
            // the button with no listener.
            string[] eventValues = news.ButtonEvent.Split('-');
            switch (eventValues[0])
            {
                case "OK":
                    // The dismissal is saved in UnlockDatas and the entry is hidden at once; the
                    // next refresh leaves it out through the RemoveNews filter.
                    button.onClick.AddListener(() =>
                    {
                        Global.UnlockDatas.SetData("RemoveNews_" + news.ID, 1);
                        newsGO.gameObject.SetActive(false);
                    });
                    break;
                case "Rate":
                    button.onClick.AddListener(() =>
                    {
                        SDKHelper.Instance.Rate();

                    });
                    break;
                case "OpenLink":
                    button.onClick.AddListener(() =>
                    {
                        // eventValues is declared inside the loop body, so each lambda captures
                        // its own array and each button opens its own URL.
                        Utils_NetWork.JunpToURL(eventValues[1]);

                    });
                    break;
                case "BuyPackage":
                    var packageInfo = MainShopItemInfoDictionary.GetParam(int.Parse(eventValues[1]));


                    // A package already bought ("Shop_<ID>" is 1) hides its entry and adds no
                    // listener. Here the break leaves the switch, not the loop.
                    if (Global.UnlockDatas.GetValue("Shop_" + packageInfo.ID) == 1)
                    {
                        newsGO.gameObject.SetActive(false);
                        break;
                    }


                    newsGO.transform.Find("Image_Item").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", packageInfo.SpriteName);

                    button.onClick.AddListener(() =>
                    {
                        MessageView.BuyItem(packageInfo);
                    });
                    break;
                case "BuyHero":
                    button.onClick.AddListener(() =>
                    {
                        // Before hero select opens on the parsed hero ID with no callback, the
                        // shop, mode and world-select views are closed if they are open, and so is
                        // this view.
                        ViewBase<MainShopView>.TryClose();
                        ViewBase<ModeView>.TryClose();
                        ViewBase<WorldSelectView>.TryClose();
                        this.Close();

                        ViewBase<HeroSelectView>.Instance.Open(null, int.Parse(eventValues[1]));


                    });

                    break;

            }

        }
        ViewBase<PlayerStateView>.Instance.Refresh();
        base.Refresh();
    }

    public override void Close()
    {
        base.Close();
    }


}
