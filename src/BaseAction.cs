/*
 * Serializable named action carrying a list of string values.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class BaseAction
{
    public string name;
    public string[] values;
}
