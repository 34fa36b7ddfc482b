/*
 * Spawns copies of one prefab when a collider named ButtonTrigger enters this trigger. Each copy
 * gets a random rotation, torque and scale, and is pushed downward. The oldest copy is destroyed
 * so that no more than maxInstances stay alive.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigRedButton : MonoBehaviour
{
	public Transform spawnPoint;
	public List<GameObject> prefabs;
	public GameObject selectedPrefab;

	public float minScale = 0.5f;
	public float maxScale = 1.0f;

	public int maxInstances = 10;

	private List<GameObject> instances = new List<GameObject>();


	// Start is called before the first frame update
	void Start()
	{
		// A prefab chosen in the inspector is kept; otherwise one is drawn at random from prefabs,
		// once, and reused for every spawn.
		if (selectedPrefab == null)
		{
			selectedPrefab = SelectPrefab();
		}
	}

	private void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.gameObject.name == "ButtonTrigger")
		{
			InstantiatePrefab();
		}
	}

	public GameObject SelectPrefab()
	{
		// The integer Random.Range excludes its upper bound, so every index from 0 to Count - 1
		// can be picked.
		return prefabs[Random.Range(0, prefabs.Count)];
	}

	public GameObject InstantiatePrefab()
	{
		var o = Instantiate(selectedPrefab, spawnPoint.transform.position, Quaternion.Euler(0, 0, Random.Range(0, 360)), transform);
		var r = o.GetComponent<Rigidbody2D>();

		r.AddTorque(Random.Range(0, 12), ForceMode2D.Impulse);
		r.AddForce(Vector2.down * 20, ForceMode2D.Impulse);

		// The check is for equality, so with maxInstances 10 the eleventh spawn destroys the first
		// copy before the new one is added.
		if (instances.Count == maxInstances)
		{
			Destroy(instances[0]);
			instances.RemoveAt(0);
		}

		instances.Add(o);

		o.transform.localScale = Vector3.one * Random.Range(minScale, maxScale);

		return o;
	}
}
