// Stand-in for the LeanTween tweening library, which cannot be had here: delayed calls and tweens
// of a local y or a value, run each frame on Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This stub keeps only three of LeanTween's ease types, while the library has many more.
/// </summary>
public enum LeanTweenType {
    linear,
    easeOutBack,
    easeInOutQuad
}

public class LTDescr {
    internal float duration, elapsed;
    internal Action<float> update;
    internal Action complete;
    internal LeanTweenType ease = LeanTweenType.linear;

    public LTDescr setEase(LeanTweenType easeType) {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete) {
        complete = onComplete;
        return this;
    }

    internal float Eased(float t) {
        switch (ease) {
            case LeanTweenType.easeOutBack:
                const float c1 = 1.70158f;
                return 1 + (c1 + 1) * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2 * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) / 2;
            default:
                return t;
        }
    }
}

public static class LeanTween {
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr delayedCall(float delayTime, Action callback) {
        return Add(delayTime, null).setOnComplete(callback);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) {
        float from = gameObject.transform.localPosition.y;
        return Add(time, p => {
            Vector3 local = gameObject.transform.localPosition;
            local.y = from + (to - from) * p;
            gameObject.transform.localPosition = local;
        });
    }

    /// <summary>
    /// The gameObject argument is ignored here, whereas LeanTween ties the tween to that object.
    /// </summary>
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) {
        return Add(time, p => callOnUpdate(from + (to - from) * p));
    }

    private static LTDescr Add(float duration, Action<float> update) {
        LTDescr tween = new LTDescr { duration = duration, update = update };
        tweens.Add(tween);
        return tween;
    }

    internal static void Update() {
        foreach (LTDescr tween in tweens.ToArray()) {
            tween.elapsed += Time.deltaTime;
            float t = Math.Min(1, tween.elapsed / tween.duration);
            tween.update?.Invoke(tween.Eased(t));
            if (t >= 1) {
                tweens.Remove(tween);
                tween.complete?.Invoke();
            }
        }
    }

    internal static void Clear() => tweens.Clear();
}
