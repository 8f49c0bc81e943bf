using UnityEngine;

public class Villager : MonoBehaviour
{
	// Variables
	private Rigidbody rb;
	Vector3 totalForce;
	float jumpTimer;
	int villager;
	public Vector3 targetLocation;

	GameObject game;

	bool occluded;
	GameObject hitObject;

	bool beingPushed;
	bool beingPinched;

	bool justSpawned = true;

	float spawnFallSpeed = 300f;

	float jumpFrequency = 1;

    // Start is called before the first frame update
    void Start()
    {
    	rb = GetComponent<Rigidbody>();
    	game = GameObject.Find("Game");
    	
    }

    // Update is called once per frame
    void Update()
    {
        Move();
    }

    /////////////////////////////////////////////////////////////////////////
    void FixedUpdate(){

    	// occlusion
        RaycastHit hit;
        
        // Every physics step, tagged props hit by the ray cast from the villager along (1, 1, -1)
        // are marked transparent.
        if (Physics.Raycast(transform.position, new Vector3(1f, 1f ,-1f), out hit)){
            if (hit.transform.gameObject.tag == "Large" || hit.transform.gameObject.tag == "Medium" || hit.transform.gameObject.tag == "Small" || hit.transform.gameObject.tag == "Party"){
                hit.transform.gameObject.GetComponent<Objects>().transparent = true;
            }
        }
    }


    /////////////////////////////////////////////////////////////////////////
    void OnTriggerStay(Collider trigger){

    	// Occlusion if the villager is too close to the object
        if (trigger.transform.gameObject.tag == "Large" || trigger.transform.gameObject.tag == "Medium" || trigger.transform.gameObject.tag == "Small")
        {
            trigger.transform.gameObject.GetComponent<Objects>().transparent = true;
        }

        // Checking if villager is being pushed
        if (trigger.transform.gameObject.tag == "Push"){

            // This is set on every stay call, so when several triggers overlap, the last one
            // reported decides the value.
            beingPushed = true;
        }
        else{

            beingPushed = false;
        }
    }

    /////////////////////////////////////////////////////////////////////////
    void OnTriggerEnter(Collider trigger){

        if (trigger.gameObject.tag == "Party"){

            // The Party trigger gives a green burst and counts the villager as captured.
            Explode(2, 0);
        }
    }

    ////////////////////////////////////////////////////////////////////////
    void OnCollisionEnter(Collision collision) {

    
    	// The edge tags E1 to E4 pick the rotation of the red burst.
    	if(collision.gameObject.tag == "E1"){

			Explode(1, 1);
		}

		if(collision.gameObject.tag == "E2"){

			Explode(1, 2);
		}

		if(collision.gameObject.tag == "E3"){

			Explode(1, 3);
		}

		if(collision.gameObject.tag == "E4"){

			Explode(1, 4);
		}
	}
  

    /////////////////////////////////////////////////////////////////////////
    void Move(){

    	// Calculating direction away from center of the grid
    	Vector3 away = Vector3.Normalize(this.transform.position - new Vector3(256, this.transform.position.y, 256));

    	// look toward the direction of its target
    	transform.LookAt(new Vector3(targetLocation.x, transform.position.y, targetLocation.z));

    	// jump at a constant rate
    	jumpTimer += Time.deltaTime;
    
    	// Away is horizontal only and is zero at the exact centre. The threshold is re-rolled
    	// every frame. Random.Range on ints excludes 200, so the jump comes after roughly 0.9 to
    	// 1.2 s.
    	if (jumpTimer >= jumpFrequency + Random.Range(-100, 200) * 0.001){
    
    		// Is the game in a Denied State
    		if (game.GetComponent<GameMaster>().muted){
    
    			// No movement but still gives energy
    			rb.AddForce(new Vector3(0, 500f, 0));
    		}
    
    		// Is the game in Reverse State
    		else if(game.GetComponent<GameMaster>().reversed){
    
    			// Opposite direction
    			rb.AddForce(new Vector3(-away.x * 600f, 500f, -away.z * 600f));
    		}
    
    		// Standard
    		else{
    
    			// Away from the center
    			rb.AddForce(new Vector3(away.x * 400f, 500f, away.z * 400f));
    		}
    
    		// The timer resets only after a jump, so the interval counts from the last jump.
    		jumpTimer = 0;
    	}

    	// Making the villager fall at a constant speed when spawned
    	if (transform.position.y > 10){
    		
    		// Above y = 10 the velocity is overwritten every frame, giving a steady fall of 300
    		// units per second that ignores gravity and jump forces.
    		rb.velocity = Vector3.down * spawnFallSpeed;
    	}

    	// Stopping the spawn fall once the villager is low enough
    	else if (justSpawned){
    		
    		// This runs once, on the first frame at or below y = 10.
    		rb.velocity = Vector3.zero;
    		justSpawned = false;
    	}

    	// Regular falling 
    	else{

    		rb.AddForce(Vector3.down * 10 * Time.deltaTime / Time.fixedDeltaTime);
    	}
    }

    /////////////////////////////////////////////////////////////////////////////
    void Explode(int type, int edge = 0){

    	// Destroyed by depth error
    	if (type == 1){
    
    		// Rotating base on which edge the villager hit
    
    		game.GetComponent<GameMaster>().deadVillager = true;
    
    		// An edge value outside 1 to 4 still sets deadVillager, but it spawns no burst and
    		// keeps this villager.
    		switch(edge){
    
    			// Top
    		case 1:
    			// The burst spawns 6 units above the villager. Destroy takes effect at the end of
    			// the frame.
    			Instantiate(Resources.Load("ExploderRed", typeof(GameObject)) as GameObject, new Vector3(transform.position.x, transform.position.y + 6, transform.position.z), Quaternion.Euler(0f, 90f, 0f));
    			Destroy(gameObject);
    			break;
    
    			// Left 
    		case 2:
    			Instantiate(Resources.Load("ExploderRed", typeof(GameObject)) as GameObject, new Vector3(transform.position.x, transform.position.y + 6, transform.position.z), Quaternion.Euler(0f, 180f, 0f));
    			Destroy(gameObject);
    			break;
    
    			// Bottom 
    		case 3:
    			Instantiate(Resources.Load("ExploderRed", typeof(GameObject)) as GameObject, new Vector3(transform.position.x, transform.position.y + 6, transform.position.z), Quaternion.Euler(0f, 270f, 0f));
    			Destroy(gameObject);
    			break;
    
    			// Right
    		case 4:
    			Instantiate(Resources.Load("ExploderRed", typeof(GameObject)) as GameObject, new Vector3(transform.position.x, transform.position.y + 6, transform.position.z), Quaternion.Euler(0f, 0f, 0f));
    			Destroy(gameObject);
    			break;
    		}
    	}
    
    	// Destroyed by golden tag
    	else if (type == 2){
    
    		game.GetComponent<GameMaster>().capturedVillager = true;
    
    		Instantiate(Resources.Load("ExploderGreen", typeof(GameObject)) as GameObject, new Vector3(transform.position.x, transform.position.y + 6, transform.position.z), Quaternion.Euler(0f, 0f, 0f));
    		Destroy(gameObject);
    	}
    }
}
