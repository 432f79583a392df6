/*
 * Shows a reward as a coin. Values under 10 use the green model with one digit renderer, and
 * larger values use the gold model with two. The object is destroyed when the coin's default
 * animation clip ends.
 */
using UnityEngine;

public class CoinDrop : MonoBehaviour {

public GameObject coinGreenPrefab;
public GameObject coinGoldPrefab;

GameObject coinModel;

public void Init(int iReward)
{
	coinModel = SharedFunctions.AttachPrefab(transform, iReward>=10 ? coinGoldPrefab : coinGreenPrefab);
	
	Renderer[] renderers = new Renderer[iReward<10 ? 1 : 2];
	
	if (iReward<10)
		renderers[0] = coinModel.transform.FindChild("Candy/Digit").GetComponent<Renderer>();
	else
	{
		renderers[0] = coinModel.transform.FindChild("Candy/Digit1").GetComponent<Renderer>();
		renderers[1] = coinModel.transform.FindChild("Candy/Digit2").GetComponent<Renderer>();
	}
	
   	SharedFunctions.SplitDigit(iReward, renderers, false, true);
	Destroy(gameObject, coinModel.GetComponent<Animation>()[coinModel.GetComponent<Animation>().clip.name].length);
}

}
