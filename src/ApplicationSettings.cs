using UnityEngine;

public class ApplicationSettings : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    	// This requests a 60 fps cap, which Unity ignores on desktop while vSync is on.
    	Application.targetFrameRate = 60;


    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
