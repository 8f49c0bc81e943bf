/*
 * Copies GameMaster power into powerBar every frame and colors its fill according to three bands.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderScript : MonoBehaviour {
	
	public GameObject gameMaster;
	public Slider powerBar;
	public Image powerBarFill;
	public Color highPowerColor;
	public Color mediumPowerColor;
	public Color lowPowerColor;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		powerBar.value = gameMaster.GetComponent<GameMaster>().power;
		
		// The checks run in order and later ones win: 80 gives high, 50 gives medium, and 20
		// passes both lower checks and ends as low.
		if(powerBar.value > 66f){
			powerBarFill.color = highPowerColor;
		}
		if(powerBar.value <= 66f){
			powerBarFill.color = mediumPowerColor;
		}
		if(powerBar.value <= 33f){
			powerBarFill.color = lowPowerColor;
		}
	
	
	}
}
