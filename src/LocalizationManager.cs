/*
 * Loads one tab-separated translation file into a key-to-text table and refreshes registered
 * listeners when the language changes. Ids 1 to 9 each have a file, 0 follows the device language,
 * and any id without a file loads English. Awake restores the saved id through SetLanguage, which
 * resolves it, rebuilds Table, updates listeners and saves the request. GetParam and AddListener
 * call SetLanguage with lastLanguageID once while the singleton's isInit flag is unset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>  
/// 多语言文件管理器  
/// </summary>  
[Serializable]
public class LocalizationManager : SingletonComponent<LocalizationManager> {

    // 定义一个列表用于存储所有的多语言项  
    Dictionary<string, string> Table;
    /// <summary>
    /// AddListener adds each listener at most once.
    /// </summary>
    public List<LocalizationListener> localizationListeners = new List<LocalizationListener>();
    public const int LanguageCount = 9;
    public LocalizationManager() { }
    /// <summary>
    /// The resolved id last handled. It is static, so it is 0 until Awake sets it, and SetLanguage
    /// compares against it to skip reloads.
    /// </summary>
    public static int lastLanguageID = 0;
    private void Awake() {
        // -1 can't match the saved id, so the call below loads a file even when the saved id is 0.
        lastLanguageID = -1;
        // This key must match the one SetLanguage saves to. With no saved value, 0 is used.
        int savedLanguageID = PlayerPrefs.GetInt("langeuageID", 0);
        SetLanguage(savedLanguageID);
    }
    public int SetLanguage(int languageID) {
        // For the id already resolved this returns at once: no file is read, no listener is
        // updated and nothing is saved.
        if (languageID == lastLanguageID) {
            return lastLanguageID;
        }
        // Kept so that a request of 0 is saved as 0, not as the language it resolved to.
        int requestedID = languageID;
        // Only 0 is mapped from Application.systemLanguage. A device language with no case below
        // leaves it at 0, which the next switch sends to English. Example: on a German device 0
        // becomes 3.
        if (languageID == 0) {
            switch (Application.systemLanguage) {
                case SystemLanguage.Afrikaans:
                    break;
                case SystemLanguage.Arabic:
                    break;
                case SystemLanguage.Basque:
                    break;
                case SystemLanguage.Belarusian:
                    break;
                case SystemLanguage.Bulgarian:
                    break;
                case SystemLanguage.Catalan:
                    break;
                case SystemLanguage.Chinese:
                    languageID = 1;
                    break;
                case SystemLanguage.Czech:
                    break;
                case SystemLanguage.Danish:
                    break;
                case SystemLanguage.Dutch:
                    break;
                case SystemLanguage.English:
                    languageID = 2;
                    break;
                case SystemLanguage.Estonian:
                    break;
                case SystemLanguage.Faroese:
                    break;
                case SystemLanguage.Finnish:
                    break;
                case SystemLanguage.French:
                    languageID = 7;
                    break;
                case SystemLanguage.German:
                    languageID = 3;
                    break;
                case SystemLanguage.Greek:
                    break;
                case SystemLanguage.Hebrew:
                    break;
                case SystemLanguage.Hungarian:
                    break;
                case SystemLanguage.Icelandic:
                    break;
                case SystemLanguage.Indonesian:
                    break;
                case SystemLanguage.Italian:
                    break;
                case SystemLanguage.Japanese:
                    languageID = 8;
                    break;
                case SystemLanguage.Korean:
                    languageID = 6;
                    break;
                case SystemLanguage.Latvian:
                    break;
                case SystemLanguage.Lithuanian:
                    break;
                case SystemLanguage.Norwegian:
                    break;
                case SystemLanguage.Polish:
                    break;
                case SystemLanguage.Portuguese:
                    break;
                case SystemLanguage.Romanian:
                    break;
                case SystemLanguage.Russian:
                    languageID = 4;
                    break;
                case SystemLanguage.SerboCroatian:
                    break;
                case SystemLanguage.Slovak:
                    break;
                case SystemLanguage.Slovenian:
                    break;
                case SystemLanguage.Spanish:
                    languageID = 5;
                    break;
                case SystemLanguage.Swedish:
                    break;
                case SystemLanguage.Thai:
                    break;
                case SystemLanguage.Turkish:
                    break;
                case SystemLanguage.Ukrainian:
                    break;
                case SystemLanguage.Vietnamese:
                    break;
                case SystemLanguage.ChineseSimplified:
                    languageID = 1;
                    break;
                case SystemLanguage.ChineseTraditional:
                    languageID = 9;
                    break;
                case SystemLanguage.Unknown:
                default:
                    break;
            }
        }
        int loadedLanguageID = 0;
        // Ids 1 to 9 load their own file; 0 and any other id load English.
        switch (languageID) {

            case 1: loadedLanguageID = 1;
                LocalizationManager.Instance.InitDictionary(ReadLanguage("Localization/Localization_Chinese.txt"));
                break;
            case 2: loadedLanguageID = 2;
                LocalizationManager.Instance.InitDictionary(ReadLanguage("Localization/Localization_English.txt"));
                break;
            case 3: loadedLanguageID = 3;
                LocalizationManager.Instance.InitDictionary(ReadLanguage("Localization/Localization_German.txt"));
                break;
            case 4: loadedLanguageID = 4;
                LocalizationManager.Instance.InitDictionary(ReadLanguage("Localization/Localization_Russian.txt"));
                break;
            case 5: loadedLanguageID = 5;
                LocalizationManager.Instance.InitDictionary(ReadLanguage("Localization/Localization_Spanish.txt"));
                break;
            case 6: loadedLanguageID = 6;
                LocalizationManager.Instance.InitDictionary(ReadLanguage("Localization/Localization_Korean.txt"));
                break;
            case 7: loadedLanguageID = 7;
                LocalizationManager.Instance.InitDictionary(ReadLanguage("Localization/Localization_French.txt"));
                break;
            case 8: loadedLanguageID = 8;
                LocalizationManager.Instance.InitDictionary(ReadLanguage("Localization/Localization_Japanese.txt"));
                break;
            case 9: loadedLanguageID = 9;
                LocalizationManager.Instance.InitDictionary(ReadLanguage("Localization/Localization_ChineseTraditional.txt"));
                break;
            default: loadedLanguageID = 2;
                LocalizationManager.Instance.InitDictionary(ReadLanguage("Localization/Localization_English.txt"));
                break;
        }

        //通知UI的listener已经改变语言
        for (int i = 0; i < localizationListeners.Count; i++) {
            // Listeners whose key is blank or missing from the new table keep their old text.
            if (localizationListeners[i].Key != null && localizationListeners[i].Key.Trim() != string.Empty && Table.ContainsKey(localizationListeners[i].Key)) {
                localizationListeners[i].UpdateText(GetParam(localizationListeners[i].Key));
            }
        }
        // lastLanguageID keeps the id resolved from the device; the requested id is saved, so a
        // saved 0 keeps following the system language at later starts.
        lastLanguageID = languageID;
        PlayerPrefs.SetInt("langeuageID", requestedID);
        // This names the file that was loaded, so it can differ from lastLanguageID. For example,
        // an unmapped device language or id 12 loads English and returns 2, while 0 or 12 is
        // stored.
        return loadedLanguageID;
    }

    //把文件中的字符串转化为字典  
    void InitDictionary(string[] values) {
        // A fresh dictionary is built, so no entry from the previous language survives.
        Table = new Dictionary<string, string>();
        for (int i = 0; i < values.Length; i++) {
            // Each line is key, tab, text; any further columns are ignored.
            string[] s = values[i].Split('\t');
            try {
                // Turns the written two-character sequence backslash n into a real line break.
                s[1] = s[1].Replace("\\n", "\n");
                AddParam(s[0], s[1]);
            }
            catch (System.Exception e) {
                // A line without a tab has no s[1]; the index error is logged and that line is
                // skipped.
                Debug.Log(e);
            }
        }
    }

    //添加一个（键值，值）对  
    void AddParam(string key, string value) {
        if (string.IsNullOrEmpty(key))
            return;
        // On a duplicate key the first text stays and the later one is reported.
        if (Table.ContainsKey(key)) {
            Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
            return;
        }
        Table.Add(key, value);
    }
    string _GetParam(string key) {
        if (key != null && key.Trim() != string.Empty && Table.ContainsKey(key)) {
            return Table[key];
        }
        // A missing, blank or null key is returned as given, so callers get the key itself as the
        // text.
        return key;
    }
    //查找参数  
    public static string GetParam(string key) {
        // Because SetLanguage returns early for a matching id, this reloads nothing when
        // lastLanguageID already holds the resolved id.
        if (!SingletonComponent<LocalizationManager>.isInit) {
            SingletonComponent<LocalizationManager>.Instance.SetLanguage(lastLanguageID);
            SingletonComponent<LocalizationManager>.isInit = true;
        }
        return SingletonComponent<LocalizationManager>.Instance._GetParam(key);
    }



    //在UI中添加Listener，用于切换语言通知
    public bool AddListener(LocalizationListener listener) {
        // The same one-time step as in GetParam, taken before the listener is registered.
        if (!SingletonComponent<LocalizationManager>.isInit) {
            SingletonComponent<LocalizationManager>.Instance.SetLanguage(lastLanguageID);
            SingletonComponent<LocalizationManager>.isInit = true;
        }
        if (!localizationListeners.Contains(listener)) {
            localizationListeners.Add(listener);
        }
        // This runs even for a listener that is already registered. Unlike the loop in
        // SetLanguage, it doesn't filter out keys missing from Table, so such a listener is passed
        // its own key.
        listener.UpdateText(GetParam(listener.Key));
        // Returns false whether or not the listener was added.
        return false;
    }
    public bool RemoveListener(LocalizationListener listener) {
        bool removed = false;
        // Returns true only when the listener was present and got removed.
        if (localizationListeners.Contains(listener)) {
            removed = localizationListeners.Remove(listener);
        }
        return removed;
    }

    //每种语言一个文件，切换语言只要换一个文件即可
    public static string[] ReadLanguage(string path) {
        // 获取的是文件文件路径不是文件夹路径  
        return Utils_File.ReadStreamingAssetAllLines(path);
    }
}
