using UnityEngine;

/// <summary>
/// Fades the volume of the AudioSource on the same object (background music) to a target over a
/// time; a time of 0 sets it at once. SetDestroyTime removes the whole object later, after an old
/// track has faded out.
/// </summary>
public class VolumeGradient : MonoBehaviour
{
    private float startVolume;
    private float targetVolume;
    private float duration;
    private float elapsed;
    private bool fading;
    private AudioSource audioSource;

    /// <summary>
    /// Fades from the current volume to targetVolume (0..1) over seconds.
    /// </summary>
    public void VolumeGradientControl(float targetVolume, float seconds)
    {
        audioSource = GetComponent<AudioSource>();
        this.targetVolume = targetVolume;
        if (seconds <= 0)
        {
            fading = false;
            audioSource.volume = targetVolume;
            return;
        }
        startVolume = audioSource.volume;
        duration = seconds;
        elapsed = 0;
        fading = true;
    }

    /// <summary>
    /// Destroys this object after the given seconds.
    /// </summary>
    public void SetDestroyTime(float seconds)
    {
        Destroy(gameObject, seconds);
    }

    private void Update()
    {
        if (!fading)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed >= duration)
        {
            audioSource.volume = targetVolume;
            fading = false;
        }
        else
        {
            audioSource.volume = startVolume + (targetVolume - startVolume) * (elapsed / duration);
        }
    }
}
