/*
 * A pool for one prefab. Returned instances are deactivated, their renderers are hidden, and they
 * are kept in a list. GetInstance reuses the most recently returned one, or makes a new one when
 * the list is empty, and re-enables it either way. This group's id is stamped onto each new
 * InstanceData so the object can come back to this group.
 */
using UnityEngine;
using System.Collections;

public class InstanceGroup {
  private string name;
  private int id;
  private GameObject prefab;
  private ArrayList availableInstances;

  public InstanceGroup(GameObject iPrefab, int iID) {
    prefab = iPrefab;
    id = iID;
    name = iPrefab.name;
    availableInstances = new ArrayList();
    
    Debug.Log("Creating instance group: '" + name + "'");
  }
  
  public void PutInstance(InstanceData iData) {
    iData.go.SetActive(false);
    foreach(Renderer r in iData.go.GetComponentsInChildren<Renderer>()) {
      r.enabled = false;
    }
    
    availableInstances.Add(iData);
  }
  
  public InstanceData GetInstance() {
    InstanceData data = null;
    if(availableInstances.Count > 0) {
      // Taking from the end of the list gives last-in, first-out reuse with no shifting of
      // elements.
      data = availableInstances[availableInstances.Count - 1] as InstanceData;
      availableInstances.RemoveAt(availableInstances.Count - 1);
    } else {
      data = new InstanceData(Object.Instantiate(prefab) as GameObject, id);
    }

    data.go.SetActive(true);
    foreach(Renderer r in data.go.GetComponentsInChildren<Renderer>()) {
      r.enabled = true;
    }

    return data;

  }
  
  public string GetName() {
    return name;
  }

  public int GetAvailableInstances() {
    return availableInstances.Count;
  }

  public GameObject GetPrefab() {
    return prefab;
  }
}
