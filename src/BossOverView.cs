/*
 * Shows the choice screen after a boss stage. Open loads the ending background, finds the Leave
 * and Continue images and buttons, and registers both images in one SelectGroup; selecting an
 * image shows its button and enlarges the image. Leave reports StageSuccessReturn and opens
 * EndoftripView as a win, passing Close as its callback. Continue reports StageSuccessContinue,
 * moves AdventureControl to the next stage and closes this view.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossOverView : ViewBase<BossOverView>
{
    private GameObject LeaveImage;
    private GameObject ContinueImage;

    private Button LeaveButton;
    private Button ContinueButton;

    private SelectGroup SelectGroup;

    public BossOverView() { }
    public override void Open(UnityEngine.Events.UnityAction CallBack = null)
    {
        if (SelectGroup == null)
        {
            SelectGroup = this.gameObject.AddComponent<SelectGroup>();
        }
        // The SelectGroup component is added once and kept on the view, but it is re-initialised
        // with (1, 1) on every open.
        SelectGroup.InitCompent(1, 1);

        transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "ending");

        LeaveImage = transform.Find("BodyPanel/Leave/Image").gameObject;
        ContinueImage = transform.Find("BodyPanel/Continue/Image").gameObject;

        LeaveButton = transform.Find("BodyPanel/Leave/Button").GetComponent<Button>();
        ContinueButton = transform.Find("BodyPanel/Continue/Button").GetComponent<Button>();



        // Cleared first, so a later open binds each button once, as the SelectGroup above is reused.
        LeaveButton.onClick.RemoveAllListeners();
        ContinueButton.onClick.RemoveAllListeners();
        LeaveButton.onClick.AddListener(Event_Leave);
        ContinueButton.onClick.AddListener(Event_Continue);

        // Each image's SelectComponent calls its matching state handler below, which shows the
        // button and scales the image to 1.1 while selected, and hides the button and restores
        // scale 1 otherwise.
        SelectComponent select_leave = LeaveImage.AddComponent<SelectComponent>();
        SelectGroup.AddElement(select_leave);
        select_leave.OnSelected = SetLeaveButtonState;
        SelectComponent select_continue = ContinueImage.AddComponent<SelectComponent>();
        SelectGroup.AddElement(select_continue);
        select_continue.OnSelected = SetContinueButtonState;

        // HeroStateView.StaticRefresh runs before base.Open, which receives the caller's callback.
        HeroStateView.StaticRefresh();
        base.Open(CallBack);
    }

    private void Event_Leave()
    {
        SDKHelper.Instance.Event("StageSuccessReturn",AdventureData.StageID.ToString());//统计完成Boss选择返回
        // Close is handed to EndoftripView's Open as its callback instead of being called here
        // directly, unlike in Event_Continue.
        ViewBase<EndoftripView>.Instance.Open((int)EndOfTravelType.Win, Close);
    }
    private void Event_Continue()
    {
        SDKHelper.Instance.Event("StageSuccessContinue", AdventureData.StageID.ToString());//统计完成Boss选择继续
        SingletonComponent<AdventureControl>.Instance.NextStage();
        Close();
    }

    private void SetLeaveButtonState(bool state)
    {
        LeaveButton.gameObject.SetActive(state);
        if (state)
        {
            LeaveImage.transform.localScale = Vector3.one * 1.1f;
        }
        else
        {
            LeaveImage.transform.localScale = Vector3.one;
        }
       
    }
    private void SetContinueButtonState(bool state)
    {
        ContinueButton.gameObject.SetActive(state);
        if (state)
        {
            ContinueImage.transform.localScale = Vector3.one * 1.1f;
        }
        else
        {
            ContinueImage.transform.localScale = Vector3.one;
        }
    }
}
