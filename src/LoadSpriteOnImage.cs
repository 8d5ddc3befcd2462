/*
 * At start, a non-blank SpriteName is loaded through AssetbundleLoader with an empty bundle name
 * and set on this object's Image, if it has one.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadSpriteOnImage : MonoBehaviour {
    public string SpriteName = string.Empty;
    // Use this for initialization
    void Start() {

        Image img = this.GetComponent<Image>();
        if (img != null && SpriteName.Trim() != string.Empty) {
            img.sprite = AssetbundleLoader.Instance.LoadSprite(string.Empty, SpriteName);
        }
    }

}
