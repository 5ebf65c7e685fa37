using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour {
	public static Dictionary<string, PoolManager> Pools = new Dictionary<string, PoolManager>();
	// Each enemy's properties by its object's name
	public static Dictionary<string, Properties> Props = new Dictionary<string, Properties>();

	public string poolName;
	// Seconds a spawned object stays out, 0 until it is despawned
	public float despawnTime;

	List<GameObject> idle = new List<GameObject>();
	Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
	List<PoolTimeObject> timed = new List<PoolTimeObject>();

	void Awake () {
		Pools[poolName] = this;
	}

	void Update () {
		for (int i = timed.Count - 1; i >= 0; i--) {
			if (Time.time >= timed[i].time) {
				Despawn(timed[i].instance);
				timed.RemoveAt(i);
			}
		}
	}

	public GameObject Spawn (GameObject prefab, Vector3 pos, Quaternion rot) {
		// An idle copy if there is one, else a new one
		GameObject inst = idle.Find(x => prefabOf[x] == prefab);
		if (inst) {
			idle.Remove(inst);
			inst.transform.position = pos;
			inst.transform.rotation = rot;
			inst.SetActive(true);
		} else {
			inst = (GameObject)Instantiate(prefab, pos, rot);
			// A name of its own: the enemies are told apart by it
			inst.name = prefab.name + " " + (prefabOf.Count + 1);
			prefabOf[inst] = prefab;
		}
		if (despawnTime > 0f) {
			PoolTimeObject t = new PoolTimeObject();
			t.instance = inst;
			t.time = Time.time + despawnTime;
			timed.Add(t);
		}
		inst.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
		return inst;
	}

	public void Despawn (GameObject inst) {
		inst.SendMessage("OnDespawn", SendMessageOptions.DontRequireReceiver);
		inst.SetActive(false);
		idle.Add(inst);
	}
}
