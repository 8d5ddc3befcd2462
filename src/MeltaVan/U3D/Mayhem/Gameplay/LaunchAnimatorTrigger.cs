/*
 * Sets a configured trigger on one Animator when this object's collider is clicked or entered, and
 * does nothing when that trigger name is null or empty.
 */
using UnityEngine;

namespace MeltaVan.U3D.Mayhem.Gameplay
{
    public class LaunchAnimatorTrigger : MonoBehaviour
    {
        public string triggerClick;
        public string triggerHover;
        public Animator anim;

        private void Awake()
        {
            // Falls back to the Animator on the same GameObject when none is assigned.
            if (anim == null)
                anim = GetComponent<Animator>();
        }

        public void OnMouseDown()
        {
            if (triggerClick != null && !triggerClick.Equals(string.Empty))
                anim.SetTrigger(triggerClick);
        }
        public void OnMouseEnter()
        {
            if (triggerHover != null && !triggerHover.Equals(string.Empty))
                anim.SetTrigger(triggerHover);
        }
    }
}
