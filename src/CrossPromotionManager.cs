/*
 * A scene component that holds one app ID string set in the inspector.
 */
using UnityEngine;

public class CrossPromotionManager : MonoBehaviour {
	public string appID;
}
