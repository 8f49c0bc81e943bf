/*
 * Mirrors ability cooldown and villager-count state from the GameMaster component on gameMaster
 * into the HUD each frame. Update copies cooldown timers, durations and villager counts into
 * fields, writes the remaining seconds and counts into Text labels, and shows each ability's
 * locked button instead of its normal one while that ability's cooldown flag is set. Nothing is
 * written back to GameMaster. gameMaster must be assigned and carry a GameMaster component before
 * the first Update, since every read goes through GetComponent on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilitiesScript : MonoBehaviour {

	public GameObject gameMaster;
	public float lostCount;
	public float capturedCount;
	public Text lostCountText;
	public Text capturedCountText;
	public Text muteCooldownText;
    public Text boostCooldownText;
    public Text ampCooldownText;
	
	/// <summary>
	/// Cached copies of GameMaster values that are overwritten at the start of every Update, so
	/// setting them from elsewhere has no lasting effect.
	/// </summary>
	private float muteCooldownTimer;
	private float muteCooldownDuration;
	private float partyBoostCooldownTimer;
	private float partyBoostCooldownDuration;
	private float ampReversalCooldownTimer;
	private float ampReversalCooldownDuration;
	
	/// <summary>
	/// Each ability has a normal and a locked object, and Update keeps exactly one of each pair
	/// active.
	/// </summary>
	public GameObject muteButton;
	public GameObject muteButtonLocked;
	public GameObject boostButton;
	public GameObject boostButtonLocked;
	public GameObject ampButton;
	public GameObject ampButtonLocked;
	
	public AudioClip muteAudio;
	public AudioClip boostAudio;
	public AudioSource muteSource;
	public AudioSource boostSource;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		//Updates cooldown counters for all abilities
		
		muteCooldownTimer = gameMaster.GetComponent<GameMaster>().muteBombCDTimer;
		muteCooldownDuration = gameMaster.GetComponent<GameMaster>().muteBombCooldownDuration;
		partyBoostCooldownTimer = gameMaster.GetComponent<GameMaster>().partyBoostCDTimer;
		partyBoostCooldownDuration = gameMaster.GetComponent<GameMaster>().partyBoostCooldownDuration;
		ampReversalCooldownTimer = gameMaster.GetComponent<GameMaster>().ampReversalCDTimer;
		ampReversalCooldownDuration = gameMaster.GetComponent<GameMaster>().ampReversalCooldownDuration;
	
		//Updates villager counts from the GM
		
		lostCount = gameMaster.GetComponent<GameMaster>().lostVillagers;
		capturedCount = gameMaster.GetComponent<GameMaster>().capturedVillagers;
		
		//Updates cooldown text
			
		muteCooldownText.text = "" + (Mathf.FloorToInt((muteCooldownDuration - muteCooldownTimer)));
		boostCooldownText.text = "" + (Mathf.FloorToInt((partyBoostCooldownDuration - partyBoostCooldownTimer)));
		ampCooldownText.text = "" + (Mathf.FloorToInt((ampReversalCooldownDuration - ampReversalCooldownTimer)));
		
		//Shows locked icon while ability is on cooldown
		
		if(gameMaster.GetComponent<GameMaster>().muteBombCD){
			muteButton.SetActive(false);
			muteButtonLocked.SetActive(true);
		} else {
			muteButton.SetActive(true);
			muteButtonLocked.SetActive(false);
		}
		
		if(gameMaster.GetComponent<GameMaster>().partyBoostCD){
			boostButton.SetActive(false);
			boostButtonLocked.SetActive(true);
		} else {
			boostButton.SetActive(true);
			boostButtonLocked.SetActive(false);
		}
		
		if(gameMaster.GetComponent<GameMaster>().ampReversalCD){
			ampButton.SetActive(false);
			ampButtonLocked.SetActive(true);
		} else {
			ampButton.SetActive(true);
			ampButtonLocked.SetActive(false);
		}
		
		//Updates lost and captured villager displays
		
		lostCountText.text = lostCount + " lost";
		capturedCountText.text = capturedCount + " captured";
	}
}
