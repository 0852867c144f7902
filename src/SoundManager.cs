/*
 * Singleton audio player with a fixed pool of ten AudioSources for one-shot sounds and a growing
 * list of looping sources, both loaded from Resources by path. Every Play overload funnels into
 * the five-argument version. That version drops type 0 sounds while paused and drops a repeat of
 * the last path within 0.1 real seconds. Otherwise it takes an idle channel or steals the oldest
 * eligible one. Pause and MuteLooping each check the other's flag, so neither one's unmute
 * restores a volume the other still wants off.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : NUSingletonMonoBehaviour<SoundManager>
{
    private const int NUM_CHANNELS = 10;
    private const int DEFAULT_PRIORITY = 50;
    private const float DEFAULT_PITCH = 1.0f;
    private const float DEFAULT_VOLUME = 0.8f;

    private const float REPEAT_SOUND_DELAY = 0.1f;

    /// <summary>
    /// Holds structs, so a changed channel must be written back by index; changes made through
    /// source inside a foreach still apply because AudioSource is a reference.
    /// </summary>
    private List<soundInfo> m_channels;
    private List<loopInfo> m_loopChannels;

    private bool m_bPaused = false;

    string m_lastSound;
    float m_lastSoundTime = 0f;
    private bool m_loopMuted = false;
    

    private struct soundInfo
    {
        public AudioSource source;
        public float startTime;
        public int priority;
        public string path;
        /// <summary>
        /// Category used by Pause to stop only matching sounds; 0 is the default and the only type
        /// Play blocks while paused.
        /// </summary>
        public int type;
    };

    private struct loopInfo
    {
        public AudioSource source;
        public string path;
        public int type;
    };

    public override void Awake()
    {
        // Setup lists
        m_channels = new List<soundInfo>();
        m_loopChannels = new List<loopInfo>();

        // Setup sound channels
        for (int i = 0; i < NUM_CHANNELS; i++)
        {
            soundInfo newInfo;
            newInfo.source = gameObject.AddComponent<AudioSource>();
            newInfo.startTime = 0.0f;
            newInfo.priority = DEFAULT_PRIORITY;
            newInfo.path = string.Empty;
            newInfo.type = 0;
            m_channels.Add(newInfo);
        }
        base.Awake();
    }

    /// <summary>
    /// Starts the loop.
    /// </summary>
    /// <param name="soundPath">Sound path.</param>
    public void StartLoop(string soundPath)
    {
        StartLoop(soundPath, 0);
    }

    public void StartLoop(string soundPath, int type) 
    {
        // One loop per path: a repeated StartLoop for a path already looping returns without
        // restarting it or changing its type.
        foreach (loopInfo info in m_loopChannels)
        {
            if (info.path == soundPath)
            {
                return;
            }
        }
        // Did not find loop in cache
        loopInfo newInfo = new loopInfo();
        newInfo.source = gameObject.AddComponent<AudioSource>();
        newInfo.path = soundPath;
        newInfo.source.loop = true;
        newInfo.source.clip = Resources.Load(soundPath) as AudioClip;
        newInfo.source.volume = DEFAULT_VOLUME;
        newInfo.type = type;
        // A type 0 loop started during pause begins silent.
        if (m_bPaused && type == 0)
        {
            newInfo.source.volume = 0f;
        }
        newInfo.source.Play();
        m_loopChannels.Add(newInfo);
    }

    public void SetLoopPitch(string soundPath, float pitch)
    {
        foreach (loopInfo info in m_loopChannels)
        {
            if (info.path == soundPath)
            {
                info.source.pitch = pitch;
                break;
            }
        }
    }

    public void StopLoop(string soundPath)
    {
        foreach (loopInfo info in m_loopChannels)
        {
            if (info.path == soundPath)
            {
                info.source.Stop();
                Destroy(info.source);
                // Remove matches the struct field by field, and the break leaves the loop right
                // after the enumerated list changes.
                m_loopChannels.Remove(info);
                break;
            }
        }
    }

    public void StopAllLooping()
    {

        while (m_loopChannels.Count > 0)
        {
            m_loopChannels[0].source.Stop();
            Destroy(m_loopChannels[0].source);
            m_loopChannels.RemoveAt(0);
        }
    }

    public void MuteLooping(bool mute)
    {
        m_loopMuted = mute;
        foreach (loopInfo info in m_loopChannels)
        {
            if (mute)
            {
                info.source.volume = 0;
            }
            else
            {
                // Unmuting restores loop volume only when not paused; Pause restores it later.
                if (!m_bPaused)
                {
                    info.source.volume = DEFAULT_VOLUME;
                }
            }
        }
    }

    public void Play(string soundPath)
    {
        Play(soundPath, DEFAULT_PITCH, DEFAULT_PRIORITY);
    }

    public void Play(string soundPath, float pitch)
    {
        Play(soundPath, pitch, DEFAULT_PRIORITY);
    }

    public void Play(string soundpath, float pitch, int priority)
    {
        Play(soundpath, pitch, priority, DEFAULT_VOLUME);
    }
    public void Play(string soundpath, float pitch, int priority, float volume)
    {
        Play(soundpath, pitch, priority, volume, 0);
    }


    public void Play(string soundpath, float pitch, int priority, float volume, int type)
    {

        if (m_bPaused && type == 0)
        {
            return;
        }

        // Only the single most recent path is compared, using real time so time scale has no
        // effect. Example: the same path at 1.00 s and 1.05 s plays once, but at 1.00 s and 1.12 s
        // it plays twice.
        if (m_lastSound == soundpath && Time.realtimeSinceStartup - m_lastSoundTime < REPEAT_SOUND_DELAY)
        {
            // skip the sound
            return;
        }
        else
        {
            // update the last sound played
            m_lastSoundTime = Time.realtimeSinceStartup;
            m_lastSound = soundpath;
        }
        // The repeat window has already been updated, so a sound that is later dropped for lack of
        // a channel still blocks repeats.
        int idx = -1;
        int meltIdx = -1;
        float meltTime = -1.0f;
        int currIdx = 0;

        // Find a sound slot
        foreach (soundInfo info in m_channels)
        {
            // An idle channel wins at once. Otherwise a playing channel becomes a steal candidate
            // when its priority value is at least the new one's, and the earliest-started
            // candidate is kept. Example: start times 3, 1, 2, all priority 50, new priority 50;
            // the candidate goes from channel 0 to channel 1, so channel 1 is stolen.
            if (!info.source.isPlaying)
            {
                idx = currIdx;
                break;
            }
            else if ((info.startTime < meltTime) || (meltTime == -1.0f))
            {
                if (info.priority >= priority)
                {
                    meltIdx = currIdx;
                    meltTime = info.startTime;
                }
            }
            currIdx += 1;
        }

        // A sound wasn't open, melting a sound
        if (idx == -1 && meltIdx >= 0)
        {
            // Stealing happens only when no channel was idle; with neither an idle channel nor a
            // candidate, idx stays -1 and the sound is dropped.
            idx = meltIdx;
        }

        // Play the sound
        if (idx >= 0)
        {
            soundInfo newInfo;

            m_channels[idx].source.Stop();

            newInfo.source = m_channels[idx].source;
            newInfo.source.clip = Resources.Load(soundpath) as AudioClip;
            newInfo.source.pitch = pitch;
            newInfo.priority = priority;
            newInfo.startTime = Time.realtimeSinceStartup;
            newInfo.path = soundpath;
            newInfo.type = type;
            // The new struct is written back so the channel's path, priority, type and start time
            // feed later steals, Stop and Pause.
            m_channels[idx] = newInfo;
            m_channels[idx].source.volume = volume;
            m_channels[idx].source.Play();
        }
    }

    public void Stop(string soundPath)
    {
        foreach (soundInfo info in m_channels)
        {
            if (info.path == soundPath)
            {
                // The channel stays in the pool; Play takes it again once it is idle.
                info.source.Stop();
                break;
            }
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// If the sound manager is in a paused state.  This will stop new sounds from playing.
    /// </summary>
    /// <returns><c>true</c>, if Sound Manager is paused, <c>false</c> otherwise.</returns>
    public bool IsPaused()
    {
        return (m_bPaused);
    }

    /// <summary>
    /// Pauses the sound manager.  This will also stop playing sounds and mute looping sounds until unpaused.
    /// </summary>
    /// <param name="pause">If set to <c>true</c> pause.</param>
    public void Pause(bool pause)
    {
        Pause(pause, -1);
    }

    /// <summary>
    /// Sets the global pause flag whatever the type. Pausing stops one-shots and silences loops
    /// whose type matches, with -1 meaning all. Every other loop, and all loops when unpausing,
    /// return to default volume unless MuteLooping has muted them.
    /// </summary>
    public void Pause(bool pause, int type)
    {
        m_bPaused = pause;

        foreach (soundInfo info in m_channels)
        {
            if (pause)
            {
                if (type == -1 || info.type == type)
                {
                    info.source.Stop();
                }
            }
        }

        foreach (loopInfo info in m_loopChannels)
        {
            if (pause)
            {
                if (type == -1 || info.type == type)
                {
                    info.source.volume = 0;
                    continue;
                }
            }

            if (!m_loopMuted)
            {
                info.source.volume = DEFAULT_VOLUME;
            }
        }
    }

    //===================================================
    public static void RemoveExtraAudioListeners(GameObject keep)
    {
        // Disables and destroys every active AudioListener that is not on keep.
        AudioListener[] listeners = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];

        foreach (AudioListener al in listeners)
        {
            if (al.gameObject != keep)
            {
                al.enabled = false;
                Destroy(al);
            }
        }
    }
}
