/*
 * Building variant that, when destroyed, plays one random destruction sound through the
 * controller's audio source and launches `rockets` firework rockets from its position.
 */
using UnityEngine;

public class PyroBuilding : Building {

	public GameObject rocketPrefab;
	public AudioClip[] destroySound;
	
	public int rockets;
	
	protected override void internalDestroy ()
	{
		base.internalDestroy ();
		
		SharedFunctions.PlayOneShot(mainController.GetComponent<AudioSource>(), destroySound[Random.Range(0, destroySound.Length)], 0.25f);
		
		for (int i=0; i<rockets; i++){
			Instantiate(rocketPrefab, transform.position, Quaternion.identity);
		}
	}
	
}
