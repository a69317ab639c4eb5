// Stand-in for GoKit's GoTweenChain: plays its tweens one after another.
using System.Collections.Generic;

public class GoTweenChain : AbstractGoTween {
    readonly List<GoTween> tweens = new List<GoTween>();
    int current;

    public void append(GoTween tween) {
        tweens.Add(tween);
    }

    protected override bool advance(float deltaTime) {
        if (current < tweens.Count && tweens[current].update(deltaTime)) current++;
        return current >= tweens.Count;
    }
}
