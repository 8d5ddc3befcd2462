/*
 * Sets up the in-game settings panel the first time it opens. It finds child controls by hierarchy
 * path, fills the toggles and sliders from AudioManager, and wires their events back to it. Every
 * open reloads the background and the language flag. Unlike the menu panel, Quit is always bound
 * to Event_Quit, whatever the adventure state. The callback given to Open is run by Close before
 * the base close.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class SetViewInGame : ViewBase<SetViewInGame>
{
    public Toggle BgmMuteToggle;
    public Toggle SoundsMuteToggle;
    public Slider BgmVolumeSlider;
    public Slider SoundsVolumeSlider;

    Button Button_Back;
    Button Button_Quit;
    Button Button_Rate;
    Button Button_AboutUs;
    Button Button_Glossary;
    Button Button_Language;
    Button Button_PreLanguage;
    Button Button_NextLanguage;
    /// <summary>
    /// Overwritten on every Open, even with null, so Close notifies only the latest caller.
    /// </summary>
    UnityAction OnClose;
    Text VersionText;
    public override void Open(UnityAction OnClose = null)
    {
        this.OnClose = OnClose;

        // Controls are found and listeners attached only while isInit is false, so repeat opens do
        // not stack duplicate handlers.
        if (!isInit)
        {
            Button_Glossary = transform.Find("BodyPanel/Panel/Button_Glossary").GetComponent<Button>();
            BgmMuteToggle = transform.Find("BodyPanel/Panel/Panel_Music/Toggle").GetComponent<Toggle>();
            SoundsMuteToggle = transform.Find("BodyPanel/Panel/Panel_Sound/Toggle").GetComponent<Toggle>();
            BgmVolumeSlider = transform.Find("BodyPanel/Panel/Panel_Music/Slider").GetComponent<Slider>();
            SoundsVolumeSlider = transform.Find("BodyPanel/Panel/Panel_Sound/Slider").GetComponent<Slider>();
            VersionText = transform.Find("BodyPanel/Version").GetComponent<Text>();


            // Values are assigned before the listeners are added, so this initial sync does not
            // call back into AudioManager.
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
            Button_Rate.onClick.AddListener(Rate);
            Button_Back.onClick.AddListener(Close);
            Button_Language.onClick.AddListener(Event_NextLanguage);
            Button_AboutUs.onClick.AddListener(AboutUs);
            // Bound unconditionally here. Event_QuitInGame itself checks Global.InAdventure each
            // time it is clicked.
            Button_Quit.onClick.AddListener(Event_Quit);
            Button_Glossary.onClick.AddListener(Event_Glossary);
            Button_PreLanguage = transform.Find("BodyPanel/Panel/Button_Language/PreLanguage").GetComponent<Button>();
            Button_NextLanguage = transform.Find("BodyPanel/Panel/Button_Language/NextLanguage").GetComponent<Button>();
            Button_PreLanguage.onClick.AddListener(Event_PreLanguage);
            Button_NextLanguage.onClick.AddListener(Event_NextLanguage);
            VersionText.text = "V " + Global.version;
        }
        transform.Find("BackgroundImage").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("backgrounds_images", "Market_bk");
        // Runs on every open, so the flag shows the current lastLanguageID even if the language
        // changed since the last open, e.g. ID 7 loads "Icon_language07".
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
    /// Setting the toggle to false fires Event_BgmMute(false) when it was on, so adjusting music
    /// volume also unmutes music.
    /// </summary>
    void Event_BgmVolume(float volume)
    {
        BgmMuteToggle.isOn = false;
        AudioManager.Instance.BgmVolume = volume;
    }
    /// <summary>
    /// Same pattern for sounds: moving the slider clears the mute toggle before the volume is
    /// stored.
    /// </summary>
    void Event_SoundsVolume(float volume)
    {
        SoundsMuteToggle.isOn = false;
        AudioManager.Instance.SoundVolume = volume;
    }

    /// <summary>
    /// Forward cycle: 8 becomes 9, and 9 or more wraps to 1. The flag is reloaded from
    /// lastLanguageID after SetLanguage has run.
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
    /// Backward cycle: 2 becomes 1, and 1 wraps to 9. The flag is then refreshed the same way.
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
    /// During an adventure the game is given up in both the battle and non-battle branches. The
    /// panel closes in every case, which runs the OnClose callback.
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

    void Event_Glossary()
    {
        GlossaryView.Instance.Open();
    }
    /// <summary>
    /// The stored callback fires before the base view closes.
    /// </summary>
    public override void Close()
    {
        OnClose?.Invoke();
        base.Close();
    }
}
