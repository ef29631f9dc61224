// Stand-in for LeanTween: real tweens on GameObjects and RectTransforms (value, move, scale, rotate, colour; ease, delay, loops, ping-pong, update and complete callbacks, cancel, is-tweening) ticked once per engine frame in scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    linear, easeOutQuad, easeInQuad, easeInCubic, easeOutCubic, easeInCirc, easeOutCirc, easeInOutCirc,
    easeInExpo, easeOutExpo, easeOutSine, easeInOutSine, easeInBack, easeOutBack, easeOutBounce, pingPong
}

/// <summary>A chain of cubic bezier curves, four points each: start, end control, start control, end (LeanTween's order).</summary>
public class LTBezierPath
{
    readonly Vector3[] _Pts;

    public LTBezierPath(Vector3[] pts_) { _Pts = pts_; }

    internal Vector3 point(float ratio)
    {
        // Each curve gets an equal share of the ratio, and t runs straight through it in this
        // stub. LeanTween instead spreads the ratio over the curves by their measured lengths, so
        // movement along a path of unequal curves is paced differently there.
        int curves = Math.Max(1, _Pts.Length / 4);
        float f = Mathf.Clamp01(ratio) * curves;
        int i = Math.Min((int)f, curves - 1);
        float t = f - i, u = 1f - t;
        Vector3 a = _Pts[i * 4], c1 = _Pts[i * 4 + 2], c2 = _Pts[i * 4 + 1], d = _Pts[i * 4 + 3];
        return a * (u * u * u) + c1 * (3f * u * u * t) + c2 * (3f * u * t * t) + d * (t * t * t);
    }
}

public class LTDescr
{
    static int _NextId;

    internal GameObject _Go;
    internal float _Time, _Delay, _Passed, _Direction = 1f;
    internal LeanTweenType _Ease = LeanTweenType.linear;
    internal int _LoopCount;
    internal bool _PingPong, _OnCompleteOnRepeat, _Initialized, _Done;
    internal Action _Init;             // reads the start values once the delay has passed
    internal Func<float, float> _Apply; // eased ratio -> sets the value, returns the float value for callbacks
    internal Func<float, Color> _ColorAt;
    Action _OnComplete;
    Action<object> _OnCompleteObj;
    object _OnCompleteParam, _OnUpdateParam;
    Action<float> _OnUpdate;
    Action<Color> _OnUpdateColor;
    Action<float, object> _OnUpdateObj;

    public int uniqueId { get; } = ++_NextId;

