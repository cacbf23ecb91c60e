/*
 * Plays music and effect clips by name or by reference and keeps sound, music and vibration
 * switches in PlayerPrefs. Awake registers the singleton and builds a name-to-clip map from
 * listClip, so the string overloads find clips only after it has run. Each play path checks its
 * saved switch first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSourceEffet;
    [SerializeField]
    private AudioSource audioSourceMusic;

    public List<AudioClip> listClip;
    public Dictionary<string, AudioClip> audio { get; private set; }
    public static SoundManager Instance;
    /// <summary>
    /// While mvolummusic is above -1, music and effect volumes are forced to zero; it starts at -1.
    /// </summary>
    private float mvolummusic = -1;
    private float mvolumeffect = -1;
    void Awake()
    {
        Instance = this;
        audio = new Dictionary<string, AudioClip>();
        // Keys are clip names, so two clips sharing a name make Add throw and stop Awake.
        for (int i = 0; i < listClip.Count; i++)
            audio.Add(listClip[i].name, listClip[i]);
    }
    public int Vibrate
    {
        get
        {
            return PlayerPrefs.GetInt("setting_vibrate", 1);
        }
        set
        {
            PlayerPrefs.SetInt("setting_vibrate", value);
        }
    }
    public int SoundOn
    {
        get
        {
            return PlayerPrefs.GetInt("setting_sound", 1);
        }
        set
        {
            PlayerPrefs.SetInt("setting_sound", value);
        }
    }
    public int MusicOn
    {
        get
        {
            return PlayerPrefs.GetInt("setting_music", 1);
        }
        set
        {
            // Writing the switch acts at once: 0 stops the music source, any other value starts it
            // again.
            if (value == 0)
                audioSourceMusic.Stop();
            else
                audioSourceMusic.Play();
            PlayerPrefs.SetInt("setting_music", value);
        }
    }
    public void PlayMusic(string name = "", ulong delay = 0, float volume = 1)
    {
        // Empty or unknown names return quietly, as does a call made before Awake has built the
        // map.
        if (string.IsNullOrEmpty(name) || audio == null || !audio.ContainsKey(name))
            return;
        AudioClip clip = audio[name];
        PlayMusic(clip, delay, volume);
    }
    public void PlayMusic(AudioClip clip, ulong delay = 0, float volume = 1)
    {
        if (MusicOn == 0)
            return;

        if (clip == null) return;
        audioSourceMusic.clip = clip;
        if (mvolummusic > -1)
            audioSourceMusic.volume = 0;
        else
            audioSourceMusic.volume = volume;
        // The ulong delay converts to float seconds here.
        audioSourceMusic.PlayDelayed(delay);
    }
    public IEnumerator PlaySound(AudioClip clip, float vol = 1, float delay = 0)
    {
        // A zero volume counts as off and skips the wait entirely.
        if (SoundOn == 0 || clip == null || vol == 0)
            yield break;
        if (clip != null)
        {
            if (mvolummusic > -1)
                vol = 0;
            yield return new WaitForSeconds(delay);
            audioSourceEffet.PlayOneShot(clip, vol);
        }
    }
    public void PlaySound(string name, float vol = 1, float delay = 0)
    {
        if (string.IsNullOrEmpty(name) || audio == null || !audio.ContainsKey(name))
            return;
        AudioClip clip = audio[name];
        // Only a nonzero delay needs a coroutine; zero plays at once on the shared effect source.
        if (delay == 0)
            PlaySound(clip, vol);
        else
            StartCoroutine(PlaySound(clip, vol, delay));
    }
    public void PlaySound(AudioClip clip, float vol = 1)
    {
        if (SoundOn == 0 || clip == null || vol == 0)
            return;

        if (clip != null)
        {
            if (mvolummusic > -1)
                vol = 0;
            // PlayOneShot lets effects overlap instead of replacing one another.
            audioSourceEffet.PlayOneShot(clip, vol);
        }
    }
    public void PlayVibrate()
    {
        if (Vibrate == 0)
            return;

        // Any failure, such as running off Android or lacking the plugin class, is swallowed, so
        // no vibration happens.
        try
        {
            AndroidJavaObject objActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject androidcall = new AndroidJavaObject("com.selnero.plugin.util.GameUtil");
            androidcall.CallStatic("vibrate", new object[] { objActivity, 75, 100 });
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Stop rather than Pause, so playing again starts the clip from its beginning.
    /// </summary>
    public void PauseMusic() { audioSourceMusic.Stop(); }
    public void PauseSound() { audioSourceEffet.Stop(); }
    public void ProcessOnApplicationPause(bool pause)
    {

    }
}
