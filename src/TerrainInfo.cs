/*
 * Describes a chunk type: its model, its z length, the spacing of city tiles, the distance at
 * which it unlocks, and the groups that may follow or fill it.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainInfo
{
    public string 				name;
    public GameObject 			model;
    public int 					length;
    public int					tilesLength			= 100;
    public int 					minDistance;
    public string[] 			availableTerrains;
    public string[] 			availableDecorations;
    public string[] 			availableCities;
}
