/*
 * Keeps the chosen language id, applies a new one through LocalizationManager, saves the id it
 * returns and reloads scene 1.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class Setlanguage : MonoBehaviour
{
    public int langeuageID;
    // Use this for initialization
    void Start()
    {
        langeuageID = Global.SingleDatas.GetValue("langeuageID");
    }
    public void SetLanguage(int id)
    {
        // The manager's returned id is what gets stored, not the requested one.
        langeuageID = SingletonComponent<LocalizationManager>.Instance.SetLanguage(id);
        Global.SingleDatas.SetData("langeuageID", langeuageID);
        SceneManager.LoadScene(1, LoadSceneMode.Single);
    }
}
