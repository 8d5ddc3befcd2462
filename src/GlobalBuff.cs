/*
 * Serializable buff: trigger name, Determine condition and BaseActions to run.
 */
using System;
using UnityEngine;

[Serializable]
public class GlobalBuff
{
    public string WorkTriggerName;
    public Determine determine;
    public BaseAction[] baseActions;
}
