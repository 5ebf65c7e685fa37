/*
 * Steps this object's main texture through a grid of animation frames at a fixed rate by setting
 * its offset and scale each Update.
 */
using UnityEngine;

public class AnimatedTextureUV : MonoBehaviour
{
	public int uvAnimationTileX = 24;
	public int uvAnimationTileY = 1;
	public float framesPerSecond = 10f;
	
	
	void Update()
	{
		// With 24x1 tiles at 10 fps and Time.time 3.5, the index is 35 and wraps to 11, giving
		// offset (11/24, 0).
		var index = (int)(Time.time * framesPerSecond);
		index = index%(uvAnimationTileX*uvAnimationTileY);
		Vector2 size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		var uIndex = index % uvAnimationTileX;
 		var vIndex = index / uvAnimationTileX;
		Vector2 offset = new Vector2 (uIndex*size.x, (1.0f - size.y) -vIndex*size.y);
		renderer.material.SetTextureOffset("_MainTex", offset);
		renderer.material.SetTextureScale("_MainTex", size);
	}
}
