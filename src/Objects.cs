/*
 * Fades this object's material to half alpha while transparent is set. The flag is reset at the
 * end of every Update, so another script must set it each frame to keep the fade. Once it stops,
 * the object stays faded for 0.3 seconds before returning to full alpha.
 */
using UnityEngine;

public class Objects : MonoBehaviour {
	Rigidbody rb;
	public bool transparent;

	bool lastCheckTrans;
	/// <summary>
	/// Starting above 0.3 makes an untouched object opaque from its first frame.
	/// </summary>
	float transparentTimer = 0.5f;

	// Use this for initialization
	void Start () {
		GetComponent<Renderer>().material.SetInt("_ZWrite", 1);
	}
	
	// Update is called once per frame
	void Update () {

		if (!transparent && transparentTimer >= 0.3f) {
			Color newColor = GetComponent<Renderer>().material.color;
			newColor.a = 1;
			GetComponent<Renderer>().material.color = newColor;
		}
		else if (transparent) {
			Color newColor = GetComponent<Renderer>().material.color;
			newColor.a = 0.5f;
			GetComponent<Renderer>().material.color = newColor;
			transparentTimer = 0;
		}
		else {
			Color newColor = GetComponent<Renderer>().material.color;
			newColor.a = 0.5f;
			GetComponent<Renderer>().material.color = newColor;
			transparentTimer += Time.deltaTime;
		}
		transparent = false;
	}
}
