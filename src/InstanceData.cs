/*
 * Pairs a pooled object with the index of the pool group it belongs to.
 */
using UnityEngine;

public class InstanceData {
  public GameObject go;
  public int id;

  public InstanceData(GameObject iGO, int iID) {
    go = iGO;
    id = iID;
  }
}
