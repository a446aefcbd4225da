using UnityEngine;

/// <summary>
/// Sound effects of the scene, reached through the static instance. Each scene holds one, so its
/// mute flag is read from the "SFX" setting (1 on, -1 off, missing on) when it wakes.
/// </summary>
public class SFX : MonoBehaviour
{
    public enum SoundType { GOAL, VICTORY, DEFEAT, PACKOPEN, PACKANIMATION }

    public static SFX Instance { get; private set; }

    [SerializeField]
    private AudioClip goal, victory, defeat, packOpen, packAnimation, chapaCollision;

    /// <summary>
    /// Caps touching each other many times in a row give one hit sound per this many seconds.
    /// </summary>
    public float collisionInterval = 0.1f;

    private AudioSource source;
    private float lastCollision = -1f;

    private void Awake()
    {
        Instance = this;
        source = GetComponent<AudioSource>();
        source.mute = PlayerPrefs.HasKey("SFX") && PlayerPrefs.GetInt("SFX") <= 0;
    }

    public void PlaySound(SoundType type)
    {
        switch (type)
        {
            case SoundType.GOAL:
                source.PlayOneShot(goal);
                break;
            case SoundType.VICTORY:
                source.PlayOneShot(victory);
                break;
            case SoundType.DEFEAT:
                source.PlayOneShot(defeat);
                break;
            case SoundType.PACKOPEN:
                source.PlayOneShot(packOpen);
                break;
            case SoundType.PACKANIMATION:
                source.PlayOneShot(packAnimation);
                break;
        }
    }

    public void PlayChapaCollision()
    {
        if (Time.time - lastCollision >= collisionInterval)
        {
            lastCollision = Time.time;
            source.PlayOneShot(chapaCollision);
        }
    }

    /// <summary>
    /// Cuts whatever is playing, such as the pack sound once the pack is open.
    /// </summary>
    public void StopSFX()
    {
        source.Stop();
    }

    public void SetSfxSetting(bool on)
    {
        source.mute = !on;
    }
}
