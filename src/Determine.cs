/*
 * Serializable condition record made of an id, a name and string values.
 */
using System;
using UnityEngine;

[Serializable]
public class Determine
{
    public int id;
    public string name;
    public string[] values;
}
