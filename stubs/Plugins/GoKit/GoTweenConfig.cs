// Stand-in for GoKit's GoTweenConfig: the builder of what a tween animates (properties by name) and its callbacks.
using System;
using System.Collections.Generic;

public class GoTweenConfig {
    internal class Property {
        public string name;
        public float endValue;
        public bool isRelative;
        public bool isInt;
    }

    internal readonly List<Property> properties = new List<Property>();
    internal GoEaseType easeType = GoEaseType.Linear;
    internal Action<AbstractGoTween> onBeginHandler;
    internal Action<AbstractGoTween> onUpdateHandler;
    internal Action<AbstractGoTween> onCompleteHandler;

    // Tweens the float property propertyName of the target to endValue (or by it when relative).
    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative) {
        properties.Add(new Property { name = propertyName, endValue = endValue, isRelative = isRelative });
        return this;
    }

    public GoTweenConfig intProp(string propertyName, int endValue, bool isRelative) {
        properties.Add(new Property { name = propertyName, endValue = endValue, isRelative = isRelative, isInt = true });
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType easeType) {
        this.easeType = easeType;
        return this;
    }

    public GoTweenConfig onBegin(Action<AbstractGoTween> onBegin) {
        onBeginHandler = onBegin;
        return this;
    }

    public GoTweenConfig onUpdate(Action<AbstractGoTween> onUpdate) {
        onUpdateHandler = onUpdate;
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) {
        onCompleteHandler = onComplete;
        return this;
    }
}
