/*
 * Holds the sound and music switches. OnStart loads them from the PlayerPrefs keys "sound" and
 * "music", treating a missing key as on, and each toggle writes its switch back as 1 or 0.
 */
using UnityEngine;

//音效、音乐开关
public class SoundManager : Singleton<SoundManager>
{
    private bool m_sound = true;
    private bool m_music = true;

    /// <summary>
    /// Before this runs, both switches read true.
    /// </summary>
    public void OnStart()
    {
        m_sound = PlayerPrefs.GetInt("sound", 1) == 1;
        m_music = PlayerPrefs.GetInt("music", 1) == 1;
    }

    public bool getSound()
    {
        return m_sound;
    }

    public bool getMusic()
    {
        return m_music;
    }

    public void changeSound()
    {
        m_sound = !m_sound;
        PlayerPrefs.SetInt("sound", m_sound ? 1 : 0);
    }

    public void changeMusic()
    {
        m_music = !m_music;
        PlayerPrefs.SetInt("music", m_music ? 1 : 0);
    }
}
