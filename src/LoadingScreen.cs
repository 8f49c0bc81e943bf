/*
 * Starts an asynchronous load of the Demo scene on start and draws a progress bar 50 pixels tall
 * whose width grows toward 100 pixels as the load progresses.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour {
	public Texture2D ProgressBar;

	private AsyncOperation async = null;
	// Use this for initialization
	void Start () {

		StartCoroutine(LoadLevel("Demo"));
	}

	IEnumerator LoadLevel(string Level){
		async = Application.LoadLevelAsync (Level);
		yield return async;
	}
	
	void OnGUI() {
		if (async != null) {
			GUI.DrawTexture(new Rect(0,0,100 * async.progress,50), ProgressBar);
		}
	}
}
