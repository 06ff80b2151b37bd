using UnityEngine;

// Plays the game's sounds only while the SOUND setting is ON.
public class SoundManger : MonoBehaviour
{
    public static SoundManger instance;
    public AudioSource engineSound;
    public AudioSource starSound;

    void Awake()
    {
        instance = this;
    }

    public void EngineSound()
    {
        Play(engineSound);
    }

    public void StarSound()
    {
        Play(starSound);
    }

    void Play(AudioSource source)
    {
        if (PlayerPrefs.GetString("SOUND") == "ON")
        {
            source.Play();
        }
    }
}
