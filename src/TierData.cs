/*
 * Parses every layout text of one tier into a TileData once, with building group names resolved to
 * indices, and then hands the parsed tiles out by index.
 */
using UnityEngine;

public class TierData
{
    private TileData[] tilesData;

    public TierData(TextAsset[] iTiles, string[] iBuildingGroups)
    {
        if(iTiles == null || iTiles.Length <= 0) {
            return;
        }
        tilesData = new TileData[iTiles.Length];
        for(int i = 0; i < tilesData.Length; i++) {
            tilesData[i] = new TileData(iTiles[i], iBuildingGroups);
        }
    }

    public TileData GetTileData(int iTileID)
    {
        return tilesData[iTileID];
    }
}
