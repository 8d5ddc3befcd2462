using UnityEngine;

/// <summary>
/// Attached to achievement item prefabs; it has no behaviour of its own.
/// </summary>
public class AchievementItem : MonoBehaviour {
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
