/*
 * Shows a tutorial panel with localized text, an arrow at a given position and one button, with or
 * without a full-screen mask, and runs a stored callback when that button is pressed. The three
 * open methods differ only in the mask and in whether the button closes the panel. AutoClose lets
 * other views dismiss the current step through the same path as a press.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 该界面可以先加载资源进行渲染
/// </summary>
public class TutorialView : ViewBase<TutorialView>
{

    private Button clickBtn;
    private LocalizationListener tutorialText;
    private UnityEngine.Events.UnityAction CallBack;
    private Image ArrowImage;
    public void Open(string Text, Vector2 arrowPos, UnityEngine.Events.UnityAction CallBack = null)
    {
        if (!isInit)
        {
            clickBtn = transform.Find("BottomPanel/Button").GetComponent<Button>();
            tutorialText = transform.Find("BottomPanel/Text").GetComponent<LocalizationListener>();
            ArrowImage = transform.Find("BottomPanel/Arrow").GetComponent<Image>();
        }
        transform.Find("MaskImage").gameObject.SetActive(true);
        // Listeners are cleared before one is added, so repeated opens don't stack handlers on the
        // button.
        clickBtn.onClick.RemoveAllListeners();
        clickBtn.onClick.AddListener(OnClick);
        base.Open();
        ArrowImage.rectTransform.anchoredPosition = arrowPos;
        // CallBack is replaced on every open and never cleared, so any later OnClick or AutoClose
        // runs the one stored last.
        this.CallBack = CallBack;
        tutorialText.Key = Text;
    }

    public void OpenNoClose(string Text, Vector2 arrowPos, UnityEngine.Events.UnityAction CallBack = null)
    {
        if (!isInit)
        {
            clickBtn = transform.Find("BottomPanel/Button").GetComponent<Button>();
            tutorialText = transform.Find("BottomPanel/Text").GetComponent<LocalizationListener>();
            ArrowImage = transform.Find("BottomPanel/Arrow").GetComponent<Image>();
        }
        // Like Open, but the button is wired to OnClickNoClose, so the panel stays up after the
        // callback.
        transform.Find("MaskImage").gameObject.SetActive(true);
        clickBtn.onClick.RemoveAllListeners();
        clickBtn.onClick.AddListener(OnClickNoClose);
        base.Open();
        ArrowImage.rectTransform.anchoredPosition = arrowPos;
        this.CallBack = CallBack;
        tutorialText.Key = Text;
    }

    public void OpenNoMask(string Text, Vector2 arrowPos = default(Vector2), UnityEngine.Events.UnityAction CallBack = null)
    {
        if (!isInit)
        {
            clickBtn = transform.Find("BottomPanel/Button").GetComponent<Button>();
            tutorialText = transform.Find("BottomPanel/Text").GetComponent<LocalizationListener>();
            ArrowImage = transform.Find("BottomPanel/Arrow").GetComponent<Image>();
        }
        transform.Find("MaskImage").gameObject.SetActive(false);
        clickBtn.onClick.RemoveAllListeners();
        clickBtn.onClick.AddListener(OnClick);
        base.Open();
        ArrowImage.rectTransform.anchoredPosition = arrowPos;
        this.CallBack = CallBack;
        tutorialText.Key = Text;
    }

    /// <summary>
    /// Acts only while Tutorial_AllFinish is 0 and isInit is true. It then behaves exactly like a
    /// button press: the stored callback runs and the panel closes.
    /// </summary>
    public static  void AutoClose()
    {
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0)
        {
            if (isInit)
            {
                Instance.OnClick();
            }

        }
    }

    public void OnClick()
    {
        if (CallBack !=null)
        {
            CallBack.Invoke();
        }
        Close();
    }
    /// <summary>
    /// Runs the callback but leaves the panel open. Only OpenNoClose wires this handler.
    /// </summary>
    public void OnClickNoClose()
    {
        if (CallBack != null)
        {
            CallBack.Invoke();
        }

    }


}
