/*
 * Bobs this object up and down between Y 52 and 62 at 2.5 units per second. MoveTowards never
 * overshoots, so the position lands exactly on each limit and the direction flips there.
 */
using UnityEngine;

public class LogoHover : MonoBehaviour {

	bool atTop;
	float high = 62;
	float low = 52;
	float start = 57;
	float speed = 2.5f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (!atTop) {
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, high, transform.position.z), speed * Time.deltaTime);
			if (transform.position.y >= high) {
				atTop = true;
			}
		}
		else {
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, low, transform.position.z), speed * Time.deltaTime);
			if (transform.position.y <= low) {
				atTop = false;
			}
		}
	}
}
