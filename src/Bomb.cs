/*
 * Attaches a mesh and, once the bomb reaches ground height, spawns an explosion. It then triggers
 * destruction on every Buildings-tagged object within the radius on the x–z plane and removes
 * itself.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
public GameObject meshPrefab;	
public GameObject explosionPrefab;	

public float explosionRadius = 18.0f;

void Start () {
	SharedFunctions.AttachPrefab(transform, meshPrefab);
}

void Update () {
	if (transform.position.y<=0.0f)
		{
			GameObject.Instantiate(explosionPrefab, transform.position, explosionPrefab.transform.rotation);
			Vector2 otherPos = new Vector2(transform.position.x, transform.position.z);
			
			// Comparing squared distances avoids a square root; the default 18 gives a threshold
			// of 324.
			float sqrRadius = explosionRadius*explosionRadius;

			GameObject[] buildings = GameObject.FindGameObjectsWithTag("Buildings");
			foreach(GameObject building in buildings)
			{
					if (Vector2.SqrMagnitude(new Vector2(building.transform.position.x, building.transform.position.z) - otherPos) < sqrRadius)
					{
						Building buildingComp = building.GetComponent<Building>();
						buildingComp.Destroy();
					}
			}
			gameObject.active = false;
			GameObject.Destroy(gameObject);
		}
}
}
