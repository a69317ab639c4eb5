// Stand-in for the pririto share-intent plug-in: no sharing app is installed here.
using System;
using UnityEngine;

namespace pririto.plugins {
    public static class IntentPlugin {
        public enum Network {
            TWITTER,
        }

        public static bool isAppInstalledInDevice(Network network) {
            return false;
        }

        public static void showIntent(Network network, string message, string imagePath, Action<bool> onComplete) {
            Debug.Log("IntentPlugin: no " + network + " app to share with");
        }
    }
}
