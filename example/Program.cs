/*
 * Builds the bet prompt with 10000 credits and clicks the second bet button between runs of
 * frames. It then prints every button's bet label and the engine's selected bet level.
 */
using System;
using UnityEngine;

public static class Program {

    public static void Main() {
        BetPromptScene scene = new BetPromptScene(10000m);
        for (int i = 0; i < 3; i++) {
            Host.RunFrame(0.1f);
        }

        // Index 1 is bgTwo in ButtonNames.
        UICamera.Notify(scene.buttons[1], "OnClick", null);
        for (int i = 0; i < 5; i++) {
            Host.RunFrame(0.1f);
        }

        for (int i = 0; i < scene.buttons.Length; i++) {
            Console.WriteLine(scene.buttons[i].name + ": " + scene.prompt.BetLabel[i].text);
        }
        Console.WriteLine("Bet level: " + SlotsEngine.Instance.betLevelSelection);
    }
}
