/*
 * Names a set of city tile layouts and the TileManager that turns them into building placements.
 */
using System;
using UnityEngine;

[Serializable]
public class CityGroup
{
    public string 		name;
    public TileManager	tileManager;
}
