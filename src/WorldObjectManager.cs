/*
 * Spawns and removes queued world objects according to the camera's z position. An object moves
 * from the pending queue to the active queue once its z comes within viewDistance ahead of the
 * camera. It is destroyed once the camera passes its z plus its length. Both queues are checked
 * only at their head, so objects are handled in the order they were enqueued, and an object at the
 * head that is not yet in range holds back every object behind it.
 */
using System.Collections;
using UnityEngine;

public class WorldObjectManager
{
    private Camera 			mainCamera;
    private float			viewDistance;
    private Queue			queuedObjects;
    private Queue			activeObjects;

    public WorldObjectManager(Camera iMainCamera, float iViewDistance)
    {
        mainCamera 			= iMainCamera;
        viewDistance		= iViewDistance;

        queuedObjects		= new Queue();
        activeObjects		= new Queue();
    }

    public void Update()
    {
        if(queuedObjects.Count > 0)
        {
            // Only the head is examined, so at most one object spawns per call.
            WorldObjectData newNodeData = queuedObjects.Peek() as WorldObjectData;

            if(newNodeData.position.z < (mainCamera.GetComponent<Transform>().position.z + viewDistance))
            {
                newNodeData.model = GameObject.Instantiate(newNodeData.prefab, newNodeData.position, newNodeData.rotation) as GameObject;
                // The new instance is given the prefab's layer through SharedFunctions.SetLayer
                // and the prefab's tag.
                SharedFunctions.SetLayer(newNodeData.model, newNodeData.prefab.layer);
                newNodeData.model.tag = newNodeData.prefab.tag;

                activeObjects.Enqueue(newNodeData);
                queuedObjects.Dequeue();
            }
        }

        if(activeObjects.Count > 0)
        {
            WorldObjectData activeNodeData = activeObjects.Peek() as WorldObjectData;
            // For example, terrain at z 0 with length 300 is destroyed once the camera passes z
            // 300, while a building with length 0 goes as soon as the camera passes its z.
            if((activeNodeData.position.z + activeNodeData.length) < mainCamera.GetComponent<Transform>().position.z)
            {
                GameObject.Destroy(activeNodeData.model);
                activeObjects.Dequeue();
            }
        }
    }

    public void WarmUp()
    {
        while(queuedObjects.Count > 0)
        {
            WorldObjectData newNodeData = queuedObjects.Peek() as WorldObjectData;

            if(newNodeData.position.z < (mainCamera.GetComponent<Transform>().position.z + viewDistance))
            {
                newNodeData.model = GameObject.Instantiate(newNodeData.prefab, newNodeData.position, newNodeData.rotation) as GameObject;
                SharedFunctions.SetLayer(newNodeData.model, newNodeData.prefab.layer);
                newNodeData.model.tag = newNodeData.prefab.tag;

                activeObjects.Enqueue(newNodeData);
                queuedObjects.Dequeue();
            }
            else {
                // Stops at the first object still out of range and leaves the rest for Update.
                return;
            }
        }
    }

    public void Enqueue(WorldObjectData iObjectData)
    {
        queuedObjects.Enqueue(iObjectData);
    }

    public void Clear()
    {
        // Destroys the spawned instances; pending entries were never instantiated and are simply
        // dropped.
        while(activeObjects.Count > 0) {
            GameObject.Destroy((activeObjects.Dequeue() as WorldObjectData).model);
        }

        activeObjects.Clear();
        queuedObjects.Clear();
    }
}
