/*
 * Main menu controller. LoadLevel maps levels 1 to 5 to scenes Loading1 to Loading5,
 * ExitApplication quits, and holding Escape also quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuScript : MonoBehaviour {
	public GameObject mainMenuCanvas;
	public GameObject newGameButton;
	public GameObject quitButton;
	public GameObject CairoBox;
	public GameObject MexicoBox;
	public GameObject RomeBox;
	public GameObject JapanBox;

	private bool mainCanvasBool;
	
	// Use this for initialization
	void Start () {
		mainCanvasBool = true;
	}
	
	// Update is called once per frame
	void Update () {
		// GetKey is true on every frame while the key is held, not only on the press.
		if (Input.GetKey("escape"))
		{
			Application.Quit();
		}
	}
	
	public void LoadLevel(int level)
	{
		switch (level)
		{
		case 1:
			SceneManager.LoadScene("Loading1");
			break;
		case 2:
			SceneManager.LoadScene("Loading2");
			break;
		case 3:
			SceneManager.LoadScene("Loading3");
			break;
		case 4:
			SceneManager.LoadScene("Loading4");
			break;
		case 5:
			SceneManager.LoadScene("Loading5");
			break;
		// Any other number, such as 0 or 6, reloads MainMenuAlpha.
		default:
			SceneManager.LoadScene("MainMenuAlpha");
			break;
		}
	}

	public void ExitApplication()
	{
		Application.Quit();
	}
}
