/*
 * Base for destructible buildings. On start it attaches the mesh and either holds a destroy clip
 * stopped or starts idle at a random point. Destroy plays the destroy clip, spawns a coin drop and
 * reports score and coins to the player. Subclasses hook in through internalStart and
 * internalDestroy.
 */
using UnityEngine;

public class Building : MonoBehaviour {
	public GameObject meshPrefab;
	public GameObject coinDropPrefab;
	public int score = 30;
	public int coins = 1;
	
	protected GameObject mesh;
	
	/// <summary>
	/// Shared by all buildings and looked up by the first one whose Start runs.
	/// </summary>
	protected static MainController mainController;
	
	protected virtual void internalStart()
	{
		
	}

	// Use this for initialization
	void Start () {
		if (mainController==null)
			mainController = FindObjectOfType(typeof(MainController)) as MainController;
			
		mesh = SharedFunctions.AttachPrefab(transform, meshPrefab);
		
		if (mesh.GetComponent<Animation>().clip.name=="destroy")
		{
			mesh.GetComponent<Animation>().Stop();
			mesh.GetComponent<Animation>().enabled = false;
		}
		else
		{
			SharedFunctions.SampleAnimation(mesh.GetComponent<Animation>(), "idle", Random.value);
			mesh.GetComponent<Animation>().Play();
		}
		
		internalStart();
	}

	protected virtual void internalDestroy()
	{
	}
	
	public void Destroy()
	{
		// Before Start the mesh is null and the call is ignored; while the destroy clip plays,
		// repeat hits do nothing.
		if (mesh!=null && !mesh.GetComponent<Animation>().IsPlaying("destroy"))
		{
			internalDestroy();
			
			mesh.GetComponent<Animation>().enabled = true;
			mesh.GetComponent<Animation>().Play("destroy");

			GameObject coinDrop = Instantiate(coinDropPrefab, transform.position, Quaternion.identity) as GameObject; 
			
			coinDrop.GetComponent<CoinDrop>().Init(ToyBomberSettings.IsToyUnlocked("CoinDoubler") ? coins * 2 : coins); // coins
			mainController.player.OnDestruction(score, coins);
		}
	}		
}
