/*
 * Shows one floating tip panel in three layouts: a plain panel whose text comes from a
 * localization key, a titled panel, and a titled panel with an optional "upgrade" panel beneath
 * it. The longest overload also fills icon rows with an ammo count and condition icons. Awake
 * caches the child references and loads four background sprites into tipImages, which imageIndex
 * selects from. Each ShowTip overload activates the view, sizes the panel to its sprite, shifts
 * pos by the correction from Utils_Transform.CalUISafePos, places the arrow, and arms the close
 * state. Update hides the view shortly after a press, and HideTip hides it from static callers.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipView : ViewBase<TipView>
{
    private RectTransform NoTittleTip;
    private Image NoTittleImage;
    private LocalizationListener NoTittleText;
    private Image NoTittleArrow;
    private RectTransform HaveTittleTip;
    private Image HaveTittleImage;
    private Text HaveTittleTitle;
    private Text HaveTittleText;
    private Image HaveTittleArrow;
    private RectTransform HaveTittleUpgradeTransform;
    private Image HaveTittleUpgradeImage;
    private Text HaveTittleUpgradeTitle;
    private Text HaveTittleUpgradeText;
    /// <summary>
    /// When false, Update never hides the tip, so the caller must call Hide or HideTip.
    /// </summary>
    private bool autoClose;
    /// <summary>
    /// Four backgrounds indexed 0 to 3 by imageIndex; index 2 is also the fixed background of the
    /// upgrade panel.
    /// </summary>
    private Sprite[] tipImages;
    /// <summary>
    /// Time.time of the last arming or press; Update hides the tip 0.1 seconds after it once
    /// canClose is set.
    /// </summary>
    private float closeCount;
    private bool canClose;

    private void Awake()
    {
        // These paths must match the prefab hierarchy; if Find returns null, the GetComponent call
        // throws a NullReferenceException here in Awake.
        NoTittleTip = transform.Find("NoTittleTip").GetComponent<RectTransform>();
        NoTittleImage = NoTittleTip.transform.Find("Image").GetComponent<Image>();
        NoTittleText = NoTittleTip.transform.Find("Image/Text").GetComponent<LocalizationListener>();
        NoTittleArrow= NoTittleTip.transform.Find("arrow").GetComponent<Image>();

        HaveTittleTip = transform.Find("HaveTittleTip").GetComponent<RectTransform>();
        HaveTittleImage = HaveTittleTip.transform.Find("Image").GetComponent<Image>();
        HaveTittleTitle = HaveTittleTip.transform.Find("Image/Text_Tittle").GetComponent<Text>();
        HaveTittleText = HaveTittleTip.transform.Find("Image/Text").GetComponent<Text>();
        HaveTittleArrow = HaveTittleTip.transform.Find("arrow").GetComponent<Image>();
        // The upgrade panel is found from the view root, not inside HaveTittleTip, so it is
        // positioned on its own from the clamped pos.
        HaveTittleUpgradeTransform = transform.Find("HaveTittleTip_Upgrade").GetComponent<RectTransform>();
        HaveTittleUpgradeImage = HaveTittleUpgradeTransform.transform.Find("Image").GetComponent<Image>();
        HaveTittleUpgradeTitle = HaveTittleUpgradeTransform.Find("Image/Text_Tittle").GetComponent<Text>();
        HaveTittleUpgradeText = HaveTittleUpgradeTransform.Find("Image/Text").GetComponent<Text>();


        // The names are built as "TipBox_0" plus 1 to 4, giving TipBox_01 to TipBox_04; raising
        // the count past 9 would give names like TipBox_010.
        tipImages=new Sprite[4];
        for (int i = 0; i < 4; i++)
        {
            tipImages[i] = AssetbundleLoader.Instance.LoadSprite("element_big", "TipBox_0"+(i+1));
        }
    }

    /// <summary>
    /// 显示没有标题类型的Tip
    /// </summary>
    /// <param name="TriggerPos">触发这个tip的UI位置</param>
    /// <param name="imageIndex">哪个图片样式,0,1,2,3</param>
    /// <param name="pos">Tip的锚点UI坐标</param>
    /// <param name="arrowPos">箭头UI坐标，如为0则没有箭头</param>
    /// <param name="str"></param>
    public void ShowTip(Vector2 TriggerPos, int imageIndex, Vector2 pos, Vector2 arrowPos, string str,bool autoClose=true)
    {        
        // A view that is already initialised is reactivated and moved to the last sibling so it
        // draws above its siblings; otherwise Open() is used.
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
        HaveTittleTip.gameObject.SetActive(false);
        HaveTittleUpgradeTransform.gameObject.SetActive(false);
        NoTittleTip.gameObject.SetActive(true);
        // imageIndex outside 0 to 3 throws IndexOutOfRangeException.
        NoTittleImage.sprite = tipImages[imageIndex];
        NoTittleImage.SetNativeSize();
        // The container takes the sprite's native size before the safe-position check, so the
        // check measures the panel as it will be drawn.
        NoTittleTip.sizeDelta = NoTittleImage.rectTransform.sizeDelta;
        // pos is applied before CalUISafePos so the check tests the requested placement; the
        // result is written again below.
        NoTittleTip.anchoredPosition = pos;  
        // Only this layout routes text through LocalizationListener, so str here is a key, while
        // the titled overloads write Text.text directly.
        NoTittleText.Key = str;

        //全局和自定义的UI重合时的处理
        Vector2 safeShift=Vector2.zero;
        // CalUISafePos returns false when the tip crosses the canvas edges with a (20, 50) margin.
        // In that case safeShift holds the correction that is added to pos.
        if (!Utils_Transform.CalUISafePos(NoTittleTip, Utils_Transform.GetCanvasRectTransform(), new Vector2(20, 50),out safeShift))
        {
            pos += safeShift;
        }
        NoTittleTip.anchoredPosition = pos;

        //箭头计算
        if (arrowPos == Vector2.zero)
        {
            NoTittleArrow.gameObject.SetActive(false);
        }
        else
        {
            NoTittleArrow.gameObject.SetActive(true);
            // The arrow is a child of the panel, so moving the panel by safeShift would move the
            // arrow with it. Subtracting the same shift keeps the arrow on the trigger. For
            // example, with safeShift (-30, 0) and arrowPos (100, -80), the arrow's local position
            // becomes (130, -80), and its screen x is unchanged.
            NoTittleArrow.transform.localPosition = arrowPos-safeShift;
            // An arrow above the panel origin is turned 180 degrees; one below or at y = 0 keeps
            // the default rotation. Only the exact zero vector hides the arrow, so (50, 0) still
            // shows one.
            if (arrowPos.y > 0)
            {
                NoTittleArrow.transform.localEulerAngles = new Vector3(0, 0, 180);
            }
            else
            {
                NoTittleArrow.transform.localEulerAngles = Vector3.zero;
            }
        }
        // Clearing canClose drops any press pending from an earlier tip, so the new tip waits for
        // a fresh press before Update can hide it.
        canClose = false;
        closeCount = Time.time;
        this.autoClose = autoClose;
    }

    /// <summary>
    /// 显示有标题类型的Tip
    /// </summary>
    /// <param name="TriggerPos"></param>
    /// <param name="imageIndex"></param>
    /// <param name="pos"></param>
    /// <param name="arrowPos"></param>
    /// <param name="titleText">标题</param>
    /// <param name="str"></param>
    /// <param name="upgradeTitleText">升级标题</param>
    /// <param name="upgradeStr"></param>
    public void ShowTip(Vector2 TriggerPos, int imageIndex, Vector2 pos, Vector2 arrowPos,string titleText, string str,string upgradeTitleText,string upgradeStr,bool autoClose = true)
    {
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
        HaveTittleTip.gameObject.SetActive(true);
        NoTittleTip.gameObject.SetActive(false);
        // InfoIcons is shared with the ammo overload, which turns it on, so it is switched off
        // here to clear that overload's icons.
        Transform Infoicon = HaveTittleTip.transform.Find("Image/InfoIcons");
        Infoicon.gameObject.SetActive(false);
        HaveTittleImage.sprite = tipImages[imageIndex];
        HaveTittleImage.SetNativeSize();
        HaveTittleTip.sizeDelta = HaveTittleImage.rectTransform.sizeDelta;
        HaveTittleTip.anchoredPosition = pos;
        HaveTittleTitle.text = titleText;
        HaveTittleText.text = str;

        //UI安全区域
        Vector2 safeShift = Vector2.zero;
        if (!Utils_Transform.CalUISafePos(HaveTittleTip, Utils_Transform.GetCanvasRectTransform(), new Vector2(20, 50), out safeShift))
        {
            pos += safeShift;
        }
        HaveTittleTip.anchoredPosition = pos;

        if (arrowPos == Vector2.zero)
        {
            HaveTittleArrow.gameObject.SetActive(false);
        }
        else
        {
            HaveTittleArrow.gameObject.SetActive(true);
            HaveTittleArrow.transform.localPosition = arrowPos-safeShift ;
            if (arrowPos.y > 0)
            {
                HaveTittleArrow.transform.localEulerAngles = new Vector3(0, 0, 180);
            }
            else
            {
                HaveTittleArrow.transform.localEulerAngles = Vector3.zero;
            }
        }

        // Only null hides the upgrade panel; an empty string still shows it, with empty text.
        if (upgradeStr != null)
        {
            HaveTittleUpgradeTitle.text = upgradeTitleText;
            HaveTittleUpgradeText.text = upgradeStr;
            // The upgrade background is always tipImages[2], whatever imageIndex is. The same
            // sprite's height sets the offset below.
            HaveTittleUpgradeImage.sprite = tipImages[2];
            HaveTittleUpgradeImage.SetNativeSize();
            HaveTittleUpgradeTransform.gameObject.SetActive(true);
            // The upgrade panel is placed one sprite height plus 20 units below the clamped pos,
            // as in the overload that takes ammo.
            HaveTittleUpgradeTransform.anchoredPosition = pos + new Vector2(0, -tipImages[2].rect.height-20);
        }
        else
        {
            HaveTittleUpgradeTransform.gameObject.SetActive(false);
        }
        canClose = false;
        closeCount = Time.time;
        this.autoClose = autoClose;
    }

    /// <summary>
    /// 显示有标题类型的Tip
    /// </summary>
    /// <param name="TriggerPos"></param>
    /// <param name="imageIndex"></param>
    /// <param name="pos"></param>
    /// <param name="arrowPos"></param>
    /// <param name="titleText">标题</param>
    /// <param name="str"></param>
    /// <param name="upgradeTitleText">升级标题</param>
    /// <param name="upgradeStr"></param>
    public void ShowTip(Vector2 TriggerPos, int imageIndex, Vector2 pos, Vector2 arrowPos, string titleText, string str,int ammo,int[] highActionIDs, string upgradeTitleText, string upgradeStr,int upgradeAmmo, int[] upgradeHighActionIDs,bool autoClose = true)
    {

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
        HaveTittleTip.gameObject.SetActive(true);
        NoTittleTip.gameObject.SetActive(false);
        HaveTittleImage.sprite = tipImages[imageIndex];
        HaveTittleImage.SetNativeSize();
        HaveTittleTip.sizeDelta = HaveTittleImage.rectTransform.sizeDelta;
        HaveTittleTip.anchoredPosition = pos;
        HaveTittleTitle.text = titleText;
        HaveTittleText.text = str;

        //UI安全区域
        Vector2 safeShift = Vector2.zero;
        if (!Utils_Transform.CalUISafePos(HaveTittleTip, Utils_Transform.GetCanvasRectTransform(), new Vector2(20, 50), out safeShift))
        {
            pos += safeShift;
        }
        HaveTittleTip.anchoredPosition = pos;

        if (arrowPos == Vector2.zero)
        {
            HaveTittleArrow.gameObject.SetActive(false);
        }
        else
        {
            HaveTittleArrow.gameObject.SetActive(true);
            HaveTittleArrow.transform.localPosition = arrowPos-safeShift ;
            if (arrowPos.y > 0)
            {
                HaveTittleArrow.transform.localEulerAngles = new Vector3(0, 0, 180);
            }
            else
            {
                HaveTittleArrow.transform.localEulerAngles = Vector3.zero;
            }
        }
        // This overload turns the icon row on and rebuilds its contents on every call.
        Transform Infoicon = HaveTittleTip.transform.Find("Image/InfoIcons");
        Infoicon.gameObject.SetActive(true);
        Transform ammoIcon= Infoicon.Find("ammoSlot");
        // Active Button objects under InfoIcons are destroyed before new icons are added. Destroy
        // takes effect at the end of the frame, so the old objects still exist during this call.
        var allButtons = Infoicon.GetComponentsInChildren<Button>();
        foreach (var item in allButtons)
        {
            Destroy(item.gameObject);
        }
        // -1 and 0 both hide the ammo slot. 99 shows "X", and any other value shows its number, so
        // 5 shows "5".
        if (ammo == -1 || ammo == 0)
        {
            ammoIcon.gameObject.SetActive(false);
        }
        else
        {
            ammoIcon.gameObject.SetActive(true);
            string ammoText = ammo == 99 ? "X" : ammo.ToString();
            ammoIcon.transform.Find("Text").GetComponent<Text>().text = ammoText;
        }
        if (highActionIDs != null && highActionIDs.Length>0)
        {
            foreach (int id in highActionIDs)
            {
                // One condition prefab is created under InfoIcons per id. Its image is loaded from
                // the "icons" bundle by the id's IconName, and its Text child is hidden so only
                // the icon shows.
                GameObject go = PrefabManager.Instance.GetConditionPrefab(Vector3.zero, Vector3.one, Infoicon);
                go.transform.Find("Image").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("icons", HighActionDictionary.GetParam(id).IconName);
                go.transform.Find("Text").gameObject.SetActive(false);
            }
        }

        if (upgradeStr != null)
        {
            HaveTittleUpgradeTitle.text = upgradeTitleText;
            HaveTittleUpgradeText.text = upgradeStr;
            HaveTittleUpgradeImage.sprite = tipImages[2];
            HaveTittleUpgradeImage.SetNativeSize();
            HaveTittleUpgradeTransform.gameObject.SetActive(true);
            HaveTittleUpgradeTransform.anchoredPosition = pos + new Vector2(0, -tipImages[2].rect.height - 20);
            // The upgrade panel's icon row is rebuilt the same way as the base row: Buttons are
            // cleared first, then the ammo slot and condition icons are filled.
            Transform upgradeInfoicon = HaveTittleUpgradeTransform.Find("Image/InfoIcons");
            Transform upgradeammoIcon = upgradeInfoicon.Find("ammoSlot");
            var upgradeallButtons = upgradeInfoicon.GetComponentsInChildren<Button>();
            foreach (var item in upgradeallButtons)
            {
                Destroy(item.gameObject);
            }
            // The upgrade ammo slot is hidden when upgradeAmmo is -1, or when both the base and
            // upgrade values are 0; in every other case it is shown, with 99 as "X".
            if (upgradeAmmo == -1 || (upgradeAmmo == 0 && ammo==0) )
            {
                upgradeammoIcon.gameObject.SetActive(false);
            }
            else
            {
                upgradeammoIcon.gameObject.SetActive(true);
                string upgradeAmmoText = upgradeAmmo == 99 ? "X" : upgradeAmmo.ToString();
                upgradeammoIcon.transform.Find("Text").GetComponent<Text>().text = upgradeAmmoText;
                if (upgradeAmmo != ammo)
                {
                    upgradeammoIcon.transform.Find("Text").GetComponent<Text>().color = Utils_Color.Black_Text;
                }
                else
                {
                    upgradeammoIcon.transform.Find("Text").GetComponent<Text>().color = Utils_Color.Black_Text;
                }
            }

            // As with the base row, null or empty arrays add no icons, and duplicate ids add
            // duplicate icons.
            if (upgradeHighActionIDs != null && upgradeHighActionIDs.Length > 0)
            {
                foreach (int id in upgradeHighActionIDs)
                {
                    GameObject go = PrefabManager.Instance.GetConditionPrefab(Vector3.zero, Vector3.one, upgradeInfoicon);
                    go.transform.Find("Image").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("icons", HighActionDictionary.GetParam(id).IconName);
                    go.transform.Find("Text").gameObject.SetActive(false);
                }
            }
        }
        else
        {
            HaveTittleUpgradeTransform.gameObject.SetActive(false);
        }
        canClose = false;
        closeCount = Time.time;

        this.autoClose = autoClose;
    }


    /// <summary>
    /// Meant for selection callbacks: state false hides the tip, and true leaves it as it is.
    /// </summary>
    public static void OnUnselectElement(bool state, GameObject gb)
    {
        if (!state)
        {
            HideTip();
        }
    }

    /// <summary>
    /// Does nothing while isInit is false, so static callers can call it before the view exists.
    /// </summary>
    public static void HideTip()
    {
        if(isInit)
            Instance.Hide();
    }

    /// <summary>
    /// Trace: a press at t = 3.00 sets canClose and closeCount = 3.00. The first frame after 3.10
    /// hides the view. The close test runs before the press test, so a frame with a press cannot
    /// close on that same press. Each new press before the deadline restarts the 0.1 second wait.
    /// Update stops running once the object is inactive.
    /// </summary>
    private void Update()
    {
        if(autoClose)
        {
            if (canClose&&Time.time>closeCount+0.1f)
            {
                Hide();
            }
            if (InputHelper.MouseDownOrTouchPoint())
            {
                canClose = true;
                closeCount = Time.time;
            }
        }
    }

    /// <summary>
    /// The arrow of the titled layout goes to anchored (0, 0); the result does not depend on
    /// TriggerPos.
    /// </summary>
    public void CalArrowPos(Vector2 TriggerPos)
    {
        HaveTittleArrow.rectTransform.anchoredPosition = new Vector2(0, 0) ;
    }

    public override void Close()
    {
        base.Close(); 
    }

    /// <summary>
    /// Hide only deactivates the object and leaves isInit unchanged, so the next ShowTip
    /// reactivates the view instead of calling Open, unlike Close, which goes through the base
    /// class.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
