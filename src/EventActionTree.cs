/*
 * Serializable pairing of a chance with the BaseActions to run.
 */
using System;
using UnityEngine;

[Serializable]
public class EventActionTree
{
    public int chance;
    public BaseAction[] baseActions;
}
