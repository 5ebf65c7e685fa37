using UnityEngine;
using System.Collections.Generic;

public class GridManager : MonoBehaviour {
	// The names of the taken grid spots (the spots are this object's children)
	public List<string> GridList = new List<string>();
	public Material gridFullMat;
	public Material gridFreeMat;

	public void ToggleVisibility (bool visible) {
		// Shows or hides the free spots; a taken one always shows
		foreach (Transform grid in transform) {
			if (!GridList.Contains(grid.name)) {
				grid.renderer.enabled = visible;
			}
		}
	}
}
