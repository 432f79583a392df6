/*
 * Plays one of its sounds at quarter volume and removes the object after two seconds, which leaves
 * time for the audio.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	public AudioClip[] explosionSounds;
	static int lastExplosionSoundID = 1;
void Start () {
	Destroy(gameObject, 2.0f); // delay for audio
	int soundID = GetRandomExposionSoundID();
	// A repeat of the previous sound gets one reroll, which can still repeat.
	if (soundID==lastExplosionSoundID) 
		soundID = GetRandomExposionSoundID();
		
	SharedFunctions.PlayOneShot(GetComponent<AudioSource>(), explosionSounds[soundID], 0.25f);
	lastExplosionSoundID = soundID;
}
	
	private int GetRandomExposionSoundID()
	{
		return Random.Range(0, explosionSounds.Length);
	}
}
