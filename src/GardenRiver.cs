/*
 * Attaches the river prefab under this object and scrolls the River child's texture with elapsed
 * time so the water appears to flow.
 */
using UnityEngine;

public class GardenRiver : MonoBehaviour {
	public GameObject meshPrefab;
	private GameObject mesh = null;
	private Renderer river;
	
	void Start () {
		mesh = SharedFunctions.AttachPrefab(transform, meshPrefab);
		river = mesh.transform.FindChild("River").GetComponent<Renderer>();
	}
	
	void Update () {
		river.material.mainTextureOffset = new Vector2(-1.0f*Time.time, 0);
	}
}
