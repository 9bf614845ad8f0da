/*
 * Stores the scene's AnalyticsManager in a static field during Awake so other scripts can reach
 * it.
 */
using UnityEngine;

public class Core : MonoBehaviour {

    public static AnalyticsManager AnalyticsManager;

    // Use this for initialization
    void Awake () {
        AnalyticsManager = (AnalyticsManager)FindObjectOfType(typeof(AnalyticsManager));
	}
}
