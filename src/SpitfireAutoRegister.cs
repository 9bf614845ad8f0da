/*
 * Listens in Awake for the Spitfire user's registration-required event and answers each one by
 * calling AutoRegister(true).
 */
using UnityEngine;

using SpitfireApi;
using SpitfireApi.Singleton;

public class SpitfireAutoRegister : MonoBehaviour {
	private void Awake() {
        Spitfire.Instance.User.OnRegistrationRequired += AutoRegister;
    }

    private void AutoRegister() {
        Debug.Log("trying to auto register");
        Spitfire.Instance.User.AutoRegister(true);
    }
}
