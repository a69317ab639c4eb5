/*
 * Keeps a list of active modifier names; a modifier is active only while its exact name is listed.
 */
using System.Collections.Generic;

public class GameplayModifiers : MonoSingletonSelfGenerating<GameplayModifiers> {
    public List<string> activeModifiers = new List<string>();

    public bool IsModifierActive(string modifier) {
        return activeModifiers.Contains(modifier);
    }
}
