/*
 * Turns tile layouts into concrete building placements. Init must run first: it copies the group
 * names in array order and parses every tier's layouts against them, so a node's groupID indexes
 * the same BuildingGroup array. GenerateTileList then picks a tier that is valid at the offset's z
 * and picks a tile, or uses the tile it was asked for. It then asks each node's group for a prefab
 * and appends a WorldObjectData, shifted by the offset, to the caller's list.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class TileManager
{
    private BuildingGroup[]		groupData;

    public TierInfo[]			tiersInfo;
    private	TierData[]			tierData;

    public void Init(BuildingGroup[] iGroupData)
    {
        groupData = iGroupData;

        string[] strBuildingGroupNames = new string[groupData.Length];
        for(int g = 0; g < strBuildingGroupNames.Length; g++) {
            strBuildingGroupNames[g] = groupData[g].name;
        }

        tierData = new TierData[tiersInfo.Length];
        for(int t = 0; t < tierData.Length; t++) {
            tierData[t] = new TierData(tiersInfo[t].tilesData, strBuildingGroupNames);
        }
    }

    public void GenerateTileList(ArrayList oTileObjectData, Vector3 iOffset, int iTileID = -1)
    {
        // The tier is chosen from the offset's rounded z; for example, z 1234.6 becomes 1235.
        int tierID	= GetTierID(Mathf.RoundToInt(iOffset.z));
        int tileID	= iTileID >= 0 ? iTileID : (GetTileID(tierID));
        TileData		data		= tierData[tierID].GetTileData(tileID);

        if(data == null) {
            Debug.Log("No Tile Data");
            return;
        }

        if(data.tileNodeData == null || data.tileNodeData.Count < 0) {
            Debug.Log("No Tile Node Data");
            return;
        }

        TileNodeData[] nodes	= data.tileNodeData.ToArray(typeof(TileNodeData)) as TileNodeData[];
        if(nodes == null || nodes.Length < 1) {
            return;
        }

        // Resetting every group first makes each group choose afresh for this tile and then reuse
        // that choice for the tile's other nodes, unless the choice carries a spawn delay.
        foreach(BuildingGroup group in groupData)
        {
            group.ResetSelectedBuilding();
        }

        for(int n = 0; n < nodes.Length; n++) {
            // Nodes whose name matched no group keep groupID -1 and are skipped.
            if(nodes[n].groupID < 0) {
                continue;
            }

            GameObject building = (groupData[nodes[n].groupID]).GetBuildingFromGroup();

            if(building != null) {
                WorldObjectData nodeData = new WorldObjectData(building, nodes[n].position + iOffset, nodes[n].rotation);
                oTileObjectData.Add(nodeData);
            }
        }
    }

    private int GetTierID(int iDistance)
    {
        ArrayList available = new ArrayList();
        for(int i = 0; i < tiersInfo.Length; i++) {
            if(iDistance >= tiersInfo[i].startDistance) {
                // An end distance of zero means the tier has no upper bound; when several tiers
                // cover the distance, one of them is picked at random.
                if(iDistance <= tiersInfo[i].endDistance || tiersInfo[i].endDistance == 0.0f) {
                    available.Add(i);
                }
            }
        }

        // Integer Random.Range excludes its upper bound, so the index stays inside the list.
        return (int)available[UnityEngine.Random.Range(0, available.Count)];
    }

    protected virtual int GetTileID(int iTierID)
    {
        // Picks a layout index uniformly; a subclass may override this to choose in a different
        // way.
        return UnityEngine.Random.Range(0, tiersInfo[iTierID].tilesData.Length);
    }
}
