/*
 * Saves and loads the game file under Unity's persistent data path. Save is serialized to JSON and
 * encrypted with a fixed key, then written as a one-line file. LoadGame decrypts that line back,
 * or, when the file is missing, deletes the .sav files in that folder and returns a newly created
 * Save.
 */
using UnityEngine;
using System.IO;

public class Utils_GameSave : Singleton<Utils_GameSave>
{
    private static string encryptKey = "YOUR_SAVE_KEY";

    /// <summary>
    /// 快速保存，自动访问初始全局参数和玩家数据，不是简易保存
    /// </summary>
    public void QuickSave()
    {
        Save save = new Save();
        save.GetGameData();
        Instance.SaveGame(save);
    }

    /// <summary>
    /// 根据给定数据保存游戏进度，不是简易保存
    /// </summary>
    /// <param name="save"></param>
    public void SaveGame(Save save)
    {
        string[] data = { Utils_Decrypt.Encrypt(
            JsonUtility.ToJson(save), encryptKey) };
        Utils_File.CreateFile(GetSavePath(), Global.SaveFileName, data);
    }

    /// <summary>
    /// 游戏开局，如果存在存档（一次 run），则读取，位置 管理类自动调用
    /// </summary>
    /// <returns></returns>
    public Save LoadGame()
    {
        Save save = null;
        if (File.Exists(GetSavePath() + "/" + Global.SaveFileName))
        {
            // Only the first line is decrypted, matching the one-element array that SaveGame
            // writes.
            string[] data = Utils_File.ReadFileAllLines(GetSavePath(), Global.SaveFileName);
            save = JsonUtility.FromJson<Save>(
                Utils_Decrypt.Decrypt(data[0], encryptKey));
        }
        else
        {
            Utils_File.DeleteAllFile(GetSavePath(), ".sav");
            Debug.Log("No game saved!");
            save = new Save();
            save.CreateNewSave();
        }
        return save;
    }

    public string GetSavePath()
    {
        return Application.persistentDataPath;
    }

}
