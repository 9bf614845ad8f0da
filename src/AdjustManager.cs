/*
 * Starts the Adjust SDK on Awake, launching it with the serialized Android app token.
 */
using UnityEngine;
using com.adjust.sdk;

public class AdjustManager : MonoBehaviour {
    [SerializeField] string androidAppToken;
    [SerializeField] string iOSAppToken;
    [SerializeField] Adjust adjust;

    void Awake() {
        adjust.Launch(androidAppToken);
    }
}
