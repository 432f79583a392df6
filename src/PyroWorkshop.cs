/*
 * Single-chimney pyro building: attaches and starts one smoke effect at the chimney point in its
 * mesh before the base start logic runs.
 */
using UnityEngine;

public class PyroWorkshop : PyroBuilding {

	public GameObject smokeEffectPrefab;
	
	GameObject smokeEffect;
	
	protected override void internalStart ()
	{
		Transform dummy = mesh.transform.FindChild("Chimney/Smoke");
		smokeEffect = SharedFunctions.AttachPrefab(dummy, smokeEffectPrefab);
		smokeEffect.GetComponent<ParticleSystem>().Play();
		
		base.internalStart ();
	}
}
