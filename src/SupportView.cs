/*
 * Shows a support panel. The first Open loads its image and hooks up a buy button and a close
 * button. The buy button opens hero selection with 1006, tries to close the mode view and then
 * closes this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SupportView : ViewBase<SupportView>
{
    private Image BackImage;
    private Button Button_buy;
    private Button Button_Close;

    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        if (!isInit)
        {
            BackImage = transform.Find("BodyPanel/Image").GetComponent<Image>();
            BackImage.sprite= SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("Element_Big", "Tip_supportus");

            Button_buy = transform.Find("BodyPanel/Button").GetComponent<Button>();
            Button_buy.onClick.AddListener(BuyAdmiral);

            Button_Close = transform.Find("BodyPanel/Button_Close").GetComponent<Button>();
            Button_Close.onClick.AddListener(Close);
        }
        base.Open(OnInit);
    }

    public override void Close()
    {
        base.Close();
    }

    private void BuyAdmiral()
    {
        // Hero selection opens before the mode view and this panel are closed.
        ViewBase<HeroSelectView>.Instance.Open(null, 1006);
        ViewBase<ModeView>.TryClose();
        Close();
        
    }
}
