/*
 * Drives keyboard feedback on the HUD and keeps a villager pickup score. In Update, E and R tint
 * their buttons while held and play a sound on press, Up arrow raises the score, A and S swap the
 * meter sprite, Space toggles the sketch menu and Escape quits. Villager trigger contacts also
 * raise the score. audio comes from this GameObject in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonScript : MonoBehaviour {
	//buttons
	public Button Qbutton;
	public Button Wbutton;
	public Button Ebutton;
	public Button Rbutton;
	//colors
	public Color newColorQ;
	public Color oldColorQ;
	public Color newColorW;
	public Color oldColorW;
	public Color newColorE;
	public Color oldColorE;
	public Color newColorR;
	public Color oldColorR;

	private int count;
	public Text countText;
	public Image myImageComponent;
	public Sprite fullMeter;
	public Sprite mediumMeter;
	public Sprite lowMeter;
	public GameObject sketchMenu;
	private bool isShowing;
	public AudioClip effect;
	private AudioSource audio;
	
	// Use this for initialization
	void Start () {
		count = 0;
		isShowing = false;
		audio = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.E)) {
			// ColorBlock is a struct, so a copy is edited and then assigned back. Setting
			// Ebutton.colors.normalColor in place would not compile.
			ColorBlock pressedColorsE = Ebutton.colors;
			pressedColorsE.normalColor = newColorE;
			Ebutton.colors = pressedColorsE;
			audio.PlayOneShot(effect, 0.7f);
		}
		if (Input.GetKeyUp(KeyCode.E))
		{
			ColorBlock releasedColorsE = Ebutton.colors;
			releasedColorsE.normalColor = oldColorE;
			Ebutton.colors = releasedColorsE;
		}

		if (Input.GetKeyDown(KeyCode.R)) {
			ColorBlock pressedColorsR = Rbutton.colors;
			pressedColorsR.normalColor = newColorR;
			Rbutton.colors = pressedColorsR;
			audio.PlayOneShot(effect, 0.7f);
		}
		if (Input.GetKeyUp(KeyCode.R))
		{
			ColorBlock releasedColorsR = Rbutton.colors;
			releasedColorsR.normalColor = oldColorR;
			Rbutton.colors = releasedColorsR;
		}

		if (Input.GetKeyDown(KeyCode.UpArrow)) {
			count++;
			SetCountText();
		}

		if (Input.GetKeyDown(KeyCode.A)) {
			myImageComponent.sprite = mediumMeter;
		}
		if (Input.GetKeyDown(KeyCode.S)) {
			myImageComponent.sprite = lowMeter;
		}

		//show sketch menu
		if (Input.GetKeyDown(KeyCode.Space) && !isShowing) {
			sketchMenu.SetActive(true);
			isShowing = true;
		} else if (Input.GetKeyDown(KeyCode.Space) && isShowing) {
			sketchMenu.SetActive(false);
			isShowing = false;
		}

		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Villager"))
		{
			// Disabling the villager takes it out of play, so it is not counted again by later
			// trigger entries.
			other.gameObject.SetActive(false);
			count++;
			SetCountText();
		}
	}

	void SetCountText() 
	{
		// The "/80" is fixed text and count is not clamped against it.
		countText.text = "Score: " + count.ToString() + "/80";
	}

	/// <summary>
	/// This is the only path back to the full sprite, since A and S only set medium and low.
	/// </summary>
	public void SetImage1()
	{
		myImageComponent.sprite = fullMeter;
	}
}
