/*
 * Streams ground chunks along z. Each frame it spawns chunks at fixed spacing until they cover
 * viewDistance past the camera, and it destroys chunks the camera has fully passed. Reset rebuilds
 * from z 0.
 */
using UnityEngine;
using System.Collections;

public class ChunkMaker : MonoBehaviour {
	public Camera mainCamera;
	public GameObject chunkPrefab;	
	public float chunkDistance = 300;
	public float viewDistance;		
	
	private ArrayList chunks;
	
	private float lastChunk;
	
	void Awake()
	{
		if (viewDistance==0)
			viewDistance = mainCamera.farClipPlane;
			
		chunks = new ArrayList();
		UpdateChunks();
	}
	
	void Update () {
		UpdateChunks();
	}

	void UpdateChunks()
	{
		// With spacing 300, view 1000 and the camera at z 0, chunks spawn at 0, 300, 600 and 900,
		// and the loop stops at 1200.
		while (lastChunk-viewDistance<=mainCamera.transform.position.z)
		{
			GameObject chunk = Instantiate(chunkPrefab, new Vector3(0, 0, lastChunk), Quaternion.identity) as GameObject;
			
			chunks.Add(chunk);
			lastChunk += chunkDistance;
		}
		
		foreach(GameObject chunk in chunks)
		{
			if (chunk!=null)
				if (chunk.transform.position.z + chunkDistance<mainCamera.transform.position.z)
					Destroy(chunk);
		}
	}
	
	public void Reset()
	{
		foreach(GameObject chunk in chunks)
			if (chunk!=null)
				Destroy (chunk);
		chunks.Clear();
		lastChunk = 0;
		Update();
	}

}
