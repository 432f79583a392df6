/*
 * Grows the object toward scale 2 while fading its alpha, then destroys it.
 */
using UnityEngine;

public class ExplosionSphere : MonoBehaviour {
	const float kTargetSize = 2.0f;
	Color destColor;
	void Start () {
		destColor = new Color(GetComponent<Renderer>().material.color.r, GetComponent<Renderer>().material.color.g, GetComponent<Renderer>().material.color.b, 0);
	}
	
	void Update () {
		// Lerping by deltaTime*10 slows near the target, hence the 0.02 tolerance.
		transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * kTargetSize, Time.deltaTime * 10);
		GetComponent<Renderer>().material.color = Color.Lerp(GetComponent<Renderer>().material.color, destColor, Time.deltaTime * 5);
		if (transform.localScale.x>= kTargetSize-0.02f)
			Destroy(gameObject);
	}
}
