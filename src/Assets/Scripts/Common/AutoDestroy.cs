/*
 * Destroys its object after destroyTime. When fadeOut is set, it starts a 0.2 s alpha tween so the
 * fade ends as the object goes.
 */
using UnityEngine;

//一定时间后自动销毁（fadeOut：最后0.2秒淡出）
public class AutoDestroy : MonoBehaviour
{
    public float destroyTime = 1f;
    public bool fadeOut = true;

    void Start()
    {
        // With destroyTime 1 the fade starts at 0.8 s; times of 0.2 s or less skip the fade.
        if (fadeOut && destroyTime > 0.2f)
        {
            Invoke("startFadeOut", destroyTime - 0.2f);
        }
        Destroy(gameObject, destroyTime);
    }

    void startFadeOut()
    {
        TweenAlpha tween = gameObject.AddComponent<TweenAlpha>();
        tween.from = 1f;
        tween.to = 0f;
        tween.duration = 0.2f;
        tween.PlayForward();
    }
}
