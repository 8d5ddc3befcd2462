/*
 * Sets up a settings panel the first time it opens. It finds child controls by fixed hierarchy
 * paths, fills the toggles and sliders from AudioManager, and wires their change events back to
 * it. Every open then reloads the background and the language flag sprite before calling the base
 * Open. The language buttons step LocalizationManager through IDs 1 to 9 with wraparound and
 * redraw the flag. Open stores the callback it is given, and Close runs it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class SetView : ViewBase<SetView>
{
    public Toggle BgmMuteToggle;
    public Toggle SoundsMuteToggle;
    public Slider BgmVolumeSlider;
    public Slider SoundsVolumeSlider;

    Button Button_Back;
    Button Button_Quit;
    Button Button_Rate;
    Button Button_AboutUs;
    Button Button_Restore;
    Button Button_Glossary;
    Button Button_Language;
    Button Button_PreLanguage;
    Button Button_NextLanguage;
    Text VersionText;

    /// <summary>
    /// Replaced on every Open call, even when the argument is null, so only the most recent caller
    /// is notified on Close.
    /// </summary>
    UnityAction OnClose;
    public override void Open(UnityAction OnClose = null)
    {
        this.OnClose = OnClose;

        // Lookups and listener hookups run only while isInit is false. Running them again would
        // add duplicate listeners, so one click would fire a handler several times.
        if (!isInit)
        {
            BgmMuteToggle = transform.Find("BodyPanel/Panel/Panel_Music/Toggle").GetComponent<Toggle>();
            SoundsMuteToggle = transform.Find("BodyPanel/Panel/Panel_Sound/Toggle").GetComponent<Toggle>();
            BgmVolumeSlider = transform.Find("BodyPanel/Panel/Panel_Music/Slider").GetComponent<Slider>();
            SoundsVolumeSlider = transform.Find("BodyPanel/Panel/Panel_Sound/Slider").GetComponent<Slider>();
            VersionText = transform.Find("BodyPanel/Version").GetComponent<Text>();
            // The control values are seeded before any listener is attached, so setting them here
            // does not echo back into AudioManager.
            BgmMuteToggle.isOn = AudioManager.Instance.BgmMuteState;
            SoundsMuteToggle.isOn = AudioManager.Instance.SoundsMuteState;
            BgmVolumeSlider.value = AudioManager.Instance.BgmVolume;
            SoundsVolumeSlider.value = AudioManager.Instance.SoundVolume;
            BgmMuteToggle.onValueChanged.AddListener(Event_BgmMute);
            SoundsMuteToggle.onValueChanged.AddListener(Event_SoundsMute);
            BgmVolumeSlider.onValueChanged.AddListener(Event_BgmVolume);
            SoundsVolumeSlider.onValueChanged.AddListener(Event_SoundsVolume);

            Button_Back = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
            Button_Language = transform.Find("BodyPanel/Panel/Button_Language").GetComponent<Button>();
            Button_Quit = transform.Find("BodyPanel/Panel/Button_Quit").GetComponent<Button>();
            Button_Rate = transform.Find("BodyPanel/Panel/Button_Rate").GetComponent<Button>();
            Button_AboutUs = transform.Find("BodyPanel/Panel/Button_AboutUs").GetComponent<Button>();
            Button_Restore = transform.Find("BodyPanel/Panel/Button_Restore").GetComponent<Button>();
            Button_Glossary = transform.Find("BodyPanel/Panel/Button_Glossary").GetComponent<Button>();
            Button_Rate.onClick.AddListener(Rate);
            Button_Back.onClick.AddListener(Close);
            Button_Language.onClick.AddListener(Event_NextLanguage);
            Button_AboutUs.onClick.AddListener(AboutUs);
            Button_Restore.onClick.AddListener(Restore);
            Button_PreLanguage = transform.Find("BodyPanel/Panel/Button_Language/PreLanguage").GetComponent<Button>();
            Button_NextLanguage = transform.Find("BodyPanel/Panel/Button_Language/NextLanguage").GetComponent<Button>();
            Button_PreLanguage.onClick.AddListener(Event_PreLanguage);
            Button_NextLanguage.onClick.AddListener(Event_NextLanguage);
            Button_Glossary.onClick.AddListener(Event_Glossary);
            // The Quit button's role is fixed on the first open. Inside an adventure it gives up
            // the game. Elsewhere it restarts the tutorial and its label key switches to the
            // replay text. Later opens keep whichever binding was made first.
            if (Global.InAdventure)
                Button_Quit.onClick.AddListener(Event_Quit);
            else
            {
                Button_Quit.onClick.AddListener(GameManager.Instance.StartTutorial);
                Button_Quit.transform.Find("Text").GetComponent<LocalizationListener>().Key = "UI_Text_RePlayTutorial";
            }
            VersionText.text = "V " + Global.version;
        }
        // These two lines run on every open, not only the first, so the flag reflects a language
        // that was changed elsewhere since the last open.
        transform.Find("BackgroundImage").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("backgrounds_images", "Market_bk");
        // The sprite name is the prefix plus the current ID, so ID 3 gives "Icon_language03".
        Button_Language.transform.Find("Flag").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element", "Icon_language0" + LocalizationManager.lastLanguageID);
        base.Open();
    }

    void Event_BgmMute(bool state)
    {
        AudioManager.Instance.BgmMuteState = state;
    }

    void Event_SoundsMute(bool state)
    {
        AudioManager.Instance.SoundsMuteState = state;
    }

    /// <summary>
    /// Forcing the toggle off while it is on fires Event_BgmMute(false), so dragging the music
    /// slider also unmutes music before the new volume is stored.
    /// </summary>
    void Event_BgmVolume(float volume)
    {
        BgmMuteToggle.isOn = false;
        AudioManager.Instance.BgmVolume = volume;
    }
    /// <summary>
    /// Same pattern as the music slider: moving it clears the sound mute toggle, which unmutes
    /// sounds through Event_SoundsMute.
    /// </summary>
    void Event_SoundsVolume(float volume)
    {
        SoundsMuteToggle.isOn = false;
        AudioManager.Instance.SoundVolume = volume;
    }

    /// <summary>
    /// Steps forward: ID 4 becomes 5, and 9 or anything higher wraps to 1. The flag is reloaded
    /// from lastLanguageID after SetLanguage returns, so it shows whatever ID that call left in
    /// place.
    /// </summary>
    void Event_NextLanguage()
    {
        if (LocalizationManager.lastLanguageID >= 9)
        {
            LocalizationManager.Instance.SetLanguage(1);
        }
        else
        {
            LocalizationManager.Instance.SetLanguage(LocalizationManager.lastLanguageID + 1);
        }
        Button_Language.transform.Find("Flag").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element", "Icon_language0" + LocalizationManager.lastLanguageID);
    }

    /// <summary>
    /// Steps backward: ID 5 becomes 4, and 1 wraps to 9. The flag is then refreshed the same way as
    /// for the forward step.
    /// </summary>
    void Event_PreLanguage()
    {
        if (LocalizationManager.lastLanguageID == 1)
        {
            LocalizationManager.Instance.SetLanguage(9);
        }
        else
        {
            LocalizationManager.Instance.SetLanguage(LocalizationManager.lastLanguageID - 1);
        }
        Button_Language.transform.Find("Flag").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element", "Icon_language0" + LocalizationManager.lastLanguageID);
    }

    void Event_Glossary()
    {
        GlossaryView.Instance.Open();
    }
    void Rate()
    {
        SDKHelper.Instance.Rate();
    }

    void Restore()
    {
        SDKHelper.Instance.Restore();
    }

    void AboutUs()
    {
        Utils_NetWork.JunpToURL("https://studio.example/");
    }

    /// <summary>
    /// While an adventure is running, the game is given up whether or not a battle is in progress.
    /// Close then runs in every case, which also fires the stored OnClose callback.
    /// </summary>
    void Event_Quit()
    {
        if (Global.InAdventure)
        {
            if (Global.Inbattle)
            {
                GameManager.Instance.GiveUpGame();
            }
            else
            {
                GameManager.Instance.GiveUpGame();
            }
        }
        Close();
    }
    /// <summary>
    /// The caller's callback runs first, while the panel is still open, and the base view closes
    /// afterward.
    /// </summary>
    public override void Close()
    {
        OnClose?.Invoke();
        base.Close();
    }
}
