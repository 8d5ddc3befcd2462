/*
 * Plays short sound effects and one background music track, and keeps volume and mute settings in
 * PlayerPrefs. Each effect takes an AudioSource from a PrefabPool, parented under this object so
 * the volume and mute setters reach it through GetComponentsInChildren, and a coroutine returns it
 * to the pool once its clip ends. Music plays on one current BGMAudioSource: switching tracks
 * fades the old source out, schedules its destruction and fades a fresh source in. Clips load from
 * Resources under Sounds/, and effect clips are cached by resolved path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : SingletonComponent<AudioManager>
{
    /// <summary>
    /// Picks the loader in GetAudioClip; only CLIP loads anything, so AB makes that method return
    /// null.
    /// </summary>
    private enum eResType
    {
        AB,
        CLIP
    }
    /// <summary>
    /// Effect clip cache keyed by resolved path; a null result is cached too, so a missing clip is
    /// not looked up again.
    /// </summary>
    Dictionary<string, AudioClip> AudioDictionary;

    AudioSource BGMAudioSource;
    PrefabPool AudioSourcePool;

    /// <summary>
    /// Volumes use a 0 to 100 scale and are divided by 100 before reaching an AudioSource; Awake
    /// overwrites these starting values.
    /// </summary>
    float soundVolume = 1;
    float bgmVolume = 1;

    /// <summary>
    /// True means muted.
    /// </summary>
    bool bgmMuteState;
    bool soundsMuteState;

    public float SoundVolume
    {
        get {  return soundVolume; }
        set
        {
            soundVolume = value;
            foreach (AudioSource soundSource in GetAllSoundSources())
            {
                // For example, a value of 80 gives each pooled source a volume of 0.8; only the
                // truncated integer is saved.
                soundSource.volume = value / 100;
            }
            PlayerPrefs.SetInt("SoundsVolume", (int)value);
        }
    }
    public float BgmVolume
    {
        get { return bgmVolume; }
        set
        {
            bgmVolume = value;
            // Works on whichever source is current, so BGMAudioSource must exist first, which is
            // why Awake creates it before setting this property.
            BGMAudioSource.GetComponent<VolumeGradient>().VolumeGradientControl(value / 100, 0);
            PlayerPrefs.SetInt("BgmVolume",(int)value);
        }
    }
    public bool BgmMuteState
    {
        get { return bgmMuteState; }
        set
        {
            bgmMuteState = value;
            BGMAudioSource.mute = value;
            PlayerPrefs.SetInt("BgmMuteState",bgmMuteState?1:0);
        }
    }
    public bool SoundsMuteState
    {
        get { return soundsMuteState; }
        set
        {
            soundsMuteState = value;
            foreach (AudioSource soundSource in GetAllSoundSources())
            {
                soundSource.mute = value;
            }
            PlayerPrefs.SetInt("SoundsMuteState", soundsMuteState ? 1 : 0);
        }
    }

    void Awake()
    {
        AudioDictionary = new Dictionary<string, AudioClip>();
        BGMAudioSource = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/Audio Source", Vector3.zero, Vector3.one).GetComponent<AudioSource>();
        BGMAudioSource.gameObject.AddComponent<VolumeGradient>();
        AudioSourcePool = new PrefabPool(Resources.Load("Prefab/ViewElement/Audio Source") as GameObject,OnGet);
        // A missing key returns 1, so both channels start muted on first run, while missing
        // volumes read as 0.
        int bgmState = PlayerPrefs.GetInt("BgmMuteState",1);
        int soundState = PlayerPrefs.GetInt("SoundsMuteState", 1);
        BgmVolume = PlayerPrefs.GetInt("BgmVolume");
        SoundVolume = PlayerPrefs.GetInt("SoundsVolume");
        // A stored 0 leaves the field false without calling the setter, so nothing is written
        // back.
        if (bgmState==1)
        {
            BgmMuteState = true;
        }
        if (soundState == 1)
        {
            SoundsMuteState = true;
        }
    }

    private void OnGet(GameObject gameObject)
    {
        // Parenting under the manager is what lets GetAllSoundSources, and so the volume, mute and
        // pause calls, reach pooled sources.
        gameObject.transform.parent = transform;
    }


    public void SoundPlay(string audioname, float delay = 0)
    {
        // Short aliases map to their folder paths; any other name is used as given, relative to
        // Sounds/.
        switch (audioname)
        {
            case "coin":
                audioname = "VFX COMMONS/coin";
                break;
            case "button1":
                audioname = "BUTTONS/button1";
                break;
            case "button2":
                audioname = "BUTTONS/button2";
                break;
            case "button3":
                audioname = "BUTTONS/button3";
                break;
            default:
                break;
        }

        if (!AudioDictionary.ContainsKey(audioname))
        {
            AudioDictionary.Add(audioname, GetAudioClip(audioname));
        }
        AudioClip audioClip = AudioDictionary[audioname];
        if (audioClip != null)
        {
            // For example, SoundVolume 50 plays the clip at 0.5.
            PlayClip(audioClip, delay, SoundVolume * 0.01f);
        }
    }
    public void SoundPause(string audioname)
    {
    }
    public void SoundAllPause(bool state)
    {
        // Passing true resumes every child source with Play, false pauses them.
        if (AudioSourcePool != null && AudioSourcePool.countAll > 0)
        {
            foreach (AudioSource soundSource in GetAllSoundSources())
            {
                if (state)
                    soundSource.Play();
                else
                    soundSource.Pause();
            }
        }          
    }
    private AudioSource[] GetAllSoundSources()
    {
        return transform.GetComponentsInChildren<AudioSource>();
    }

    public void BGMPlay(string path, float volume = 1)
    {
        // For example, volume 1 with bgmVolume 50 becomes 0.5. The path must contain a '/', and
        // the part after the first one is compared with the current clip name, so "BGM/main" is
        // skipped while a clip named main is playing.
        volume *= bgmVolume * 0.01f;
        string filename = path.Split('/')[1];
        if (BGMAudioSource != null)
        {
            if (BGMAudioSource.clip != null && BGMAudioSource.clip.name == filename)
            {
                return;
            }
            BGMAudioSource.volume = volume;
            VolumeGradient volumeGradient = BGMAudioSource.GetComponent<VolumeGradient>();
            // Fades the old track to silence with a duration argument of 2 while the new one is
            // being created.
            volumeGradient.VolumeGradientControl(0, 2);
            volumeGradient.SetDestroyTime(6);//旧音乐销毁时间
        }

        BGMAudioSource = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/Audio Source", Vector3.zero, Vector3.one).GetComponent<AudioSource>();
        BGMAudioSource.mute = BgmMuteState;
        // The new source starts silent and is brought up to the target volume by its own
        // VolumeGradient below, which gives a crossfade.
        BGMAudioSource.volume = 0;
        VolumeGradient volumeGradientInstance = BGMAudioSource.gameObject.AddComponent<VolumeGradient>();

        if (path != null)
        {
            AudioClip clip = GetAudioClip(path);
            if (clip != null)
            {
                PlayLoopBGMAudioClip(clip,volume);
            }
        }
        volumeGradientInstance.VolumeGradientControl(volume, 1);
    }

    public void BGMPlayBattle(string path, float volume = 1)
    {
        volume *= bgmVolume * 0.01f;
        string filename = path.Split('/')[1];
        if (BGMAudioSource != null)
        {
            if (BGMAudioSource.clip != null && BGMAudioSource.clip.name == filename)
            {
                return;
            }
            BGMAudioSource.volume = volume;
            VolumeGradient volumeGradient = BGMAudioSource.GetComponent<VolumeGradient>();
            // The only difference from BGMPlay: the old track fades with a duration argument of 0,
            // not 2.
            volumeGradient.VolumeGradientControl(0, 0);
            volumeGradient.SetDestroyTime(6);
        }

        BGMAudioSource = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/Audio Source", Vector3.zero, Vector3.one).GetComponent<AudioSource>();
        BGMAudioSource.mute = BgmMuteState;
        BGMAudioSource.volume = 0;
        VolumeGradient volumeGradientInstance = BGMAudioSource.gameObject.AddComponent<VolumeGradient>();

        if (path != null)
        {
            AudioClip clip = GetAudioClip(path);
            if (clip != null)
            {
                PlayLoopBGMAudioClip(clip, volume);
            }
        }
        volumeGradientInstance.VolumeGradientControl(volume, 1);
    }

    public void BGMPause()
    {
        if(BGMAudioSource!=null)
        {
            BGMAudioSource.Pause();
        }
    }

    public void BGMStop()
    {
        if (BGMAudioSource != null && BGMAudioSource.gameObject)
        {
            BGMAudioSource.Stop();
        }
    }

    public void BGMReplay()
    {
        if (BGMAudioSource != null)
        {
            BGMAudioSource.Play();
        }
    }


    private AudioClip GetAudioClip(string audioname, eResType type = eResType.CLIP)
    {
        AudioClip audioClip = null;
        switch (type)
        {
            case eResType.AB:
                break;
            case eResType.CLIP:
                audioClip = GetResAudioClip(audioname);
                break;
            default:
                break;
        }
        return audioClip;
    }
    IEnumerator GetAbAudioClip(string audioname)
    {
        yield return null;
    }
    AudioClip GetResAudioClip(string audioname)
    {
        // Returns null when nothing at that path is an AudioClip; for example "coin" loads
        // Sounds/VFX COMMONS/coin.
        return Resources.Load("Sounds/"+audioname) as AudioClip;
    }


    void PlayOnceBGMAudioClip(AudioClip audioClip, float volume = 1, string name = null)
    {
        PlayBGMAudioClip(audioClip, volume, false, name == null ? "BGMSound" : name);
    }
    void PlayLoopBGMAudioClip(AudioClip audioClip, float volume = 1, string name = null)
    {
        PlayBGMAudioClip(audioClip, volume, true, name == null ? "LoopSound" : name);
    }
    void PlayBGMAudioClip(AudioClip audioClip, float volume = 1, bool isloop = false, string name = null)
    {
        if (audioClip == null)
        {
            return;
        }
        // Plays on the current BGMAudioSource with looping on and pitch reset to 1.
        var audio = BGMAudioSource;
        audio.clip = audioClip;
        audio.loop = true;
        audio.pitch = 1f;
        audio.Play();
    }

    void PlayClip(AudioClip audioClip, float delay = 0, float volume = 1, string name = null)
    {
        if (audioClip == null)
        {
            return;
        }
        var go = AudioSourcePool.Get();
        var audio = go.GetComponent<AudioSource>();
        audio.pitch = 1f;
        // Pooled sources are reused, so every setting a previous sound might have left is applied
        // again here.
        audio.mute = SoundsMuteState;
        audio.volume = volume;
        audio.clip = audioClip;

        audio.PlayDelayed(delay);
        // The coroutine runs on this manager, so the source is released even though it belongs to
        // the pool.
        StartCoroutine(PlayClipEnd(audio, audioClip, delay));
    }
    IEnumerator PlayClipEnd(AudioSource source, AudioClip audioclip, float delay)
    {
        // Waits for the delay plus the clip length in real time, as the sound plays whatever
        // Time.timeScale is, before returning the source.
        if (audioclip != null)
            yield return new WaitForSecondsRealtime(delay + audioclip.length);
        // Stops the source before it goes back to the pool, so a reused source carries no sound
        // over.
        source.Stop();
        AudioSourcePool.Release(source.gameObject);
    }
}
