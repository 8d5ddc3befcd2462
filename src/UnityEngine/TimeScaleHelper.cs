/*
 * Sealed MonoBehaviour whose per-frame Update does nothing.
 */
using UnityEngine;

namespace UnityEngine
{
    public sealed class TimeScaleHelper : MonoBehaviour
    {
        private void Update()
        {
        }
    }
}
