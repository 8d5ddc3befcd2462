/*
 * Serializable map data: a Layer owns an array of CheckPoints, and each point holds its layer, its
 * index, its links to the next layer, its type, prefab and action points, and its influence
 * counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CheckPoint {
    public bool Selected;

    public int pointlayer;
    public int pointIndex;
    /// <summary>
    /// Indexes into layer pointlayer + 1; null until something assigns it.
    /// </summary>
    public int[] connectPointIndexs;
    public int type;
    public int prefabType = 1;
    public int actionPoint = 1;
    public int PointEventID;
    public bool ShowState = true;
    /// <summary>
    /// These are raised along links when a nearby point gets that type, and MapGenerator rejects
    /// new points of that type once the counter is high.
    /// </summary>
    public int shopInfluences = 0;
    public int TavernInfluences = 0;
    public int EventInfluences = 0;
    public Vector2 pos;

    public CheckPoint(int layer, int index) {
        pointlayer = layer;
        pointIndex = index;
    }
}

[Serializable]
public class Layer {
    public int layerIndex;

    public CheckPoint[] m_CheckPoints;

    public Layer(int index, int pointCount) {
        layerIndex = index;
        m_CheckPoints = new CheckPoint[pointCount];

    }

    /// <summary>
    /// Ignores this instance and copies only the layer index, point layer, point index and each
    /// link array. Type, prefab, action points, position and influences get their defaults.
    /// </summary>
    public List<Layer> Clone(List<Layer> source) {
        List<Layer> Target = new List<Layer>();

        for (int i = 0; i < source.Count; i++) {
            Layer sourceLayer = source[i];
            Layer targetLayer = new Layer(sourceLayer.layerIndex, sourceLayer.m_CheckPoints.Length);
            for (int j = 0; j < sourceLayer.m_CheckPoints.Length; j++) {
                CheckPoint sourcecp = sourceLayer.m_CheckPoints[j];
                CheckPoint targetCheckPoint = new CheckPoint(sourcecp.pointlayer, sourcecp.pointIndex);
                targetCheckPoint.connectPointIndexs = new int[sourcecp.connectPointIndexs.Length];
                for (int k = 0; k < sourcecp.connectPointIndexs.Length; k++) {
                    targetCheckPoint.connectPointIndexs[k] = sourcecp.connectPointIndexs[k];
                }
                targetLayer.m_CheckPoints[j] = targetCheckPoint;
            }
            Target.Add(targetLayer);
        }
        return Target;
    }
}
