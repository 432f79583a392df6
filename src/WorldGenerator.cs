/*
 * Drives the endless world from the camera's z position. Each frame it generates whole terrain
 * chunks until the generated end lies more than viewDistance ahead of the camera. Each chunk
 * queues its terrain model, its scenery tiles and its city tiles, with city tiles repeated every
 * tilesLength along the chunk. Three WorldObjectManagers, each with its own distance, then spawn
 * queued objects as the camera nears them and destroy the ones left behind. Awake must run before
 * chunks are made, and Clear resets the stream to the starting terrain.
 */
using UnityEngine;
using System;
using System.Collections;

public class WorldGenerator : MonoBehaviour
{
    /// <summary>
    /// These are the spawn distances of the three managers, so buildings appear much closer to the
    /// camera than scenery and terrain.
    /// </summary>
    private const float kBuildingsViewDistance				= 400.0f;
    private const float kDecorationsViewDistance			= 1000.0f;
    private const float kTerrainViewDistance				= 1000.0f;

    public Camera							mainCamera;
    /// <summary>
    /// Sets how far ahead chunks are generated; Awake replaces zero with the camera's far clip
    /// plane.
    /// </summary>
    public float							viewDistance;

    public TerrainInfo[]					terrainInfo;
    public DecorationGroup[] 				decorationGroups;
    public CityGroup[] 						cityGroups;
    public BuildingGroup[]					groupsData;

    /// <summary>
    /// Holds the z at which the next chunk starts; it grows by each chunk's length.
    /// </summary>
    private int 							lastTerrainChunk;
    private TerrainInfo						nextTerrainInfo;

    private WorldObjectManager				buildingsManager;
    private WorldObjectManager				decorationsManager;
    private WorldObjectManager				terrainManager;

    /// <summary>
    /// Static, so the count is shared by every generator and is reset only by Clear; the first
    /// three city tiles use tile 0.
    /// </summary>
    private static int						numCityTilesCreated = 0;

    private void Awake()
    {
        if(viewDistance == 0.0f) {
            viewDistance = mainCamera.farClipPlane;
        }

        buildingsManager 	= new WorldObjectManager(mainCamera, kBuildingsViewDistance);
        decorationsManager 	= new WorldObjectManager(mainCamera, kDecorationsViewDistance);
        terrainManager 		= new WorldObjectManager(mainCamera, kTerrainViewDistance);

        // Tutorial mode starts from the terrain named Tutorial0 and normal mode from Default;
        // GetTerrainInfo returns null if the name is absent.
        nextTerrainInfo 	= ToyBomberSettings.IsTutorialEnabled() ? GetTerrainInfo("Tutorial0") : GetTerrainInfo("Default");

        // Each tile manager must receive the building groups before any chunk asks it for tiles.
        foreach(DecorationGroup group in decorationGroups)
        {
            group.tileManager.Init(groupsData);
        }

        foreach(CityGroup group in cityGroups)
        {
            group.tileManager.Init(groupsData);
        }
    }

    public DecorationGroup GetDecorationGroup(string iGroupName)
    {
        foreach(DecorationGroup group in decorationGroups)
        {
            if(group.name == iGroupName) {
                return group;
            }
        }
        return null;
    }

    public CityGroup GetCityGroup(string iGroupName)
    {
        foreach(CityGroup group in cityGroups)
        {
            if(group.name == iGroupName) {
                return group;
            }
        }
        return null;
    }

    public TerrainInfo GetTerrainInfo(string iName)
    {
        foreach(TerrainInfo info in terrainInfo)
        {
            if(info.name == iName) {
                return info;
            }
        }

        return null;
    }

    private string GetNextTerrainName(TerrainInfo iTerrainInfo, int iDistance)
    {
        // A single successor is taken without checking its minDistance.
        if(iTerrainInfo.availableTerrains.Length == 1) {
            return iTerrainInfo.availableTerrains[0];
        }

        ArrayList available = new ArrayList();
        foreach(string terrainName in iTerrainInfo.availableTerrains)
        {
            // Terrains that the distance has not reached are filtered out; for example, at z 800 a
            // terrain with minDistance 1000 is excluded.
            if(iDistance >= GetTerrainInfo(terrainName).minDistance) {
                available.Add(terrainName);
            }
        }

        if(available.Count == 1) {
            return available[0] as string;
        }

        int n = UnityEngine.Random.Range(0, available.Count);
        return available[n] as string;
    }

