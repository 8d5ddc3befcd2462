using UnityEngine;


[RequireComponent(typeof(Collider))]
public class PlayAnimationTrigger : MonoBehaviour {

    public Animation m_animation;

    public string animationName = string.Empty;
    /// <summary>
    /// A mouse-down captured in FixedUpdate can be missed or seen twice, depending on how the frame
    /// rate compares with the physics step.
    /// </summary>
    public void FixedUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
           Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
           RaycastHit rayHit;
            // Only the nearest hit counts, so another collider in front blocks the click.
            if (Physics.Raycast(ray, out rayHit))
            {
                GameObject clickObj = rayHit.collider.gameObject;
                if (clickObj == this.gameObject)
                {
                    PlayAnimation();
                }
            }
        }
    }



    public void PlayAnimation()
    {
        // An empty name means no clip is played.
        if (animationName != string.Empty)
        {
            m_animation.Play(animationName);
        }
    }
}
