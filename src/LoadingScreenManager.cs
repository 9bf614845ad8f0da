using UnityEngine;
using ZalviZo;
using SpitfireApi;
using SpitfireApi.Runtime;

public class LoadingScreenManager : Singleton<LoadingScreenManager> {

	public Transform spinner;
	public GameObject loadingScreen;
	/// <summary>
	/// Degrees per second about the z axis, because each frame's rotation is scaled by
	/// Time.deltaTime.
	/// </summary>
	public float spinSpeed = 5f;
	
	// Update is called once per frame
	void Update () {
		// Rotate the spinner around its z axis.
		spinner.Rotate(0f, 0f, Time.deltaTime * spinSpeed);
	}

	public void ShowSpinner() {
		loadingScreen.SetActive(true);
	}

	public void HideSpinner() {
		loadingScreen.SetActive(false);
	}
}
