/*
 * Plays one clip per sound event through a single AudioSource, using PlayOneShot so overlapping
 * sounds don't cut each other off. Instance is set by the last instance to wake.
 */
using UnityEngine;

// Plays the game's sound effects, each its own clip.
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public AudioSource audioSource;
    public AudioClip enemyAttackedClip;
    public AudioClip pistolClip;
    public AudioClip launcherClip;
    public AudioClip rocketStartClip;

    private void Awake()
    {
        Instance = this;
    }

    public void EnemyAttackedSound()
    {
        audioSource.PlayOneShot(enemyAttackedClip);
    }

    public void PistolSound()
    {
        audioSource.PlayOneShot(pistolClip);
    }

    public void LauncherSound()
    {
        audioSource.PlayOneShot(launcherClip);
    }

    public void RocketStartSound()
    {
        audioSource.PlayOneShot(rocketStartClip);
    }
}
