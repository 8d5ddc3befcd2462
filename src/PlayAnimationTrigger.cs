/*
 * Plays a named clip on an Animation component when the left mouse button is pressed over this
 * object's collider, found by a raycast from the main camera.
 */
using UnityEngine;


[RequireComponent(typeof(Collider))]
public class PlayAnimationTrigger : MonoBehaviour {

    public Animation m_animation;

    public string animationName = string.Empty;
    /// <summary>
    /// Read in Update, as GetMouseButtonDown holds for exactly one frame.
    /// </summary>
    public void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
           Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
           RaycastHit rayHit;
            if (Physics.Raycast(ray, out rayHit))
            {
                GameObject clickObj = rayHit.collider.gameObject;
                // Only the nearest hit is checked, so another collider in front of this one takes
                // the click.
                if (clickObj == this.gameObject)
                {
                    PlayAnimation();
                }
            }
        }
    }



    public void PlayAnimation()
    {
        // An empty name leaves the animation untouched.
        if (animationName != string.Empty)
        {
            m_animation.Play(animationName);
        }
    }
}