    public LTDescr setDelay(float delay) { _Delay = delay; return this; }
    public LTDescr setEase(LeanTweenType easeType) { _Ease = easeType; return this; }
    public LTDescr setLoopType(LeanTweenType loopType) { _PingPong = loopType == LeanTweenType.pingPong; return this; }
    public LTDescr setLoopCount(int loopCount) { _LoopCount = loopCount; return this; }
    // As LeanTween: one ping-pong loop is there and back (two passes); -1 is forever.
    public LTDescr setLoopPingPong(int loops) { _PingPong = true; _LoopCount = loops == -1 ? -1 : loops * 2; return this; }
    public LTDescr setOnCompleteOnRepeat(bool isOn) { _OnCompleteOnRepeat = isOn; return this; }
    public LTDescr setOnComplete(Action onComplete) { _OnComplete = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam) { _OnCompleteObj = onComplete; _OnCompleteParam = onCompleteParam; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { _OnUpdate = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate) { _OnUpdateColor = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<float, object> onUpdate, object onUpdateParam = null) { _OnUpdateObj = onUpdate; _OnUpdateParam = onUpdateParam; return this; }

    void CallOnComplete()
    {
        if (_OnComplete != null) _OnComplete();
        else _OnCompleteObj?.Invoke(_OnCompleteParam);
    }

    // One frame; returns true when the tween is over.
    internal bool Update(float dt)
    {
        if (_Done) return true;
        if (_Delay > 0f) { _Delay -= dt; return false; }
        // A tween whose object was destroyed ends silently.
        if (!ReferenceEquals(_Go, null) && _Go == null) return _Done = true;
        if (!_Initialized) { _Initialized = true; _Init?.Invoke(); }
        float time = _Time > 0f ? _Time : float.Epsilon;
        _Passed = Mathf.Clamp(_Passed + dt * _Direction, 0f, time);
        float ratio = _Passed / time;
        float eased = Ease(_Ease, ratio);
        float value = _Apply != null ? _Apply(eased) : eased;
        _OnUpdate?.Invoke(value);
        _OnUpdateObj?.Invoke(value, _OnUpdateParam);
        if (_OnUpdateColor != null) _OnUpdateColor(_ColorAt != null ? _ColorAt(eased) : Color.white);
        bool finished = _Direction > 0f ? _Passed >= time : _Passed <= 0f;
        if (!finished) return false;
        if (_LoopCount == 0 || _LoopCount == 1)
        {
            _Done = true;
            CallOnComplete();
            return true;
        }
        if (_OnCompleteOnRepeat) CallOnComplete();
        if (_LoopCount >= 1) _LoopCount--;
        if (_PingPong) _Direction = -_Direction;
        else _Passed = 0f;
        return false;
    }

    internal static float Ease(LeanTweenType e, float t)
    {
        const float s = 1.70158f;
        switch (e)
        {
            case LeanTweenType.easeOutQuad: return -t * (t - 2f);
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: t -= 1f; return t * t * t + 1f;
            case LeanTweenType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
            case LeanTweenType.easeOutCirc: t -= 1f; return Mathf.Sqrt(1f - t * t);
            case LeanTweenType.easeInOutCirc:
                t *= 2f;
                if (t < 1f) return -0.5f * (Mathf.Sqrt(1f - t * t) - 1f);
                t -= 2f; return 0.5f * (Mathf.Sqrt(1f - t * t) + 1f);
            case LeanTweenType.easeInExpo: return t == 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case LeanTweenType.easeOutExpo: return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case LeanTweenType.easeInBack: return t * t * ((s + 1f) * t - s);
            case LeanTweenType.easeOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
            case LeanTweenType.easeOutBounce:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
            default: return t; // linear (and types that are not eases)
        }
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> _Tweens = new List<LTDescr>();

    static void Tick()
    {
        float dt = Time.deltaTime;
        foreach (LTDescr d in _Tweens.ToArray())
        {
            bool done;
            try { done = d.Update(dt); }
            catch (Exception e)
            {
                Debug.LogError("LeanTween: tween stopped after an error: " + e);
                d._Done = done = true;
            }
            if (done) _Tweens.Remove(d);
        }
    }

    static LTDescr Push(GameObject go, float time, Action init, Func<float, float> apply)
    {
        // Subscribed once (again after an engine reset cleared the frame event).
        Engine.OnFrame -= Tick;
        Engine.OnFrame += Tick;
        var d = new LTDescr { _Go = go, _Time = time, _Init = init, _Apply = apply };
        _Tweens.Add(d);
        return d;
    }

    static float Lerp(float a, float b, float k) => a + (b - a) * k;

    // A Vector3 property tweened from its value at start to 'to'.
    static LTDescr Vec(GameObject go, float time, Func<Vector3> get, Action<Vector3> set, Vector3 to)
    {
        Vector3 from = Vector3.zero;
        return Push(go, time, () => from = get(), k => { set(Vector3.LerpUnclamped(from, to, k)); return k; });
    }

    // One float property tweened from its value at start to 'to'.
    static LTDescr Float(GameObject go, float time, Func<float> get, Action<float> set, float to)
    {
        float from = 0f;
        return Push(go, time, () => from = get(), k => { float v = Lerp(from, to, k); set(v); return v; });
    }

    static LTDescr ColorOf(GameObject go, float time, Func<Color> get, Action<Color> set, Color to)
    {
        Color from = Color.white;
        LTDescr d = Push(go, time, () => from = get(), null);
        d._ColorAt = k => Color.LerpUnclamped(from, to, k);
        d._Apply = k => { Color c = d._ColorAt(k); set(c); return c.a; };
        return d;
    }

    #region value
    public static LTDescr value(GameObject gameObject, float from, float to, float time) =>
        Push(gameObject, time, null, k => Lerp(from, to, k));

    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        LTDescr d = Push(gameObject, time, null, null);
        d._ColorAt = k => Color.LerpUnclamped(from, to, k);
        d._Apply = k => d._ColorAt(k).a;
        return d;
    }
    #endregion

    #region move
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) =>
        Vec(gameObject, time, () => gameObject.transform.position, v => gameObject.transform.position = v, to);

    public static LTDescr move(GameObject gameObject, LTBezierPath to, float time) =>
        Push(gameObject, time, null, k => { gameObject.transform.position = to.point(k); return k; });

