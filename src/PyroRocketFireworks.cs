/*
 * Plays one randomly chosen sound from sounds at full volume on start.
 */
using UnityEngine;

public class PyroRocketFireworks : MonoBehaviour {
	
	public AudioClip[] sounds;

	void Start () {
		SharedFunctions.PlayOneShot(GetComponent<AudioSource>(), sounds[Random.Range(0, sounds.Length)], 1f);
	}
}
