/*
 * Attaches an effect animation, then attaches the effect prefab to each transform in it whose name
 * starts with Particle.
 */
using UnityEngine;

public class BomberHeal : MonoBehaviour {

public GameObject fxAnimationPrefab;
public GameObject fxPrefab;
// Use this for initialization
void Start () {
	GameObject fxAnim = SharedFunctions.AttachPrefab(transform, fxAnimationPrefab);
	Transform[] transforms = fxAnim.GetComponentsInChildren<Transform>();
	foreach(Transform child in transforms)
		if (child.name.StartsWith("Particle"))
			SharedFunctions.AttachPrefab(child, fxPrefab);
}
}
