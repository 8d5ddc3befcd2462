/*
 * Queues unlocked achievements and shows them one at a time as a short-lived badge widget.
 * AddUnlockInfo opens the view and appends to the queue. When nothing is current, Update takes the
 * head of the queue and passes it to ShowAchievement, or closes the view if the queue is empty.
 * ShowAchievement stamps VisibleStartTime and bumps the "UnlockNewAchievement" counter in
 * Global.SingleDatas. CheckNewAchievementTip turns that counter into a notice on PlayerStateView.
 */
using DG.Tweening;
using SuperScrollView;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementUnlockView : ViewBase<AchievementUnlockView>
{

    Image Image;
    List<Achievement> UnlockAchievements;
    Achievement current;

    float VisibleStartTime;

    float VisibleInterval = 2f;
    
    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        if (!isInit)
        {
            UnlockAchievements = new List<Achievement>();
            Image = transform.Find("Image/Image").GetComponent<Image>();
            Image.gameObject.SetActive(false);
     
        }
        base.Open(OnInit);
    }


    public void AddUnlockInfo(Achievement achievement)
    {
        // Open runs before Add, so the queue list exists even on the very first call.
        Open();
        UnlockAchievements.Add(achievement);
    }

    public void Update()
    {
        if(current == null)
        {
            if(UnlockAchievements.Count > 0)
            {
                current = UnlockAchievements[0];
                UnlockAchievements.RemoveAt(0);
                ShowAchievement(current);
            }
            else
            {
                Close();
            }
        }

        // Runs every frame: with VisibleInterval 2, an achievement shown at time 10 is cleared
        // once Time.time passes 12, while its widget is destroyed at 11.
        if (Time.time > VisibleStartTime + VisibleInterval)
        {
            current = null;
        }
    }

    public static void CheckNewAchievementTip()
    {
        // When outside an adventure or before PlayerStateView is set up, the counter is left as is
        // and reported by a later call.
        if(!Global.InAdventure && ViewBase<PlayerStateView>.isInit)
        {
            if (Global.SingleDatas.GetValue("UnlockNewAchievement") > 0)
            {
                ViewBase<PlayerStateView>.Instance.NewAchievement();
                Global.SingleDatas.SetData("UnlockNewAchievement", 0);
            }
        }

    }
    /// <summary>
    /// 成就解锁提示
    /// </summary>
    public void ShowAchievement(Achievement achievement)
    {
        Global.SingleDatas.AddData("UnlockNewAchievement", 1);
        VisibleStartTime = Time.time;
        GameObject widget = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Achievementsflag",Vector3.zero,Vector3.one,transform);
        widget.transform.Find("Achievement_Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("achievement", achievement.Image);
        Destroy(widget, 1f);
        CheckNewAchievementTip();

    }
}
