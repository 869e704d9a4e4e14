/*
 * Plays music clips through a pool of child AudioSources that a MusicPlayer singleton owns. Play
 * can reuse the source that already holds the clip; otherwise it picks the next idle source and
 * grows the pool when every source is busy. A mute state, saved under "musicOffOn", sets each
 * source's volume to zero, while volumes keeps each requested level so On can restore it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicPlayer : MonoSingleton<MusicPlayer>
{
    int currPlayer;
    /// <summary>
    /// players and volumes are parallel lists: volumes[i] holds the level last requested for
    /// players[i].
    /// </summary>
    List<AudioSource> players = new List<AudioSource>();
    bool inited = false;
    bool isOn=true;
    List<float> volumes = new List<float>();
    // Start is called before the first frame update
    void Start()
    {
        if(!inited)
        {
            Init();
        }
    }

    /// <summary>
    /// Rebuilds the pool from a single source, then applies the saved mute choice; Off runs after
    /// AddPlayer so the new source is silenced too.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        players.Clear();
        volumes.Clear();
        AddPlayer(1f);
        currPlayer = 0;
        if(PlayerPrefs.GetInt("musicOffOn",0)==1)
        {
            Off();
        }
        inited = true;
    }

    void AddPlayer(float volume) {
        var g = new GameObject("Player"+players.Count);
        g.transform.SetParent(transform);
        var p = g.AddComponent<AudioSource>();
        players.Add(p);
        volumes.Add(volume);
        if (isOn)
        {
            p.volume = volume;
        }else
        {
            p.volume = 0f;
        }
    }

    public void Play(AudioClip clip,bool repeat=false,bool samePlayer=false,float volume=1f)
    {
        if (!inited)
        {
            Init();
        }
        if(samePlayer)
        {
            for(int i=0;i<players.Count;i++)
            {
                if(players[i].clip==clip)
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
                    return;
                }
            }
        }
        // Scans from the last used source for one that isn't playing. With two busy sources and
        // currPlayer 0, t goes to 1 and then wraps to 0, which equals currPlayer, so a third
        // source is added and t becomes 2.
        int t = currPlayer;
        while (t>=0&&t<players.Count&&players[t].isPlaying)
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
    }

    public void Stop(AudioClip clip)
    {
        for(int i=0;i<players.Count;i++)
        {
            if(players[i].clip==clip)
            {
                players[i].Stop();
            }
        }
    }

    public void Off()
    {
        isOn = false;
        PlayerPrefs.SetInt("musicOffOn",1);
        for(int i=0;i<players.Count;i++)
        {
            players[i].volume = 0;
        }
    }
    public void On()
    {
        isOn = true;
        PlayerPrefs.SetInt("musicOffOn",0);
        for (int i = 0; i < players.Count; i++)
        {
            players[i].volume = volumes[i];
        }
    }
    /// <summary>
    /// Flipping isOn here is harmless, because On and Off set it again and also write the
    /// preference and the volumes.
    /// </summary>
    public bool Switch() {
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
