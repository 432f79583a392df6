/*
 * Attaches a mesh and removes the bullet when it drops below y -1 or hits anything outside the
 * Buildings layer.
 */
using UnityEngine;

public class CannonBullet : MonoBehaviour {
	public GameObject meshPrefab;	
	void Start () {
		SharedFunctions.AttachPrefab(transform, meshPrefab);
	}
	
	// Update is called once per frame
	void Update () {
		if (transform.position.y<-1.0f)
			Destroy (gameObject);
	}
	
	void OnCollisionEnter(Collision collision) {
		if (collision.collider.gameObject.layer!=LayerMask.NameToLayer("Buildings"))
			Destroy (gameObject);
	}
}
