/*
 * Turns a left-mouse drag across the scene into a Pusher object. The press point and the current
 * or release point are raycast into the scene and flattened to Y 0. The drag ends on release, or
 * as soon as it reaches 175 units, and SpawnPusher then places the Pusher prefab at the start
 * point and gives both end points to its Hands component.
 */
using UnityEngine;

public class HandManager : MonoBehaviour {

	bool gettingPositions;

	Vector3 startPoint;
	Vector3 endPoint;
	Vector3 interimPoint;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetMouseButtonDown(0) && !gettingPositions) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				startPoint = new Vector3(hit.point.x, 0, hit.point.z);
				gettingPositions = true;
			}
		}

		if (Input.GetMouseButton(0) && gettingPositions) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				interimPoint = new Vector3(hit.point.x, 0, hit.point.z);
				// Reaching 175 units ends the stroke without a release; gettingPositions is
				// cleared so the later button-up is ignored.
				if ((interimPoint - startPoint).magnitude >= 175) {
					endPoint = interimPoint;
					gettingPositions = false;
					SpawnPusher();
				}
			}
		}

		if (Input.GetMouseButtonUp(0) && gettingPositions) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				endPoint = new Vector3(hit.point.x, 0, hit.point.z);

				SpawnPusher();
			}

			// Cleared even when the release ray hits nothing, so a miss drops the stroke.
			gettingPositions = false;
		}
	}

	void SpawnPusher() {
		// Strokes of 10 units or less spawn nothing.
		if ((endPoint - startPoint).magnitude > 10) {
			GameObject spawned = Instantiate(Resources.Load("Pusher", typeof(GameObject)) as GameObject, startPoint, Quaternion.identity);
			spawned.GetComponent<Hands>().startPoint = startPoint;
			spawned.GetComponent<Hands>().endPoint = endPoint;
		}
	}
}
