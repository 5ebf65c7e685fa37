/*
 * Scrolls the main texture along negative U, scrollSpeed offset units per second.
 */
using UnityEngine;

public class UVscroll : MonoBehaviour {
	
	public float scrollSpeed = 0.5f;

	void LateUpdate ()
	{
		var offset = Time.time * scrollSpeed;
		renderer.material.mainTextureOffset = new Vector2 (-offset, 0);
	}
}
