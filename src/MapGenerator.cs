/*
 * Generates a random layered map and converts it to and from a string. CreateMap returns layers 0
 * to LayerCount, with list index equal to layer index, one point in layer 0 and one BOSS point on
 * top. CreatePointAndPassRoad creates the other points and links each one to points of the layer
 * above, and SetAllCheckPointType then places taverns, shops and events. Each placement raises
 * influence counters along the links, and CheckInfluences turns down points whose counter is high,
 * which keeps the types apart. SetPointInfo reads the static m_mapConfig, so CreateMap sets it
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class MapGenerator  {
    public static StageConfig m_mapConfig;
    public static List<Layer> CreateMap(StageConfig mapConfig) {
        m_mapConfig = mapConfig;
        List<Layer> layers = new List<Layer>();
        int layerCount = mapConfig.LayerCount;
        int mapWidth = mapConfig.LayerCheckPointLimit[0];
        int maxMapWidth = mapConfig.LayerCheckPointLimit[1] + 1;
        int widthBeforeLast = 0, lastWidth = 1;
        Layer startLayer = new Layer(layerCount, 1);
        layers.Insert(0, startLayer);
        startLayer.m_CheckPoints[0] = new CheckPoint(layerCount, 0);
        startLayer.m_CheckPoints[0].connectPointIndexs = new int[0];
        startLayer.m_CheckPoints[0].actionPoint = Utils_Mathf.Range(AdventureData.layerConfigs[layerCount - 1].ActionPointRange[0], AdventureData.layerConfigs[layerCount - 1].ActionPointRange[1]);
        startLayer.m_CheckPoints[0].type = (int)CheckPointType.BOSS;
        Layer finalLayer = new Layer(0, 1);
        finalLayer.m_CheckPoints[0] = new CheckPoint(0, 0);
        // Layer 0 goes in front of the boss layer, and each middle layer is inserted at index 1 as
        // i counts down, giving the order 0..LayerCount. Example with LayerCount 3: [0,3], then
        // [0,2,3], then [0,1,2,3].
        layers.Insert(0, finalLayer);
        for (int i = layerCount - 1; i >= 1; i--) {
            int width = Utils_Mathf.Range(mapWidth, maxMapWidth);
            // Rerolls only when the width equals both previous widths, stopping three equal layers
            // in a row; a config that allows one width only keeps it.
            while (width == lastWidth && width == widthBeforeLast && maxMapWidth - mapWidth > 1) {
                width = Utils_Mathf.Range(mapWidth, maxMapWidth);
            }
            Layer layer = new Layer(i, width);
            layers.Insert(1, layer);
            widthBeforeLast = lastWidth;
            lastWidth = width;
        }
        CreatePointAndPassRoad(layers, mapConfig);
        SetAllCheckPointType(layers, mapConfig);
        // CreatePointAndPassRoad has already replaced layer 0's point. Its computed links are
        // overwritten here so that it reaches every point of layer 1. This happens after typing,
        // so influence spreading used the computed links.
        finalLayer.m_CheckPoints[0].connectPointIndexs = new int[layers[1].m_CheckPoints.Length];
        for (int i = 0; i < finalLayer.m_CheckPoints[0].connectPointIndexs.Length; i++) {
            finalLayer.m_CheckPoints[0].connectPointIndexs[i] = i;
        }

        return layers;
    }

    public static void FindAllSameWay(List<Layer> layers) {
        for (int i = 0; i < layers[0].m_CheckPoints.Length; i++) {
            string passroad = "";
            GoAllCanGo(passroad, layers[0].m_CheckPoints[i], layers);
        }
    }

    public static void SetPassRoad_RecursiveBacktracker(List<Layer> layers, StageConfig mapConfig) {

    }

    public static void GoAllCanGo(string passroad, CheckPoint checkPoint, List<Layer> layers) {
        passroad += checkPoint.pointlayer + "_" + checkPoint.pointIndex + "_" + checkPoint.type + "|";
        // Each branch of the recursion extends its own copy of the path. At the top layer one line
        // is logged per route, so the output grows with the number of routes.
        if (checkPoint.pointlayer < layers.Count - 1) {
            for (int i = 0; i < checkPoint.connectPointIndexs.Length; i++) {
                int nextIndex = checkPoint.connectPointIndexs[i];
                CheckPoint next = layers[checkPoint.pointlayer + 1].m_CheckPoints[nextIndex];
                GoAllCanGo(passroad, next, layers);
            }
        }
        else {
            Debug.Log(passroad);
        }
    }
    /// <summary>
    /// Works from the layer under the boss down to layer 0, linking each point j to a run of
    /// indexes in the layer above, whose width is influenceRowCount. After each point,
    /// targetStartIndex sits on the last index that point took, so the next point shares that
    /// target unless it is pushed on. Starts only move forward, so links of neighbouring points do
    /// not cross.
    /// </summary>
    public static void CreatePointAndPassRoad(List<Layer> layers, StageConfig mapConfig) {
        int maxLayer = layers.Count;
        // addRoad carries across points and layers. A value of 200 pushes the next start one index
        // on and then becomes -100, which forces two links in the last point's two-left case. Each
        // point in the more-points-than-targets branch adds 100.
        int targetStartIndex = 0, passcount = 0,addRoad = 0,influenceRowCount = 1;
        for (int i = maxLayer - 1; i >= 1; i--) {
            Layer layer = layers[i - 1];
            int count = layer.m_CheckPoints.Length;
            for (int j = 0; j < count; j++) {
                CheckPoint cp = new CheckPoint(i - 1, j);
                
                cp.actionPoint = Utils_Mathf.Range(AdventureData.layerConfigs[i - 1].ActionPointRange[0], AdventureData.layerConfigs[i - 1].ActionPointRange[1]);
                layer.m_CheckPoints[j] = cp;
                cp.type = (int)CheckPointType.BATTLE;
                cp.prefabType = Utils_Mathf.Range(1, mapConfig.FightPrefabCount + 1);
                bool advanceTarget = false;
                if (influenceRowCount > 0) {
                    if (targetStartIndex == influenceRowCount - 1) {
                        passcount = 1;
                    }
                    else if (j >= count - 1) {
                        if ((influenceRowCount - targetStartIndex) >= 3) {
                            advanceTarget = true;
                            passcount = influenceRowCount - targetStartIndex - 1;
                        }
                        else if ((influenceRowCount - targetStartIndex) == 2) {
                            if (Utils_Mathf.Range(0, 100) < 30 || addRoad == -100) {
                                passcount = 2;
                            }
                            else {
                                advanceTarget = true;
                                passcount = 1;
                            }
                        }
                        else {
                            addRoad = 200;
                            passcount = 1;
                        }
                        if (passcount == 0) {
                            Debug.LogError(i + "go on?" + influenceRowCount + "__" + targetStartIndex);
                        }
                    }
                    else if (count - j < influenceRowCount - targetStartIndex) {
                        if ((count - j) * 2 <= influenceRowCount - targetStartIndex) {
                            passcount = 2;
                            addRoad = 200;
                        }
                        else {
                            int bonusRate = 0;
                            if (j * 2 > count && i % 2 == 0) {
                                bonusRate = 60;
                            }
                            else {
                                bonusRate = 30;
                            }
                            if (Utils_Mathf.Range(0, 100) < bonusRate || addRoad == 200) {
                                passcount = 2;
                                addRoad = 100;
                            }
                            else {
                                addRoad = 200;
                                passcount = 1;
                            }
                        }
                    }
                    else if (count - j > influenceRowCount - targetStartIndex) {
                        passcount = 1;
                        addRoad += 100;
                    }
                    else {
                        int bonusRate = 0;
                        if (j * 2 > count && i % 2 == 0) {
                            bonusRate = 200;
                        }
                        else {
                            bonusRate = 200;
                        }
                        if (Utils_Mathf.Range(0, 300) < bonusRate) {
                            passcount = 2;
                            addRoad = 0;
                        }
                        else {
                            passcount = 1;
                            if (addRoad == 100) {
                                addRoad = 200;
                            }
                        }
                    }
                    if (advanceTarget) {
                        targetStartIndex++;
                    }
                    cp.connectPointIndexs = new int[passcount];
                    for (int ps = 0; ps < passcount; ps++) {
                        cp.connectPointIndexs[ps] = Mathf.Clamp(targetStartIndex + ps, 0, influenceRowCount - 1);
                    }
                    // Example with 3 points under 3: point 0 draws two links, to 0 and 1. Point 1,
                    // with equal counts, takes one link to 1. The last point has R = 2 and, on a
                    // draw of 30 or more, advances to link only 2.
                    targetStartIndex = Mathf.Clamp(targetStartIndex + passcount - 1, 0, influenceRowCount - 1);
                }
                else {
                    cp.connectPointIndexs = new int[0];
                }
                if (addRoad == 200) {
                    targetStartIndex++;
                    addRoad = -100;
                }
            }
            // This layer becomes the upper one for the next layer down; the start index resets but
            // addRoad does not.
            influenceRowCount = layer.m_CheckPoints.Length;
            targetStartIndex = 0;
        }
    }

    public static void SetAllCheckPointType(List<Layer> layers, StageConfig mapConfig) {
        int allCount = 0;
        int pLayerCount = layers.Count;
        // The top two layers are left out: the boss keeps BOSS, and the layer below it is filled
        // by the loop further down.
        for (int i = 0; i < layers.Count - 2; i++) {
            allCount += layers[i].m_CheckPoints.Length;
        }
        // Limits are percentages of allCount, rounded half up. For example, 37 points with
        // TavernLimit [10, 20] give 4 and 7.
        int tavernMin = (allCount * mapConfig.TavernLimit[0] + 50) / 100;
        int tavernMax = (allCount * mapConfig.TavernLimit[1] + 50) / 100;
        int shopMin = (allCount * mapConfig.ShopLimit[0] + 50) / 100;
        int shopMax = (allCount * mapConfig.ShopLimit[1] + 50) / 100;
        int eventMin = (allCount * mapConfig.EventLimit[0] + 50) / 100;
        int eventMax = (allCount * mapConfig.EventLimit[1] + 50) / 100;
        int tavernCount = Utils_Mathf.Range(tavernMin, tavernMax);
        int shopCount = Utils_Mathf.Range(shopMin, shopMax);
        int eventCount = Utils_Mathf.Range(eventMin, eventMax);

        Layer startLayer = layers[layers.Count - 2];
        int count = startLayer.m_CheckPoints.Length;
        // At most half the points under the boss, rounded down, become shops, each on a draw under
        // 150 from Range(0,300). The rest become taverns.
        int shopsLeft = count / 2;
        for (int i = 0; i < count; i++) {
            if (Utils_Mathf.Range(0, 300) < 150 && shopsLeft > 0) {
                shopsLeft--;
                SetPointInfo(layers[layers.Count - 2].m_CheckPoints[i], (int)EPointType.Shop, 7, layers);
            }
            else {
                SetPointInfo(layers[layers.Count - 2].m_CheckPoints[i], (int)EPointType.Tavern, 7, layers);
            }
        }

        // One tavern goes into layer 3 or 4 and is counted off the total. The rest use layers from
        // 3 up to, but not including, the one under the boss. Events may use that layer too, but
        // its points are already typed, so the type 0 filter leaves them out.
        SetCheckPointType(layers, 1, (int)EPointType.Tavern, 7, 3, 5);
        tavernCount--;
        SetCheckPointType(layers, tavernCount, (int)EPointType.Tavern, 9, 3, pLayerCount - 2);
        SetCheckPointType(layers, shopCount, (int)EPointType.Shop, 6, 3, pLayerCount - 2);
        SetCheckPointType(layers, eventCount, (int)EPointType.Event, 6, 3, pLayerCount - 1);
    }

    public static void SetCheckPointType(List<Layer> layers, int count, int type, int InfluencesNum, int startLayerIndex, int endLayerIndex) {
        List<CheckPoint> checkPoints = new List<CheckPoint>();
        for (int i = startLayerIndex; i < endLayerIndex; i++) {
            CheckPoint[] cps = layers[i].m_CheckPoints;
            for (int j = 0; j < cps.Length; j++) {
                if (cps[j].type == 0) {
                    checkPoints.Add(cps[j]);
                }
            }
        }
        for (int i = 0; i < count; i++) {
            bool isAllowed = false;
            CheckPoint candidate = null;
            // Each drawn point is removed even when rejected. It could not pass later in this
            // call, because counters only grow and set types stay. If the pool empties, fewer than
            // count points are placed.
            while (!isAllowed && checkPoints.Count > 0) {
                int randIndex = Random.Range(0, checkPoints.Count);
                candidate = checkPoints[randIndex];
                isAllowed = CheckInfluences(type, candidate, layers);
                checkPoints.Remove(candidate);
            }
            if (candidate != null && isAllowed) {
                SetPointInfo(candidate, type, InfluencesNum, layers);
            }
        }
    }

    /// <summary>
    /// Passes only a point of type 0 whose counter for the type is under 5 (Tavern, Shop) or 10
    /// (Event), and whose layer below holds a point of another type, not counting the point there
    /// with the same index. Example: below are Shop points 0 and 1, so a Shop candidate at index 0
    /// fails.
    /// </summary>
    public static bool CheckInfluences(int type, CheckPoint checkPoint, List<Layer> layers) {
        bool isAllowed = false;
        switch (type) {
            case (int)EPointType.Tavern:
                if (checkPoint.TavernInfluences < 5) {
                    isAllowed = true;
                }
                break;
            case (int)EPointType.Shop:
                if (checkPoint.shopInfluences < 5) {
                    isAllowed = true;
                }
                break;
            case (int)EPointType.Event:
                if (checkPoint.EventInfluences < 10) {
                    isAllowed = true;
                }
                break;
            default:
                break;
        }
        Layer layerBelow = layers[checkPoint.pointlayer - 1];
        bool layerBelowIsAllThisType = true;
        for (int i = 0; i < layerBelow.m_CheckPoints.Length; i++) {
            if (layerBelow.m_CheckPoints[i].pointIndex != checkPoint.pointIndex && layerBelow.m_CheckPoints[i].type != type) {
                layerBelowIsAllThisType = false;
            }
        }
        if (checkPoint.type != 0 || layerBelowIsAllThisType) {
            isAllowed = false;
        }
        return isAllowed;
    }

    public static void SetPointInfo(CheckPoint checkPoint, int type, int InfluencesNum, List<Layer> layers) {
        SetCheckPointInfluences((int)ECheckDirection.all, type, InfluencesNum, checkPoint, layers);
        checkPoint.type = type;
        switch (type) {
            case (int)EPointType.Tavern:
                checkPoint.prefabType = Utils_Mathf.Range(1, m_mapConfig.TavernPrefabCount + 1);
                break;
            case (int)EPointType.Shop:
                checkPoint.prefabType = Utils_Mathf.Range(1, m_mapConfig.ShopPrefabCount + 1);
                break;
            case (int)EPointType.Event:
                // Island and ship prefabs share one draw. With 3 island prefabs, a draw of 4
                // becomes 11 and 5 becomes 12.
                int prefabType = Utils_Mathf.Range(1, m_mapConfig.Event_IslandPrefabCount + m_mapConfig.Event_ShipPrefabCount + 1);
                if (prefabType > m_mapConfig.Event_IslandPrefabCount) {
                    prefabType = (prefabType - m_mapConfig.Event_IslandPrefabCount) + 10;
                }
                checkPoint.prefabType = prefabType;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// front follows connectPointIndexs upward, and back finds points in the layer below that link
    /// here. Each step adds influence and, while InfluencesNum is above 5, recurses the same way
    /// with one less. So a strength of 7 reaches three layers, 9 reaches five and 6 reaches two.
    /// </summary>
    public static void SetCheckPointInfluences(int direction, int type, int InfluencesNum, CheckPoint checkPoint, List<Layer> layers) {
        int pointlayer = checkPoint.pointlayer;
        int pointIndex = checkPoint.pointIndex;
        if (direction == (int)ECheckDirection.front || direction == (int)ECheckDirection.all) {
            for (int j = 0; j < checkPoint.connectPointIndexs.Length; j++) {
                try {
                    // A bad layer or link index throws here; it is logged and the next link is
                    // tried.
                    CheckPoint nextPoint = layers[pointlayer + 1].m_CheckPoints[checkPoint.connectPointIndexs[j]];
                    SetInfluences(type, InfluencesNum, nextPoint, checkPoint, layers);
                    if (InfluencesNum > 5) {
                        SetCheckPointInfluences((int)ECheckDirection.front, type, InfluencesNum - 1, nextPoint, layers);
                    }
                }
                catch {
                    Debug.LogError(pointlayer + "--" + checkPoint.connectPointIndexs[j]);
                }
            }
        }
        if (direction == (int)ECheckDirection.back || direction == (int)ECheckDirection.all) {
            try {
                // The back walk never writes into layer 0.
                if (pointlayer > 1) {
                    for (int j = 0; j < layers[pointlayer - 1].m_CheckPoints.Length; j++) {
                        CheckPoint prevPoint = layers[pointlayer - 1].m_CheckPoints[j];
                        if (prevPoint.connectPointIndexs.Contains(pointIndex)) {
                            SetInfluences(type, InfluencesNum, prevPoint, checkPoint, layers);
                            if (InfluencesNum > 5) {
                                SetCheckPointInfluences((int)ECheckDirection.back, type, InfluencesNum - 1, prevPoint, layers);
                            }
                        }
                    }
                }
            }
            catch {
                Debug.LogError(pointlayer + "--");

            }
        }
    }
    /// <summary>
    /// Adds InfluencesNum plus the source's own counter, so totals compound along a chain. For
    /// example, a source at 2 gives a neighbour 9 + 2 = 11 for strength 9.
    /// </summary>
    public static void SetInfluences(int type, int InfluencesNum, CheckPoint TargetcheckPoint, CheckPoint SourceCheckPoint, List<Layer> layers) {
        switch (type) {
            case (int)EPointType.Tavern:
                TargetcheckPoint.TavernInfluences += InfluencesNum + SourceCheckPoint.TavernInfluences;
                break;
            case (int)EPointType.Shop:
                TargetcheckPoint.shopInfluences += InfluencesNum + SourceCheckPoint.shopInfluences;
                break;
            case (int)EPointType.Event:
                TargetcheckPoint.EventInfluences += InfluencesNum + SourceCheckPoint.EventInfluences;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Layers are joined by '|' and points by '&amp;'. Each point is written as
    /// type,prefabType,actionPoint followed by its links, e.g. 1,2,3,0,1. Indexes come from
    /// position, and influences, position and flags are not written.
    /// </summary>
    public static string SerializableMap(List<Layer> layers) {
        StringBuilder allLayers = new StringBuilder();
        for (int i = 0; i < layers.Count; i++) {
            Layer layer = layers[i];
            if (i > 0) {
                allLayers.Append("|");
            }
            for (int j = 0; j < layer.m_CheckPoints.Length; j++) {
                if (j > 0) {
                    allLayers.Append("&");
                }
                string cp = layer.m_CheckPoints[j].type + "," + layer.m_CheckPoints[j].prefabType + "," + layer.m_CheckPoints[j].actionPoint;
                for (int k = 0; k < layer.m_CheckPoints[j].connectPointIndexs.Length; k++) {
                    cp += "," + layer.m_CheckPoints[j].connectPointIndexs[k];
                }
                allLayers.Append(cp);
            }
        }
        return allLayers.ToString();
    }

    public static List<Layer> DeSerializableMap(string layersStr) {
        List<Layer> layers = new List<Layer>();
        string[] allLayersStr = layersStr.Split('|');
        for (int i = 0; i < allLayersStr.Length; i++) {
            Layer l = new Layer(i, 0);
            string[] layerStr = allLayersStr[i].Split('&');
            l.m_CheckPoints = new CheckPoint[layerStr.Length];
            for (int j = 0; j < layerStr.Length; j++) {
                CheckPoint cp = new CheckPoint(i, j);
                string[] cpStrs = layerStr[j].Split(',');
                int[] cpint = new int[cpStrs.Length];
                for (int k = 0; k < cpStrs.Length; k++) {
                    // int.Parse throws on any empty or non-numeric field.
                    cpint[k] = int.Parse(cpStrs[k]);
                }
                cp.type = cpint[0];
                cp.prefabType = cpint[1];
                cp.actionPoint = cpint[2];
                // Fields after the third are links; with none, the array is empty rather than
                // null.
                if (cpint.Length > 3) {
                    cp.connectPointIndexs = new int[cpint.Length - 3];
                    cp.connectPointIndexs = cpint.Skip(3).Take(cp.connectPointIndexs.Length).ToArray();

                }
                else {
                    cp.connectPointIndexs = new int[0];
                }
                l.m_CheckPoints[j] = cp;
            }
            layers.Add(l);
        }

        return layers;
    }

}
