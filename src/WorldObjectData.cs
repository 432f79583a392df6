/*
 * Holds what to spawn and where: the prefab, its pose, a z length that delays its removal until
 * the camera passes its far end, and the spawned instance once it exists.
 */
using UnityEngine;

public class WorldObjectData
{
    public GameObject 			prefab;
    public Vector3 				position;
    public Quaternion 			rotation;
    public float 				length;
    public GameObject model;

    public WorldObjectData(GameObject iPrefab, Vector3 iPosition, Quaternion iRotation, float iLength = 0.0f)
    {
        prefab 				= iPrefab;
        position 			= iPosition;
        rotation 			= iRotation;
        length				= iLength;
    }
}
