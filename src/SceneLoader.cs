using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour {

	private bool loadScene = false;

	[SerializeField]
	private int scene;
	
	[SerializeField]
	private Text loadingText;
	
	void Update () {
		if (!loadScene) {
			// ... set the loadScene boolean to true to prevent loading a new scene more than once.
			loadScene = true;
			
			loadingText.text = "Loading...";
			
			StartCoroutine(LoadNewScene());
		}
		
		if (loadScene) {
			// Alpha ping-pongs between 0 and 1 once per second while the scene loads.
			loadingText.color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, Mathf.PingPong(Time.time, 1));
		}
	}
	
	IEnumerator LoadNewScene() {
		// The loading text shows for at least 3 s before the load starts.
		yield return new WaitForSeconds(3);

		AsyncOperation async = Application.LoadLevelAsync(scene);

		while (!async.isDone) {
			yield return null;
		}
	}
}
