using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Click sound of the button on the same object: clipName is played through AudioManager (a short
/// alias such as "button1" or a path under Sounds/). A disabled component plays nothing.
/// </summary>
public class PlaySounds : MonoBehaviour
{
    public string clipName = "button1";

    private void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(Play);
        }
    }

    private void Play()
    {
        if (enabled && !string.IsNullOrEmpty(clipName))
        {
            SingletonComponent<AudioManager>.Instance.SoundPlay(clipName);
        }
    }
}
