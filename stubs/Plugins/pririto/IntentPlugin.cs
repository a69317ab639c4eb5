// Stand-in for the pririto share-intent plug-in: no sharing app is installed here; what is shared is recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace pririto.plugins {
    public static class IntentPlugin {
        public static readonly List<string> Shared = new List<string>();

        public enum Network {
            TWITTER,
        }

        public static bool isAppInstalledInDevice(Network network) {
            return false;
        }

        public static void showIntent(Network network, string message, string imagePath, Action<bool> onComplete) {
            Shared.Add(message);
            Debug.Log("IntentPlugin: no " + network + " app to share with");
        }
    }
}
