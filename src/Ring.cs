/*
 * Builds one collidable voxel mesh for every grid cell inside a disc of the given radius around
 * the grid center that no other ring has claimed yet. Claims go through the parent Generation's
 * fill array, so whichever ring's Start reaches a cell first owns it, and no cell is meshed twice.
 * Each claimed cell becomes a column whose top is at its depth height and whose four sides extend
 * Global.voxelHeight downward. The column has no bottom face and takes one flat color from the
 * color grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ring : MonoBehaviour
{
	// Variables
	public int ring;

	Mesh mesh;
	MeshCollider coll;

	GameObject generator;

	/// <summary>
	/// Grid coordinates of claimed cells, with x and z as cell indices and y always 0.
	/// </summary>
	List<Vector3> voxels = new List<Vector3>();

    private Mesh shared;
    
    List<Vector3> vertices = new List<Vector3>();
    List<int> triangles = new List<int>();
    List<Color> colors = new List<Color>();

    private static bool[,] fill = new bool[Global.gridSize, Global.gridSize];

    // Start is called before the first frame update
    void Start()
    {
    	// Getting the mesh and generator
    	mesh = gameObject.GetComponent<MeshFilter>().mesh;
    	generator = transform.parent.gameObject;
    	coll = GetComponent<MeshCollider>();
    
    	// Calculating rings
    	int radius = ring;
    	// Maps centered offsets to array indices. A grid size of 10 gives 9 / 2 + 1 = 5, so i from
    	// -radius lands at index 5 - radius.
    	int offset = (Global.gridSize - 1) / 2 + 1;
    
    	for (int i = -radius; i < radius; i++){
    
    		// This is the half-width of the disc's row at i, truncated. For radius 3: i = -3 gives
    		// 0 cells, i = -2 gives (int)2.24 = 2, so j runs from -2 to 1. Both loops stop one
    		// short of the positive bound.
    		int length = (int) Mathf.Sqrt(radius * radius - i * i);
    
    		for (int j = -(length); j < (length); j++){
    
    			// Cells outside the array are skipped. Both indices are checked against dimension
    			// 0, which relies on the grid being square.
    			if (i + offset < generator.GetComponent<Generation>().fill.GetLength(0) && j + offset < generator.GetComponent<Generation>().fill.GetLength(0) && i + offset >= 0 && j + offset >= 0){
    		
    				if (!generator.GetComponent<Generation>().fill[i + offset, j + offset]){

    					generator.GetComponent<Generation>().fill[i + offset, j + offset] = true;

    					// Records only newly claimed cells, so an outer ring keeps just the cells
    					// that inner or earlier rings left free.
    					voxels.Add(new Vector3(offset + i, 0, offset + j));
    				}
    			}
    		}
    	}
    
    	// Generating mesh
    	GenerateVoxels();
    }
    //////////////////////////////////////////////////////////////////////////
   
    void GenerateVoxels(){

    	// Getting the heights and colors from the generator
        int[,] heights = generator.GetComponent<Generation>().voxelYValues;
        Color[,] color = generator.GetComponent<Generation>().voxelColors;

        // Loop through all voxels we need
        for (int i = 0; i < voxels.Count; i++){    

            // Top
            vertices.Add(new Vector3(voxels[i].x, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z], voxels[i].z + 1));
            vertices.Add(new Vector3(voxels[i].x + 1, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z], voxels[i].z + 1));
            vertices.Add(new Vector3(voxels[i].x + 1, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z], voxels[i].z));
            vertices.Add(new Vector3(voxels[i].x, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z], voxels[i].z));

            // Top triangles
            triangles.Add(0 + i*20);
            // Each voxel owns 20 vertices, four for each of five faces. Quad k of voxel i uses
            // indices i*20 + 4k, split into the triangles (0,1,2) and (0,2,3). Separate vertices
            // per face keep the recalculated normals flat instead of averaged across corners.
            triangles.Add(1 + i*20);
            triangles.Add(2 + i*20);
            triangles.Add(0 + i*20);
            triangles.Add(2 + i*20);
            triangles.Add(3 + i*20);

            // Front
            vertices.Add(new Vector3(voxels[i].x, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z], voxels[i].z));
            vertices.Add(new Vector3(voxels[i].x + 1, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z], voxels[i].z));
            // Side faces hang from the top height down by Global.voxelHeight. A height of 2 with a
            // voxel height of 1 spans from y 2 to y 1.
            vertices.Add(new Vector3(voxels[i].x + 1, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z] - Global.voxelHeight, voxels[i].z));
            vertices.Add(new Vector3(voxels[i].x, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z] - Global.voxelHeight, voxels[i].z));

            // Front triangles
            triangles.Add(4 + i*20);
            triangles.Add(5 + i*20);
            triangles.Add(6 + i*20);
            triangles.Add(4 + i*20);
            triangles.Add(6 + i*20);
            triangles.Add(7 + i*20);

            // Right
            vertices.Add(new Vector3(voxels[i].x + 1, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z], voxels[i].z));
            vertices.Add(new Vector3(voxels[i].x + 1, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z], voxels[i].z + 1));
            vertices.Add(new Vector3(voxels[i].x + 1, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z] - Global.voxelHeight, voxels[i].z + 1));
            vertices.Add(new Vector3(voxels[i].x + 1, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z]  - Global.voxelHeight, voxels[i].z));

            // Right triangles
            triangles.Add(8 + i*20);
            triangles.Add(9 + i*20);
            triangles.Add(10 + i*20);
            triangles.Add(8 + i*20);
            triangles.Add(10 + i*20);
            triangles.Add(11 + i*20);

            // Back
            vertices.Add(new Vector3(voxels[i].x + 1, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z], voxels[i].z + 1));
            vertices.Add(new Vector3(voxels[i].x, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z], voxels[i].z + 1));
            vertices.Add(new Vector3(voxels[i].x, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z]  - Global.voxelHeight, voxels[i].z + 1));
            vertices.Add(new Vector3(voxels[i].x + 1, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z]  - Global.voxelHeight, voxels[i].z + 1));

            // Back triangles
            triangles.Add(12 + i*20);
            triangles.Add(13 + i*20);
            triangles.Add(14 + i*20);
            triangles.Add(12 + i*20);
            triangles.Add(14 + i*20);
            triangles.Add(15 + i*20);

            // Left 
            vertices.Add(new Vector3(voxels[i].x, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z], voxels[i].z + 1));
            vertices.Add(new Vector3(voxels[i].x, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z], voxels[i].z));
            vertices.Add(new Vector3(voxels[i].x, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z]  - Global.voxelHeight, voxels[i].z));
            vertices.Add(new Vector3(voxels[i].x, voxels[i].y + heights[(int) voxels[i].x, (int) voxels[i].z]  - Global.voxelHeight, voxels[i].z + 1));

            // Left triangles
            triangles.Add(16 + i*20);
            triangles.Add(17 + i*20);
            triangles.Add(18 + i*20);
            triangles.Add(16 + i*20);
            triangles.Add(18 + i*20);
            triangles.Add(19 + i*20);

            // All 20 vertices get the cell's color, so the colors list stays the same length as
            // the vertex list.
            for (int j = (i * 20); j < (i+1)*20; j++){

                colors.Add(color[(int) voxels[i].x, (int) voxels[i].z]);
            }
           
        }


        // Clearing first lets the new vertex and triangle arrays be assigned even when their sizes
        // differ from the mesh's current data.
        mesh.Clear ();

        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.Optimize ();
        mesh.RecalculateNormals();

        // The collider gets the mesh after the geometry is built, so collisions match the voxel
        // surface.
        coll.sharedMesh = mesh;

        mesh.colors = colors.ToArray();
    }
}
