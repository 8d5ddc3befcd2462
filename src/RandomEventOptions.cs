/*
 * Serializable pairing of a chance with a set of event option IDs.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomEventOptions
{
    public int chance;
    public int[] EventOptionsID;
}
