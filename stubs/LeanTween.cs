// Small working replacement for LeanTween, written from the game's calls: each tween advances every
// frame along its easing curve, on unscaled time when told to ignore the time scale, ends exactly at
// its target and then runs its callback.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Only four easing types exist here, where the real LeanTween offers many more; Eased treats
/// linear and any unlisted value as a straight line.
/// </summary>
public enum LeanTweenType { linear, easeInOutQuad, easeOutQuad, easeOutCubic }

public class LTDescr
{
    internal Object target;
    internal Action<float> apply;
    internal float time, passed;
    internal LeanTweenType ease;
    internal bool ignoreTimeScale;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
    public LTDescr setIgnoreTimeScale(bool ignoreTimeScale) { this.ignoreTimeScale = ignoreTimeScale; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    internal float Eased(float t) => ease switch
    {
        LeanTweenType.easeInOutQuad => t < 0.5f ? 2 * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) / 2,
        LeanTweenType.easeOutQuad => 1 - (1 - t) * (1 - t),
        LeanTweenType.easeOutCubic => 1 - (1 - t) * (1 - t) * (1 - t),
        _ => t,
    };
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        Vector3 from = rectTransform.anchoredPosition3D;
        return Add(rectTransform, time, t => rectTransform.anchoredPosition3D = from + (to - from) * t);
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        float from = gameObject.transform.position.y;
        return Add(gameObject, time, t =>
        {
            Vector3 p = gameObject.transform.position;
            gameObject.transform.position = new Vector3(p.x, from + (to - from) * t, p.z);
        });
    }

    static LTDescr Add(Object target, float time, Action<float> apply)
    {
        LTDescr tween = new LTDescr { target = target, time = time, apply = apply, ease = LeanTweenType.linear };
        tweens.Add(tween);
        return tween;
    }

    internal static void Step()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tween.target)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.passed += tween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = tween.time <= 0 ? 1 : Math.Min(tween.passed / tween.time, 1);
            tween.apply(t >= 1 ? 1 : tween.Eased(t));
            if (t < 1) continue;
            tweens.Remove(tween);
            tween.onComplete?.Invoke();
        }
    }
}
