/*
 * Shows one reusable text tip with a chosen background, sized to its text and placed beside a
 * target point. ShowTip opens or reactivates the view, sets the localized text, sizes the box,
 * offsets it by an anchor direction, moves it back inside the canvas and can place an arrow that
 * undoes that move. With autoClose, a press after the tip opens hides it 0.1 seconds later;
 * HideTip and OnUnselectElement hide it from static callers.
 */
using UnityEngine;
using UnityEngine.UI;
public class FreeSizeTipView : ViewBase<FreeSizeTipView>
{
    RectTransform NoTittleTip;
    Image NoTittleImage;
    LocalizationListener NoTittleText;
    Image NoTittleArrow;

    bool autoClose;

    //获取image
    Sprite[] tipImages;

    float closeCount;
    bool canClose;

    private void Awake() {
        NoTittleTip = GetComponent<RectTransform>();
        NoTittleImage = transform.Find("Image").GetComponent<Image>();
        NoTittleText = transform.Find("Image/Text").GetComponent<LocalizationListener>();
        NoTittleArrow = transform.Find("arrow").GetComponent<Image>();

        // Four backgrounds are loaded once, so imageIndex in ShowTip must be 0 to 3.
        tipImages = new Sprite[4];
        for (int i = 0; i < 4; i++)
        {
            tipImages[i] = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element_big", "TipBox_0" + (i + 1));
        }
    }

    public void ShowTip(AnchorDir Dir, int imageIndex, Vector2 targetPos, Vector2 offset, string str, TextAnchor Anchor = TextAnchor.MiddleLeft,bool showArrow= false,bool autoClose=true)
    {
        // A view that already exists is reactivated and moved to the front; the first call goes
        // through Open instead.
        if (isInit)
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
        }
        else
        {
            Open();
        }
        TutorialView.AutoClose();
        NoTittleText.Key = str;
        NoTittleText.SetAnchor(Anchor);

        NoTittleTip.gameObject.SetActive(true);

        NoTittleImage.sprite = tipImages[imageIndex];
        //设置尺寸
        float textHeight = Mathf.Clamp(NoTittleText.GetText().preferredHeight + 40, 100, 1000);

        float w = 640;
        NoTittleTip.sizeDelta = new Vector2(w, textHeight);
        NoTittleImage.rectTransform.sizeDelta = new Vector2(w, textHeight);
        // The offset is added to the size before the direction switch, so it widens the half-size
        // distance: offset.x 20 puts a LeftTop box 330 to the right; a direction not listed keeps
        // the raw offset.
        w += offset.x;
        textHeight += offset.y;
        switch (Dir)
        {
            case AnchorDir.LeftTop:
                offset = new Vector2(w * 0.5f, textHeight * -0.5f);
                break;
            case AnchorDir.LeftBottom:
                offset = new Vector2(w * 0.5f, textHeight * 0.5f);
                break;
            case AnchorDir.RightTop:
                offset = new Vector2(w * -0.5f, textHeight * -0.5f);
                break;
            case AnchorDir.RightBottom:
                offset = new Vector2(w * -0.5f, textHeight * 0.5f);
                break;
            case AnchorDir.TopCenter:
                offset = new Vector2(0, textHeight * -0.5f);
                break;
            case AnchorDir.BottomCenter:
                offset = new Vector2(0, textHeight * 0.5f);
                break;
            default:
                break;
        }
        //设置位置/
        NoTittleTip.anchoredPosition = offset + targetPos;
        Vector2 safeShift = Vector2.zero;

        // When CalUISafePos returns false for a 30 by 50 margin, its shift is added and the
        // position is set again.
        if (Utils_Transform.CalUISafePos(NoTittleTip, Utils_Transform.GetCanvasRectTransform(), new Vector2(30, 50),out safeShift) == false)
        {
            offset += safeShift;
        }

        NoTittleTip.anchoredPosition = offset + targetPos;

        //设置图标
        if (showArrow)
        {
            NoTittleArrow.gameObject.SetActive(true);
            Vector2 arrowPos = Vector3.zero;

            Vector3 arrowAngles = Vector3.zero;
            //设置图标位置
            switch (Dir)
            {
                case AnchorDir.LeftTop:
                case AnchorDir.RightTop:
                case AnchorDir.TopCenter:
                    arrowAngles = new Vector3(0, 0, 180);
                    // Top anchors put the arrow above the box, turned 180 degrees, at half the box
                    // height plus half the arrow height from the centre; bottom anchors mirror it
                    // below.
                    arrowPos = new Vector3(0, (NoTittleImage.rectTransform.sizeDelta.y + NoTittleArrow.rectTransform.sizeDelta.y) / 2);
                    break;
                case AnchorDir.LeftBottom:
                case AnchorDir.RightBottom:
                case AnchorDir.BottomCenter:
                    arrowAngles = Vector3.zero;
                    arrowPos = new Vector3(0, -(NoTittleImage.rectTransform.sizeDelta.y + NoTittleArrow.rectTransform.sizeDelta.y) / 2);
                    break;
                default:
                    break;
            }

            // Taking off the same shift keeps the arrow where it was before the box moved.
            arrowPos -= safeShift;
            NoTittleArrow.transform.localEulerAngles = arrowAngles;
            NoTittleArrow.transform.localPosition = arrowPos; 
        }
        else
        {
            NoTittleArrow.gameObject.SetActive(false);

        }

        // With canClose reset, only a press after this call can close the tip.
        canClose = false;
        closeCount = Time.time;
        this.autoClose = autoClose;
    }

    public static void  OnUnselectElement(bool state, GameObject gb)
    {
        if (!state)
        {
            HideTip();
        }
    }

    public static void HideTip()
    {
        if (isInit)
        {
            Instance.Hide();
        }
    }

    private void Update()
    {
        if (autoClose)
        {
            if (canClose)
            {
                // Each new press restarts closeCount, so the 0.1 second delay runs from the latest
                // press.
                if (Time.time > closeCount + 0.1f)
                {
                    Hide();
                }
            }

            if (InputHelper.MouseDownOrTouchPoint())
            {
                canClose = true;
                closeCount = Time.time;
            }
        }
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// Hide only deactivates the object and does not call Close.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
