/*
 * Loads the sound-effect and music switches from PlayerPrefs, applies them, and writes them back
 * when switched and on quit.
 */
using UnityEngine;

public class PlayerSoundSettings : MonoBehaviour
{
    public bool _sfx, _music;
    [SerializeField]
    private AudioSource musicSource;

    private void Awake()
    {
        if (PlayerPrefs.HasKey("SFX"))
        {
            // Stored as 1 or -1, so any positive value means on; a missing key defaults to on.
            _sfx = PlayerPrefs.GetInt("SFX") > 0;
        }
        else
        {
            this._sfx = true;
        }

        if (PlayerPrefs.HasKey("Music"))
        {
            _music = PlayerPrefs.GetInt("Music") > 0;
        }
        else
        {
            this._music = true;
        }
    }

    private void Start()
    {
        SFX.Instance.SetSfxSetting(this._sfx);
        // Music is muted by setting the volume to 0 rather than stopping the source; when on, it
        // plays at 0.25.
        musicSource.volume = (_music) ? .25f : 0;
    }

    public void SwitchSFX()
    {
        _sfx = !_sfx;
        SFX.Instance.SetSfxSetting(this._sfx);
        PlayerPrefs.SetInt("SFX", (_sfx) ? 1 : -1);
    }

    private void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("SFX", (_sfx) ? 1 : -1);
        PlayerPrefs.SetInt("Music", (_music) ? 1 : -1);
    }

    internal void SwitchMusic()
    {
        _music = !_music;
        musicSource.volume = (_music) ? .25f : 0;
        PlayerPrefs.SetInt("Music", (_music) ? 1 : -1);
    }
}
