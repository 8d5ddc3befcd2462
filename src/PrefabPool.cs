/*
 * Recycles instances of one prefab: Get reuses a stored instance or instantiates a new one,
 * Release stores it back, and the optional callbacks run on each hand-out and return.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
public class PrefabPool
{
    private readonly UnityAction<GameObject> m_ActionOnGet;
    private readonly UnityAction<GameObject> m_ActionOnRelease;
    private GameObject m_prefab;
    public int countAll {
        get;
        private set;
    }
    public int countActive
    {
        // Derived, not tracked: 5 created with 2 stored gives 3 active.
        get { return countAll - countInactive; } }
    public int countInactive { get { return m_Stack.Count; } }
    readonly Stack<GameObject> m_Stack = new Stack<GameObject>();
    public PrefabPool(GameObject prefab, UnityAction<GameObject> actionOnGet, UnityAction<GameObject> actionOnRelease = null)
    {
        m_prefab = prefab;
        m_ActionOnGet = actionOnGet;
        m_ActionOnRelease = actionOnRelease;
    }
    // Get an element from the pool.
    public GameObject Get()
    {
        GameObject element;
        if (m_Stack.Count == 0)
        {
            element = Object.Instantiate(m_prefab);
            countAll++;
        }
        else
        {
            element = m_Stack.Pop();
        }
        if (m_ActionOnGet != null)
            m_ActionOnGet.Invoke(element);
        return element;
    }
    // Release an element back to the pool.
    public void Release(GameObject element)
    {
        // Only the stack top is checked, so this catches an immediate repeat release, and the
        // release callback still runs afterward.
        if (m_Stack.Count > 0 && ReferenceEquals(m_Stack.Peek(), element))
            Debug.LogError("Internal error. Trying to destroy object that is already released to pool.");
        if (m_ActionOnRelease != null)
            m_ActionOnRelease.Invoke(element);
        // Keeps each object stored at most once, so one instance cannot be handed out twice.
        if (!m_Stack.Contains(element))
            m_Stack.Push(element);
    }
}
