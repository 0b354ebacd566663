/*
 * Holds three mount objects for a skin, and on a hit tints every active child sprite red, fading
 * back to white.
 */
using UnityEngine;

//皮肤（pp）上的挂点：特效、手持武器、冲刺拖尾
public class BodyController : MonoBehaviour
{
    public GameObject EffectMask;
    public GameObject HandMask;
    public GameObject TrailMask;

    //受击闪红
    public void Hitted()
    {
        // GetComponentsInChildren includes this object itself and skips inactive children. Each
        // sprite gets its own 0.2 s tween.
        foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
        {
            TweenColor tween = sprite.gameObject.AddComponent<TweenColor>();
            tween.from = new Color(1f, 0.3f, 0.3f, 1f);
            tween.to = new Color(1f, 1f, 1f, 1f);
            tween.duration = 0.2f;
            // Each tween removes itself when done, so components don't pile up over many hits.
            EventDelegate.Add(tween.onFinished, () => Destroy(tween));
            tween.PlayForward();
        }
    }
}
