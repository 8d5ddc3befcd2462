/*
 * At start, loads the sprite skill_01 from the cards bundle and shows it through CreatImage as a
 * native-size Image on a new child object, named after the sprite and put on the UI layer.
 */
using UnityEngine;
using UnityEngine.UI; // 需要使用UI命名空间

/// <summary>  
/// 读取精灵图集资源示例  
/// </summary>  
public class atlasTest : MonoBehaviour {
    void Start() {
        CreatImage(AssetbundleLoader.Instance.LoadSprite("cards", "skill_01"));
    }

    /// <summary>  
    /// 创建Image控件并挂接精灵  
    /// </summary>  
    /// <param name="sprite"></param>  
    void CreatImage(Sprite sprite) {
        // 新建一个游戏对象  
        GameObject go = new GameObject(sprite.name);
        go.layer = LayerMask.NameToLayer("UI");
        // 将这个游戏对象作为当前脚本挂接对象的孩子  
        go.transform.parent = this.transform;
        // 修正坐标  
        go.transform.localScale = Vector3.one;
        // 添加Image  
        Image image = go.AddComponent<Image>();
        // 设置精灵  
        image.sprite = sprite;
        // 修正精灵尺寸  
        image.SetNativeSize();
    }
}
