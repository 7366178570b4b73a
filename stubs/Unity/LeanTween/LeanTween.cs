// Stands in for the LeanTween tweening package (LeanTween, LTDescr, LeanTweenType), with the project's local patch LTDescr.setLoopDelayed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { linear, easeInOutQuad, easeInOutSine, easeSpring, easeOutBack, easeInOutBack, pingPong }

public static class LeanTween
{
    static readonly List<LTDescr> _tweens = new List<LTDescr>();

    // Called by the engine once per frame, after Invoke timers and before LateUpdate.
    internal static void Tick()
    {
        // Tweens follow Time.deltaTime (slow motion slows them), but unscaled time while timeScale is 0 (the pause screens animate then).
        float dt = Time.timeScale == 0f ? Time.unscaledDeltaTime : Time.deltaTime;
        // LeanTween itself steps tweens by Time.deltaTime, so they stand still while timeScale is
        // 0 unless setIgnoreTimeScale(true) is set on them. Here every tween in the list takes the
        // dt chosen above for this frame, so none of them stops when the game is paused.
        foreach (LTDescr tween in _tweens.ToArray())
        {
            if (tween.cancelled)
                continue;
            bool alive;
            try { alive = tween.Step(dt); }
            catch (Exception e) { Debug.LogError(e); alive = false; }
            if (!alive)
            {
                tween.cancelled = true;
                _tweens.Remove(tween);
            }
        }
    }

    public static void cancel(GameObject gameObject)
    {
        for (int i = _tweens.Count - 1; i >= 0; i--)
        {
            if (ReferenceEquals(_tweens[i].target, gameObject))
            {
                _tweens[i].cancelled = true;
                _tweens.RemoveAt(i);
            }
        }
    }

    public static void cancelAll()
    {
        foreach (LTDescr tween in _tweens)
            tween.cancelled = true;
        _tweens.Clear();
    }

    public static bool isTweening(GameObject gameObject)
    {
        return _tweens.Exists(t => ReferenceEquals(t.target, gameObject));
    }

    public static LTDescr value(GameObject gameObject, Action<float> callback, float from, float to, float time)
    {
        return Add(gameObject, time, null, r => callback(from + (to - from) * r));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Vector(gameObject, Property.LocalScale, time, from => to);
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        return scale(rectTransform.gameObject, to, time);
    }

