// A tower's level
[System.Serializable]
public class UpgOptions {
	public float[] cost;
	public float damage;
	public float shootDelay;
	public float radius;
}
