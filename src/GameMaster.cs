/*
 * Runs one level. After a 3 second wait it starts the beatTester and actualAudio sources together,
 * then each frame advances the level clock, reads power-up keys, spawns villagers, updates the
 * power score and ticks the effect and cooldown timers. The level succeeds when the clock reaches
 * the length of the beatTester clip and fails when power drops to 0. Either outcome sets endLevel,
 * which stops the play loop, and 4 seconds later the MainMenuAlpha scene is loaded. Other scripts
 * report villager outcomes by setting the public deadVillager and capturedVillager flags, which
 * Scoring consumes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameMaster : MonoBehaviour {

	/// <summary>
	/// Score that Scoring keeps within 0 to 100; reaching 0 ends the level in failure.
	/// </summary>
	public int power = 40;
	public GameObject success;
	public GameObject failure;

	/// <summary>
	/// Each of these must be set for the Q, W and E keys to reach their power-ups.
	/// </summary>
	public bool powerup1enabled;
	public bool powerup2enabled;
	public bool powerup3enabled;

	public float levelTimer;
	bool endLevel;
	float endLevelTimer;

	bool beginPlay;
	float beginPlayTimer;

	//COOLDOWNS
	public bool muteBombCD = true;
	public float muteBombCDTimer;
	public bool partyBoostCD = true;
	public float partyBoostCDTimer;
	public bool ampReversalCD = true;
	public float ampReversalCDTimer;

	/// <summary>
	/// All three cooldown flags start true, so each power-up first becomes usable only after its
	/// full cooldown has run from the start of play: 50, 70 and 100 seconds by default.
	/// </summary>
	public float muteBombCooldownDuration = 50;
	public float partyBoostCooldownDuration = 70;
	public float ampReversalCooldownDuration = 100;

	// VILLAGERS
	int spawnedVillagers;
	int currentVillagers;
	int maxVillagers = 40;
	float spawnTimer;
	float spawnYLocation = 300;
	public float spawnRate = 0.9f;
	/// <summary>
	/// Slot n holds the villager named "Villager n"; spawnedVillagers is the next free index.
	/// </summary>
	GameObject[] villagers = new GameObject[600];

	//POWERUPS
	public bool deadVillager;
	public bool capturedVillager;
	public bool partyBoostActive;

	public int capturedVillagers;
	public int lostVillagers;

	float scoringTimer;

	public GameObject beatTester;

	public GameObject actualAudio;

	public bool muted;
	public bool reversed;

	float muteDuration = 10f;
	float muteTimer;
	float partyDuration = 15f;
	float partyTimer;
	float reverseDuration = 15f;
	float reverseTimer;

	/// <summary>
	/// DropVolume counts this down; its starting value equals easeDuration, so the first ramp runs
	/// its full length.
	/// </summary>
	float dropVolumeTimer = 0.5f; //how long it takes to go from full volume to low pass
	/// <summary>
	/// Counts up from 0 in RaiseVolume, mirroring dropVolumeTimer.
	/// </summary>
	float raiseVolumeTimer;

	float easeDuration = 0.5f; // how long it takes to go from full volume to low pass back to full volume

	bool droppingVolume;
	bool raisingVolume;



	// Update is called once per frame
	void Update () {

		// levelTimer only starts once this wait ends, so the level clock and both audio sources
		// begin in the same frame.
		if (!beginPlay) {
			beginPlayTimer += Time.deltaTime;

			if (beginPlayTimer >= 3) {
				beginPlay = true;
				beatTester.GetComponent<AudioSource>().Play();
				actualAudio.GetComponent<AudioSource>().Play();
			}
		}

		if (endLevel) {
			endLevelTimer += Time.deltaTime;

			if (endLevelTimer >= 4) {
				SceneManager.LoadScene("MainMenuAlpha");
			}
		}

		if (beginPlay && !endLevel) {

			levelTimer += Time.deltaTime;

			// Success only sets flags, so the rest of this frame's steps still run once before the
			// play branch stops.
			if (levelTimer >= beatTester.GetComponent<AudioSource>().clip.length) {
				Success();
			}

			Controls();

			spawnTimer += Time.deltaTime;

			if (spawnTimer >= spawnRate) {
				spawnTimer = 0f;
				SpawnVillager();
			}

			Scoring();

			// When the mute ends, beatTester's source is unmuted and the raise ramp begins in the
			// same step, and the timer resets for the next use.
			if (muted) {
				muteTimer += Time.deltaTime;

				if (muteTimer >= muteDuration) {
					muted = false;
					beatTester.GetComponent<AudioSource>().mute = false;
					raisingVolume = true;
					muteTimer = 0f;
				}
			}

			// The else keeps a drop and a raise from running in the same frame; a drop still in
			// progress takes precedence.
			if (droppingVolume) {
				DropVolume();
			}

			else if (raisingVolume) {
				RaiseVolume();
			}

			if (partyBoostActive) {
				partyTimer += Time.deltaTime;

				if (partyTimer >= partyDuration) {
					partyBoostActive = false;
					actualAudio.GetComponent<AudioReverbFilter>().enabled = false;
					partyTimer = 0;
				}
			}

			if (reversed) {
				reverseTimer += Time.deltaTime;

				if (reverseTimer >= reverseDuration) {
					reversed = false;

					actualAudio.GetComponent<AudioEchoFilter>().enabled = false;

					reverseTimer = 0f;
				}
			}


			Cooldowns();
		}
	}

	void SpawnVillager() {
		// A float in [1, 4.999] cast to int yields 1 to 4, picking one of four sides. Each side
		// spawns in a 64-unit band along one edge of the 128 to 384 square and aims just outside
		// the matching edge of the 0 to 512 area. Side 1 spawns at low X and heads below X 0, side
		// 2 at high Z toward Z beyond 514, side 3 at high X toward X beyond 514, and side 4 at low
		// Z toward Z below 0.
		int spawnBoundary = (int)Random.Range(1f, 4.999f);
		
		float spawnX = 0;
		float spawnZ = 0;

		float targetX = 0;
		float targetZ = 0;

		switch (spawnBoundary) {
			case 1:
				// The integer overload of Random.Range excludes its maximum, so X here is 128 to
				// 191.
				spawnX = Random.Range(128, 192);
				spawnZ = Random.Range(128, 384);
				targetX = Random.Range(-12, -2);
				targetZ = Random.Range(-2, 514);
				break;
			case 2:
				spawnX = Random.Range(128, 384);
				spawnZ = Random.Range(320, 384);
				targetX = Random.Range(-2, 514);
				targetZ = Random.Range(514, 524);
				break;
			case 3:
				spawnX = Random.Range(320, 384);
				spawnZ = Random.Range(128, 384);
				targetX = Random.Range(514, 524);
				targetZ = Random.Range(-2, 514);
				break;
			case 4:
				spawnX = Random.Range(128, 384);
				spawnZ = Random.Range(128, 192);
				targetX = Random.Range(-2, 514);
				targetZ = Random.Range(-12, -2);
				break;
		}

		Vector3 spawnLocation = new Vector3(spawnX, spawnYLocation, spawnZ);

		GameObject spawned = null;
		// Integer Random.Range excludes 8, so variant is 1 to 7 and picks one of the seven
		// prefabs.
		int variant = Random.Range(1, 8);
		switch (variant) {
			case 1:
				spawned = Instantiate(Resources.Load("Villager1", typeof(GameObject)) as GameObject, spawnLocation, Quaternion.identity);
				break;
			case 2:
				spawned = Instantiate(Resources.Load("Villager2", typeof(GameObject)) as GameObject, spawnLocation, Quaternion.identity);
				break;
			case 3:
				spawned = Instantiate(Resources.Load("Villager3", typeof(GameObject)) as GameObject, spawnLocation, Quaternion.identity);
				break;
			case 4:
				spawned = Instantiate(Resources.Load("Villager4", typeof(GameObject)) as GameObject, spawnLocation, Quaternion.identity);
				break;
			case 5:
				spawned = Instantiate(Resources.Load("Villager5", typeof(GameObject)) as GameObject, spawnLocation, Quaternion.identity);
				break;
			case 6:
				spawned = Instantiate(Resources.Load("Villager6", typeof(GameObject)) as GameObject, spawnLocation, Quaternion.identity);
				break;
			case 7:
				spawned = Instantiate(Resources.Load("Villager7", typeof(GameObject)) as GameObject, spawnLocation, Quaternion.identity);
				break;

			default:
				spawned = Instantiate(Resources.Load("Villager1", typeof(GameObject)) as GameObject, spawnLocation, Quaternion.identity);
				break;
		}

		// The name and the slot both use spawnedVillagers before it is incremented, so the first
		// villager is "Villager 0" in slot 0.
		spawned.name = "Villager " + spawnedVillagers;
		spawned.GetComponent<Villager>().targetLocation = new Vector3(targetX, 2, targetZ);

		villagers[spawnedVillagers] = spawned;

		spawnedVillagers++;
	}

	void Controls() {

		// The else-if chain handles at most one power-up key per frame, with Q checked first.
		if (Input.GetKeyDown(KeyCode.Q) && powerup1enabled) {
			MuteBomb();
		}
		else if (Input.GetKeyDown(KeyCode.W) && powerup2enabled) {
			PartyBoost();
		}
		else if (Input.GetKeyDown(KeyCode.E) && powerup3enabled) {
			AmpReversal();
		}

		else if (Input.GetKeyDown(KeyCode.Escape)) {
		}
	}

	void Scoring() {

		// Power falls by 1 each full second, or rises by 2 during a party boost. Starting from 40
		// with no captures, the level fails after about 40 seconds.
		scoringTimer += Time.deltaTime;

		if (scoringTimer >= 1f) {
			if (partyBoostActive) { power += 2;}
			else { power -= 1; }
			
			scoringTimer = 0f;
		}

		// Each flag is consumed once per call, so it counts as one event however many times it was
		// set since the last frame.
		if (deadVillager) {
			if (partyBoostActive) { power -= 5; }
			else { power -= 10;}
			deadVillager = false;
			lostVillagers++;
		}

		if (capturedVillager) {
			if (partyBoostActive) {
				power += 15;
			}
			else
			{
				power += 10;
			}
			capturedVillager = false;
			capturedVillagers++;
		}

		// The clamp is applied after all of this frame's changes; reaching 0 triggers Failure.
		if (power <= 0)
		{
			power = 0;
			Failure();
		}
		else if (power >= 100)
		{
			power = 100;
		}
	}

	public void MuteBomb()
	{
		// Using the bomb mutes beatTester's source and starts the low-pass drop on actualAudio.
		// Update later ends the mute after muteDuration and runs the raise ramp.
		if (!muteBombCD) {

			Debug.Log("Mute Bomb activated.");

			droppingVolume = true;
			beatTester.GetComponent<AudioSource>().mute = true;
			muted = true;
			muteBombCD = true;
			
		}
		else {
			// Logs the seconds left on the cooldown.
			Debug.Log("Mute Bomb on cooldown - " + (muteBombCooldownDuration - muteBombCDTimer));
		}
	}

	

	public void PartyBoost()
	{
		if (!partyBoostCD) {

			Debug.Log("Party Boost activated.");

			// Reverb stays on, and Scoring uses the boosted rates, until Update ends the boost
			// after partyDuration.
			actualAudio.GetComponent<AudioReverbFilter>().enabled = true;
			partyBoostActive = true;
			partyBoostCD = true;
			
		}
		else {
			Debug.Log("Party Boost on cooldown - " + (partyBoostCooldownDuration - partyBoostCDTimer));
		}
	}

	public void AmpReversal() {

		if (!ampReversalCD) {

			Debug.Log("Amp Reversal activated.");


			// Echo stays on until Update clears reversed after reverseDuration.
			actualAudio.GetComponent<AudioEchoFilter>().enabled = true;


			reversed = true;

			ampReversalCD = true;
		}
		else {
			Debug.Log("Amp Reversal on cooldown - " + (ampReversalCooldownDuration - ampReversalCDTimer));
		}
	}

	void Cooldowns() {
		// Each cooldown timer runs only while its flag is set and resets to 0 when the flag
		// clears, so the next use starts a fresh full cooldown.
		if (partyBoostCD) {
			partyBoostCDTimer += Time.deltaTime;

			if (partyBoostCDTimer >= partyBoostCooldownDuration) {
				partyBoostCD = false;
				partyBoostCDTimer = 0;
			}
		}

		if (muteBombCD) {
			muteBombCDTimer += Time.deltaTime;

			if (muteBombCDTimer >= muteBombCooldownDuration) {
				muteBombCD = false;
				muteBombCDTimer = 0;
			}
		}

		if (ampReversalCD) {
			ampReversalCDTimer += Time.deltaTime;
			if (ampReversalCDTimer >= ampReversalCooldownDuration) {
				ampReversalCD = false;
				ampReversalCDTimer = 0;
			}
		}

	}

	void Failure() {
		endLevel = true;
		failure.SetActive(true);
	}

	void Success() {
		endLevel = true;
		success.SetActive(true);
	}

	void DropVolume() {
		actualAudio.GetComponent<AudioLowPassFilter>().enabled = true;

		dropVolumeTimer -= Time.deltaTime;

		// The timer is reset to easeDuration so the next Mute Bomb can run the same ramp.
		if (dropVolumeTimer < 0) {
			droppingVolume = false;
			// Once the ramp ends it is pinned at its floor of 300 Hz and volume 0.3, which hold
			// until RaiseVolume runs.
			actualAudio.GetComponent<AudioLowPassFilter>().cutoffFrequency = 300;
			actualAudio.GetComponent<AudioSource>().volume = 0.3f;
			dropVolumeTimer = easeDuration;
		}
		else {
			// Cutoff is 300 plus 9700 times the fraction of easeDuration remaining, and volume is
			// 0.3 plus 0.7 times it. With 0.25 of 0.5 seconds left, that gives 5150 Hz and volume
			// 0.65.
			actualAudio.GetComponent<AudioLowPassFilter>().cutoffFrequency = 300 + ((dropVolumeTimer / easeDuration) * 9700);
			actualAudio.GetComponent<AudioSource>().volume = 0.3f + ((dropVolumeTimer / easeDuration) * 0.7f);
		}
	}

	void RaiseVolume() {
		raiseVolumeTimer += Time.deltaTime;

		// Uses the same formulas as DropVolume but with the elapsed fraction, so the sound climbs
		// from 300 Hz and 0.3 back to 10000 Hz and full volume. At the end the filter is switched
		// off and the timer reset for the next raise.
		if (raiseVolumeTimer > easeDuration) {
			raisingVolume = false;
			actualAudio.GetComponent<AudioLowPassFilter>().cutoffFrequency = 10000;
			actualAudio.GetComponent<AudioSource>().volume = 1;
			actualAudio.GetComponent<AudioLowPassFilter>().enabled = false;
			raiseVolumeTimer = 0f;
		}
		else {
			actualAudio.GetComponent<AudioLowPassFilter>().cutoffFrequency = 300 + ((raiseVolumeTimer / easeDuration) * 9700);
			actualAudio.GetComponent<AudioSource>().volume = 0.3f + ((raiseVolumeTimer / easeDuration) * 0.7f);
		}
	}
}
