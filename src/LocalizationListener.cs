using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits beside a UI Text and shows the translation of Key. A key with no translation shows as
/// itself, so plain numbers and prices can be set as keys too. The listener registers with
/// LocalizationManager, which rewrites the text when the language changes, and leaves when it is
/// destroyed.
/// </summary>
public class LocalizationListener : MonoBehaviour
{
    [SerializeField]
    private string key;

    /// <summary>
    /// Setting the key shows its translation at once, so the Text's size can be read right after.
    /// </summary>
    public string Key
    {
        get
        {
            return key;
        }
        set
        {
            key = value;
            UpdateText(LocalizationManager.GetParam(key));
        }
    }

    private void Awake()
    {
        // A Text placed with its key typed in and no Key set yet uses that text as the key.
        if (string.IsNullOrEmpty(key))
        {
            key = GetText().text;
        }
        SingletonComponent<LocalizationManager>.Instance.AddListener(this);
    }

    private void OnDestroy()
    {
        SingletonComponent<LocalizationManager>.Instance.RemoveListener(this);
    }

    /// <summary>
    /// Writes the already translated text.
    /// </summary>
    public void UpdateText(string text)
    {
        GetText().text = text;
    }

    public void SetColor(Color color)
    {
        GetText().color = color;
    }

    public void SetAnchor(TextAnchor anchor)
    {
        GetText().alignment = anchor;
    }

    public Text GetText()
    {
        return GetComponent<Text>();
    }
}
