/*
 * Turns a depth texture and a color texture into per-cell height and color grids, then creates
 * ring children that mesh the grid outward from its center. Each ring reads the public grids and
 * marks cells in the shared fill array, so ParseTextures runs first.
 */
using UnityEngine;

public class Generation : MonoBehaviour
{
	// Variables
	public Texture2D colorMap;
	public Texture2D depthMap;

	public Color[,] voxelColors = new Color[Global.gridSize, Global.gridSize];
	public int[,] voxelYValues = new int[Global.gridSize, Global.gridSize];
	public bool[,] fill = new bool[Global.gridSize, Global.gridSize];

    // Start is called before the first frame update
    void Start()
    {
    	ParseTextures();
        
        
        // This is half the grid diagonal plus two, with integer division applied after the
        // truncated root. A grid size of 10 gives (int)14.14 = 14, then 7, then 9, so radii 1 to 8
        // are created and reach the corners.
        int ringSize = (int) Mathf.Sqrt(Global.gridSize * Global.gridSize * 2) / 2 + 2;

        for (int i = 1; i < ringSize; i++){

        	GenerateRing(i);
        }
    	
    }

    ///////////////////////////////////////////////////////////////
    private void GenerateRing(int radius){

    	GameObject ring = Instantiate(Resources.Load("Ring", typeof(GameObject)) as GameObject, new Vector3(0, 0, 0), Quaternion.identity);
    	
    	// The radius and parent must be set before the ring's own Start runs, because that Start
    	// reads both.
    	ring.GetComponent<Ring>().ring = radius;
    	ring.name = "Ring " + radius;
    	ring.transform.parent = transform;
    	
    }

    /////////////////////////////////////////////////////////////////
    private void ParseTextures(){

    	// Parsing depth map
    	for (int i = 0; i < depthMap.width; i++){

    		for (int j = 0; j < depthMap.height; j++){

    			float greyscale = depthMap.GetPixel(i, j).grayscale;

    			// Greyscale falls into five bands for heights 2 to -2. For example, 0.7 gives 1
    			// and exactly 0.2 gives -2. Texture sizes must not exceed Global.gridSize.
    			if (greyscale > 0.8){

    				voxelYValues[i, j] = 2;

    			}

    			else if (greyscale > 0.6){

    				voxelYValues[i, j] = 1;

    			}

    			else if (greyscale > 0.4){

    				voxelYValues[i, j] = 0;

    			}

    			else if (greyscale > 0.2){

    				voxelYValues[i, j] = -1;

    			}

    			else{

    				voxelYValues[i, j] = -2;
    			}
    		}
    	}

    	// Parsing color map
    	for (int i = 0; i < colorMap.width; i++){

    		for (int j = 0; j < colorMap.height; j++){

    			voxelColors[i, j] = colorMap.GetPixel(i, j);
    		}
    	}
    }
}
