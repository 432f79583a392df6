/*
 * A building that fires one bullet once its z is at most 200 beyond the player's, unless it is
 * already being destroyed. The bullet spawns at the mesh's Smoke child with an impulse toward a
 * point 10 units above the player, and the shot plays particles and a sound. Destroying a cannon
 * increments a static counter.
 */
using UnityEngine;
using System.Collections;

public class Cannon : Building {
	public GameObject bulletPrefab;
	public GameObject shootEffectPrefab;
	public AudioClip shootSound;
	private const float fireForce = 2000.0f;
	
	private GameObject shootEffect;
	private Transform smokeDummy;
	
	public static int cannonsDestroyed =0;
	
	int shotsLeft = 1;
	
	protected override void internalStart()
	{
		// Runs from Building.Start after the mesh is attached, so the Smoke child can be found.
		smokeDummy = mesh.transform.FindChild("Smoke");
		shootEffect = SharedFunctions.AttachPrefab(smokeDummy, shootEffectPrefab);
		
		base.internalStart();
	}
	
	protected override void internalDestroy ()
	{
		cannonsDestroyed ++;
	}

	void Update()
	{
		if (shotsLeft>0 && transform.position.z - mainController.player.transform.position.z<=200 && !mesh.GetComponent<Animation>().IsPlaying("destroy"))
		{
			shotsLeft--;
			StartCoroutine(Shoot());
		}
	}
	
	IEnumerator Shoot()
	{
		
		Vector3 force = mainController.player.transform.position + new Vector3(0.0f, 10.0f, 0.0f) - transform.position;
		GameObject bullet = Instantiate(bulletPrefab, smokeDummy.position, Quaternion.identity) as GameObject;
		bullet.GetComponent<Rigidbody>().AddForce(force.normalized * fireForce, ForceMode.Impulse);
		
		shootEffect.GetComponent<ParticleSystem>().Play();
		
		SharedFunctions.PlayOneShot(GetComponent<AudioSource>(), shootSound, 1.0f);
		
		yield break;
	}
}
