/*
 * Names a set of scenery tile layouts and the TileManager that turns them into placements.
 */
using System;
using UnityEngine;

[Serializable]
public class DecorationGroup
{
    public string 		name;
    public TileManager 	tileManager;
}