    private void Update()
    {
        UpdateChunks();
    }

    private void UpdateChunks()
    {
        // Several chunks may be made in one frame: with viewDistance 1000, the camera at z 0 and
        // chunks of length 300, the loop runs until lastTerrainChunk reaches 1200.
        while((lastTerrainChunk - viewDistance - mainCamera.GetComponent<Transform>().position.z) <= 0.0f)
        {
            nextTerrainInfo = GenerateTerrainChunk(nextTerrainInfo, lastTerrainChunk);
        }

        // Each manager spawns at most one queued object and destroys at most one passed object per
        // frame.
        buildingsManager.Update();
        decorationsManager.Update();
        terrainManager.Update();
    }

    /// <summary>
    /// Unlike Update, this spawns every queued object already in range in a single call.
    /// </summary>
    public void WarmUp()
    {
        UpdateChunks();
        buildingsManager.WarmUp();
        decorationsManager.WarmUp();
        terrainManager.WarmUp();
    }

    public void Clear()
    {
        buildingsManager.Clear();
        decorationsManager.Clear();
        terrainManager.Clear();

        // With the start z at zero, the next UpdateChunks rebuilds the world from the origin.
        lastTerrainChunk = 0;

        nextTerrainInfo = ToyBomberSettings.IsTutorialEnabled() ? GetTerrainInfo("Tutorial0") : GetTerrainInfo("Default");

        numCityTilesCreated = 0;
    }

    public TerrainInfo GenerateTerrainChunk(TerrainInfo iTerrainInfo, int iOffsetZ)
    {
        // The end is advanced first, which is what lets the loop in UpdateChunks stop once enough
        // length exists.
        lastTerrainChunk += iTerrainInfo.length;
        terrainManager.Enqueue(new WorldObjectData(iTerrainInfo.model, new Vector3(0.0f,0.0f,iOffsetZ), Quaternion.identity, iTerrainInfo.length));

        ArrayList decorationTileList	= new ArrayList();
        ArrayList cityTileList			= new ArrayList();

        // A missing group name is logged and skipped, and the chunk still builds.
        foreach(string strDecorationGroupName in iTerrainInfo.availableDecorations)
        {
            DecorationGroup decorationGroup 	= GetDecorationGroup(strDecorationGroupName);
            if(decorationGroup == null) {
                Debug.Log("Decoration group not found: '" + strDecorationGroupName + "'");
                continue;
            }

            decorationGroup.tileManager.GenerateTileList(decorationTileList, new Vector3(0.0f, 0.0f, iOffsetZ), -1);
        }

        // For example, a chunk of length 300 with tilesLength 100 gets city tiles at offsets 0,
        // 100 and 200 for each listed city group.
        for(int l = 0; l < iTerrainInfo.length; l += iTerrainInfo.tilesLength)
        {
            foreach(string strCityGroupName in iTerrainInfo.availableCities)
            {
                CityGroup cityGroup = GetCityGroup(strCityGroupName);
                if(cityGroup == null) {
                    Debug.Log("City group not found: '" + strCityGroupName + "'");
                    continue;
                }
                // Until three city tiles exist in total, tile 0 is used; after that the manager
                // picks a tile at random.
                cityGroup.tileManager.GenerateTileList(cityTileList, new Vector3(0.0f, 0.0f, iOffsetZ + l), (numCityTilesCreated < 3 ? 0 : -1));
                numCityTilesCreated++;
            }
        }

        // Tiles are queued in the order they were generated, and each manager consumes its queue
        // strictly in that order.
        for(int c = 0; c < cityTileList.Count; c++)
        {
            buildingsManager.Enqueue(cityTileList[c] as WorldObjectData);
        }

        for(int d = 0; d < decorationTileList.Count; d++)
        {
            decorationsManager.Enqueue(decorationTileList[d] as WorldObjectData);
        }

        // The successor is chosen using this chunk's start z as the distance.
        return GetTerrainInfo(GetNextTerrainName(iTerrainInfo,iOffsetZ));
    }
}
