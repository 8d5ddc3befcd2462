/*
 * Fires a click trigger on every assigned Animator when this object's collider is clicked, and a
 * hover trigger when the pointer enters it.
 */
using UnityEngine;

public class LaunchMultiAnimatorTrigger : MonoBehaviour
{
    public string triggerClick;
    public string triggerHover;
    public Animator[] anim;

    private void Awake()
    {
   
    }

    public void OnMouseDown()
    {
        // A null or empty trigger name skips the loop entirely, and null slots in anim are skipped
        // one by one.
        if (triggerClick != null && !triggerClick.Equals(string.Empty))
        {
            for (int i = 0; i < anim.Length; i++)
            {
                if (anim[i] != null)
                    anim[i].SetTrigger(triggerClick);
                if (triggerClick == "FireON")
                    continue;
                if (triggerClick == "ON")
                    continue;

            }
        }
            

    }
    public void OnMouseEnter()
    {
        if (triggerHover != null && !triggerHover.Equals(string.Empty))
        {
            for (int i = 0; i < anim.Length; i++)
            {
                if (anim[i] != null)
                    anim[i].SetTrigger(triggerHover);
            }
        }             
    }
}
