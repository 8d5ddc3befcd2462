/*
 * Shows the top bar with gold, repute and a found-items count, and sends its buttons to the
 * settings, collection, achievement and news views. Open looks up the texts and buttons and wires
 * the listeners only while isInit is false, then calls base.Open. Refresh rewrites gold, repute
 * and the achievement count and moves the bar to the end of its sibling list. The collection,
 * achievement and news buttons each open their own view and try to close the other two. The
 * NotEnough and NewAchievement methods place a localized tip at the matching icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class PlayerStateView : ViewBase<PlayerStateView>
{
    Text GoldText;
    Text ReputeText;
    Button SetButton;
    Button CollectButton;
    Button AchievementButton;
    Button NewsButton;

    String titleStr;
    public void Open(String title)
    {
        // Lookups and AddListener calls happen only while isInit is false, so repeated Open calls
        // do not stack listeners.
        if (!isInit)
        {
            ////基础数据
            GoldText = transform.Find("Top/GoldIcon/GoldNum").GetComponent<Text>();
            ReputeText = transform.Find("Top/ReputeIcon/ReputeNum").GetComponent<Text>();
            ///其他功能
            SetButton = transform.Find("Top/SetButton").GetComponent<Button>();
            CollectButton = transform.Find("Top/CollectButton").GetComponent<Button>();
            AchievementButton = transform.Find("Top/AchievementsButton").GetComponent<Button>();
            NewsButton = transform.Find("Top/NewsButton").GetComponent<Button>();
            SetButton.onClick.AddListener(OpenSetView);
            CollectButton.onClick.AddListener(OpenCollectView);
            AchievementButton.onClick.AddListener(OpenAchievementView);
            NewsButton.onClick.AddListener(OpenNewsView);
            // Only IDs strictly between 0 and 9000 count toward the total; for example, 40 such
            // relics and 120 such cards give FoundCount/160.
            int TotalRelicsCount = RelicsDictionary.GetParamList().FindAll(x => x.ID < 9000 && x.ID > 0).Count;
            int TotalCardCount = CardDictionary.GetParamList().FindAll(x => x.ID > 0 && x.ID < 9000).Count;
            transform.Find("Top/CollectionNum").GetComponent<Text>().text = Global.FoundCount + "/" + (TotalRelicsCount + TotalCardCount);
        }

        base.Open();
    }
    public override void Refresh()
    {
        // This text is found by path on each Refresh, while gold and repute use fields set only in
        // Open, so Open must have run before Refresh.
        transform.Find("Top/AchievementsNum").GetComponent<Text>().text = SingletonComponent<AchievementControl>.Instance.UnlockCount + "/" + AchievementDictionary.GetParamList().Count;
        GoldText.text = Global.Gold.ToString();
        ReputeText.text = Global.Repute.ToString();
        // Moving to the last sibling makes Unity UI draw the bar above views under the same
        // parent.
        transform.SetAsLastSibling();
        base.Refresh();
    }
    public void OpenSetView()
    {
        ViewBase<SetView>.Instance.Open();
    }
    public void OpenCollectView()
    {
        // Does nothing while CollectionView reports isInit; otherwise it opens it and asks the
        // achievement and news views to close.
        if (!ViewBase<CollectionView>.isInit)
        {
            ViewBase<CollectionView>.Instance.Open();
            ViewBase<AchievementView>.TryClose();
            ViewBase<NewsView>.TryClose();
        }

    }
    public void OpenAchievementView()
    {
        if (!ViewBase<AchievementView>.isInit)
        {
            ViewBase<AchievementView>.Instance.Open();
            ViewBase<NewsView>.TryClose();
            ViewBase<CollectionView>.TryClose();
        }

    }
    public void OpenNewsView()
    {
        if (!ViewBase<NewsView>.isInit)
        {
            ViewBase<NewsView>.Instance.Open();
            ViewBase<AchievementView>.TryClose();
            ViewBase<CollectionView>.TryClose();
        }

    }
    public void NotEnoughRepute()
    {
        // The icon's position is converted into canvas space and passed to the tip with an offset
        // of (0, 150).
        Vector2 point = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Top/ReputeIcon"));
        ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.TopCenter, 0, point, new Vector2(0, 150f), "UI_Text_ReputeNotEnough", TextAnchor.MiddleCenter, true, true);
    }
    public void NotEnoughGold()
    {
        Vector2 point = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Top/GoldIcon"));
        ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.TopCenter, 0, point, new Vector2(0, 150f), "UI_Text_GoldNotEnough", TextAnchor.MiddleCenter, true, true);
    }
    public void NewAchievement()
    {
        // Uses the same tip layout as the gold and repute warnings, placed at the achievements
        // button image.
        Vector2 point = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Top/AchievementsButton_Image"));
        ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.TopCenter, 0, point, new Vector2(0, 150f), "UI_Text_UnlockAchievement", TextAnchor.MiddleCenter, true, true);
    }
}
