using System.IO;
using Xunit;

/// <summary>
/// Issue 22: the menu's settings. The language buttons change every live text at once (and a tip
/// shown again after it), the music slider and the sound toggle change the audio, and all of it is
/// kept (PlayerPrefs) after a restart.
/// </summary>
public class SettingsTests
{
    [Fact]
    public void LanguageAndVolumeChangeAtOnceAndStayAfterARestart()
    {
        string dir = TutorialTests.FinishedTutorialDataDir();
        using (HostProcess host = new HostProcess(dir))
        {
            // An achievement's tip seen in English, then the language is changed behind it.
            host.Click("Top/AchievementsButton");
            host.Send("click " + host.Items("AchievementItem(Clone)")[7]);
            Assert.Contains("\"New Crew\"", host.Screen);
            host.Send("tap");
            host.Click("Top/SetButton");
            Assert.Contains("\"Captain\"", host.Screen);
            Assert.Contains("\"Replay tutorial\"", host.Screen);

            // English (2) back to Chinese (1): the menu behind and the settings change together.
            host.Click("Button_Language/PreLanguage");
            Assert.Contains("\"船长\"", host.Screen);
            Assert.Contains("\"重玩教程\"", host.Screen);
            Assert.DoesNotContain("\"Captain\"", host.Screen);

            // A fresh profile starts muted at volume 0; moving the music slider unmutes the music.
            Assert.Contains("toggle on BodyPanel/Panel/Panel_Music/Toggle", host.Screen);
            host.Send("slide " + host.Item("Panel_Music/Slider") + " 70");
            Assert.Contains("toggle off BodyPanel/Panel/Panel_Music/Toggle", host.Screen);
            host.Send("toggle " + host.Item("Panel_Sound/Toggle") + " off");
            host.Click("BodyPanel/Button_Back");
            Assert.DoesNotContain("[SetView]", host.Screen);
            host.Send("click " + host.Items("AchievementItem(Clone)")[7]);
            Assert.Contains("\"新船员\"", host.Screen);
        }
        string prefs = File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt"));
        Assert.Contains("langeuageID\t1", prefs);
        Assert.Contains("BgmVolume\t70", prefs);

        using (HostProcess host = new HostProcess(dir))
        {
            Assert.Contains("\"船长\"", host.Screen);
            host.Click("Top/SetButton");
            Assert.Contains("\"重玩教程\"", host.Screen);
            Assert.Contains("slider 70 BodyPanel/Panel/Panel_Music/Slider", host.Screen);
            Assert.Contains("toggle off BodyPanel/Panel/Panel_Music/Toggle", host.Screen);
            Assert.Contains("toggle off BodyPanel/Panel/Panel_Sound/Toggle", host.Screen);
        }
    }
}
