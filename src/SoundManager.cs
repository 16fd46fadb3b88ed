/*
 * Plays sound effects and looping background music through two AudioSources on one lazily created
 * GameObject kept across scene loads. The sound and vibration switches are stored in PlayerPrefs.
 * Init should run first to load the saved switches, which default to on.
 */
using UnityEngine;

public class SoundManager : SingleBase<SoundManager>
{
    GameObject soundObj;
    GameObject SoundObj
    {
        get
        {
            if (soundObj == null)
            {
                soundObj = new GameObject("SoundManager");
                GameObject.DontDestroyOnLoad(soundObj);

            }
            return soundObj;
        }
    }

    bool isSound;
    public bool IsSound
    {
        get
        {
            return isSound;
        }
        set
        {
            // Turning sound on resumes the current music, turning it off pauses it, and the choice
            // is saved as 1 or 0.
            isSound = value;
            if (musicSource != null)
            {
                if (isSound)
                {
                    musicSource.Play();
                }
                else
                {
                    musicSource.Pause();
                }
            }
            PlayerPrefs.SetInt("SoundKey", value ? 1 : 0);

        }
    }

    bool isVibrate;
    public bool IsVibrate
    {
        get
        {
            return isVibrate;
        }
        set
        {
            isVibrate = value;
            PlayerPrefs.SetInt("VibrateKey", value ? 1 : 0);
        }
    }

    AudioSource soundSource;
    AudioSource musicSource;
    public void Init()
    {
        // Writes the fields directly, so loading neither saves back nor touches playback.
        isSound = PlayerPrefs.GetInt("SoundKey", 1) == 1;
        isVibrate = PlayerPrefs.GetInt("VibrateKey", 1) == 1;
    }
    public void PlaySound(SoundName soundName, bool isBgm = false)
    {
        // With sound off nothing is loaded. A new background track replaces the clip on the single
        // music source, while effects use PlayOneShot so they can overlap.
        if (IsSound)
        {
            AudioClip audio = ResourcesManager.Load<AudioClip>(soundName.ToString(), "");
            if (audio == null)
            {
                return;
            }
            if (isBgm)
            {
                if (musicSource == null)
                {
                    musicSource = SoundObj.AddComponent<AudioSource>();
                }
                musicSource.clip = audio;
                musicSource.loop = true;
                musicSource.Play();
            }
            else
            {
                if (soundSource == null)
                {
                    soundSource = SoundObj.AddComponent<AudioSource>();
                }
                soundSource.PlayOneShot(audio);
            }
        }
    }
    public void Vibrate()
    {
        if (IsVibrate)
        {
            VibrateManager.Vibrate(100);
        }
    }
}
