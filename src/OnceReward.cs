/*
 * Carries reward value strings and a callback for when it closes.
 */
using UnityEngine;
using UnityEngine.Events;

public struct OnceReward
{
    public string[] value;
    public UnityAction CloseEvent;
}