    // The object's SpriteRenderer, else its Graphic (Image, text), else its CanvasGroup.
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite != null)
            return Fade(gameObject, to, time, () => sprite.color.a, a => sprite.color = WithAlpha(sprite.color, a));
        Graphic graphic = gameObject.GetComponent<Graphic>();
        if (graphic != null)
            return Fade(gameObject, to, time, () => graphic.color.a, a => graphic.color = WithAlpha(graphic.color, a));
        CanvasGroup group = gameObject.GetComponent<CanvasGroup>();
        if (group != null)
            return alphaCanvas(group, to, time);
        return Fade(gameObject, to, time, () => to, a => { });
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        return alpha(rectTransform.gameObject, to, time);
    }

    public static LTDescr alphaText(RectTransform rectTransform, float to, float time)
    {
        return alpha(rectTransform.gameObject, to, time);
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Fade(canvasGroup.gameObject, to, time, () => canvasGroup.alpha, a => canvasGroup.alpha = a);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Vector(gameObject, Property.Position, time, from => to);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Vector(gameObject, Property.LocalPosition, time, from => to);
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        return Axis(gameObject, Property.Position, 0, time, from => to);
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        return Axis(gameObject, Property.Position, 1, time, from => to);
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return Axis(gameObject, Property.LocalPosition, 0, time, from => to);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return Axis(gameObject, Property.LocalPosition, 1, time, from => to);
    }

    // Rotations tween the local Euler angles the short way round (to -90 from 0 goes to 270 through 315).
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        return Vector(gameObject, Property.LocalEulerAngles, time,
            from => new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z)));
    }

    public static LTDescr rotateX(GameObject gameObject, float to, float time)
    {
        return RotateAxis(gameObject, 0, to, time);
    }

    public static LTDescr rotateY(GameObject gameObject, float to, float time)
    {
        return RotateAxis(gameObject, 1, to, time);
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        return RotateAxis(gameObject, 2, to, time);
    }

    // Turns the object by `add` degrees about its own axis (the callers turn about forward/back, i.e. the z angle).
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        return Vector(gameObject, Property.LocalEulerAngles, time,
            from => new Vector3(from.x + axis.x * add, from.y + axis.y * add, from.z + axis.z * add));
    }

    static LTDescr RotateAxis(GameObject gameObject, int axis, float to, float time)
    {
        return Axis(gameObject, Property.LocalEulerAngles, axis, time, from => ClosestAngle(from, to));
    }

    static LTDescr Add(GameObject gameObject, float time, System.Action begin, Action<float> apply)
    {
        LTDescr tween = new LTDescr(gameObject, time, begin, apply);
        _tweens.Add(tween);
        return tween;
    }

    static LTDescr Fade(GameObject gameObject, float to, float time, Func<float> get, Action<float> set)
    {
        float from = 0f;
        return Add(gameObject, time, () => from = get(), r => set(from + (to - from) * r));
    }

    enum Property { Position, LocalPosition, LocalScale, LocalEulerAngles }

    static Vector3 Read(Transform t, Property property)
    {
        switch (property)
        {
            case Property.Position: return t.position;
            case Property.LocalPosition: return t.localPosition;
            case Property.LocalScale: return t.localScale;
            default: return t.localEulerAngles;
        }
    }

    static void Write(Transform t, Property property, Vector3 v)
    {
        switch (property)
        {
            case Property.Position: t.position = v; break;
            case Property.LocalPosition: t.localPosition = v; break;
            case Property.LocalScale: t.localScale = v; break;
            default: t.localEulerAngles = v; break;
        }
    }

    static LTDescr Vector(GameObject gameObject, Property property, float time, Func<Vector3, Vector3> target)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero, to = Vector3.zero;
        return Add(gameObject, time, () => { from = Read(t, property); to = target(from); }, r => Write(t, property, Vector3.LerpUnclamped(from, to, r)));
    }

    // One coordinate only, so that tweens of x and y on the same object run side by side.
    static LTDescr Axis(GameObject gameObject, Property property, int axis, float time, Func<float, float> target)
    {
        Transform t = gameObject.transform;
        float from = 0f, to = 0f;
        return Add(gameObject, time, () => { from = Get(Read(t, property), axis); to = target(from); },
            r => Write(t, property, With(Read(t, property), axis, from + (to - from) * r)));
    }

    static float Get(Vector3 v, int axis)
    {
        return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    static Vector3 With(Vector3 v, int axis, float value)
    {
        return new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z);
    }

    static Color WithAlpha(Color c, float a)
    {
        return new Color(c.r, c.g, c.b, a);
    }

    static float ClosestAngle(float from, float to)
    {
        float minus = to - 360f, plus = to + 360f;
        float direct = Math.Abs(to - from), viaMinus = Math.Abs(minus - from), viaPlus = Math.Abs(plus - from);
        if (direct < viaMinus && direct < viaPlus)
            return to;
        return viaMinus < viaPlus ? minus : plus;
    }

    internal static Func<float, float> Ease(LeanTweenType type)
    {
        switch (type)
        {
            case LeanTweenType.easeInOutQuad: return t => t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case LeanTweenType.easeInOutSine: return t => 0.5f - 0.5f * MathF.Cos(MathF.PI * t);
            case LeanTweenType.easeSpring: return t => (MathF.Sin(t * MathF.PI * (0.2f + 2.5f * t * t * t)) * MathF.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
            case LeanTweenType.easeOutBack: return EaseOutBack;
            case LeanTweenType.easeInOutBack: return EaseInOutBack;
            default: return t => t;
        }
    }

    const float Back = 1.70158f;

    internal static float EaseInBack(float t)
    {
        return t * t * ((Back + 1f) * t - Back);
    }

    internal static float EaseOutBack(float t)
    {
        t -= 1f;
        return t * t * ((Back + 1f) * t + Back) + 1f;
    }

    static float EaseInOutBack(float t)
    {
        const float s = Back * 1.525f;
        t *= 2f;
        if (t < 1f)
            return 0.5f * t * t * ((s + 1f) * t - s);
        t -= 2f;
        return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
    }

    internal static float EaseOutExpo(float t)
    {
        return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
    }
}

