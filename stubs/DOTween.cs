// Stand-in for DOTween: a tween moves its value evenly over its duration as the engine stand-in runs
// frames, ends exactly on its target, then calls OnComplete; DOKill stops it with no OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening;

public class Tween {
    static List<Tween> running = new List<Tween>();
    object target;
    float duration, elapsed;
    Action<float> apply;
    Action onComplete;

    internal static Tween Start(object target, float duration, Action<float> apply) {
        var t = new Tween { target = target, duration = duration, apply = apply };
        running.Add(t);
        return t;
    }

    internal static void Kill(object target) => running.RemoveAll(t => t.target == target);

    internal static void UpdateAll(float deltaTime) {
        foreach (var t in running.ToList()) {
            if (!running.Contains(t)) continue;
            t.elapsed += deltaTime;
            // The progress is linear here, while real DOTween eases with OutQuad by default.
            float f = t.duration <= 0 ? 1 : Math.Min(t.elapsed / t.duration, 1);
            t.apply(f);
            if (f < 1) continue;
            running.Remove(t);
            t.onComplete?.Invoke();
        }
    }

    public Tween OnComplete(Action action) {
        onComplete = action;
        return this;
    }
}

public static class ShortcutExtensions {
    static float Lerp(float a, float b, float f) => a + (b - a) * f;

    static Vector3 Lerp(Vector3 a, Vector3 b, float f) => a + (b - a) * f;

    static Color Lerp(Color a, Color b, float f) => new Color(Lerp(a.r, b.r, f), Lerp(a.g, b.g, f), Lerp(a.b, b.b, f), Lerp(a.a, b.a, f));

    public static Tween DOMove(this Transform t, Vector3 to, float duration) {
        var from = t.position;
        return Tween.Start(t, duration, f => t.position = Lerp(from, to, f));
    }

    public static Tween DOMoveY(this Transform t, float to, float duration) {
        var from = t.position.y;
        return Tween.Start(t, duration, f => t.position = new Vector3(t.position.x, Lerp(from, to, f), t.position.z));
    }

    public static Tween DOLocalMove(this Transform t, Vector3 to, float duration) {
        var from = t.localPosition;
        return Tween.Start(t, duration, f => t.localPosition = Lerp(from, to, f));
    }

    public static Tween DOScale(this Transform t, float to, float duration) {
        var from = t.localScale;
        return Tween.Start(t, duration, f => t.localScale = Lerp(from, Vector3.one * to, f));
    }

    public static Tween DOOrthoSize(this Camera c, float to, float duration) {
        var from = c.orthographicSize;
        return Tween.Start(c, duration, f => c.orthographicSize = Lerp(from, to, f));
    }

    public static Tween DOColor(this Camera c, Color to, float duration) {
        var from = c.backgroundColor;
        return Tween.Start(c, duration, f => c.backgroundColor = Lerp(from, to, f));
    }

    public static Tween DOColor(this Image i, Color to, float duration) {
        var from = i.color;
        return Tween.Start(i, duration, f => i.color = Lerp(from, to, f));
    }

    public static Tween DOFillAmount(this Image i, float to, float duration) {
        var from = i.fillAmount;
        return Tween.Start(i, duration, f => i.fillAmount = Lerp(from, to, f));
    }

    public static void DOKill(this Component target) => Tween.Kill(target);
}
