/*
 * Builds one row of achievement items: Init spawns rowMax item prefabs under this transform, lays
 * them out 260 units apart, and registers each one's SelectComponent with the given SelectGroup.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementRow : MonoBehaviour {
    public List<GameObject> AchievementItems;
    public void Init(int rowMax, SelectGroup SelectGroup) {
        int width = (int)transform.GetComponent<RectTransform>().rect.width;
        // Counting down places the first item created furthest left. For example, with width 1000
        // and rowMax 3, x goes -180, 80, 340, so AchievementItems ends up in left-to-right order.
        for (int index = rowMax; index > 0; index--) {
            GameObject achievementItem = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/AchievementItem", Vector3.zero, Vector3.one, transform);
            AchievementItems.Add(achievementItem);
            achievementItem.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(width / 2 - 260 * index + 100, 15, 0);
            SelectComponent selectComponent = achievementItem.GetComponent<SelectComponent>();
            // Reuses a SelectComponent already on the prefab and adds one only if it is absent.
            if (selectComponent == null) {
                selectComponent = achievementItem.AddComponent<SelectComponent>();
            }
            selectComponent.canDoubleClick = false;
            SelectGroup.AddElement(selectComponent);
        }
    }
}
