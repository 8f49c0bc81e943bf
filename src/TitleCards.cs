/*
 * Animates a level title card and then removes itself. Each frame the title slerps toward Y 0 by a
 * fraction equal to 1.5 times the frame time, so it approaches 0 without a fixed end. Once within
 * 0.1 of 0 it waits lingerDuration seconds. Its Y scale is then eased toward 0 the same way, and
 * this script's own GameObject is destroyed.
 */
using UnityEngine;

public class TitleCards : MonoBehaviour {

	public GameObject levelTitle;
	public float lingerDuration = 1f;
	float lingerTimer;

	public bool failedLevel;
	public bool succeededLevel;

	bool titleDisappearing;
	bool slerpFinished;

	bool disappearComplete;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		if (!slerpFinished) {

			levelTitle.transform.position = Vector3.Slerp(levelTitle.transform.position, new Vector3(levelTitle.transform.position.x, 0, levelTitle.transform.position.z), Time.deltaTime * 1.5f);
			// lingerTimer only grows while the title is inside this band.
			if (levelTitle.transform.position.y <= 0.1f) {
				lingerTimer += Time.deltaTime;

				if (lingerTimer >= lingerDuration) {
					slerpFinished = true;
					titleDisappearing = true;
				}

			}

		}

		if (titleDisappearing) {

			levelTitle.transform.localScale = Vector3.Lerp(levelTitle.transform.localScale, new Vector3(levelTitle.transform.localScale.x, 0, levelTitle.transform.localScale.z), Time.deltaTime * 1.5f);
			// Lerp only approaches zero scale, hence the 0.01 threshold.
			if (levelTitle.transform.localScale.y <= 0.01f) {
				Destroy(gameObject);
			}

		
		}


	}
}
