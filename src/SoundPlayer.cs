/*
 * Plays sound effects through a pool of child AudioSources that a SoundPlayer singleton owns, and
 * returns the source it used so callers can adjust or stop it. Play can restart the source that
 * already holds the clip; otherwise it picks the next idle source and adds one when every source
 * is busy. Off mutes all sources and saves "soundOffOn", and volumes keeps the requested levels
 * for On to restore.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundPlayer : MonoSingleton<SoundPlayer>
{
    int currPlayer;
    List<AudioSource> players = new List<AudioSource>();
    bool inited = false;
    bool isOn = true;
    /// <summary>
    /// volumes runs parallel to players: volumes[i] is the level last asked for players[i], and it
    /// is applied whenever sound is on.
    /// </summary>
    List<float> volumes = new List<float>();
    // Start is called before the first frame update
    void Start()
    {
        if (!inited)
        {
            Init();
        }
    }

    /// <summary>
    /// Starts over with a single source, then applies the saved mute choice once that source
    /// exists, so it is silenced too.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        players.Clear();
        volumes.Clear();
        AddPlayer(1f);
        currPlayer = 0;
        if (PlayerPrefs.GetInt("soundOffOn", 0) == 1)
        {
            Off();
        }
        inited = true;
    }

    public void StopAll()
    {
        for (int i=0;i<players.Count;i++)
        {
            players[i].Stop();
        }
    }

    void AddPlayer(float volume)
    {
        var g = new GameObject("Player" + players.Count);
        g.transform.SetParent(transform);
        var p = g.AddComponent<AudioSource>();
        players.Add(p);
        volumes.Add(volume);
        if (isOn)
        {
            p.volume = volume;
        }
        else
        {
            p.volume = 0f;
        }
    }

    public AudioSource Play(AudioClip clip, bool repeat = false, bool samePlayer = false, float volume = 1f)
    {
        if (!inited)
        {
            Init();
        }
        // With samePlayer, a clip that is already loaded restarts from the beginning on its own
        // source instead of playing a second copy; the source's loop setting stays as it was.
        if (samePlayer)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].clip == clip)
                {
                    players[i].Stop();
                    players[i].Play();
                    if (isOn)
                    {
                        players[i].volume = volume;
                    }
                    else
                    {
                        players[i].volume = 0f;
                    }
                    volumes[i] = volume;
                    return players[i];
                }
            }
        }
        // If every source is playing, the scan wraps back to currPlayer, and a new source is added
        // and used. For example, with three busy sources and currPlayer 2, the scan checks 0 and
        // 1, returns to 2 and adds source 3.
        int t = currPlayer;
        while (t >= 0 && t < players.Count && players[t].isPlaying)
        {
            t++;
            t %= players.Count;
            if (t == currPlayer)
            {
                AddPlayer(volume);
                t = players.Count - 1;
                break;
            }
        }

        currPlayer = t;
        players[currPlayer].loop = repeat;
        players[currPlayer].clip = clip;
        players[currPlayer].Play();
        if (isOn)
        {
            players[currPlayer].volume = volume;
        }
        else
        {
            players[currPlayer].volume = 0f;
        }
        volumes[currPlayer] = volume;

        return players[currPlayer];
    }

    public void Stop(AudioClip clip)
    {
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].clip == clip)
            {
                players[i].Stop();
            }
        }
    }

    public void Off()
    {
        isOn = false;
        PlayerPrefs.SetInt("soundOffOn", 1);
        for (int i = 0; i < players.Count; i++)
        {
            players[i].volume = 0;
        }
    }
    public void On()
    {
        isOn = true;
        PlayerPrefs.SetInt("soundOffOn", 0);
        for (int i = 0; i < players.Count; i++)
        {
            players[i].volume = volumes[i];
        }
    }
    public bool Switch()
    {
        isOn = !isOn;
        if (isOn)
        {
            On();
            return true;
        }
        else
        {
            Off();
            return false;
        }
    }
}
