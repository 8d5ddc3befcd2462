using UnityEngine;
using UnityEngine.SceneManagement;

//--------------------------------------------------
public class GamePlayDataMgr : MonoBehaviour
{
    //	World map的那个文件名
    public const string Level_World = "Level_World";
}
