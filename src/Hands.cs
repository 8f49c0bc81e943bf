/*
 * Animates a push hand. Its mesh alpha fades in while the hand slides on the ground plane toward
 * endPoint, facing from startPoint toward endPoint. On arrival it fades out over fadeDuration. A
 * parallel destroyTimer removes the object after the same span. Fade-out and the destroy countdown
 * each wait until fade-in has finished.
 */
using UnityEngine;

public class Hands : MonoBehaviour
{
	// Variables
	public GameObject pushHand;
	public GameObject pushMesh;

	public Vector3 startPoint;
	public Vector3 endPoint;
	public float moveSpeed = 100.0f;
	Vector3 pushDirection;

	bool moving = true;

	/// <summary>
	/// Starts equal to fadeDuration, so the first fade-out runs its full length.
	/// </summary>
	float fadeOutTimer = 0.5f;

	float fadeTimer;
	float fadeDuration = 0.5f;
	bool fadingIn = true;
	bool fadingOut;
	float destroyTimer;

    // Start is called before the first frame update
    void Start()
    {
    	pushMesh.GetComponent<Renderer>().material.SetInt("_ZWrite", 1);

    	Color c = pushMesh.GetComponent<Renderer>().material.color;

    	// Color is a struct, so the copy is edited and assigned back. Starting at alpha 0 keeps
    	// the first frame invisible until FadeIn raises it.
    	c.a = 0;

    	pushMesh.GetComponent<Renderer>().material.color = c;

    	
    }

    // Update is called once per frame
    void Update()
    {
        if (fadingIn){
        	FadeIn();
        }

        else if (fadingOut){

        	FadeOut();

        }

        if (moving){

        	MovePushHand();

        }

        else if (!fadingIn){

        	destroyTimer += Time.deltaTime;

        	// This matches the fade-out, so the object is removed once it is fully faded.
        	if (destroyTimer >= fadeDuration){

        		Destroy(this.gameObject);
        	}
        }
    }

    //////////////////////////////////////////////////////////////////////////////
    void MovePushHand(){

    	pushDirection = Vector3.Normalize(endPoint - startPoint);


    	// Y is forced to 0, and each frame moves at most moveSpeed times deltaTime without
    	// overshooting. At 100 units per second and 60 frames per second, that is about 1.67 units
    	// a frame.
    	transform.position = Vector3.MoveTowards( new Vector3(transform.position.x, 0, transform.position.z), new Vector3(endPoint.x, 0, endPoint.z), moveSpeed * Time.deltaTime);

    	transform.rotation = Quaternion.LookRotation(pushDirection);


    	// MoveTowards lands exactly on its target at the final step. Vector3 equality also
    	// tolerates tiny differences.
    	if (transform.position == endPoint){

    		moving = false;

    		fadingOut = true;
    	}


    }

    ///////////////////////////////////////////////////////////////////////////////
    void FadeIn(){

    	fadeTimer += Time.deltaTime;

    	// With a duration of 0.5, alpha is 0.5 after 0.25 seconds. At the end it is pinned to 1
    	// and the timer is reset.
    	if (fadeTimer >= fadeDuration){

    		Color c = pushMesh.GetComponent<Renderer>().material.color;

    		c.a = 1;

    		pushMesh.GetComponent<Renderer>().material.color = c;

    		fadingIn = false;

    		fadeTimer = 0f;
    	}

    	else{

    		Color c = pushMesh.GetComponent<Renderer>().material.color;

    		c.a = fadeTimer / fadeDuration;

    		pushMesh.GetComponent<Renderer>().material.color = c;
    	}
    }

    ///////////////////////////////////////////////////////////////////////////////
    void FadeOut(){

    	fadeOutTimer -= Time.deltaTime;

    	if (fadeOutTimer <= 0){

    		Color c = pushMesh.GetComponent<Renderer>().material.color;

    		c.a = 0;

    		pushMesh.GetComponent<Renderer>().material.color = c;

    		fadingOut = false;

    		// Resetting to fadeDuration lets a later fade-out start from full alpha again.
    		fadeOutTimer = fadeDuration;
    	}

    	else{

    		Color c = pushMesh.GetComponent<Renderer>().material.color;

    		// The timer counts down from fadeDuration, so alpha runs from 1 to 0.
    		c.a = fadeOutTimer / fadeDuration;

    		pushMesh.GetComponent<Renderer>().material.color = c;
    	}
    }
}
