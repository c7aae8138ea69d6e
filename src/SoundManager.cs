using UnityEngine;

/// <summary>
/// On the object named "SoundManager", whose own AudioSource plays the music; effects and the
/// horn play through sources of their own.
/// </summary>
public class SoundManager : SingeltonBase<SoundManager>
{
    public AudioSource effects, hornSource;
    /// <summary>
    /// One clip for each GameManager.SoundState, in its order.
    /// </summary>
    public AudioClip[] stateSounds;
    public AudioClip wiper, hardBrakes;

    public void PlaySound(GameManager.SoundState sound)
    {
        Play(stateSounds[(int)sound]);
    }

    /// <summary>
    /// Sounds while held.
    /// </summary>
    public void CarHorn(bool on)
    {
        if (on)
        {
            hornSource.Play();
        }
        else
        {
            hornSource.Stop();
        }
    }

    public void Wiper()
    {
        Play(wiper);
    }

    public void HardBrakesSound()
    {
        Play(hardBrakes);
    }

    void Play(AudioClip clip)
    {
        effects.clip = clip;
        effects.Play();
    }
}
