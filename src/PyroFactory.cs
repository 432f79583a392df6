/*
 * Pyro building with two chimneys. Before the base start logic runs, it attaches and starts a
 * smoke effect at each chimney point found by path in its mesh.
 */
using UnityEngine;

public class PyroFactory : PyroBuilding {
	
	public GameObject smokeEffectPrefab;
	
	GameObject smokeEffect1;
	GameObject smokeEffect2;
	
	protected override void internalStart ()
	{
		Transform dummy = mesh.transform.FindChild("Reactor/Chimney1/Smoke1");
		smokeEffect1 = SharedFunctions.AttachPrefab(dummy, smokeEffectPrefab);
		smokeEffect1.GetComponent<ParticleSystem>().Play();
		
		dummy = mesh.transform.FindChild("Reactor/Chimney2/Smoke2");
		smokeEffect2 = SharedFunctions.AttachPrefab(dummy, smokeEffectPrefab);
		smokeEffect2.GetComponent<ParticleSystem>().Play();
		
		base.internalStart ();
	}
}
