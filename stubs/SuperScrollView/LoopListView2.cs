// Stand-in for SuperScrollView's LoopListView2 and LoopListViewItem2 (the recycling list view the
// collection and achievement screens use). Plain and headless: the list asks its callback for
// every row index at once (no scrolling window), each row made by NewListViewItem from the named
// child template under the list object (e.g. "RowPrefab", hidden once the list is set up) and
// placed under the template's parent (the list's content), one row below the other. A new row
// count gives the shown rows back to a pool and asks for every row again, so a row object (and
// its IsInitHandlerCalled) is reused as the real list reuses its items.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SuperScrollView
{
    public class LoopListView2 : MonoBehaviour
    {
        Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex;
        readonly Dictionary<string, Transform> templates = new Dictionary<string, Transform>();
        readonly Dictionary<string, List<LoopListViewItem2>> pools = new Dictionary<string, List<LoopListViewItem2>>();
        readonly List<LoopListViewItem2> shownItems = new List<LoopListViewItem2>();

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex, object initParam = null)
        {
            this.onGetItemByIndex = onGetItemByIndex;
            SetListItemCount(itemTotalCount);
        }

        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            foreach (LoopListViewItem2 item in shownItems)
            {
                if (item == null)
                    continue;
                item.gameObject.SetActive(false);
                pools[item.itemPrefabName].Add(item);
            }
            shownItems.Clear();
            for (int i = 0; i < itemCount; i++)
            {
                LoopListViewItem2 item = onGetItemByIndex(this, i);
                if (item == null)
                    continue;
                Transform template = templates[item.itemPrefabName];
                float height = template.GetComponent<RectTransform>().rect.height;
                item.transform.SetAsLastSibling();
                item.transform.localPosition = new Vector3(template.localPosition.x, template.localPosition.y - i * height, template.localPosition.z);
                shownItems.Add(item);
            }
        }

        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            Transform template;
            if (!templates.TryGetValue(itemPrefabName, out template))
            {
                template = FindChild(transform, itemPrefabName);
                if (template == null)
                {
                    Debug.LogError("LoopListView2: no item template named " + itemPrefabName);
                    return null;
                }
                template.gameObject.SetActive(false);
                templates.Add(itemPrefabName, template);
                pools.Add(itemPrefabName, new List<LoopListViewItem2>());
            }
            List<LoopListViewItem2> pool = pools[itemPrefabName];
            LoopListViewItem2 item;
            if (pool.Count > 0)
            {
                item = pool[0];
                pool.RemoveAt(0);
            }
            else
            {
                GameObject go = Instantiate(template.gameObject, template.parent);
                item = go.GetComponent<LoopListViewItem2>();
                if (item == null)
                    item = go.AddComponent<LoopListViewItem2>();
                item.itemPrefabName = itemPrefabName;
            }
            item.gameObject.SetActive(true);
            return item;
        }

        static Transform FindChild(Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == name)
                    return child;
                Transform found = FindChild(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class LoopListViewItem2 : MonoBehaviour
    {
        internal string itemPrefabName;

        public bool IsInitHandlerCalled { get; set; }
    }
}
