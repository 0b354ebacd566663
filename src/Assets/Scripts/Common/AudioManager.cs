/*
 * Plays a one-shot clip from Resources/Sound at the target's position, but only when
 * SoundManager's sound switch is on.
 */
using UnityEngine;

//播放音效（Resources/Sound 下的音效）
public class AudioManager : Singleton<AudioManager>
{
    public void playButton()
    {
        playSound("button", transform, 0.5f);
    }

    public void playSound(string name, Transform target, float volume)
    {
        if (!Singleton<SoundManager>.Instance.getSound() || target == null)
        {
            return;
        }
        // Volume is capped at 1; a null target was already turned away above.
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Sound/" + name), target.position, Mathf.Min(volume, 1f));
    }
}
