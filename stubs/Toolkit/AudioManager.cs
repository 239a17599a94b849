// Stand-in for the outside AudioManager helper (not rebuilt): a player kept across scenes for effects and music by path.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private class Music
    {
        public string id, path;
        public AudioSource source;
        public float volume;
    }

    private static AudioManager s_instance;
    private readonly Dictionary<string, Music> m_music = new Dictionary<string, Music>();
    private float m_bgMusicVolume = 1;
    public float volume = 1;

    // Created on first use; made again after Engine.Reset destroyed it.
    public static AudioManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                var go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<AudioManager>();
            }
            return s_instance;
        }
    }

    public float bgMusicVolume
    {
        get { return m_bgMusicVolume; }
        set
        {
            m_bgMusicVolume = value;
            foreach (var music in m_music.Values)
            {
                if (music.source != null) music.source.volume = music.volume * value;
            }
        }
    }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        if (!string.IsNullOrEmpty(path)) PlayEffect(Resources.Load<AudioClip>(path), path, volume, delay);
    }

    public void PlaySoundEffect(AudioClip clip, float volume = 1, float delay = 0)
    {
        if (clip != null) PlayEffect(clip, clip.name, volume, delay);
    }

    void PlayEffect(AudioClip clip, string path, float volume, float delay)
    {
        if (delay > 0)
        {
            StartCoroutine(PlayLater(clip, path, volume, delay));
            return;
        }
        if (clip == null)
        {
            Debug.Log("sound " + path + " (missing)");
            return;
        }
        var source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume * this.volume;
        source.Play();
        Destroy(source, 5);
    }

    IEnumerator PlayLater(AudioClip clip, string path, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayEffect(clip, path, volume, 0);
    }

    // One source per path; returns its id. Music not kept (dontDestroy false) lives in the scene and goes with it.
    public string PlayMusic(string path, float volume = 1, bool loop = true, bool dontDestroy = false)
    {
        return string.IsNullOrEmpty(path) ? null : StartMusic(Resources.Load<AudioClip>(path), path, volume, loop, dontDestroy);
    }

    public string PlayMusic(AudioClip clip, float volume = 1, bool loop = true, bool dontDestroy = false)
    {
        return clip == null ? null : StartMusic(clip, clip.name, volume, loop, dontDestroy);
    }

    string StartMusic(AudioClip clip, string path, float volume, bool loop, bool dontDestroy)
    {
        var music = Find(path);
        if (music == null)
        {
            var go = new GameObject("music " + path);
            if (dontDestroy) go.transform.SetParent(transform, false);
            music = new Music { id = System.Guid.NewGuid().ToString(), path = path, source = go.AddComponent<AudioSource>() };
            m_music[music.id] = music;
        }
        music.volume = volume;
        music.source.clip = clip;
        music.source.loop = loop;
        music.source.volume = volume * m_bgMusicVolume;
        if (clip == null) Debug.Log("sound " + path + " (missing)");
        else music.source.Play();
        return music.id;
    }

    Music Find(string path)
    {
        Music found = null;
        var gone = new List<string>();
        foreach (var music in m_music.Values)
        {
            if (music.source == null) gone.Add(music.id);
            else if (music.path == path) found = music;
        }
        foreach (var id in gone) m_music.Remove(id);
        return found;
    }

    public void StopMusicByPath(string path)
    {
        StopMusic(Find(path));
    }

    public void StopMusicByGUID(string id)
    {
        Music music;
        if (id != null && m_music.TryGetValue(id, out music)) StopMusic(music);
    }

    void StopMusic(Music music)
    {
        if (music == null) return;
        m_music.Remove(music.id);
        if (music.source != null)
        {
            music.source.Stop();
            Destroy(music.source.gameObject);
        }
    }
}
