/*
 * Attaches a mesh, then raises the object at a random constant speed between 0 and 5 units per
 * second.
 */
using UnityEngine;

public class Baloon : MonoBehaviour {
public GameObject meshPrefab;

protected GameObject mesh;
// Use this for initialization
void Start () {
	mesh = SharedFunctions.AttachPrefab(transform, meshPrefab);
	speed = Random.value * 5;
}

float speed;
// Update is called once per frame
void Update () {
		transform.position += new Vector3(0.0f, Time.deltaTime*speed, 0.0f);
}
}
