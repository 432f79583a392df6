/*
 * Removes its object two seconds after it starts.
 */
using UnityEngine;

public class CannonBallExplosion : MonoBehaviour {
	
	void Start () {
		Destroy(gameObject, 2.0f);
	}
}
