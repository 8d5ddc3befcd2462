using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no behaviour of its own (static network helpers).
/// </summary>
public static class Utils_Coroutine
{
    private static Runner runner;

    public static Coroutine NetWork_RunCoroutine(IEnumerator routine)
    {
        // The runner object is made on first use and again if it was destroyed.
        if (runner == null)
        {
            runner = new GameObject("Utils_Coroutine").AddComponent<Runner>();
        }
        return runner.StartCoroutine(routine);
    }

    /// <summary>
    /// Empty behaviour that owns the coroutines.
    /// </summary>
    public class Runner : MonoBehaviour
    {
    }
}
