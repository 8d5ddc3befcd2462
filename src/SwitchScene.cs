/*
 * Clicking this object's collider loads sceneName in Single mode, which unloads the scenes already
 * open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchScene : MonoBehaviour
{
    public string sceneName;
   
    public void OnMouseDown()
    {
        SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
    }
}
