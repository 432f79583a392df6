/*
 * A lazily created singleton that keeps one InstanceGroup per prefab, matched by reference, and
 * creates a group on the first request for a prefab. Each group's id equals its index in the list,
 * and PutInstance uses that index to send an object back to the right pool.
 */
using UnityEngine;
using System.Collections;

public class InstanceManager {
  private ArrayList groups;
  private static InstanceManager manager;

  public InstanceManager()
  {
    groups = new ArrayList();
  }

  public static InstanceManager Instance()
  {
    if(manager == null)
    {
      manager = new InstanceManager();
    }
    return manager;
  }

  public InstanceData GetInstance(GameObject iPrefab)
  {
    foreach(InstanceGroup group in groups) {
      if(iPrefab == group.GetPrefab()) {
        return group.GetInstance();
      }
    }

    groups.Add(new InstanceGroup(iPrefab, groups.Count));
    return ((InstanceGroup)groups[groups.Count - 1]).GetInstance();
  }

  public void PutInstance(InstanceData iData)
  {
    ((InstanceGroup)groups[iData.id]).PutInstance(iData);
  }
  
  public void OnGUI()
  {
    for(int i = 0; i < groups.Count; i++)
    {
      // A debug overlay that draws one label per group, 25 pixels apart.
      GUI.Label(new Rect(0, i * 25, Screen.width, Screen.height), "Group " + ((InstanceGroup)groups[i]).GetName() + " Available:" + ((InstanceGroup)groups[i]).GetAvailableInstances());
    }
  }
}
