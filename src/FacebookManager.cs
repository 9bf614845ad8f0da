using UnityEngine;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour {
    // Awake function from Unity's MonoBehavior
    void Awake() {
        // Init is only needed once per app run; later scene loads just report activation.
        if (!FB.IsInitialized) {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, null);
        } else {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private void InitCallback() {
        if (FB.IsInitialized) {
            // Signal an app activation App Event
            FB.ActivateApp();
        } else {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
}
