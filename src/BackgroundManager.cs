/*
 * Shows one background at a time as a child of this object, which sits at z 10, clearing earlier
 * children before each load and keeping the newest in lastbg. Backgrounds come from Resources
 * prefabs, with sprites from AssetbundleLoader. The splash screen is parented to the UI canvas
 * instead, so CleanBackGround does not remove it.
 */
using UnityEngine;

public class BackgroundManager : SingletonComponent<BackgroundManager>
{
    GameObject lastbg = null;
    void Awake()
    {
        transform.position = new Vector3(0, 0, 10);
    }
    public GameObject LoadBackGround_Name(string name)
    {
        CleanBackGround();
        lastbg = Instantiate(Resources.Load("Prefab/BackGround/"+name), this.transform) as GameObject;
        return lastbg;
    }
    public void LoadBackGroundSprite_Name(string assetName, string name)
    {
        // The same sprite name already showing is kept, with no reload.
        if(lastbg!=null&&lastbg.name==name)
        {
            return;
        }
        CleanBackGround();
        lastbg = Instantiate(Resources.Load("Prefab/BackGround/Background_sprite"), this.transform) as GameObject;
        // The name is set so the check above can recognise this sprite next time.
        lastbg.name = name;
        lastbg.GetComponent<SpriteRenderer>().sprite = AssetbundleLoader.Instance.LoadSprite(assetName, name);
    }
    public void LoadSingleColorBackGround(string colorStr)
    {
        CleanBackGround();
        lastbg = Instantiate(Resources.Load("Prefab/BackGround/BackGround_SingleColor"), this.transform) as GameObject;
        UnityEngine.Color color;
        ColorUtility.TryParseHtmlString(colorStr,out color);
        lastbg.GetComponent<SpriteRenderer>().color = color;
    }
    public void LoadBackGround_Name_Event(string name)
    {
        CleanBackGround();       

        lastbg = Instantiate(Resources.Load("Prefab/BackGround/BackGround_Event"), this.transform) as GameObject;
        // The frame depends on the current chapter; for example, Global.World 3 loads
        // Chapter3_EventBG, and the prefab's child Background_sprite gets the event image.
        lastbg.transform.GetComponent<SpriteRenderer>().sprite = AssetbundleLoader.Instance.LoadSprite("backgrounds_images", "Chapter" + Global.World + "_EventBG");
        lastbg.transform.Find("Background_sprite").GetComponent<SpriteRenderer>().sprite = AssetbundleLoader.Instance.LoadSprite("events_images", name);
    }
    public GameObject LoadBackGround_Splash(string assetName, string name,string localLogoName)
    {
        // The caller owns the returned object and must remove it, since it is not tracked in
        // lastbg.
        GameObject bg = Instantiate(Resources.Load("Prefab/ViewElement/Background_Splash"), Utils_Transform.GetCanvasRectTransform()) as GameObject;
        bg.name = name;
        bg.transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite = AssetbundleLoader.Instance.LoadSprite(assetName, name);
        bg.transform.Find("Logo").GetComponent<UnityEngine.UI.Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element", localLogoName);
        return bg;
    }
    public void CleanBackGround()
    {
        // Deletes every child of this object, not only lastbg.
        Utils_Transform.DeleteAllChild(this.transform);
    }
}
