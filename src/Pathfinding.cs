using UnityEngine;
using System.Collections.Generic;

public class Pathfinding : MonoBehaviour {
	// The waypoints still to walk
	[HideInInspector]
	public List<Vector3> Path = new List<Vector3>();

	public void FindPath (Vector3 start, Vector3 end) {
		// The ground is open: the way goes straight to the point on it
		Path.Clear();
		Path.Add(end);
	}
}
