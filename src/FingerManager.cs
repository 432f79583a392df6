/*
 * Each frame it reads touches through InputTouchWrapper, casts a ray from the main camera for each
 * active touch and stores the hit point and object in the FingerData slot for that finger ID, then
 * updates every slot. Touches that end or are cancelled release their finger with the current
 * force cap. It also counts the seconds since the last active touch.
 */
using UnityEngine;

public class FingerManager : MonoBehaviour {
  public const int kMaxFingers = 5;
  [HideInInspector]
	public FingerData[] fingersData;
  public Camera mainCamera;

  private float lastTouchTime = 0.0f;
  private float maxReleaseForce = float.PositiveInfinity;

	void Awake () {
    // Finger IDs are used directly as indexes into these five slots; a touch with a higher ID is
    // skipped.
    fingersData = new FingerData[kMaxFingers];
    for(int i = 0; i < fingersData.Length; i++) {
      fingersData[i] = new FingerData();
    }
	}
	
	// Update is called once per frame
	public void Update () {
    ProcessFingerTouch();

    for(int i = 0; i < fingersData.Length; i++) {
      fingersData[i].Update();
    }
	}

  void ProcessFingerTouch() {
    lastTouchTime += Time.deltaTime;
    for(int i = 0; i < InputTouchWrapper.GetTouchCount(); i++) {
      int fingerID = InputTouchWrapper.GetFingerID(i);
      if(fingerID < 0 || fingerID >= fingersData.Length) {
        continue;
      }
      fingersData[fingerID].touchPhase = InputTouchWrapper.GetPhase(i);

      // hits is cleared every frame for each reported touch, so it holds an object only while the
      // ray hits something.
      fingersData[fingerID].hits = null;
      if(fingersData[fingerID].touchPhase == TouchPhase.Canceled || fingersData[fingerID].touchPhase == TouchPhase.Ended) {
        if(fingersData[fingerID] != null) {
          fingersData[fingerID].Release(maxReleaseForce);
        }
      }

      if(fingersData[fingerID].touchPhase == TouchPhase.Began || fingersData[fingerID].touchPhase == TouchPhase.Stationary || fingersData[fingerID].touchPhase == TouchPhase.Moved) {
        lastTouchTime = 0.0f;
        // A touch that misses every collider keeps its previous position and object; only a hit
        // updates the slot.
        Ray ray = mainCamera.ScreenPointToRay(InputTouchWrapper.GetPosition(i));
        RaycastHit hit;
        if(Physics.Raycast(ray, out hit)) {
          fingersData[fingerID].SetPosition(hit.point);
          fingersData[fingerID].hits = hit.collider.gameObject;
          fingersData[fingerID].fingerID = fingerID;

          if(fingersData[fingerID].touchPhase == TouchPhase.Began) {
            fingersData[fingerID].OnTouchBegan();
            fingersData[fingerID].Attach(hit.collider.gameObject);
          }
        }
      }
    }
  }

  public float LastTouchTime() {
    return lastTouchTime;
  }

  public void SetMaxReleaseForce(float iMaxReleaseForce) {
    maxReleaseForce = iMaxReleaseForce; 
  }

  public void ReleaseAll() {
    for(int i = 0; i < fingersData.Length; i++) {
      // A cap of 0 makes each held object stop instead of flinging it.
      fingersData[i].Release(0f); 
    }
  }
}
