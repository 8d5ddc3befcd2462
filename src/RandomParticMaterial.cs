/*
 * On Start, gives this GameObject's particle renderer one material chosen by Utils_Mathf.Range
 * from materials, and logs the chosen index.
 */
using UnityEngine;

public class RandomParticMaterial : MonoBehaviour 
{
    public Material[] materials;
    private ParticleSystemRenderer m_ParticleSystemRenderer;

    // Use this for initialization
    void Start () {
        m_ParticleSystemRenderer = GetComponent<ParticleSystemRenderer>();
        // A null or empty array leaves the renderer's material unchanged.
        if(materials != null && materials.Length>0)
        {
            int i = Utils_Mathf.Range(0, materials.Length);
            Debug.Log(i);
            m_ParticleSystemRenderer.material = materials[i];
        }       		
	}
	

}
