using System.Collections.Generic;

// A weighted set of values: roll() draws one value with a chance proportional to its weight.
public class RandomSet {
    private readonly List<int> values = new List<int>();
    private readonly List<int> weights = new List<int>();
    private int totalWeight;

    public void add(int value, int weight) {
        if (weight <= 0)
            return;
        values.Add(value);
        weights.Add(weight);
        totalWeight += weight;
    }

    public int count() {
        return values.Count;
    }

    // Returns -1 when the set is empty.
    public int roll() {
        if (values.Count == 0)
            return -1;
        int r = UnityEngine.Random.Range(0, totalWeight);
        for (int i = 0; i < values.Count; i++) {
            r -= weights[i];
            if (r < 0)
                return values[i];
        }
        return values[values.Count - 1];
    }

    // Both bounds included.
    public static int singleInRange(int min, int max) {
        return UnityEngine.Random.Range(min, max + 1);
    }
}
