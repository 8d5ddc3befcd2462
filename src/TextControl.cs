/*
 * Sets a label that may carry an icon. A name in square brackets is cut from the string, loaded as
 * a sprite and shown beside the text, and the text is moved and right-aligned to make room. The
 * text goes through the localization listener when the Text child has one and is otherwise written
 * directly. The second overload also sets the colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextControl : MonoBehaviour {

    private LocalizationListener localListener;
    private Text text;
    private Image icon;
    /// <summary>
    /// Caches the children named Text and Image, which both SetText overloads assume exist.
    /// </summary>
    private void Awake()
    {
        text = transform.Find("Text").GetComponent<Text>();
        icon = transform.Find("Image").GetComponent<Image>();
        localListener = transform.Find("Text").GetComponent<LocalizationListener>();
    }

    public void SetText(string str)
    {
        // For example, "UI_Gold[GoldCoin_Icon]" gives start 7 and end 21, so the image name runs
        // from index 8 for 13 characters ("GoldCoin_Icon") and the text becomes "UI_Gold".
        // Anything after the closing bracket is dropped.
        int start = str.IndexOf('[');
        int end = str.IndexOf(']');
        string imagename = null;
        if (start != -1 && end != -1)
        {
            imagename = str.Substring(start+1, end - start-1);
            str = str.Substring(0, start);
        }

        if (imagename != null)
        {
            icon.enabled = true;
            icon.sprite = AssetbundleLoader.Instance.LoadSprite("element", imagename);
            // Narrows the text rect by 110 and moves it 55 left to leave room for the icon. The
            // else branch resets both to zero, so a reused label loses the offset.
            text.rectTransform.anchoredPosition = new Vector2(-55,0);
            text.rectTransform.sizeDelta = new Vector2(-110,0);
            text.alignment = TextAnchor.MiddleRight;
        }
        else
        {
            icon.enabled = false;
            text.rectTransform.anchoredPosition = new Vector2(0,0);
            text.rectTransform.sizeDelta = new Vector2(0,0);
            text.alignment = TextAnchor.MiddleCenter;
        }

        // With no LocalizationListener on the Text child, str is shown as written.
        if (localListener != null)
        {
            localListener.Key = str;
        }
        else
        {
            text.text = str;
        }
    }

    /// <summary>
    /// Uses the same bracket parsing and layout as SetText(string), then applies the given colour
    /// to the text.
    /// </summary>
    public void SetText(string str, Color color)
    {
        int start = str.IndexOf('[');
        int end = str.IndexOf(']');
        string imagename = null;
        if (start != -1 && end != -1)
        {
            imagename = str.Substring(start + 1, end - start - 1);
            str = str.Substring(0, start);
        }

        if (imagename != null)
        {
            icon.enabled = true;
            icon.sprite = AssetbundleLoader.Instance.LoadSprite("element", imagename);
            text.rectTransform.anchoredPosition = new Vector2(-55, 0);
            text.rectTransform.sizeDelta = new Vector2(-110, 0);
            text.alignment = TextAnchor.MiddleRight;
        }
        else
        {
            icon.enabled = false;
            text.rectTransform.anchoredPosition = new Vector2(0, 0);
            text.rectTransform.sizeDelta = new Vector2(0, 0);
            text.alignment = TextAnchor.MiddleCenter;
        }

        text.color = color;
        if (localListener != null)
        {
            localListener.Key = str;
        }
        else
        {
            text.text = str;
        }
    }
}
