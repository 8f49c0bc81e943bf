using UnityEngine;

public class Global : MonoBehaviour {

	/// <summary>
	/// World grid extent per axis, in units.
	/// </summary>
	public static int gridSize = 512; //size of each axis
	public static int voxelHeight = 10; //height increase of each voxel
}
