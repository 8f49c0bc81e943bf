/*
 * Counts down from audioclip's length, starting in Start, and shows what remains as minutes and
 * seconds, stopping at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicTimer : MonoBehaviour {

	private float musicTimeRemaining;
	public Text musicTimerText;
	public AudioClip audioclip;

	// Use this for initialization
	void Start () {
		musicTimeRemaining = audioclip.length;
	}
	
	// Update is called once per frame
	void Update () {
		musicTimeRemaining -= Time.deltaTime;
		if (musicTimeRemaining <= 0f) {
			musicTimeRemaining = 0;
		}
		int minutes = Mathf.FloorToInt(musicTimeRemaining / 60f);
		// With 125.7 s left, minutes = 2 and seconds = 5. There is no zero padding, so the label
		// reads "2 : 5".
		int seconds = Mathf.FloorToInt(musicTimeRemaining - minutes * 60);
		musicTimerText.text = minutes + " : " + seconds;
	}
}
