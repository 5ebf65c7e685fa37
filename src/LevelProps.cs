using UnityEngine;

// A level on the map: its GameObject's name is the level's scene name
public class LevelProps : MonoBehaviour {
	public int stars;
	public Sprite avatar;
	public string title;
}