public class LTDescr
{
    enum Loop { Once, Restart, PingPong, Delayed }

    internal readonly GameObject target;
    internal bool cancelled;

    readonly float _time;
    readonly System.Action _begin;
    readonly Action<float> _apply;
    Func<float, float> _ease = LeanTween.Ease(LeanTweenType.linear);
    Loop _loop = Loop.Once;
    int _passes;        // passes before the end for Restart/PingPong; 0 = forever
    int _done;
    float _delay, _wait, _passed;
    bool _running, _started, _backward;
    System.Action _onStart, _onComplete;

    internal LTDescr(GameObject gameObject, float time, System.Action begin, Action<float> apply)
    {
        target = gameObject;
        _time = time;
        _begin = begin;
        _apply = apply;
    }

    public LTDescr setDelay(float delay) { _delay = _wait = delay; return this; }
    public LTDescr setEase(LeanTweenType easeType) { _ease = LeanTween.Ease(easeType); return this; }
    public LTDescr setEaseInBack() { _ease = LeanTween.EaseInBack; return this; }
    public LTDescr setEaseOutBack() { _ease = LeanTween.EaseOutBack; return this; }
    public LTDescr setEaseOutExpo() { _ease = LeanTween.EaseOutExpo; return this; }
    public LTDescr setOnStart(System.Action onStart) { _onStart = onStart; return this; }
    public LTDescr setOnComplete(System.Action onComplete) { _onComplete = onComplete; return this; }

    // Forever; (n): there and back n times.
    public LTDescr setLoopPingPong() { return setLoopPingPong(-1); }
    public LTDescr setLoopPingPong(int loops) { _loop = Loop.PingPong; _passes = loops > 0 ? loops * 2 : 0; return this; }

    // Any loop type but pingPong restarts each pass; without a count it loops forever.
    public LTDescr setLoopType(LeanTweenType loopType) { _loop = loopType == LeanTweenType.pingPong ? Loop.PingPong : Loop.Restart; return this; }

    public LTDescr setLoopCount(int loops)
    {
        if (_loop == Loop.Once)
            _loop = Loop.Restart;
        _passes = Math.Max(loops, 0);
        return this;
    }

    // Local patch: forever, waiting the delay before each pass (taking its start values then) and calling onComplete after each.
    public LTDescr setLoopDelayed() { _loop = Loop.Delayed; return this; }

    // Advances by dt; false once the tween has ended.
    internal bool Step(float dt)
    {
        if (!ReferenceEquals(target, null) && target == null)
            return false;
        if (_wait > 0f)
        {
            _wait -= dt;
            if (_wait > 0f)
                return true;
            dt = -_wait;
            _wait = 0f;
        }
        if (!_running)
        {
            _running = true;
            _passed = 0f;
            _begin?.Invoke();
            if (!_started)
            {
                _started = true;
                _onStart?.Invoke();
            }
        }
        _passed += dt;
        float ratio = _time > 0f ? Math.Min(_passed / _time, 1f) : 1f;
        _apply(_ease(_backward ? 1f - ratio : ratio));
        if (ratio < 1f || cancelled)
            return !cancelled;

        _done++;
        if (_loop == Loop.Delayed)
        {
            _running = false;
            _wait = _delay;
            _onComplete?.Invoke();
            return !cancelled;
        }
        if (_loop == Loop.Once || (_passes > 0 && _done >= _passes))
        {
            _onComplete?.Invoke();
            return false;
        }
        if (_loop == Loop.PingPong)
            _backward = !_backward;
        _passed -= _time;
        return true;
    }
}
