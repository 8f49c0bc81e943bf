using UnityEngine;

public class Explode : MonoBehaviour
{
	// Variables
	float timer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        // The burst effect removes itself after 3.5 seconds of scaled game time.
        if (timer >= 3.5f){
        	Destroy(this.gameObject);
        }
    }
}
