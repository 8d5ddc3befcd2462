/*
 * Fills one scroll row with rowMax card views and rowMax relic views from prefabs at the same
 * horizontal slots, and registers each view's SelectComponent with the shared SelectGroup passed
 * in.
 */
using System.Collections.Generic;
using UnityEngine;
namespace SuperScrollView
{
    public class CollectionItem : MonoBehaviour
    {
        public List<CardView> CardItemList = new List<CardView>();
        public List<RelicsView> RelicsItemList = new List<RelicsView>();

        public void Init(int rowMax, int itemType, SelectGroup SelectGroup)
        {
            int width = (int)transform.GetComponent<RectTransform>().rect.width;

            for (int i = rowMax; i > 0; i--)
            {
                var cardView = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Card", Vector3.zero, Vector3.one, transform).AddComponent<CardView>();
                CardItemList.Add(cardView);
                // Slot x counts down from rowMax: with width 1200 and rowMax 4, i runs 4 to 1 and
                // gives -340, -80, 180 and 440, left to right and 260 apart.
                cardView.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(width / 2 - 260 * i + 100, 0, 0);

                //和自身内部的不一样
                var selectComponent = cardView.gameObject.GetComponent<SelectComponent>();

                // A prefab may already carry a SelectComponent; one is added only when missing,
                // and double-click is turned off in both cases.
                if (selectComponent == null)
                {
                    selectComponent = cardView.gameObject.AddComponent<SelectComponent>();
                }
                selectComponent.OnSelected = cardView.OnSelected;

                selectComponent.canDoubleClick = false;

                SelectGroup.AddElement(selectComponent);
            }

            for (int i = rowMax; i > 0; i--)
            {
                var relicsView = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Relics", Vector3.zero, Vector3.one, transform).AddComponent<RelicsView>();
                RelicsItemList.Add(relicsView);
                // Relics use the same slot formula as cards, so the two sets sit at the same
                // positions.
                relicsView.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(width / 2 - 260 * i + 100, 0, 0);

                //和自身内部的不一样
                var selectComponent = relicsView.gameObject.GetComponent<SelectComponent>();

                if (selectComponent == null)
                {
                    selectComponent = relicsView.gameObject.AddComponent<SelectComponent>();
                }
                selectComponent.OnSelected = relicsView.OnSelected;

                selectComponent.canDoubleClick = false;

                SelectGroup.AddElement(selectComponent);
            }
        }
    }
}
