// Stand-in for GoKit's GoTween: animates named float/int properties of a target over a duration.
using System;
using System.Reflection;

public class GoTween : AbstractGoTween {
    internal readonly object target;
    readonly float duration;
    readonly GoTweenConfig config;
    float elapsed;
    float[] startValues;

    public GoTween(object target, float duration, GoTweenConfig config) {
        this.target = target;
        this.duration = duration;
        this.config = config;
    }

    // Start values are read when the tween begins, so a tween queued in a chain starts from
    // whatever the property holds by then.
    protected override bool advance(float deltaTime) {
        if (startValues == null) {
            startValues = new float[config.properties.Count];
            for (int i = 0; i < startValues.Length; i++) startValues[i] = Convert.ToSingle(Property(config.properties[i]).GetValue(target));
            if (config.onBeginHandler != null) config.onBeginHandler(this);
        }
        elapsed += deltaTime;
        float t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
        float eased = Ease(config.easeType, t);
        for (int i = 0; i < startValues.Length; i++) {
            GoTweenConfig.Property p = config.properties[i];
            float end = p.isRelative ? startValues[i] + p.endValue : p.endValue;
            float value = startValues[i] + (end - startValues[i]) * eased;
            Property(p).SetValue(target, p.isInt ? (object)(int)Math.Round(value) : value);
        }
        if (config.onUpdateHandler != null) config.onUpdateHandler(this);
        if (t < 1f) return false;
        if (config.onCompleteHandler != null) config.onCompleteHandler(this);
        return true;
    }

    static float Ease(GoEaseType type, float t) {
        switch (type) {
            case GoEaseType.QuadIn: return t * t;
            case GoEaseType.QuadOut: return -t * (t - 2f);
            case GoEaseType.QuadInOut: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            default: return t;
        }
    }

    PropertyInfo Property(GoTweenConfig.Property p) {
        return target.GetType().GetProperty(p.name);
    }
}