    // RectTransform moves work on the anchored position, as LeanTween's canvas moves.
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) =>
        Vec(rectTrans.gameObject, time, () => rectTrans.anchoredPosition, v => rectTrans.anchoredPosition = v, to);

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) =>
        Vec(gameObject, time, () => gameObject.transform.localPosition, v => gameObject.transform.localPosition = v, to);

    public static LTDescr moveX(GameObject gameObject, float to, float time) =>
        Float(gameObject, time, () => gameObject.transform.position.x, v => { Transform t = gameObject.transform; Vector3 p = t.position; p.x = v; t.position = p; }, to);

    public static LTDescr moveY(GameObject gameObject, float to, float time) =>
        Float(gameObject, time, () => gameObject.transform.position.y, v => { Transform t = gameObject.transform; Vector3 p = t.position; p.y = v; t.position = p; }, to);

    public static LTDescr moveY(RectTransform rectTrans, float to, float time) =>
        Float(rectTrans.gameObject, time, () => rectTrans.anchoredPosition.y, v => { Vector2 p = rectTrans.anchoredPosition; p.y = v; rectTrans.anchoredPosition = p; }, to);

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) =>
        Float(gameObject, time, () => gameObject.transform.localPosition.x, v => { Transform t = gameObject.transform; Vector3 p = t.localPosition; p.x = v; t.localPosition = p; }, to);

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) =>
        Float(gameObject, time, () => gameObject.transform.localPosition.y, v => { Transform t = gameObject.transform; Vector3 p = t.localPosition; p.y = v; t.localPosition = p; }, to);
    #endregion

    #region scale, rotate
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        Vec(gameObject, time, () => gameObject.transform.localScale, v => gameObject.transform.localScale = v, to);

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) => scale(rectTrans.gameObject, to, time);

    public static LTDescr scaleX(GameObject gameObject, float to, float time) =>
        Float(gameObject, time, () => gameObject.transform.localScale.x, v => { Transform t = gameObject.transform; Vector3 s = t.localScale; s.x = v; t.localScale = s; }, to);

    // Turns the rect 'to' degrees about its z axis, from where it is.
    public static LTDescr rotate(RectTransform rectTrans, float to, float time)
    {
        float from = 0f;
        return Push(rectTrans.gameObject, time, () => from = rectTrans.localEulerAngles.z, k =>
        {
            Vector3 e = rectTrans.localEulerAngles; e.z = from + to * k; rectTrans.localEulerAngles = e; return e.z;
        });
    }
    #endregion

    #region colour
    // The rect's own graphic (Image, Text, ...) changes colour.
    public static LTDescr color(RectTransform rectTrans, Color to, float time)
    {
        Graphic g = rectTrans.GetComponent<Graphic>();
        return ColorOf(rectTrans.gameObject, time, () => g != null ? g.color : Color.white, c => { if (g != null) g.color = c; }, to);
    }

    public static LTDescr textColor(RectTransform rectTransform, Color to, float time)
    {
        Text t = rectTransform.GetComponent<Text>();
        return ColorOf(rectTransform.gameObject, time, () => t != null ? t.color : Color.white, c => { if (t != null) t.color = c; }, to);
    }

    public static LTDescr textAlpha(RectTransform rectTransform, float to, float time)
    {
        Text t = rectTransform.GetComponent<Text>();
        return Float(rectTransform.gameObject, time, () => t != null ? t.color.a : 1f, v => { if (t != null) { Color c = t.color; c.a = v; t.color = c; } }, to);
    }
    #endregion

    #region control
    // Cancelled tweens stop where they are, without their complete callbacks.
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr d in _Tweens.ToArray())
            if (ReferenceEquals(d._Go, gameObject)) { d._Done = true; _Tweens.Remove(d); }
    }

    public static void cancel(int uniqueId)
    {
        foreach (LTDescr d in _Tweens.ToArray())
            if (d.uniqueId == uniqueId) { d._Done = true; _Tweens.Remove(d); }
    }

    public static bool isTweening(GameObject gameObject = null)
    {
        foreach (LTDescr d in _Tweens)
            if (!d._Done && (ReferenceEquals(gameObject, null) || ReferenceEquals(d._Go, gameObject))) return true;
        return false;
    }

    public static bool isTweening(int uniqueId)
    {
        foreach (LTDescr d in _Tweens)
            if (!d._Done && d.uniqueId == uniqueId) return true;
        return false;
    }
    #endregion
}
