/*
 * Maps image names to the asset bundle that holds them, using a tab-separated table loaded the
 * first time GetParam finds Table null. InitDictionary fills Table and gathers the distinct bundle
 * names in AllABName. GetImagesPackageNames turns a list of image names into the distinct bundles
 * to load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteDirectory : Singleton<SpriteDirectory> {

    // 定义一个类用于存图片路径的字典，这个类只允许创建唯一一个对象  
    Dictionary<string, string> Table;
    List<string> AllABName;
    public SpriteDirectory() { }

    // 初始化查找表  
    public void Init() {
        //将从StreamingAssets读取的textAsset转换成数据  
        string[] values = Utils_File.ReadAllLinesAndDecode("Table/SpriteDirectory.txt");
        //初始化  
        InitDictionary(values);
    }

    //把文件中的字符串转化为字典  
    void InitDictionary(string[] values) {
        AllABName = new List<string>();
        Table = new Dictionary<string, string>();
        for (int i = 0; i < values.Length; i++) {
            // Each line is key, tab, bundle name. A line without a tab throws on s[1], is logged
            // and adds nothing.
            string[] s = values[i].Split('\t');
            try {
                s[1] = s[1].Replace("\\n", "\n");
                AddParam(s[0], s[1]);
            }
            catch (Exception e) {
                Debug.Log(e);
            }
            // This runs even when AddParam rejected the key as empty or duplicate, so AllABName
            // may hold bundles that no key in Table points to.
            if (s.Length > 1 && !AllABName.Contains(s[1])) {
                AllABName.Add(s[1]);
            }
        }
    }

    //添加一个（键值，值）对  
    void AddParam(string key, string value) {
        if (string.IsNullOrEmpty(key))
            return;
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
        return key;
    }
    //查找参数  
    public string GetParam(string key) {
        if (Table == null) {
            Init();
        }
        return _GetParam(key);
    }

    public List<string> GetImagesPackageNames(string[] images) {
        List<string> packageNames = new List<string>();
        for (int i = 0; i < images.Length; i++) {
            // Unknown names come back unchanged and so appear as package names themselves; the
            // order follows first appearance.
            string packageName = GetParam(images[i]);
            if (!packageNames.Contains(packageName)) {
                packageNames.Add(packageName);
            }
        }
        return packageNames;
    }
}
