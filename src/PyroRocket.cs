/*
 * Firework rocket that picks a visual effect, builds its mesh and trail on a node inside that
 * effect, and explodes once that node falls to ground level. On impact it spawns an explosion and
 * destroys every object tagged Buildings whose X/Z position lies within explosionRadius.
 */
using UnityEngine;
using System.Collections;

public class PyroRocket : MonoBehaviour {
	
	public GameObject meshPrefab;
	
	public GameObject[] fxPrefabs ;
	public GameObject explosionPrefab;
	public GameObject trailEffectPrefab;
	
	public float explosionRadius = 18f ;
	
	GameObject mesh ;
	
	GameObject fx;
	
	Transform rocketNode;
	
	
	/// <summary>
	/// Effects not yet used in the current cycle, shared by all rockets. The list is refilled when
	/// empty, so each effect appears once before any repeats.
	/// </summary>
	static ArrayList fxLeft ;
	
	void Start () {
		if (fxLeft == null)
		{
			fxLeft = new ArrayList() ;
		}
		
		if (fxLeft.Count <= 0)
		{
			fxLeft.AddRange(fxPrefabs) ;
		}
		
		GameObject fxToSpawn = (GameObject) fxLeft[Random.Range(0, fxLeft.Count)] ;
		
		fxLeft.Remove(fxToSpawn) ;
		
		fx = SharedFunctions.AttachPrefab(transform, fxToSpawn);
		rocketNode = fx.transform.FindChild("RocketRotation/RocketNode");
		mesh = SharedFunctions.AttachPrefab(rocketNode, meshPrefab);
		
		SharedFunctions.AttachPrefab(rocketNode, trailEffectPrefab);
	}
	
	void Update () {
		if (rocketNode.position.y <= 0f) {
			
			Instantiate(explosionPrefab, rocketNode.position, explosionPrefab.transform.rotation) ;
			
			Vector2 explosionXZPosition = new Vector2(rocketNode.position.x, rocketNode.position.z) ;
			float explosionRadiusSqr = explosionRadius * explosionRadius ;
			
			foreach (GameObject building in GameObject.FindGameObjectsWithTag("Buildings")) 
			{
				// Measured on the ground plane, ignoring height. With a radius of 18, a building
				// 15 units away is destroyed.
				if (Vector2.SqrMagnitude
					(new Vector2(building.transform.position.x, building.transform.position.z) - explosionXZPosition) 
						< explosionRadiusSqr ) {

					building.GetComponent<Building>().Destroy() ;
				}
			}
			
			gameObject.active = false ;
			
			Destroy(gameObject);
		}
	}
	
}
