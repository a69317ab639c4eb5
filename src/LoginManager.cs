// Stand-in for the sign-in service: nobody is signed in and no login screen exists here.
using UnityEngine;

public static class LoginManager {
    public static void TryShowLogin() {
        Debug.Log("LoginManager: sign-in is not available, staying signed out");
    }
}
